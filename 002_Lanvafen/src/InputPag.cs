using UnityEngine;

/// <summary>
/// The pointer for the scene, button by button (0 left, 1 right, 2 middle). Unity reports the first touch as the
/// left mouse button, so touch goes through the same calls.
/// </summary>
public class InputPag : Singleton<InputPag>
{
    /// <summary>
    /// The button was let go this frame.
    /// </summary>
    public bool InputClickUp(int button)
    {
        return Input.GetMouseButtonUp(button);
    }

    /// <summary>
    /// The button is down and the pointer has been dragged since it was pressed.
    /// </summary>
    public bool InputHold(int button)
    {
        return Input.GetMouseButton(button) && MJInput.HasDrag;
    }

    /// <summary>
    /// The button is down and the pointer moved this frame.
    /// </summary>
    public bool InputMove(int button)
    {
        return Input.GetMouseButton(button) && MJInput.DeltaPosition != Vector2.zero;
    }

    /// <summary>
    /// The button is down this frame.
    /// </summary>
    public bool InputStation(int button)
    {
        return Input.GetMouseButton(button);
    }

    public bool InputDoubleClick()
    {
        return MJInput.DoubleClick;
    }

    public float InputGetAxis(string axisName)
    {
        return Input.GetAxis(axisName);
    }

    public Vector3 InputPosition()
    {
        return Input.mousePosition;
    }
}
