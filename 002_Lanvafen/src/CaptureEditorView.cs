/*
 * Fades the capture editor view in and out over 0.4 seconds, starting fully transparent on awake.
 * When the view is destroyed, it destroys any texture held by the capture image, so the texture
 * goes with the view.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class CaptureEditorView : ViewPresenter 
{
    public RawImageView capture;

    public ButtonView share;

    public ButtonView download;

    public ButtonView save;

    public ButtonView giveup;

    public InputFieldView descript;

    protected override void WhenAwake()
    {
        ViewGroup.alpha = 0;
    }

    public override void Show(Action callback = null)
    {
        ShowTween = ViewGroup.DOFade(1f, 0.4f);
        base.Show(callback);
    }

    public override void Hide(Action callback = null)
    {
        HideTween = ViewGroup.DOFade(0f, 0.4f);
        base.Hide(callback);
    }

    private void OnDestroy()
    {
        if(capture.RawImageTexture)
        {
            DestroyImmediate(capture.RawImageTexture);
        }
    }
}
