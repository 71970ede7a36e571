/// <summary>
/// A named setting of the stored "localconfig" list.
/// </summary>
public class KeyValuePair
{
    #region 属性

    string key;
    string value;

    public string Key { get { return key; } set { key = value; } }
    public string Value { get { return value; } set { this.value = value; } }
    #endregion

    public KeyValuePair()
    {
    }

    public KeyValuePair(string key, string value)
    {
        this.key = key;
        this.value = value;
    }
}
