using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 装修分类视图: the second and third levels of a first-level category, or the one-key decorate
/// samples. A level's buttons are clones of secondItem and thirdItem.
/// </summary>
public class DecorateSortView : ViewPresenter
{
    public ImageView close;
    public TextView title;

    public GameObject categorys;
    public Transform seconds;
    public Transform thirds;
    public GameObject secondItem;
    public GameObject thirdItem;

    public GameObject samples;
    public ScrollViewPage sampleScroll;

    protected override void WhenAwake()
    {
        ViewGroup.alpha = 0;
    }

    public override void Show(Action callback = null)
    {
        ShowTween = ViewGroup.DOFade(1, 0.25f);
        base.Show(callback);
    }

    public override void Hide(Action callback = null)
    {
        HideTween = ViewGroup.DOFade(0, 0.25f);
        base.Hide(callback);
    }
}
