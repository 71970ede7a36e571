/*
 * Exposes the take-photo, select-photo and cancel buttons that SetAvatarController listens to.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetAvatarView : PersonalNextView
{
    public ButtonView takePhoto;
    public ButtonView selectPhoto;
    public ButtonView cancel;
}
