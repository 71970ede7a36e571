/// <summary>
/// The chat page; the address-book items add the picked members under
/// RightPanel/BeginGroupChatPanel/Scroll View/Grid.
/// </summary>
public class ChatView : PersonalNextView
{
}
