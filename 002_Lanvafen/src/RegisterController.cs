/*
 * Shared controller for both registration views. SetView subscribes the back, send-code, password
 * end-edit, register and service-contract handlers on the RegisterView, and DestroyView removes
 * the first four before the base destroy runs. Register validates the inputs and calls
 * UserHelper.Register. On success it loads the user info and destroys the view, and when coming
 * from the home login screen it moves to the personal view. It then runs and clears
 * LoginController.loginCallback. PassValue can change the depth before the view is shown.
 */
using System;
using UnityEngine;
using Lanvafen.Http;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;

public class RegisterController : UIController
{
    public RegisterController(UIType type, UILayer layer, UIDepth depth) : base(type, layer, depth) { }

    public override void PassValue(params object[] args)
    {
        // args[0] must be a UIDepth; a default value leaves the depth unchanged.
        if (args == null || args.Length <= 0)
            return;
        UIDepth _newDepth = (UIDepth)args[0];
        if (_newDepth != default(UIDepth))
        {
            SetDepth(_newDepth);
            // When the normal view is raised to Forward, it slides in to x 0 instead of x 180.
            if (uiType == UIType.NormalRegisterView && _newDepth == UIDepth.Forward)
                (view as NormalRegisterView).offsetShow = false;
        }
    }

    protected override void SetView()
    {
        if (view != null)
        {
            (view as RegisterView).back.AddClickListener(Back);
            (view as RegisterView).sendCode.button.onClick.AddListener(GetCode);
            (view as RegisterView).passwordInput.inputField.onEndEdit.AddListener(CheckLength);
            (view as RegisterView).register.button.onClick.AddListener(Register);
            (view as RegisterView).serviceContract.AddClickListener(ServiceContract);
        }
    }

    private void ServiceContract(GameObject obj)
    {
        HideView();
        Singleton<UIManager>.Instance.ShowUI(UIType.ServerContentView);
    }

    /// <summary>
    /// Runs when password editing ends and only shows a warning outside 6 to 16 characters.
    /// Register checks the same limit again and stops there.
    /// </summary>
    void CheckLength(string arg0)
    {
        if(arg0.Length < 6 || arg0.Length > 16)
        {
           HTTPEvents.ErrorHandle(-1, InfoStr.Psw_Limit);
        }
    }

    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            (view as RegisterView).back.RemoveClickListener(Back);
            (view as RegisterView).sendCode.button.onClick.RemoveListener(GetCode);
            (view as RegisterView).passwordInput.inputField.onEndEdit.RemoveListener(CheckLength);
            (view as RegisterView).register.button.onClick.RemoveListener(Register);
            base.DestroyView(callback);
        }
    }

    void Back(GameObject go)
    {
        Singleton<UIManager>.Instance.BackUI();
    }

    void GetCode()
    {
        string _phone = (view as RegisterView).phoneInput.inputField.text;
        // Only the length is checked: exactly 11 characters.
        if (_phone.Length != 11)
        {
            HTTPEvents.ErrorHandle(-1, "请输入有效手机号！");
            return;
        }
        // The countdown starts in the callback whatever the returned status is.
        APIHelper.ApplyAuthCode(_phone, 1, (empty, status) =>
            {
                (view as RegisterView).StartTimeCount();
            });
    }

    void Register()
    {
        string phone = string.Empty;
        string password = string.Empty;
        string authCode = string.Empty;
        // These TextContent values are what gets validated, while the request below sends each
        // inputField.text.
        phone = (view as RegisterView).phoneInput.TextContent;
        authCode = (view as RegisterView).checkCodeInput.TextContent;
        password = (view as RegisterView).passwordInput.TextContent;

        // Checks run in order: empty phone or password, then empty code, then password length.
        // Each one reports a single error and stops.
        if (phone == string.Empty || password == string.Empty)
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Empty_PhoneNum_Or_Psw);
            return;
        }

        if (authCode == string.Empty)
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Empty_Code);
            return;
        }

        if (password.Length < 6 || password.Length > 16)
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Psw_Limit);
            return;
        }

        UserHelper.Register(string.Empty, (view as RegisterView).phoneInput.inputField.text, (view as RegisterView).passwordInput.inputField.text, (view as RegisterView).checkCodeInput.inputField.text,
        status =>
        {
            if (status == HTTPStatus.OK)
            {
                UserHelper.GetUserInfo(callback =>
                    {
                        DestroyView(() =>
                        {
                            // The login screen is replaced only if it is current, and
                            // PurePersonalView is shown only when RichHomeView is not loaded. The
                            // avatar is refreshed in every case.
                            if (Singleton<UIManager>.Instance.currentUI == UIType.HomeLoginView)
                            {
                                Singleton<UIManager>.Instance.DestroyUI(UIType.HomeLoginView);
                                if (!Singleton<UIManager>.Instance.LoadedUI(UIType.RichHomeView))
                                {
                                    Singleton<UIManager>.Instance.ShowUI(UIType.PurePersonalView);
                                }
                            }
                            Singleton<PersonalModel>.Instance.UpdateAvatar();
                        });
                        // These lines come straight after the DestroyView call, without waiting
                        // for its callback. loginCallback is cleared after running, so it fires at
                        // most once.
                        Singleton<UIManager>.Instance.DestroyUI(UIType.BgView);
                        if (LoginController.loginCallback != null)
                            LoginController.loginCallback();
                        LoginController.loginCallback = null;
                    });
            }
        });
    }
}
