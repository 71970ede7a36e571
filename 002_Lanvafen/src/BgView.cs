/*
 * On hide, fades the view group's alpha to zero over half a second, set before base hiding runs.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class BgView : ViewPresenter
{
    public override void Hide(Action callback = null)
    {
        HideTween = ViewGroup.DOFade(0, 0.5f);
        base.Hide(callback);
    }
}
