using System;

/// <summary>
/// The name under which ViewHelper.Execute finds a method of the selected object.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class ActionNameAttribute : Attribute
{
    public ActionNameAttribute(string name)
    {
        Name = name;
    }

    public string Name { get; private set; }
}
