/*
 * Drives the photo editor view, which browses the pictures in PhotoEditorModel.pics. SetView wires
 * the picture browser and the view's buttons to the model. SetCurPic keeps the model's curPic, the
 * name label and the description in step with the page shown. When the model deletes a picture it
 * calls DeleteCallBack, which refreshes the browser, or closes the view once the list is empty.
 * DestroyView unbinds everything and runs any close handler left in the model. It then uses the
 * model's deleteOp and newCoverOp flags to refresh an open design editor or the thumbnail in the
 * design list.
 */
using System;
using UnityEngine;
using Lanvafen.MelvoVio.Models;
using UnityEngine.UI;

/// <summary>
/// 图片编辑界面控制器.
/// </summary>
public class PhotoEditorController : UIController
{
    /// <summary>
    /// The photoeditor controller.
    /// </summary>
    public PhotoEditorController()
        : base(UIType.PhotoEditorView, UILayer.Forward, UIDepth.Forward)
    {
    }

    protected override void SetView()
    {
        // With an empty list nothing is bound and the browser is not initialised.
        if (PhotoEditorModel.Instance.pics.Count > 0)
        {
            // Both hooks are set before picturebrowser.Init. Init reports its start page through
            // SetCurPageAction, so that call must already reach SetCurPic.
            PhotoEditorModel.Instance.deleteCallback += DeleteCallBack;

            (view as PhotoEditorView).picturebrowser.SetCurPageAction = SetCurPic;
            (view as PhotoEditorView).picturebrowser.Init();

            (view as PhotoEditorView).share.button.onClick.AddListener(PhotoEditorModel.Instance.Share);
            (view as PhotoEditorView).download.button.onClick.AddListener(PhotoEditorModel.Instance.Download);
            (view as PhotoEditorView).delete.button.onClick.AddListener(PhotoEditorModel.Instance.Delete);
            (view as PhotoEditorView).setCover.button.onClick.AddListener(PhotoEditorModel.Instance.SetCover);
            (view as PhotoEditorView).descript.inputField.onEndEdit.AddListener(PhotoEditorModel.Instance.Descript);
        }
    }

    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            PhotoEditorModel.Instance.deleteCallback -= DeleteCallBack;

            (view as PhotoEditorView).picturebrowser.SetCurPageAction -= SetCurPic;

            (view as PhotoEditorView).share.button.onClick.RemoveListener(PhotoEditorModel.Instance.Share);
            (view as PhotoEditorView).download.button.onClick.RemoveListener(PhotoEditorModel.Instance.Download);
            (view as PhotoEditorView).delete.button.onClick.RemoveListener(PhotoEditorModel.Instance.Delete);
            (view as PhotoEditorView).setCover.button.onClick.RemoveListener(PhotoEditorModel.Instance.SetCover);
            (view as PhotoEditorView).descript.inputField.onEndEdit.RemoveListener(PhotoEditorModel.Instance.Descript);

            // If a capture or gallery item controller left its close handler in the model, that
            // view is destroyed along with this one.
            if (PhotoEditorModel.Instance.closeCallback != null)
            {
                PhotoEditorModel.Instance.closeCallback();  
            }

            if (PhotoEditorModel.Instance.deleteOp)
            {
                // The deletion is only pushed to the design editor when that view is loaded.
                if (Singleton<UIManager>.Instance.LoadedUI(UIType.DesignEditorView))
                {
                    DesignEditorContoller dec = Singleton<UIManager>.Instance.GetController(UIType.DesignEditorView) as DesignEditorContoller;
                    dec.FillTextAndImage();
                }
            }

            if (PhotoEditorModel.Instance.newCoverOp)
            {
                if (Singleton<UIManager>.Instance.LoadedUI(UIType.MyDesignView))
                {
                    MyDesignController mdc = Singleton<UIManager>.Instance.GetController(UIType.MyDesignView) as MyDesignController;
                    // Passes the plan id so the design list can redraw that plan's thumbnail after
                    // a successful SetCover.
                    mdc.UpdateThumb(PhotoEditorModel.Instance.info.Id);
                }
            }

            base.DestroyView(callback);
        }
    }

    private void SetCurPic(string picture)
    {
        // Matches on the Picture path that the browser reports, and the first picture with that
        // path becomes current.
        PhotoEditorModel.Instance.curPic = PhotoEditorModel.Instance.pics.Find((EffectPicture p) =>
            {
                return p.Picture == picture;
            }
        );
           
        (view as PhotoEditorView).picName.text = PhotoEditorModel.Instance.curPic.Name;
        (view as PhotoEditorView).descript.TextContent = PhotoEditorModel.Instance.curPic.Description ?? string.Empty;
    }

    private void DeleteCallBack(int deleteIndex, int nextIndex)
    {
        // The model has already removed the picture, so an empty list means the last one was
        // deleted and the editor closes.
        if (PhotoEditorModel.Instance.pics.Count == 0)
        {
            DestroyView();
            Debug.Log("没有图集");
            return; 
        }

        (view as PhotoEditorView).picturebrowser.ItemDelete(deleteIndex, nextIndex);

        // curPic is now the picture the model moved to at nextIndex.
        if (PhotoEditorModel.Instance.curPic != null)
        {
            (view as PhotoEditorView).picName.text = PhotoEditorModel.Instance.curPic.Name;
            (view as PhotoEditorView).descript.TextContent = PhotoEditorModel.Instance.curPic.Description ?? string.Empty;
        }
    }
}
