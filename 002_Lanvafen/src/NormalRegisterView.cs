/*
 * Registration view that slides to x 180, or to x 0 when offsetShow is false, and slides out to x
 * -760, each over 0.3 s.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class NormalRegisterView : RegisterView
{
    /// <summary>
    /// RegisterController.PassValue sets this to false when the normal view is moved to Forward
    /// depth.
    /// </summary>
    public bool offsetShow = true;

    public override void Show(Action callback = null)
    {
        ShowTween = m_transform.DOAnchorPos(new Vector2(offsetShow ? 180 : 0, 0), 0.3f);
        base.Show(callback);
    }

    public override void Hide(Action callback = null)
    {
        HideTween = m_transform.DOAnchorPos(new Vector2(-760, 0), 0.3f);
        base.Hide(callback);
    }
}
