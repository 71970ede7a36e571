/*
 * Single gallery picture view that fades in and out over 0.4 seconds. On a left click while it is
 * the current UI, it hands UIUtility.IsHitUI its own transform with a handler that destroys the
 * view.
 */
using UnityEngine;
using DG.Tweening;
using System;

/// <summary>
/// 图集库：单个图片.
/// </summary>
public class PictureGallerysItemView : ViewPresenter
{
    public RawImageView picture;

    public ButtonView share;

    public ButtonView download;

    public ButtonView close;

    public TextView descript;
    protected override void WhenAwake()
    {
        // Starts transparent so that the Show tween can fade it in.
        ViewGroup.alpha = 0;
    }

    public override void Show(Action callback = null)
    {
        ShowTween = ViewGroup.DOFade(1, 0.4f);
        base.Show(callback);
    }

    public void Update()
    { 
        if (Input.GetMouseButtonDown(0))
        {
            if (Singleton<UIManager>.Instance.currentUI == UIType.PictureGallerysItemView)
            {
                UIUtility.IsHitUI(MyTransform, null, () =>
                    {
                        Singleton<UIManager>.Instance.DestroyUI(UIType.PictureGallerysItemView);
                    });
            }
        }
    }

    public override void Hide(Action callback = null)
    {
        HideTween = ViewGroup.DOFade(0, 0.4f);
        base.Hide(callback);
     }
}
