/*
 * View for the design-search page. On wake it hides itself and locates the paged scroll view, the
 * Select filter bar and that bar's TipImage marker. Show and Hide fade the canvas group in and out
 * over 0.4 seconds.
 */
using System;
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class FindDesignView : ViewPresenter {
    public ImageView back;
    public ImageView close;
    public InputFieldView input;
    public ImageView search;
    public ScrollViewPage scrollViewPage;
    public Transform select;
    public RectTransform tipimage;
    public GameObject noneResult;

    protected override void WhenAwake() {
        ViewGroup.alpha = 0;
        scrollViewPage = transform.Find("ScrollViewPage").GetComponent<ScrollViewPage>();
        select = m_transform.Find("Select");
        tipimage = select.Find("SelectItemGroup/TipImage") as RectTransform;
    }

    public override void Show(Action callback = null) {
        ShowTween = ViewGroup.DOFade(1, 0.4f);
        base.Show(callback);
    }

    public override void Hide(Action callback = null) {
        HideTween = ViewGroup.DOFade(0, 0.4f);
        base.Hide(callback);
    }
}
