using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Detail of a design work: picture, texts, and its comments, each cloned from commentItem (a reply
/// goes under the replyCommentRoot of the comment it answers).
/// </summary>
public class DesignInfoView : ViewPresenter
{
    public ImageView back;
    public RawImage picture;
    public Text dName;
    public Text author;
    public Text descript;
    public ButtonView open;
    public InputFieldView commentInput;
    public ButtonView send;
    public Transform commentGrid;
    public DesignInfoViewCommentItem commentItem;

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
