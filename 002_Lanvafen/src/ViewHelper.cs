using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The panel of the selected plan object (door, window, room …): Open shows the panel named after
/// the object's class (DoorwayController → UI/Prefabs/Control/DoorwayControlView) and Execute
/// runs the object's action of that name.
/// </summary>
public static class ViewHelper
{
    private static ISelect target;

    public static IControlView View { get; private set; }

    public static void Open(ISelect select, params object[] args)
    {
        Close();
        target = select;
        string name = select.GetType().Name.Replace("Controller", string.Empty).Replace("Control", string.Empty);
        GameObject prefab = Resources.Load<GameObject>("UI/Prefabs/Control/" + name + "ControlView");
        if (prefab == null)
        {
            return;
        }
        GameObject panel = UnityEngine.Object.Instantiate(prefab);
        panel.name = prefab.name;
        panel.transform.SetParent(Singleton<UIManager>.Instance.uiMiddle, false);
        View = panel.GetComponent<IControlView>();
        View.Open(args);
    }

    /// <summary>
    /// Closes the panel and unselects its object.
    /// </summary>
    public static void Close()
    {
        if (View != null)
        {
            View.Close();
            View = null;
        }
        if (target != null)
        {
            ISelect closing = target;
            target = null;
            closing.UnSelect();
        }
    }

    /// <summary>
    /// Calls the selected object's method marked [ActionName(action)], or named action.
    /// </summary>
    public static void Execute(string action, params object[] args)
    {
        if (target == null)
        {
            return;
        }
        // Walks up the classes too, so a base class's private action (WallSurfacesController.SetLength) is found.
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                ActionNameAttribute attribute = (ActionNameAttribute)Attribute.GetCustomAttribute(method, typeof(ActionNameAttribute));
                if ((attribute != null ? attribute.Name : method.Name) == action && method.GetParameters().Length == args.Length)
                {
                    method.Invoke(target, args);
                    return;
                }
            }
        }
        Debug.LogError("ViewHelper: " + target.GetType().Name + " has no action " + action);
    }
}
