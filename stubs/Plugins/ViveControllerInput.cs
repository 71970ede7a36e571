// Stands in for the ViveControllerInput UI input module and SteamVR's controller manager; no controller is ever attached.
using UnityEngine;

public class ViveControllerInput : MonoBehaviour
{
    public static ViveControllerInput Instance;
    public static Vector3 mousePosition;

    SteamVR_ControllerManager controllerManager;
    public RectTransform[] Cursors;

    void Awake()
    {
        Instance = this;
    }

    // As wired in the scene, else the controller manager of the camera rig that is active.
    public SteamVR_ControllerManager ControllerManager
    {
        get { return controllerManager != null ? controllerManager : SteamVR_ControllerManager.active; }
        set { controllerManager = value; }
    }

    public bool GetButtonUp()
    {
        return false;
    }
}

public class SteamVR_ControllerManager : MonoBehaviour
{
    internal static SteamVR_ControllerManager active;

    public GameObject right;

    void OnEnable()
    {
        active = this;
    }
}
