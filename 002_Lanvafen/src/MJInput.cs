/*
 * Samples the mouse at most once per frame through Refresh, which the Track coroutine and every
 * property getter both call, so the first read in a frame updates all state and later reads see
 * the same values. The static constructor starts Track, so the state keeps updating even in frames
 * where nothing reads it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Mouse state taken once a frame: movement, drag distance since the last press, double click and
/// whether the last press began over the UI.
/// </summary>
public static class MJInput
{
    /// <summary>
    /// Two left presses less than 0.3 seconds apart count as a double click.
    /// </summary>
    const float doubleClickTime = 0.3f;

    static int frame = -1;
    /// <summary>
    /// Set when the class is first used, so the first delta is measured from that moment.
    /// </summary>
    static Vector3 lastMousePosition = Input.mousePosition;
    static Vector2 deltaPosition;
    static float dragOffset;
    static float lastClickTime = -1;
    static bool doubleClick;
    static bool alreadyHitUI;

    static MJInput()
    {
        MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(Track());
    }

    public static Vector2 DeltaPosition
    {
        get { Refresh(); return deltaPosition; }
    }

    public static float DragOffset
    {
        get { Refresh(); return dragOffset; }
    }

    public static bool HasDrag
    {
        // True once the mouse has travelled at least 0.5 pixels in total since the last press.
        get { return DragOffset >= 0.5f; }
    }

    public static bool DoubleClick
    {
        get { Refresh(); return doubleClick; }
    }

    public static bool AlreadyHitUI
    {
        get { Refresh(); return alreadyHitUI; }
    }

    public static float GetAxisScrollWheel()
    {
        return Input.GetAxis("Mouse ScrollWheel");
    }

    /// <summary>
    /// The pan movement: the mouse movement while the right or middle button is held.
    /// </summary>
    public static Vector2 GetDoubleMove()
    {
        return Input.GetMouseButton(1) || Input.GetMouseButton(2) ? DeltaPosition : Vector2.zero;
    }

    static IEnumerator Track()
    {
        while (true)
        {
            Refresh();
            yield return null;
        }
    }

    static void Refresh()
    {
        // Makes repeated calls within one frame no-ops, so the delta is not consumed twice.
        if (frame == Time.frameCount)
            return;
        frame = Time.frameCount;

        Vector3 mousePosition = Input.mousePosition;
        deltaPosition = mousePosition - lastMousePosition;
        lastMousePosition = mousePosition;
        doubleClick = false;

        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2))
        {
            dragOffset = 0;
            // Recorded only on a press, so it tells where the current press began, not where the
            // pointer is now.
            alreadyHitUI = EventSystem.current && EventSystem.current.IsPointerOverGameObject();
            if (Input.GetMouseButtonDown(0))
            {
                doubleClick = Time.time - lastClickTime < doubleClickTime;
                // After a double click the time resets to -1, so a third quick press starts a new
                // pair: presses at 1.0, 1.2 and 1.35 make only the one at 1.2 a double click.
                lastClickTime = doubleClick ? -1 : Time.time;
            }
        }
        else if (Input.GetMouseButton(0) || Input.GetMouseButton(1) || Input.GetMouseButton(2))
        {
            // Sums path length, not straight-line distance: moving 3 px right and then 3 px back
            // gives 6.
            dragOffset += deltaPosition.magnitude;
        }
    }
}
