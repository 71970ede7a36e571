/*
 * Login panel that starts off-screen at x -760. It slides to x 180, or to 0 when offsetShow is
 * false, over half a second, and Hide slides it back.
 */
using DG.Tweening;
using UnityEngine;

public class NormalLoginView : LoginView {
    public bool offsetShow = true;

    protected override void WhenAwake() {
        base.WhenAwake();
        m_transform.anchoredPosition = new Vector2(-760, 0);
    }

    public override void Show(System.Action callback = null) {
        ShowTween = m_transform.DOAnchorPos(new Vector2(offsetShow ? 180 : 0, 0), 0.5f);
        base.Show(callback);
    }

    public override void Hide(System.Action callback = null) {
        HideTween = m_transform.DOAnchorPos(new Vector2(-760, 0), 0.5f);
        base.Hide(callback);
    }
}
