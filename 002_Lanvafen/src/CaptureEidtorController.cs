/*
 * Fills the capture editor view with a freshly captured texture and its EffectPicture, and binds
 * the view's share, download, save, give-up and description controls to the shared
 * PhotoEditorModel. PassValue stores the capture as JPG bytes in PhotoEditorModel.tex. With those
 * bytes set, Save uploads them, Download writes them straight to disk, and Descript keeps the text
 * local until Save runs. The model's closeCallback points at this controller, so a successful Save
 * or a Giveup destroys the view. DestroyView unbinds the same handlers and clears tex again.
 */
using System;

/// <summary>
/// 照片编辑界面控制器.
/// </summary>
public class CaptureEidtorController : UIController
{
    /// <summary>
    /// The captureeidtor controller.
    /// </summary>
    public CaptureEidtorController()
        : base(UIType.CaptureEditorView, UILayer.Forward, UIDepth.Forward)
    {
    }

    /// <summary>
    /// Passs the value.
    /// </summary>
    /// <param name="args">Arguments.</param>
    public override void PassValue(params object[] args)
    {
        if (args != null && args.Length > 0 && view != null)
        {
            // args[0] is expected to be the captured Texture2D and args[1] the EffectPicture that
            // describes it; any other type makes these casts throw an InvalidCastException.
            UnityEngine.Texture2D tex = (UnityEngine.Texture2D)args[0];

            if (tex)
            {
                //图片资源
                (view as CaptureEditorView).capture.RawImageTexture = tex;

                //自适应换算
                UnityEngine.UI.RawImage img = (view as CaptureEditorView).capture.rawImage;
                UnityEngine.RectTransform p = img.transform.parent as UnityEngine.RectTransform;
                float w = p.rect.width;
                // The height keeps a 1920:1080 ratio to the parent's width, so a 960-wide parent
                // gives an image 960 by 540.
                float h = (w / 1920f) * 1080f;
                img.rectTransform.sizeDelta = new UnityEngine.Vector2(w, h);
            }

            //当前图集资源
            PhotoEditorModel.Instance.curPic = (Lanvafen.MelvoVio.Models.EffectPicture)args[1];
            if (PhotoEditorModel.Instance.curPic != null)
            {
                //设置回调
                PhotoEditorModel.Instance.tex = tex.EncodeToJPG(90);
                // Plain assignment replaces any close handler left by another view, so Save and
                // Giveup close this editor.
                PhotoEditorModel.Instance.closeCallback = CloseCallback;

                (view as CaptureEditorView).share.button.onClick.AddListener(PhotoEditorModel.Instance.Share);
                (view as CaptureEditorView).download.button.onClick.AddListener(PhotoEditorModel.Instance.Download);
                (view as CaptureEditorView).save.button.onClick.AddListener(PhotoEditorModel.Instance.Save);
                (view as CaptureEditorView).giveup.button.onClick.AddListener(PhotoEditorModel.Instance.Giveup);
                (view as CaptureEditorView).descript.inputField.onEndEdit.AddListener(PhotoEditorModel.Instance.Descript);
            }
        }
    }

    /// <summary>
    /// 设置视图.
    /// </summary>
    protected override void SetView()
    {
        PhotoEditorModel.Instance.tex = null;
    }

    /// <summary>
    /// 关闭回调.
    /// </summary>
    private void CloseCallback()
    {
        DestroyView();
    }

    /// <summary>
    /// Destroies the view.
    /// </summary>
    /// <param name="callback">Callback.</param>
    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            //注销回调
            PhotoEditorModel.Instance.closeCallback -= CloseCallback;

            (view as CaptureEditorView).share.button.onClick.RemoveListener(PhotoEditorModel.Instance.Share);
            (view as CaptureEditorView).download.button.onClick.RemoveListener(PhotoEditorModel.Instance.Download);
            (view as CaptureEditorView).save.button.onClick.RemoveListener(PhotoEditorModel.Instance.Save);
            (view as CaptureEditorView).giveup.button.onClick.RemoveListener(PhotoEditorModel.Instance.Giveup);
            (view as CaptureEditorView).descript.inputField.onEndEdit.RemoveListener(PhotoEditorModel.Instance.Descript);

            // Clearing tex lets views opened afterwards treat the current picture as one already
            // stored on the server.
            PhotoEditorModel.Instance.tex = null;
            base.DestroyView(callback);
        }
    }
}
