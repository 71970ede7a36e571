/*
 * Card for one design work. FillData stores the DesignWork and shows its thumbnail, counts, name
 * and designer, using "佚名" when the designer is empty. Clicking the card fetches full details by
 * Id and opens DesignInfoView. The open button checks capacity, fetches plan info, then fetches
 * the plan by that info's Id, and passes both to GlobalFunc.NewPlan. Until FillData has run,
 * design is null and both actions do nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Lanvafen.Http;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;

/// <summary>
/// 平面模版
/// </summary>
public class HouseItemView : ViewPresenter
{
    /// <summary>
    /// 缩略图
    /// </summary>
    public RawImage picture;
    /// <summary>
    /// 浏览次数
    /// </summary>
    public ButtonView browser;
    /// <summary>
    /// 被收藏量
    /// </summary>
    public ButtonView favour;
    /// <summary>
    /// 被评论数
    /// </summary>
    public ButtonView comment;
    /// <summary>
    /// 名称
    /// </summary>
    public Text dName;
    /// <summary>
    /// 作者名称
    /// </summary>
    public Text author;
    /// <summary>
    /// 操作按钮
    /// </summary>
    public ButtonView open;

    private DesignWork design;

    protected override void WhenAwake()
    {
        // Clicking the whole card and clicking the open button are separate handlers: the first
        // shows details, the second opens the work as a plan.
        UIClickListener.Get(gameObject).ClickHandler += GetDeltail;
        open.button.onClick.AddListener(Click);
    }

    void OnDestroy()
    {
        open.button.onClick.RemoveListener(Click);
    }

    /// <summary>
    /// 填充数据
    /// </summary>
    /// <param name="design">平面设计作品数据</param>
    public void FillData(RawImageFlag flag, DesignWork design)
    {
        this.design = design;
        // The flag records the thumbnail path in RawImageManager's cache under that group, so it
        // can later be destroyed with the rest of the group.
        Singleton<RawImageManager>.Instance.SetRawImage(flag, design.Thumb, picture);
        browser.TextContent = design.Browsers.ToString();
        favour.TextContent = design.Favorites.ToString();
        comment.TextContent = design.Comments.ToString();
        dName.text = design.Name;
        author.text = string.IsNullOrEmpty(design.Designer) ? "佚名" : design.Designer;
    }

    /// <summary>
    /// 展示详情
    /// </summary>
    public void GetDeltail(GameObject go)
    {
        if (design != null)
        {
            // A waiting state is requested before the call; on a non-OK status the callback does
            // nothing further here.
            APIHelper.DoWaiting();
            APIHelper.GetDesignWork(design.Id, (info, status) =>
            {
                if (status == HTTPStatus.OK)
                {
                    Singleton<UIManager>.Instance.ShowUI(UIType.DesignInfoView, null, info);
                }
            });
        }
    }

    public void Click()
    {
        // The capacity check runs before the null check and before any request is sent.
        if(!Singleton<MainModel>.Instance.CheckCapacity())
            return;
        if(design == null)
            return;
        APIHelper.DoWaiting();
        APIHelper.GetDesignWorkPlanInfo(design.Id, (info, status) =>
            {
                if (status == HTTPStatus.OK)
                {
                    // The second request uses info.Id from the first response, not design.Id.
                    APIHelper.GetDesignWorkPlan(info.Id, (plan, s) =>
                    {
                        if (s == HTTPStatus.OK)
                        {
                            GlobalFunc.NewPlan(info, plan, true);
                        }
                    });
                }
            });
    }
}
