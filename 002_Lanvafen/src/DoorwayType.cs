/// <summary>
/// Door kinds take values 0 to 3, and window kinds start at 10.
/// </summary>
public enum DoorwayType
{
    单开门,
    双开门,
    移门,
    门洞,
    普通窗=10,
    落地窗,
    飘窗,
    窗洞
}
