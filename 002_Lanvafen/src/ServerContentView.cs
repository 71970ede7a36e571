/*
 * Panel that starts fully transparent and fades its ViewGroup to 1 or 0 over 0.3 seconds. Show and
 * Hide store the tween in ShowTween or HideTween before handing over to the base class.
 */
using UnityEngine;
using DG.Tweening;

public class ServerContentView : ViewPresenter
{
    public ImageView back;
    public TextView textContent;
    public TextView title;

    protected override void WhenAwake()
    {
        ViewGroup.alpha = 0;
    }

    public override void Show(System.Action callback = null)
    {
        ShowTween = ViewGroup.DOFade(1, 0.3f);
        base.Show(callback);
    }

    public override void Hide(System.Action callback = null)
    {
        HideTween = ViewGroup.DOFade(0, 0.3f);
        base.Hide(callback);
    }
}
