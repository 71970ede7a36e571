/*
 * Holds shared personal-center state: a name-keyed table of click handlers, the cached list of
 * design plans, and helpers that close stacks of personal pages and refresh the avatar. Pages
 * register handlers in ActionDic under GameObject names, and DoAction runs the one matching a
 * clicked object. UpdateDesignList refills designList from the server and passes it to a callback.
 * CheckClose walks back from the current UI and destroys the chain of personal pages.
 */
using System.Collections.Generic;
using Lanvafen;
using UnityEngine;
using System;
using Lanvafen.MelvoVio.Models;
using Lanvafen.MelvoVio;
using DG.Tweening;

public class PersonalModel : Singleton<PersonalModel>
{
    public Dictionary<string, Action<GameObject>> ActionDic = new Dictionary<string, Action<GameObject>>();
    public List<HousePlanInfo> designList;
    /// <summary>
    /// 指示是否是第一次请求设计方案列表，如果是第一次请求，那么发给server的startId就是0，否则就是最后一个
    /// </summary>
    public bool isFirstRequestDesignList = true;
    protected override void Init()
    {
        // Keys are pre-added with null so DoAction can look these names up without throwing; a
        // null entry does nothing. Dictionary.Add throws on a repeated key, so each name appears
        // only once here.
        ActionDic.Add("Avatar", null);
        ActionDic.Add("Home", null);
        ActionDic.Add("Design", null);
        ActionDic.Add("Chat", null);
        ActionDic.Add("Pciture", null);
        ActionDic.Add("Goods", null);
        ActionDic.Add("Money", null);
        ActionDic.Add("Setting", null);
        ActionDic.Add("Feedback", null);

        ActionDic.Add("SetAvatar", null);
        ActionDic.Add("SetName", null);
        ActionDic.Add("SetSex", null);
        ActionDic.Add("SetPhone", null);
        ActionDic.Add("SetPwd", null);
        ActionDic.Add("BrandManagerView", null);
        designList = new List<HousePlanInfo>();
    }

    /// <summary>
    /// Skipped for AccessLevel.None, in which case callback never runs. On OK the received list is
    /// reversed and copied into designList, and callback receives designList itself, not a copy. On
    /// failure only a log line is written.
    /// </summary>
    public void UpdateDesignList(Action<List<HousePlanInfo>> callback)
    {
        if (UserHelper.AuthLevel == AccessLevel.None)
        {
            return;
        }
        APIHelper.GetHousePlans(1, (list, status) =>
        {
            if( status == Lanvafen.Http.HTTPStatus.OK )
            {
                list.Reverse();
                designList.Clear();
                designList.AddRange(list);
                if (callback != null)
                {
                    callback.Invoke(designList);
                }
            }
            else
            {
                Debug.Log("获取设计方案列表失败");
            }
        });

    }

    List<UIType> types = new List<UIType>();
    /// <summary>
    /// Main:个人中心，找商家、效果图调用
    /// </summary>
    public void CheckClose(bool containSelf = false)
    {
        // Nothing closes while a message box or the waiting tip is shown.
        if (MessageBoxView.Instance.gameObject.activeSelf)
        {
            return;
        }
        if (Singleton<UIManager>.Instance.uiRoot.Find("Tips/Waiting").gameObject.activeSelf)
        {
            return;
        }
        //方式比较野蛮，根据层级做销毁，但先要做加入指定的列表中,有部分关闭有动画效果，所以不能直接调用closeCurrentUI
        types.Clear();
        UIType type = Singleton<UIManager>.Instance.currentUI;
        // Walks back through preUI while each page's view is a PersonalNextView or the page is
        // RichHomeView. For example, a current page A (PersonalNextView) whose preUI B is a
        // PersonalNextView, and whose next preUI C is neither, gives [A, B]; pages are then
        // destroyed in that order, topmost first.
        while (type != UIType.None)
        {
            if (Singleton<UIManager>.Instance.GetController(type).View as PersonalNextView || type == UIType.RichHomeView)
            {
                types.Add(type);
                type = Singleton<UIManager>.Instance.GetController(type).preUI;
            }
            else break;
        }
        // containSelf also destroys the personal page itself.
        if (containSelf)
        {
            types.Add(UIType.PurePersonalView);
        }
        for (int i = 0; i < types.Count; i++)
        {
            Singleton<UIManager>.Instance.DestroyUI(types[i]);
        }
    }

    public void DoAction(GameObject go)
    {
        // The indexer throws KeyNotFoundException for a name that was never added.
        if (ActionDic[go.name] != null)
        {
            ActionDic[go.name](go);
        }
    }

    public void UpdateAvatar()
    {
        if (Singleton<UIManager>.Instance.LoadedUI(UIType.PurePersonalView))
        {
            (Singleton<UIManager>.Instance.GetController(UIType.PurePersonalView) as PurePersonalController).UpdateAvatar();

        }
    }

}
