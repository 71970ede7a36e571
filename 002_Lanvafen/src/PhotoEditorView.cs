/*
 * Photo editor view that fades its canvas group in and out over 0.4 seconds. On a left click while
 * it is the current UI, it hands UIUtility.IsHitUI a handler that destroys the view.
 */
using UnityEngine;
using Lanvafen.MelvoVio;
using DG.Tweening;
using UnityEngine.UI;
using System;

public class PhotoEditorView : ViewPresenter
{
    public ButtonView share;

    public ButtonView download;

    public ButtonView delete;

    public ButtonView setCover;

    public InputFieldView descript;

    public Text picName;

    public PictureBrowser picturebrowser;

    protected override void WhenAwake()
    {
        // Starts fully transparent so that Show can fade it in.
        ViewGroup.alpha = 0;
        picturebrowser = m_transform.Find("Panel/PictureBrowser").GetComponent<PictureBrowser>();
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
            if (Singleton<UIManager>.Instance.currentUI == UIType.PhotoEditorView)
            {
                // The browser's parent panel is the area the click is tested against.
                UIUtility.IsHitUI(picturebrowser.transform.parent, null, () =>
                    {
                        Singleton<UIManager>.Instance.DestroyUI(UIType.PhotoEditorView);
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
