/*
 * Base view for personal-center sub-pages, which slide in and fade in on show, then slide back and
 * fade out on hide. WhenAwake parks the page at x 0, fully transparent. Show builds a 0.4 s fade
 * to 1 joined with a move to x 180, and Hide builds the reverse; each sequence is built only when
 * the page is not already at its target. Update closes the whole personal stack when the user
 * clicks outside both this page and the personal page.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

/// <summary>
/// 1, 3, 4界面，只有关闭按钮，但是依赖View关系，不可销毁
/// </summary>
public class PersonalNextView : ViewPresenter
{
    public ImageView back;
    public ImageView close;
    private float xfrom;
    private float xTo;
    protected override void WhenAwake()
    {
        xfrom = 0;
        //动画移动距离的终点坐标，之前的211太大，导致移动距离过大，停下去之前显示个人中心图片
        xTo = 180;
        m_transform.anchoredPosition = new Vector2(xfrom, m_transform.anchoredPosition.y);
        ViewGroup.alpha = 0;
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Acts only while MainView is loaded and this page is the current UI's view, so pages
            // stacked below it do not react to the same click.
            if (!Singleton<UIManager>.Instance.LoadedUI(UIType.MainView))
            {
                return;
            }
            Transform mainView = Singleton<UIManager>.Instance.GetController(Singleton<UIManager>.Instance.currentUI).View.transform;
            if (mainView != m_transform)
                return;
            if (Singleton<UIManager>.Instance.LoadedUI(UIType.PurePersonalView))
            {
                Transform personalView = Singleton<UIManager>.Instance.GetController(UIType.PurePersonalView).View.transform;
                // A click that hits neither this page nor the personal page closes the chain,
                // including the personal page.
                if (!UIUtility.IsHitUI(mainView) && !UIUtility.IsHitUI(personalView))
                {
                    Singleton<PersonalModel>.Instance.CheckClose(true);
                }
            }
        }
    }
    public override void Show(Action callback = null)
    {
        // The sequence is stored in ShowTween before base.Show is called; if the page is already
        // at xTo, no sequence is built here.
        if (m_transform.anchoredPosition.x != xTo)
        {
            ShowTween = DOTween.Sequence();
            (ShowTween as Sequence).Append(ViewGroup.DOFade(1, 0.4f));
            (ShowTween as Sequence).Join(m_transform.DOAnchorPos(new Vector2(xTo, m_transform.anchoredPosition.y), 0.4f).SetEase(Ease.InOutSine));
        }
        base.Show(callback);
    }
    public override void Hide(Action callback = null)
    {
        if (m_transform.anchoredPosition.x != xfrom)
        {
            HideTween = DOTween.Sequence();
            (HideTween as Sequence).Append(ViewGroup.DOFade(0, 0.4f));
            (HideTween as Sequence).Join(m_transform.DOAnchorPos(new Vector2(xfrom, m_transform.anchoredPosition.y), 0.4f).SetEase(Ease.InOutSine));
        }
        base.Hide(callback);
    }
}
