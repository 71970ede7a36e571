/*
 * Drives both login screens. It wires the view's back, login, register and send-code controls,
 * checks the fields of whichever login mode is visible, and calls UserHelper.Login. On success it
 * fetches user info, tears down the login view and BgView, then runs the shared static
 * loginCallback once. Subclasses only choose the view type, layer and depth, and PassValue can
 * change the depth afterwards.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using Lanvafen.Http;
using UnityEngine;
using UnityEngine.UI;

public class LoginController : UIController {
    public LoginController(UIType type, UILayer layer, UIDepth depth)
        : base(type, layer, depth) {
    }

    /// <summary>
    /// Static, so every login controller shares it. It runs once after a successful login and
    /// user-info fetch, and is set to null after running or when the user backs out.
    /// </summary>
    public static System.Action loginCallback;
    private static System.Action ali;

    /// <summary>
    /// args[0] must be a UIDepth, and a default-valued depth leaves the depth alone. A
    /// NormalLoginView moved to Forward depth gets offsetShow false, so its Show slides to x 0
    /// instead of 180.
    /// </summary>
    public override void PassValue(params object[] args) {
        if (args != null && args.Length > 0) {
            UIDepth depth = (UIDepth)args[0];
            if (depth != default(UIDepth)) {
                SetDepth(depth, 0);
                if (uiType == UIType.NormalLoginView && depth == UIDepth.Forward) {
                    (view as NormalLoginView).offsetShow = false;
                }
            }
        }
    }

    protected override void SetView() {
        if (view != null) {
            (view as LoginView).back.AddClickListener(Back);
            (view as LoginView).login.button.onClick.AddListener(Login);
            (view as LoginView).register.AddClickListener(Register);
            (view as LoginView).sendCode.button.onClick.AddListener(GetCode);
        }
    }

    public override void DestroyView(System.Action callback = null) {
        if (view != null) {
            (view as LoginView).back.RemoveClickListener(Back);
            (view as LoginView).login.button.onClick.RemoveListener(Login);
            (view as LoginView).sendCode.button.onClick.RemoveListener(GetCode);
            base.DestroyView(callback);
        }
    }

    private void Back(GameObject go) {
        Singleton<UIManager>.Instance.BackUI();
        loginCallback = null;
    }

    /// <summary>
    /// The account/password mode is in use when accountInput's parent is active; otherwise the
    /// phone/code mode is used. The field of the other mode stays empty and is passed that way to
    /// UserHelper.Login.
    /// </summary>
    private void Login() {
        string phone = string.Empty, password = string.Empty, code = string.Empty;
        if ((view as LoginView).accountInput.transform.parent.gameObject.activeSelf) {
            phone = (view as LoginView).accountInput.TextContent;
            password = (view as LoginView).passwordInput.TextContent;
            if (phone == string.Empty || password == string.Empty) {
                HTTPEvents.ErrorHandle(-1, InfoStr.Empty_PhoneNum_Or_Psw);
                return;
            }
        } else {
            phone = (view as LoginView).phoneInput.TextContent;
            code = (view as LoginView).codeInput.TextContent;
            if (phone == string.Empty || code == string.Empty) {
                HTTPEvents.ErrorHandle(-1, InfoStr.Empty_PhoneNum_Or_Code);
                return;
            }
        }

        // A non-OK status does nothing here. Once user info arrives, BgView is destroyed and
        // loginCallback runs without waiting for the view's destroy callback. That callback opens
        // PurePersonalView only when RichHomeView isn't loaded.
        UserHelper.Login(phone, password, code, (status) => {
            if (status == HTTPStatus.OK) {
                UserHelper.GetUserInfo((callback) => {
                    DestroyView(() => {
                        if (!Singleton<UIManager>.Instance.LoadedUI(UIType.RichHomeView)) {
                            Singleton<UIManager>.Instance.ShowUI(UIType.PurePersonalView);
                        }
                        Singleton<PersonalModel>.Instance.UpdateAvatar();
                    });
                    Singleton<UIManager>.Instance.DestroyUI(UIType.BgView);
                    if (loginCallback != null) {
                        loginCallback();
                    }
                    loginCallback = null;
                });
            }
        });
    }

    private void Register(GameObject go) {
        // The cast is null for a NormalLoginView, so each login variant hides itself and opens its
        // matching register view at the controller's current depth.
        if (view as HomeLoginView) {
            HideView(() => {
                Singleton<UIManager>.Instance.ShowUI(UIType.HomeRegisterView, null, uiDepth);
            });
        } else {
            HideView(() => {
                Singleton<UIManager>.Instance.ShowUI(UIType.NormalRegisterView, null, uiDepth);
            });
        }
    }


    private void GetCode() {
        string cellphone = (view as LoginView).phoneInput.inputField.text;
        // The number needs exactly 11 characters; anything else returns without a request. The
        // countdown starts only when the reply is OK.
        if (cellphone.Length != 11) {
            return;
        }
        APIHelper.ApplyAuthCode(cellphone, 2, (ret, status) => {
            if (status == HTTPStatus.OK) {
                (view as LoginView).StartTimeCount();
            }
        });
    }
}
