// Stands in for the ViveControllerInput UI input module and SteamVR's controller manager; no controller is ever attached.
using UnityEngine;

public class ViveControllerInput : MonoBehaviour
{
    public static ViveControllerInput Instance;
    public static Vector3 mousePosition;

    public SteamVR_ControllerManager ControllerManager;
    public RectTransform[] Cursors;

    void Awake()
    {
        Instance = this;
    }

    public bool GetButtonUp()
    {
        return false;
    }
}

public class SteamVR_ControllerManager : MonoBehaviour
{
    public GameObject right;
}
