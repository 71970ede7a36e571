/*
 * Polled once per frame from Main.Update, it turns keyboard and mouse state into actions. The
 * batch-wallpaper flag is refreshed in every view. Undo, redo and right-click are bound to the
 * current plan's handlers only in 3D view with a plan loaded. The two-argument HotKey routes a key
 * type to its checker, which invokes the given action when its key combination occurs this frame.
 */
using UnityEngine;

public class HotKeyManager : ISingleton<HotKeyManager>
{
    public static void HotKey()
    {
        HotKeyManager.HotKey(HotKeyType.BatchWall, null);
        // Guards the arguments below, which dereference Common.CurPlan before any key is checked.
        if (!Main.Is2DView && Common.CurPlan != null)
        {
            HotKeyManager.HotKey(HotKeyType.Undo, Common.CurPlan.OnUndo);
            HotKeyManager.HotKey(HotKeyType.Redo, Common.CurPlan.OnRedo);
            HotKeyManager.HotKey(HotKeyType.RightClick, Common.CurPlan.decoratemanager.RightClick);
        }

        if (Input.GetKeyDown("k"))
        {
            Debug.Log(Singleton<UIManager>.Instance.currentUI);
        }
    }

    /// <summary>
    /// Unlisted types do nothing. Undo, Redo and RightClick invoke the action without a check, so
    /// it must be non-null.
    /// </summary>
    public static void HotKey(HotKeyType hotkey, System.Action action)
    {
        switch (hotkey)
        {
            case HotKeyType.Undo:
                Undo(action);
                break;
            case HotKeyType.Redo:
                Redo(action);
                break;
            case HotKeyType.BatchWall:
                BatchWall(action);
                break;
            case HotKeyType.RightClick:
                RightClick(action);
                break;
            default:
                break;
        }
    }

    public static void Undo(System.Action action)
    {
        if (Input.GetKey("left ctrl") || Input.GetKey("right ctrl"))
        {
            // GetKeyDown fires only in the frame Z goes down, so holding Ctrl+Z undoes once per
            // press.
            if (Input.GetKeyDown("z"))
            {
                Debug.Log(Main.CurState + ",,," + Main.Is2DView
                    + ",,," + Singleton<UIManager>.Instance.currentUI);
                action.Invoke();
            }
        }
    }

    public static void Redo(System.Action action)
    {
        if (Input.GetKey("left ctrl") || Input.GetKey("right ctrl"))
        {
            if (Input.GetKeyDown("y"))
            {
                action.Invoke();
            }
        }
    }

    public static void BatchWall(System.Action action)
    {
        // Set every frame, so the flag is true exactly while either Ctrl is held.
        if (Input.GetKey("left ctrl") || Input.GetKey("right ctrl"))
        {
            Global.IsBatchWallpaper = true;
        }
        else
        {
            Global.IsBatchWallpaper = false;
        }
    }

    static void RightClick(System.Action action)
    {
        if (InputPag.Instance.InputClickUp(1))
        {
            action.Invoke();
        }
    }
}
