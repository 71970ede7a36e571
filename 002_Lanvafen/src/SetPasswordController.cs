/*
 * Password-reset panel controller. The code button hands the displayed phone number to the GetCode
 * component on that button. Submit checks, in order, that a code is present, that a password is
 * present, that the two entries match and that the length is in range. The first failure shows its
 * message and stops. When all checks pass it sends code, password and phone, and on OK goes back
 * and refreshes MyInfoView.
 */
using Lanvafen;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using Lanvafen.Http;
using UnityEngine;

public class SetPasswordController : UIController
{
    public SetPasswordController() : base(UIType.SetPasswordView, UILayer.Forward, UIDepth.LastDepth)
    {

    }

    protected override void SetView()
    {
        if (view != null)
        {
            (view as SetPasswordView).back.AddClickListener(Back);
            (view as SetPasswordView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);
            (view as SetPasswordView).getCode.onClick.AddListener(GetConfirmCode);
            (view as SetPasswordView).submitBtn.button.onClick.AddListener(Submit);
            base.SetView();
        }
    }

    public override void DestroyView(System.Action callback = null)
    {
        if (view != null)
        {
            (view as SetPasswordView).submitBtn.button.onClick.RemoveListener(Submit);
            base.DestroyView(callback);
        }
    }

    void Back(GameObject go)
    {
        Singleton<UIManager>.Instance.BackUI();
    }

    void GetConfirmCode()
    {
        GetCode getCode = (view as SetPasswordView).getCode.GetComponent<GetCode>();
        // The phone number comes from the label that SetPasswordView fills from the current user,
        // not from an input field.
        getCode.phoneNum = (view as SetPasswordView).phoneContent.TextContent;
        getCode.Execute();
    }

    void Submit()
    {
        string code = (view as SetPasswordView).codeInput.TextContent;
        string pwd = (view as SetPasswordView).passwordInput.TextContent;
        string pwdAgain = (view as SetPasswordView).configPasswordInput.TextContent;
       
        if (string.IsNullOrEmpty(code))
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Empty_Code);
            return;
        }
        if (string.IsNullOrEmpty(pwd))
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Empty_Pwd);
            return;
        }
        // The match check comes before the length check, so a pair that differs is reported as
        // different even if it is too short.
        if (pwd != pwdAgain)
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Pwd_Diff);
            return;
        }
        // Allowed lengths run from 6 to 16 characters inclusive. Example: "abc12" (5) and a
        // 17-character entry are rejected, while "abc123" passes.
        if (pwd.Length < 6 || pwd.Length > 16)
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Psw_Limit);
            return;
        }
        APIHelper.DoWaiting();
        APIHelper.ModifyPassword(code, pwd, (view as SetPasswordView).phoneContent.TextContent, delegate (Empty e, HTTPStatus s)
        {
            if (s == HTTPStatus.OK)
            {
                // On success the page closes with BackUI, and MyInfoView is refreshed after that.
                Singleton<UIManager>.Instance.BackUI();
                Singleton<UIManager>.Instance.Refresh(UIType.MyInfoView);
            }
        });
    }
}
