/*
 * Boots the application from a scene object: Awake configures storage, the API client, logging,
 * tweening and the UI, then starts a web config sync. Start runs as a coroutine. It wires menu,
 * camera and event handlers through Init and waits for the web config. It then prebuilds hidden
 * views and either opens a plan file named on the command line or shows the personal or login
 * view. Once the sync finishes, it compares versions and may add an update checker. Update keeps
 * the UI root scaled to the screen, and the quit, pause and destroy handlers record usage time,
 * detach handlers and guard quitting.
 */
using System.Collections;
using DG.Tweening;
using Lanvafen;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using Lanvafen.Http;
using UnityEngine;
using UnityEngine.Events;

public class Driver : MonoBehaviour
{
    public string address;
    public string key;
    public string channel;

    public static GlobalFunc globalFunc;

    public static MenuBarBehaviour behaviour;

    /// <summary>
    /// Last seen screen size; both start at zero, so the first Update call always resizes the UI
    /// root.
    /// </summary>
    int screenW;
    int screenH;


    void Awake()
    {
        StorageHelper.Key = key;
        // An empty inspector value falls back to the built-in default, and the resulting address
        // goes to both ConfigHelper and APIHelper.
        if (string.IsNullOrEmpty(address)) address = "https://api.planner.example/";
        ConfigHelper.Address = address;
        ConfigHelper.Channel = string.IsNullOrEmpty(channel) ? "HouseBox" : channel;
        APIHelper.Init(address, key, ConfigHelper.DeviceId);
        gameObject.AddComponent<MJLogHandler>();
        globalFunc = new GlobalFunc();
        DOTween.Init();
        Singleton<UIManager>.Instance.DoInit();
        ConfigHelper.SyncWebConfig();


        // Called directly so the UI root is sized before the first frame rather than one frame
        // later.
        Update();

    }

    IEnumerator Start()
    {
        Init();
        // Waits frame by frame until the web config has a non-empty Flag, since PicturePath below
        // is read from that config.
        while (string.IsNullOrEmpty(ConfigHelper.WebConfig.Flag))
        {
            yield return null;
        }

        Singleton<UIManager>.Instance.picturePath = ConfigHelper.WebConfig.PicturePath;
        GlobalValue._2DParent.gameObject.AddComponent<LineDraw>().enabled = false;
        // Each of these two views is shown to obtain its controller, then hidden at once with
        // Display(false).
        Singleton<UIManager>.Instance.ShowUI(UIType.SetSunView, null);
        (Singleton<UIManager>.Instance.GetController(UIType.SetSunView) as SetSunController).Display(false);

        Singleton<UIManager>.Instance.ShowUI(UIType.SetFloorHeightView, null);
        (Singleton<UIManager>.Instance.GetController(UIType.SetFloorHeightView) as SetFloorHeightController).Display(false);

        AccessLevel level = UserHelper.AuthLevel;
        string[] commandArgs = System.Environment.GetCommandLineArgs();
        if (commandArgs.Length == 3 && commandArgs[1] == "/o" && commandArgs[2].ToLower().EndsWith(".m3d"))
        {
            ReadHousePlanFile(commandArgs[2]);
            yield break;
        }
        if (level != AccessLevel.None)
        {
            Singleton<UIManager>.Instance.ShowUI(UIType.PurePersonalView, null);

            UserHelper.GetUserInfo((status) =>
            {
            });
        }
        else
        {
            Singleton<UIManager>.Instance.ShowUI(UIType.BgView, null);
            Singleton<UIManager>.Instance.ShowUI(UIType.HomeLoginView, null);
        }
        string updateVersion = ConfigHelper.GetConfigValue("UpdateVersion", string.Empty);
        if (!string.IsNullOrEmpty(updateVersion))
        {
            if (updateVersion == ConfigHelper.Version)
            {
                HTTPEvents.InfoTipsHandle("已更新到最新版本！");
            }
            // Cleared after the comparison, so the tip appears at most once, on the first start
            // after the stored version value was set.
            ConfigHelper.SetConfigValue("UpdateVersion", string.Empty);
        }

        while (!ConfigHelper.SyncDone)
        {
            yield return null;
        }

        if (!string.IsNullOrEmpty(ConfigHelper.WebConfig.LatestVersion) && !string.IsNullOrEmpty(ConfigHelper.Version))
        {
            // Dots are stripped and the digits compared as integers, e.g. 1.2.3 becomes 123
            // against 1.2.2 as 122, so the update checker is added; a non-digit part makes
            // int.Parse throw.
            string latestVersion = ConfigHelper.WebConfig.LatestVersion.Replace(".", string.Empty);
            string version = ConfigHelper.Version.Replace(".", string.Empty);
            if (int.Parse(latestVersion) > int.Parse(version))
            {
                gameObject.AddComponent<CheckForUpdate>();
            }
        }
    }

