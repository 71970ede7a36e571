/// <summary>
/// Opens NormalLoginView on the Forward layer at LastDepth, with LoginController's behaviour.
/// </summary>
public class NormalLoginController : LoginController {
    public NormalLoginController()
        : base(UIType.NormalLoginView, UILayer.Forward, UIDepth.LastDepth) {
    }
}
