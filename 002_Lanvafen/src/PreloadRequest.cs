/// <summary>
/// A queued page load; it waits while previousRequest is set.
/// </summary>
public class PreloadRequest
{
    public PreloadRequest previousRequest;
}
