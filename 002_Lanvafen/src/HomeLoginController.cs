/*
 * Binds the home-screen login view to LoginController on the Forward layer. The view is fully
 * transparent after Awake, and its ViewGroup fades in or out over half a second before the base
 * Show or Hide runs.
 */
using DG.Tweening;

public class HomeLoginController : LoginController {
    public HomeLoginController()
        : base(UIType.HomeLoginView, UILayer.Forward, UIDepth.Forward) {
    }
}

public class HomeLoginView : LoginView {
    protected override void WhenAwake() {
        base.WhenAwake();
        ViewGroup.alpha = 0;
    }

    protected override void WhenStart() {
        base.WhenStart();
    }

    public override void Show(System.Action callback = null) {
        ShowTween = ViewGroup.DOFade(1, 0.5f);
        base.Show(callback);
    }

    public override void Hide(System.Action callback = null) {
        HideTween = ViewGroup.DOFade(0, 0.5f);
        base.Hide(callback);
    }
}
