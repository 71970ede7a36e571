/*
 * Drives the personal-info page: it fills the page from the server's user record, wires each
 * settings row to a handler, and removes that wiring when the page is destroyed. SetView hooks up
 * logout and close. For a logged-in user it then fetches user info and registers handlers in
 * PersonalModel's shared ActionDic under fixed keys. A row click goes through SetAction to
 * PersonalModel.DoAction, which picks the handler by the clicked object's name. Most handlers open
 * a sub-page and give it showNextCallback, which hides this page; DestroyView removes the same
 * handlers, and LoginOut clears session state before destroying the view.
 */
using UnityEngine;
using Lanvafen.Http;
using UnityEngine.UI;
using System;
using Lanvafen;
using Lanvafen.MelvoVio;

public class MyInfoController : UIController
{
    public MyInfoController()
        : base(UIType.MyInfoView, UILayer.Forward, UIDepth.LastDepth)
    {

    }
    /// <summary>
    /// Built in SetView and given to the sub-pages opened below; when invoked it hides this page.
    /// It stays null when SetView returns early for a user with AccessLevel.None.
    /// </summary>
    System.Action showNextCallback;
    /// <summary>
    /// Re-fetches user info. Only on HTTPStatus.OK does it refresh the avatar on the personal page
    /// (PersonalModel.UpdateAvatar acts only if that page is loaded) and refill this page; any
    /// other status leaves the page unchanged.
    /// </summary>
    public override void Refresh()
    {

        UserHelper.GetUserInfo(callback =>
        {
            if (callback == HTTPStatus.OK)
            {
                Singleton<PersonalModel>.Instance.UpdateAvatar();
                FillData();


            }
        });
    }

    protected override void SetView()
    {
        if (view != null)
        {
            (view as MyInfoView).loginOut.button.onClick.AddListener(LoginOut);
            (view as MyInfoView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);
            // Without a login, only logout and close are wired: there is no data fetch, no
            // ActionDic handler and no row click handler.
            if (UserHelper.AuthLevel == AccessLevel.None)
            {
                return;
            }
            UserHelper.GetUserInfo(callback =>
            {
                if (callback == HTTPStatus.OK)
                {
                    FillData();
                }
            });
            //监听个人中心信息的设置
            Singleton<PersonalModel>.Instance.ActionDic["SetAvatar"] = SetAvatar;
            Singleton<PersonalModel>.Instance.ActionDic["SetName"] = SetName;
            Singleton<PersonalModel>.Instance.ActionDic["SetSex"] = SetSex;
            Singleton<PersonalModel>.Instance.ActionDic["SetPhone"] = SetPhone;
            // Indexer assignment replaces any handler already under a key, and it creates the key
            // when PersonalModel.Init did not add it, as for SetAuthentic and PersonalHomePage.
            Singleton<PersonalModel>.Instance.ActionDic["SetAuthentic"] = SetAuthentic;
            Singleton<PersonalModel>.Instance.ActionDic["SetPwd"] = SetPwd;
            Singleton<PersonalModel>.Instance.ActionDic["BrandManager"] = BrandManager;
            Singleton<PersonalModel>.Instance.ActionDic["PersonalHomePage"] = ShowPersonalHomeView;

            showNextCallback = () =>
            {
                Singleton<UIManager>.Instance.HideUI(uiType);
            };
            //设置项
            foreach (var item in (view as MyInfoView).setter)
            {
                // Each row is routed by its GameObject name, so a row's name must be an ActionDic
                // key, or DoAction's lookup throws KeyNotFoundException.
                UIClickListener.Get(item.gameObject).ClickHandler = SetAction;
            }
            //打开个人设计待办方案
            Transform tra = (view as MyInfoView).grid;
            // The grid's last child also goes through SetAction. It starts hidden, and
            // MyInfoView.OnEnable later decides whether to show it.
            UIClickListener.Get(tra.GetChild(tra.childCount - 1).gameObject).ClickHandler = SetAction;
            tra.GetChild(tra.childCount - 1).gameObject.SetActive(false);
        }
    }


