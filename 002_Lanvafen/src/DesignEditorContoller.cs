/*
 * Fills the plan editor page from the shared PhotoEditorModel. SetView hooks up the close and back
 * buttons and then fills in the name, the description and one picture per model picture.
 * FillTextAndImage can be called again later to refresh the grid.
 */
using System;
using UnityEngine.UI;

/// <summary>
/// Shows the plan and pictures of PhotoEditorModel; the picture editor calls FillTextAndImage again
/// after deleting a picture.
/// </summary>
public class DesignEditorContoller : UIController
{
    public DesignEditorContoller()
        : base(UIType.DesignEditorView, UILayer.Forward, UIDepth.LastDepth)
    {
    }

    protected override void SetView()
    {
        (view as DesignEditorView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);
        (view as DesignEditorView).back.AddClickListener(go => Singleton<UIManager>.Instance.BackUI());
        // This runs once when the view is set up; later refreshes call FillTextAndImage directly.
        FillTextAndImage();
    }

    public override void DestroyView(Action callback = null)
    {
        // Only the close listener is removed by reference; the back listener is an anonymous
        // lambda, so it cannot be removed this way.
        if (view != null)
        {
            (view as DesignEditorView).close.RemoveClickListener(Driver.globalFunc.UIPageCloseClick);
            base.DestroyView(callback);
        }
    }

    public void FillTextAndImage()
    {
        PhotoEditorModel model = PhotoEditorModel.Instance;
        DesignEditorView editor = view as DesignEditorView;
        editor.planName.TextContent = model.info.Name;
        editor.descript.TextContent = model.info.Description;
        // Grid children are used by index below, so after this call the grid must hold at least as
        // many children as there are pictures.
        UIUtility.CheckItem(model.pics.Count, editor.pictureItem.gameObject, editor.pictureGrid);
        for (int i = 0; i < model.pics.Count; i++)
        {
            editor.pictureGrid.GetChild(i).gameObject.SetActive(true);
            Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, model.pics[i].Picture, editor.pictureGrid.GetChild(i).GetComponent<RawImage>());
        }
    }
}
