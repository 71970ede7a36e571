/*
 * Login panel with two modes, account/password and phone/code, each in its own CanvasGroup that
 * cross-fades when its tab is clicked. The active tab is the one whose text alpha is 1. Enter
 * presses the login button, and a coroutine counts down 60 seconds before the send-code button
 * works again.
 */
using Lanvafen;
using Lanvafen.Http;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;

public class LoginView : ViewPresenter {
    public ImageView back;

    public TextView accountLogin;
    public TextView checkLogin;
    public ButtonView login;
    public InputFieldView accountInput, passwordInput;
    public TextView register, forgetPassword;
    public InputFieldView phoneInput, codeInput;
    public ButtonView sendCode;

    private CanvasGroup accountLoginGroup, checkLoginGroup;
    public GameObject accountRegisterBtn;
    /// <summary>
    /// Seconds left before a new code can be requested. TimeCount counts it down and resets it to
    /// 60 only when it reaches zero.
    /// </summary>
    private float timer = 60f;

    protected override void WhenAwake() {
        accountLogin.AddClickListener(AccountLogin);
        checkLogin.AddClickListener(CheckLogin);
        forgetPassword.AddClickListener(ForgetPassword);
        checkLogin.TextColor = new Color(1, 1, 1, 0.5f);

        accountLoginGroup = m_transform.Find("AccountLoginGroup").GetComponent<CanvasGroup>();
        checkLoginGroup = m_transform.Find("CheckLoginGroup").GetComponent<CanvasGroup>();

        // The view opens in account mode, so the code group starts hidden and transparent, ready
        // for ChangeLoginType to fade it in.
        checkLoginGroup.alpha = 0;
        checkLoginGroup.gameObject.SetActive(false);
    }    

    protected override void WhenDestroy() {
        accountLogin.RemoveClickListener(AccountLogin);
        checkLogin.RemoveClickListener(CheckLogin);
        forgetPassword.RemoveClickListener(ForgetPassword);
    }

    void LateUpdate() {
        if (Input.GetKeyDown(KeyCode.KeypadEnter) ||
            Input.GetKeyDown(KeyCode.Return)) {
            // Only accountInput, passwordInput and phoneInput are checked, so Enter with only a
            // code typed does nothing. Login still runs its own empty checks.
            if (accountInput.TextContent != string.Empty ||
                passwordInput.TextContent != string.Empty ||
                phoneInput.TextContent != string.Empty) {
                login.button.OnPointerClick(new PointerEventData(EventSystem.current));
            }
        }
    }

    private void ForgetPassword(GameObject go) {        
        HTTPEvents.InfoTipsHandle("请使用验证码登录，然后到个人中心修改密码！");
        CheckLogin(go);
    }

    private void AccountLogin(GameObject go) {
        // The active tab has alpha 1, so clicking it again doesn't restart the fade.
        if (accountLogin.TextColor.a == 1) {
            return;
        }
        ChangeLoginType(checkLoginGroup, accountLoginGroup);
        checkLogin.TextColor = new Color(1, 1, 1, 0.5f);
        accountLogin.TextColor = new Color(1, 1, 1, 1f);
        // Carries a typed phone number over to the account field; CheckLogin does the reverse.
        if (!string.IsNullOrEmpty(phoneInput.TextContent)) {
            accountInput.TextContent = phoneInput.TextContent;
        }
    }

    private void CheckLogin(GameObject go) {
        if (checkLogin.TextColor.a == 1) {
            return;
        }
        ChangeLoginType(accountLoginGroup, checkLoginGroup);
        accountLogin.TextColor = new Color(1, 1, 1, 0.5f);
        checkLogin.TextColor = new Color(1, 1, 1, 1f);
        if (!string.IsNullOrEmpty(accountInput.TextContent)) {
            phoneInput.TextContent = accountInput.TextContent;
        }
    }
    
    void ChangeLoginType(CanvasGroup from, CanvasGroup to) {
        // The fades run back to back: 0.25 s out, then the groups swap active state, then 0.25 s
        // in, about half a second in all.
        from.DOFade(0, 0.25f).OnComplete(() => {
            from.gameObject.SetActive(false);
            to.gameObject.SetActive(true);
            to.DOFade(1, 0.25f).Play();
        }).Play();
    }

    public void StartTimeCount() {
        sendCode.TextContent = "重新发送(" + timer + ")";
        sendCode.TextColor = new Color32(150, 150, 150, 255);
        sendCode.text.fontSize = 28; 
        // The button is disabled so the countdown can't be started again while it runs.
        sendCode.Interactable = false;
        StartCoroutine(TimeCount());
    }

    private IEnumerator TimeCount() {
        // The coroutine ticks once per second. Starting at 60, the label reads 59, 58 and so on
        // down to 0, and the button is restored after about 60 seconds.
        while (timer > 0) {
            yield return new WaitForSeconds(1);
            timer--;
            sendCode.TextContent = "重新发送(" + timer + ")";
        }
        if (timer <= 0) {
            sendCode.TextContent = "发送验证码";
            sendCode.TextColor = new Color32(50, 50, 50, 255);
            sendCode.text.fontSize = 30;
            sendCode.Interactable = true;
            timer = 60;
        }
    }
}
