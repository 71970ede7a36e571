/// <summary>
/// Refreshes the reflection probes of one room, or of all rooms for an empty id.
/// </summary>
public class ProbesManager
{
    public void RefreshProbe(string roomid)
    {
        ReflectionProbeHelper.Refresh(roomid);
    }
}