    void Update()
    {
        if (screenW != Screen.width ||
            screenH != Screen.height)
        {
            screenW = Screen.width;
            screenH = Screen.height;
            // Height is fixed at 1536 units and width follows the aspect ratio: 1920x1080 gives
            // 1536*1920/1080 ≈ 2730.7, and the 1F makes the division fractional.
            Singleton<UIManager>.Instance.uiRoot.sizeDelta = new Vector2(1536 * screenW * 1F / screenH, 1536);
        }
    }

    void OnDestroy()
    {
        // Time.time is seconds since startup, stored as text.
        ConfigHelper.UsageTime = Time.time.ToString();


        // Detaches the ReplaceList and unauthorized handlers that Init attached, so static events
        // stop calling into this destroyed object.
        EventDispatcher.RemoveListener<string>(MyEventType.ReplaceList, globalFunc.ReplaceList);
        HTTPEvents.OnUnAuthEvent -= HTTPEvents_OnUnAuthEvent;
        Singleton<UIManager>.Instance.Release();
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            ConfigHelper.UsageTime = Time.time.ToString();
        }
    }

    void Init()
    {
        EffectControlView.InitEnvironment();
        MenuBar bar = GUIManager.Load("UI/Prefabs/Control/MenuBar", BehaviourTarget.DrawHouse) as MenuBar;
        behaviour = new MenuBarBehaviour();
        bar.OnPlanBehaviour += behaviour.Action;
        GUIManager.Hide("UI/Prefabs/Control/MenuBar");

        CameraControlView.OnSwitchCameraView += behaviour.OnSwitchCameraView;
        CameraControl.OnSwitchCameraDone += behaviour.CameraControlUI_OnSwitchCameraDone;
        GUIManager.Hide("UI/Prefabs/Control/CameraControl");

        EventDispatcher.AddListener<string>(MyEventType.ReplaceList, globalFunc.ReplaceList);
        EventDispatcher.AddListener<string>(MyEventType.SelectPlan, (s) =>
        {
            Singleton<DataController>.Instance.SelectPlanChangeRoomName(s);
            ViewHelper.Close();

        });
        HTTPEvents.OnUnAuthEvent += HTTPEvents_OnUnAuthEvent;
        Singleton<DataController>.Instance.CheckInit(string.Empty);
    }

    /// <summary>
    /// Any unauthorized HTTP response logs the user out; both arguments are ignored.
    /// </summary>
    void HTTPEvents_OnUnAuthEvent(int arg1, string arg2)
    {
        UserHelper.Logout();
        GlobalFunc.LoginOutCallback();
    }

    void ReadHousePlanFile(string path)
    {
        HousePlanFile file = StorageHelper.ReadBinary<HousePlanFile>(path);
        UnityAction action = () =>
        {
            // Plan and info get the same fresh id, so opening a file never reuses the id stored in
            // it.
            string id = System.Guid.NewGuid().ToString();
            file.Plan.Id = id;
            file.Info.Id = id;
            GlobalFunc.NewPlan(file.Info, file.Plan, true);
        };
        if (!string.IsNullOrEmpty(file.Password))
        {
            // A passworded file opens only through this prompt; the quit button exits the
            // application.
            MessageBoxView.DisplayWithInput("访问验证", "请输入访问密码", "验证", "退出", string.Empty,
                () =>
                {
                    // Only the stored password opens the plan; any other input quits as 退出 does.
                    if (MessageBoxView.Instance.input.TextContent == file.Password)
                        action();
                    else
                        Application.Quit();
                }, () =>
                {
                    Application.Quit();
                }, null);
        }
        else
        {
            action();
        }
    }

    void OnApplicationQuit()
    {
        // Unless GlobalFunc.allowQuitting is set, the quit is cancelled and handed to
        // GlobalFunc.QuitApplication(false).
        if (!GlobalFunc.allowQuitting)
        {
            Application.CancelQuit();
            GlobalFunc.QuitApplication(false);
        }
    }
}
