/// <summary>
/// The guide screen. While guide is true, LineDraw keeps drawing under the pointer over the UI.
/// </summary>
public class GuideController : UIController
{
    public static bool guide;

    public GuideController()
        : base(UIType.GuideView, UILayer.Forward, UIDepth.Forward)
    {
    }
}
