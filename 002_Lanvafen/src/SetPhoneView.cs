/*
 * Phone-change panel fields. nextGroup is looked up on awake as the child named "NextGroup" under
 * m_transform.
 */
using UnityEngine;
using UnityEngine.UI;
using Lanvafen;

public class SetPhoneView : PersonalNextView
{
    public Transform nextGroup;

    public InputFieldView phoneInput;
    public InputFieldView codeInput;
    public Button newGetCode;
    public ButtonView submitBtn;

    protected override void WhenAwake()
    {
        base.WhenAwake();
        nextGroup = m_transform.Find("NextGroup");
    }
}
