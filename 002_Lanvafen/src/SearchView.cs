using DG.Tweening;

/// <summary>
/// Starts a new design (blank, or traced from a picture) or searches the design works.
/// </summary>
public class SearchView : ViewPresenter
{
    public ImageView close;
    public InputFieldView input;
    public ImageView search;
    public ButtonView newDesign;
    public ButtonView fromPicture;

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
