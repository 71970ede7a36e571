/*
 * Nickname panel controller. It pre-fills the input with the current user name. Submit rejects an
 * unchanged name locally, then sends the new name, and on OK goes back one page and refreshes
 * MyInfoView.
 */
using Lanvafen;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using Lanvafen.Http;
using UnityEngine;

public class SetNameController : UIController
{
    public SetNameController() : base(UIType.SetNameView, UILayer.Forward, UIDepth.LastDepth)
    {

    }

    protected override void SetView()
    {
        if (view != null)
        {
            (view as SetNameView).back.AddClickListener(Back);
            (view as SetNameView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);
            (view as SetNameView).nameInput.TextContent = UserHelper.User.Name;
            (view as SetNameView).submitBtn.button.onClick.AddListener(Submit);
            base.SetView();
        }
    }

    void Back(GameObject go)
    {
        Singleton<UIManager>.Instance.BackUI();
    }

    void Submit()
    {
        string name = (view as SetNameView).nameInput.TextContent;
        // An identical name is reported without any request being made. No other local check is
        // done on the name, so an empty string is still sent.
        if (name == UserHelper.User.Name)
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.UnModifyName);
            return;
        }
        APIHelper.DoWaiting();
        APIHelper.ModifyNickname((view as SetNameView).nameInput.TextContent, delegate (Empty e, HTTPStatus s)
        {
            if (s == HTTPStatus.OK)
            {
                // null is passed because Back ignores its GameObject argument.
                Back(null);
                Singleton<UIManager>.Instance.Refresh(UIType.MyInfoView);
            }
        });
    }
}