    public override void DestroyView(System.Action callback = null)
    {
        // With a null view nothing runs, base.DestroyView included, so callback is not passed on.
        if (view != null)
        {
            (view as MyInfoView).loginOut.button.onClick.RemoveListener(LoginOut);
            // -= removes this instance's delegate from each entry. An entry left with no handler
            // becomes null, and DoAction skips null entries.
            Singleton<PersonalModel>.Instance.ActionDic["SetAvatar"] -= SetAvatar;
            Singleton<PersonalModel>.Instance.ActionDic["SetName"] -= SetName;
            Singleton<PersonalModel>.Instance.ActionDic["SetSex"] -= SetSex;
            Singleton<PersonalModel>.Instance.ActionDic["SetPhone"] -= SetPhone;
            Singleton<PersonalModel>.Instance.ActionDic["SetAuthentic"] -= SetAuthentic;
            Singleton<PersonalModel>.Instance.ActionDic["SetPwd"] -= SetPwd;
            Singleton<PersonalModel>.Instance.ActionDic["BrandManager"] -= BrandManager;
            Singleton<PersonalModel>.Instance.ActionDic["PersonalHomePage"] -= ShowPersonalHomeView;
            base.DestroyView(callback);
        }
    }

    void FillData()
    {
        var setter = (view as MyInfoView).setter;
        // Rows are read by position: 0 is the avatar image, 1 the name, 2 the phone and 4 the
        // certification text; row 3 is not filled here.
        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Avatar, UserHelper.User.Avatar, setter[0].GetComponentsInChildren<RawImage>(true)[0]);
        setter[1].TextContent = UserHelper.User.Name;
        setter[2].TextContent = UserHelper.User.Phone;
        // CertStatus is shifted down by one and floored at 0 to index content: CertStatus 0 or 1
        // gives index 0, and CertStatus 4 gives index 3, the last text.
        int certStatus = UserHelper.User.CertStatus - 1;
        if (certStatus < 0)
        {
            certStatus = 0;
        }
        setter[4].TextContent = (view as MyInfoView).content[certStatus];
        (view as MyInfoView).OnEnable();
    }



    void LoginOut()
    {
        // Logs out on the server with no callback, then clears the local session and runs the
        // global logout hook before the view is destroyed; the cached avatar texture is dropped
        // last.
        APIHelper.Logout(null);
        UserHelper.Logout();
        GlobalFunc.LoginOutCallback();
        DestroyView();
        Singleton<RawImageManager>.Instance.DestroyCacheTex(RawImageFlag.Avatar);
    }

    #region 监听个人中心信息的设置点击
    void SetAction(GameObject go)
    {
        // Rows do nothing for a user with AccessLevel.None.
        if (UserHelper.AuthLevel == AccessLevel.None)
        {
            return;
        }
        Singleton<PersonalModel>.Instance.DoAction(go);
    }
    void SetAvatar(GameObject obj)
    {
        // Unlike the other sub-page handlers, this one passes no callback, so nothing given from
        // here hides this page.
        Singleton<UIManager>.Instance.ShowUI(UIType.SetAvatarView);
    }
    void SetName(GameObject obj)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.SetNameView, showNextCallback);
    }
    void SetSex(GameObject obj)
    {
        // The sex row only logs the clicked object's name.
        Debug.Log("性别 " + obj.name);
    }
    void SetPhone(GameObject obj)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.SetPhoneView, showNextCallback);
    }
    void SetAuthentic(GameObject obj)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.AuthenticationView, showNextCallback);
    }
    void SetPwd(GameObject obj)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.SetPasswordView, showNextCallback);
    }
    void BrandManager(GameObject obj)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.BrandManagerView, showNextCallback);
    }
    void ShowPersonalHomeView(GameObject go)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.PersonalHomeView, showNextCallback);
    }
    #endregion
}
