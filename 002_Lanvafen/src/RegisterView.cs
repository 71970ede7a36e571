/*
 * Holds the registration widgets. The agree toggle sets whether the register button is
 * interactable. Enter or keypad Enter clicks register when any field has text. StartTimeCount
 * disables send-code and runs a 60-second coroutine countdown that updates the label each second,
 * then restores the button and resets the timer.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RegisterView : ViewPresenter
{
    public ImageView back;

    public InputFieldView phoneInput;
    public InputFieldView checkCodeInput;
    public ButtonView sendCode;
    public InputFieldView passwordInput;
    public ButtonView register;
    public ToggleView agree;

    public TextView serviceContract;

    private float timer = 60;

    protected override void WhenAwake()
    {
        agree.toggle.onValueChanged.AddListener(ToggleValueChange);
    }

    void LateUpdate()
    {
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            // Any one non-empty field is enough to trigger the click, and full validation is left
            // to the controller's Register.
            if(phoneInput.TextContent != string.Empty 
                || checkCodeInput.TextContent != string.Empty
                || passwordInput.TextContent != string.Empty)
            {
                // Clicking the register button sends the key press through the button's own
                // onClick, so the controller's listener handles it.
                register.button.OnPointerClick(new PointerEventData(EventSystem.current));
            }
        }
    }

    void ToggleValueChange(bool isOn)
    {
        register.Interactable = isOn;
    }

    public void StartTimeCount()
    {
        // The label starts as "重新发送(60)" in grey with a smaller font, and the button is disabled.
        sendCode.TextContent = "重新发送(" + timer + ")";
        sendCode.TextColor = new Color32(150, 150, 150, 255);
        sendCode.text.fontSize = 28;
        sendCode.Interactable = false;
        StartCoroutine(TimeCount());
    }

    IEnumerator TimeCount()
    {
        // Each pass waits one second, then shows the lower count. After 60 passes the label
        // briefly reads 0 before the button is restored and timer returns to 60.
        while (timer > 0)
        {
            yield return new WaitForSeconds(1);
            timer--;
            sendCode.TextContent = "重新发送(" + timer + ")";
        }
        if (timer <= 0)
        {
            sendCode.TextContent = "发送验证码";
            sendCode.TextColor = new Color32(50, 50, 50, 255);
            sendCode.text.fontSize = 30;
            sendCode.Interactable = true;
            timer = 60;
        }
    }
}
