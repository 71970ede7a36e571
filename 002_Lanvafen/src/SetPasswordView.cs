/*
 * Password panel fields. On awake the phone label is filled from the signed-in user so that the
 * controller can read it back.
 */
using UnityEngine;
using UnityEngine.UI;
using Lanvafen;

public class SetPasswordView : PersonalNextView
{
    public TextView phoneContent;
    public Button getCode;
    public InputFieldView codeInput;
    public InputFieldView passwordInput;
    public InputFieldView configPasswordInput;
    public ButtonView submitBtn;

    protected override void WhenAwake()
    {
        base.WhenAwake();
        phoneContent.TextContent = UserHelper.User.Phone;
    }
}
