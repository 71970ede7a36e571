using Lanvafen.Http;
using Lanvafen.MelvoVio;

/// <summary>
/// The service terms opened from the register page, which back shows again.
/// </summary>
public class ServerContentController : UIController
{
    /// <summary>
    /// Type of the terms in the server's content config.
    /// </summary>
    private const int contentType = 1;

    public ServerContentController()
        : base(UIType.ServerContentView, UILayer.Forward, UIDepth.Forward)
    {
    }

    protected override void SetView()
    {
        (view as ServerContentView).back.AddClickListener(go => Singleton<UIManager>.Instance.BackUI());
        APIHelper.GetContentConfig(contentType, (content, status) =>
        {
            if (status == HTTPStatus.OK && view != null)
            {
                (view as ServerContentView).textContent.TextContent = content.Content;
            }
        });
    }
}
