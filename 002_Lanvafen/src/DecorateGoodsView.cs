using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 装修商品视图: one category's goods (or the goods that can replace one), a page at a time. A
/// goods cell is dragged onto the room to place it; dragIcon follows the pointer meanwhile.
/// </summary>
public class DecorateGoodsView : ViewPresenter
{
    public ImageView back;
    public ImageView close;
    public TextView title;
    public ScrollViewPage scrollViewPage;
    public ImageView prev;
    public ImageView next;
    public GameObject noneResult;
    public RawImage dragIcon;

    protected override void WhenAwake()
    {
        ViewGroup.alpha = 0;
        dragIcon.gameObject.SetActive(false);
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
