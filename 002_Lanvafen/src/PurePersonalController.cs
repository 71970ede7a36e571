using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The side bar shown after sign-in. Each entry puts its handler into PersonalModel.ActionDic under
/// its name; a click closes the pages open beside the bar and opens the entry's page.
/// </summary>
public class PurePersonalController : UIController
{
    private Dictionary<string, UIType> pages = new Dictionary<string, UIType>
    {
        { "Avatar", UIType.MyInfoView },
        { "Home", UIType.RichHomeView },
        { "Design", UIType.NewMyDesignView },
        { "Chat", UIType.ChatView },
        { "Pciture", UIType.PictureGallerysView },
        { "Goods", UIType.MyGoodView },
        { "Money", UIType.MoneyView },
        { "Setting", UIType.SettingView },
    };

    public PurePersonalController()
        : base(UIType.PurePersonalView, UILayer.Forward, UIDepth.Forward)
    {
    }

    protected override void SetView()
    {
        foreach (string key in pages.Keys)
        {
            Singleton<PersonalModel>.Instance.ActionDic[key] = ShowPage;
            UIClickListener.Get(view.transform.Find(key).gameObject).ClickHandler = Singleton<PersonalModel>.Instance.DoAction;
        }
        UpdateAvatar();
    }

    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            foreach (string key in pages.Keys)
            {
                Singleton<PersonalModel>.Instance.ActionDic[key] -= ShowPage;
            }
            base.DestroyView(callback);
        }
    }

    public void UpdateAvatar()
    {
        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Avatar, UserHelper.User.Avatar, (view as PurePersonalView).avatar, true);
        (view as PurePersonalView).userName.TextContent = UserHelper.User.Name;
    }

    /// <summary>
    /// The page already in front stays as it is.
    /// </summary>
    private void ShowPage(GameObject go)
    {
        UIType page = pages[go.name];
        if (Singleton<UIManager>.Instance.currentUI == page)
        {
            return;
        }
        Singleton<PersonalModel>.Instance.CheckClose();
        Singleton<UIManager>.Instance.ShowUI(page);
    }
}
