/*
 * Holds the name input field and submit button used by SetNameController.
 */
using UnityEngine;
using Lanvafen;

public class SetNameView : PersonalNextView
{
    public InputFieldView nameInput;
    public ButtonView submitBtn;
}
