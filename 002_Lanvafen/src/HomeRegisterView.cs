/*
 * Registration view that starts fully transparent and shows or hides by fading ViewGroup alpha
 * over 0.5 s. The tween is assigned before the base Show or Hide is called with the callback.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class HomeRegisterView : RegisterView
{
    protected override void WhenAwake()
    {
        base.WhenAwake();
        ViewGroup.alpha = 0;
    }

    public override void Show(Action callback = null)
    {
        ShowTween = ViewGroup.DOFade(1, 0.5f);
        base.Show(callback);
    }

    public override void Hide(Action callback = null)
    {
        HideTween = ViewGroup.DOFade(0, 0.5f);
        base.Hide(callback);
    }
}
