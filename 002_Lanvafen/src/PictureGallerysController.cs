/*
 * Opens the picture gallery list. SetView binds the close button, requests the galleries from the
 * server and fills the view. It then attaches ClickAction to each child of the content, which
 * opens the single picture view for the clicked item.
 */
using UnityEngine;

/// <summary>
/// 图集库页面控制器.
/// </summary>
public class PictureGallerysController : UIController
{
    /// <summary>
    /// The gallerys controller.
    /// </summary>
    public PictureGallerysController()
        : base(UIType.PictureGallerysView, UILayer.Forward, UIDepth.LastDepth)
    {
    }

    protected override void SetView()
    {
        if (view != null)
        {
            (view as PictureGallerysView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);

            Lanvafen.MelvoVio.APIHelper.GetGallerys(delegate(System.Collections.Generic.List<Lanvafen.MelvoVio.Models.Gallery> list, Lanvafen.Http.HTTPStatus status) 
            {
                if (status == Lanvafen.Http.HTTPStatus.OK)
                {
                    (view as PictureGallerysView).FillData(list);
                }

                //添加点击事件
                Transform contentTransform = (view as PictureGallerysView).content;

                // Handlers are attached even when the request fails, to whatever children the
                // content holds at that point.
                for (int i = 0; i < contentTransform.childCount; i++)
                {
                    UIClickListener.Get(contentTransform.GetChild(i).gameObject).ClickHandler = ClickAction;
                }  
            }
            );
        }
    }

    /// <summary>
    /// Clicks the action.
    /// </summary>
    /// <param name="go">Go.</param>
    private void ClickAction(GameObject go)
    {
        PictureGallerysItem i = go.GetComponent<PictureGallerysItem>();

        // Items that lack a PictureGallerysItem component or a picture are ignored.
        if (i && i.pic != null)
        {
            Singleton<UIManager>.Instance.ShowUI(UIType.PictureGallerysItemView, null, i.pic);
        }
    }
}
