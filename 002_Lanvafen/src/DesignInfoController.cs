/*
 * Shows one design work's detail page with its comments, and lets the user post a comment or open
 * the work as a new plan. PassValue stores the DesignWorkInfo and fills in the picture and texts,
 * so the view must already exist when it is called. Every later request uses the stored info's Id.
 * Comments are fetched on PassValue and again after each successful send, and each fetch rebuilds
 * the comment grid from scratch.
 */
using System.Collections.Generic;
using Lanvafen.Http;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

/// <summary>
/// Opened from a design-work card with the DesignWorkInfo the server gave for it.
/// </summary>
public class DesignInfoController : UIController
{
    private DesignWorkInfo info;

    public DesignInfoController()
        : base(UIType.DesignInfoView, UILayer.Forward, UIDepth.Forward)
    {
    }

    public override void PassValue(params object[] args)
    {
        if (args.Length > 0)
        {
            info = args[0] as DesignWorkInfo;
            DesignInfoView infoView = view as DesignInfoView;
            // The first picture is shown; if the picture list is null or empty, the work's
            // thumbnail is used instead.
            string picture = info.Pictures != null && info.Pictures.Count > 0 ? info.Pictures[0].Picture : info.Thumb;
            Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Plan, picture, infoView.picture);
            infoView.dName.text = info.Name;
            // A null or empty designer name is shown as a fixed fallback name.
            infoView.author.text = string.IsNullOrEmpty(info.Designer) ? "佚名" : info.Designer;
            infoView.descript.text = info.Description;
            LoadComments();
        }
    }

    protected override void SetView()
    {
        DesignInfoView infoView = view as DesignInfoView;
        infoView.back.AddClickListener(go => Singleton<UIManager>.Instance.BackUI());
        infoView.open.button.onClick.AddListener(Open);
        infoView.send.button.onClick.AddListener(Send);
    }

    private void LoadComments()
    {
        APIHelper.GetDesignWorkComments(info.Id, (list, status) =>
        {
            // The reply can arrive after the page has closed; the view check skips filling a
            // destroyed page.
            if (status == HTTPStatus.OK && view != null)
            {
                FillComments(list);
            }
        });
    }

    /// <summary>
    /// Replies come after the comment they answer; one whose comment is missing is shown at the top
    /// level.
    /// </summary>
    private void FillComments(List<Comment> list)
    {
        DesignInfoView infoView = view as DesignInfoView;
        // Children are destroyed back to front and immediately, so the grid is empty before new
        // items are added in the same frame.
        for (int i = infoView.commentGrid.childCount - 1; i >= 0; i--)
        {
            Object.DestroyImmediate(infoView.commentGrid.GetChild(i).gameObject);
        }
        Dictionary<int, DesignInfoViewCommentItem> items = new Dictionary<int, DesignInfoViewCommentItem>();
        foreach (Comment comment in list)
        {
            DesignInfoViewCommentItem answered;
            // A reply nests under its comment only if that comment came earlier in the list. For
            // example, a reply with ReplyId 7 that arrives before comment 7 goes to the top level.
            Transform parent = items.TryGetValue(comment.ReplyId, out answered) ? answered.replyCommentRoot : infoView.commentGrid;
            DesignInfoViewCommentItem item = Object.Instantiate(infoView.commentItem.gameObject).GetComponent<DesignInfoViewCommentItem>();
            item.transform.SetParent(parent, false);
            item.gameObject.SetActive(true);
            Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Avatar, comment.Avatar, item.commentHead, true);
            item.commentName.text = comment.Name;
            item.commentTime.text = comment.Time;
            item.commentContent.text = comment.Content;
            // Items are registered by Id after being placed, so replies to replies nest as well.
            items[comment.Id] = item;
        }
    }

    private void Send()
    {
        string content = (view as DesignInfoView).commentInput.TextContent;
        if (string.IsNullOrEmpty(content))
        {
            return;
        }
        // The comment is posted with 0 as the third argument. On success the input is cleared and
        // the whole list is reloaded, rather than the returned comment being added.
        APIHelper.CommentDesignWork(info.Id, content, 0, (comment, status) =>
        {
            if (status == HTTPStatus.OK && view != null)
            {
                (view as DesignInfoView).commentInput.TextContent = string.Empty;
                LoadComments();
            }
        });
    }

    /// <summary>
    /// Opens the work as a new plan in 3D, as the card's open button does.
    /// </summary>
    private void Open()
    {
        // A failed capacity check stops here, before the waiting indicator starts or any request
        // is sent.
        if (!Singleton<MainModel>.Instance.CheckCapacity())
        {
            return;
        }
        APIHelper.DoWaiting();
        APIHelper.GetDesignWorkPlanInfo(info.Id, (planInfo, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                // Two requests run in order: the plan info first, then the plan by that info's Id.
                // NewPlan runs only if both succeed.
                APIHelper.GetDesignWorkPlan(planInfo.Id, (plan, s) =>
                {
                    if (s == HTTPStatus.OK)
                    {
                        GlobalFunc.NewPlan(planInfo, plan, true);
                    }
                });
            }
        });
    }
}
