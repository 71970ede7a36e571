/// <summary>
/// None is 0, the value of any field left unset.
/// </summary>
public enum AccessLevel
{
    None,
    General,
    Designer,
    Enterprise
}
