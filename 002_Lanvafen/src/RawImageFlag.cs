/// <summary>
/// Raw image tags from None through CopyPic, valued 0 to 5.
/// </summary>
public enum RawImageFlag
{
    None,
    Goods,
    Plan,
    Avatar,
    Picture,
    CopyPic
}
