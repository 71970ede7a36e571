/*
 * Switches between preset camera views, each kept as a child named after its CameraView value,
 * when the camera control UI raises switch events. A switch hides the old view, copies the old
 * camera onto a shared easing camera, and a coroutine blends that camera toward the new one; only
 * then is the new view shown, its CameraBehaviour picked up and OnSwitchCameraDone raised. Update
 * blocks the active behaviour while a press starts over UI, handles Escape and Alt+V for the VR
 * view, and watches a smoothed frame rate. Layout code calls CorrectCamera to fit every view and
 * the navigation map to the scene bounds.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// 相机系统. 
/// </summary>
public class CameraControl : MonoBehaviour
{
    public NavigationViewBehaviour navBehaviour;
    public CameraView LastView;
    public CameraView CurrentView;
    public CameraView DefaultView;
    //以下是相机之间切换时使用到的
    public Camera easingCamera;
    /// <summary>
    /// True from the start of a blend coroutine until CameraEasingFinished clears it; a switch
    /// arriving meanwhile uses it to cut the running blend short.
    /// </summary>
    bool easing = false;
    /// <summary>
    /// Child transform of the view being switched to, found by enum name; the performance dialog
    /// hides and restores it.
    /// </summary>
    Transform viewObject;
    /// <summary>
    /// Reassigned each time a switch completes; drag offsets move it and the two enable flags
    /// toggle it.
    /// </summary>
    private CameraBehaviour cameraBehaviour;
    private bool enableBehaviour = true;

    //切换相机后的响应事件
    public static event SwitchCameraView OnSwitchCameraDone;
    /// <summary>
    /// The active behaviour runs only while this is false and enableBehaviour is true; both setters
    /// recompute the same expression, so whichever flag changes last leaves the component in the
    /// right state.
    /// </summary>
    private bool alreadyHitUI;
    private bool disableNavView = false;
    private bool openNavView = true;

    public Camera NavViewCamera
    {
        get
        {
            return navBehaviour.navCamera;
        }
    }

    /// <summary>
    /// 是否允许相机行为
    /// </summary>
    public bool EnableBehaviour
    {
        set
        {
            enableBehaviour = value;
            if (cameraBehaviour)
            {
                cameraBehaviour.enabled = !alreadyHitUI && enableBehaviour;
            }
        }
    }

    /// <summary>
    /// 鼠标左键是否已经点击UI
    /// </summary>
    private bool AlreadyHitUI
    {
        set
        {
            alreadyHitUI = value;
            if (cameraBehaviour)
            {
                cameraBehaviour.enabled = !alreadyHitUI && enableBehaviour;
            }
        }
    }

    /// <summary>
    /// 设置是否开启地图右上角的导航显示
    /// </summary>
    public bool OpenNavView
    {
        set
        {
            openNavView = value;
            // The navigation panel root is the navigation camera's grandparent; it is shown only
            // when openNavView is true and disableNavView is false.
            GameObject go = NavViewCamera.transform.parent.parent.gameObject;
            go.SetActive(!disableNavView && openNavView);
        }
    }

    /// <summary>
    /// 设置是否开启地图右上角的导航显示
    /// </summary>
    private bool DisableNavView
    {
        set
        {
            disableNavView = value;
            GameObject go = NavViewCamera.transform.parent.parent.gameObject;
            go.SetActive(!disableNavView && openNavView);
        }
    }

    /// <summary>
    /// 帧率持续过低时弹出性能警告
    /// </summary>
    private float deltaTime = 0.0f;
    private float totalTime = 0.0f;
    private bool nonTips = false;

    private static CameraControl instance;

    void Awake()
    {
        // Whichever instance awakens last is the one Instance returns.
        instance = this;

        // Static events, so the handlers are removed again in OnDestroy.
        CameraControlView.OnSwitchCameraView += OnSwitchCameraView;
        CameraControlView.OnDragOffset += OnDragOffset;

        // 这里实例化相机跟UI
        GUIManager.Load("UI/Prefabs/Control/CameraControl", new object[] { DefaultView });
    }

    public static CameraControl Instance { get { return instance; } }

    /// <summary>
    /// 纠正相机的位置, 在布局完成以后调用
    /// </summary>
    /// <param name="layoutCenter">布局的中心</param>
    /// <param name="layoutSize">布局的边界</param>

    public void CorrectCamera(Vector3 layoutCenter, Vector3 wanderCenter, Vector3 roomCenter, Vector2 layoutSize)
    {
        //选中商品视角不需要矫正镜头
        if (LastView == CameraView.GoodsView)
        {
            // Leaving early also skips the navigation map correction.
            return;
        }

        // 这里指所有相机参数需要根据当前的布局作一定的调整, 否则很可能会拉不到布局
        CameraBehaviour[] behaviours = transform.GetComponentsInChildren<CameraBehaviour>(true);
        foreach (CameraBehaviour beha in behaviours)
        {
            // The type test is exact, so a subclass of these behaviours gets the layout overload.
            // Roaming and VR views are placed from the wander and room centres, all others from
            // the layout centre and size.
            if (beha.GetType() == typeof(RoamingViewBehaviour) || beha.GetType() == typeof(VRViewBehaviour))
            {
                beha.CorrectPosition(wanderCenter, roomCenter);
            }
            else
            {
                beha.CorrectPosition(layoutCenter, layoutSize);
            }
        }
        CorrectNavView(layoutCenter, layoutSize);
    }

    public void CorrectNavView(Vector3 layoutCenter, Vector2 layoutSize)
    {
        NavViewCamera.transform.localPosition = new Vector3(layoutCenter.x, layoutCenter.z, NavViewCamera.transform.localPosition.z);
        // Fits the larger layout side plus a margin of 2; for a size of (8, 12), (12 + 2) / 2
        // gives an orthographic size of 7. A zero size falls back to 10.
        NavViewCamera.orthographicSize = layoutSize == Vector2.zero ? 10 : (Mathf.Max(layoutSize.x, layoutSize.y) + 2) / 2.0f;
        // Scaled relative to size 10, so size 7 gives 0.7.
        navBehaviour.sector.transform.localScale = Vector3.one * NavViewCamera.orthographicSize / 10.0f;
        navBehaviour.background.transform.position = new Vector3(layoutCenter.x, -1, layoutCenter.z);
        // Twice the orthographic size over 10, 1.4 for size 7, with a fixed extra factor on x
        // only.
        navBehaviour.background.transform.localScale = NavViewCamera.orthographicSize * 2.0f / 10.0f * new Vector3(1.0791667f, 1, 1);
   }

    public CameraBehaviour GetCameraBehaviour(CameraView cameraView)
    {
        // Inactive children are searched too, so this works for a view that is currently hidden.
        return transform.Find(cameraView.ToString()).GetComponentInChildren<CameraBehaviour>(true);
    }

    public CameraParameter GetCameraParameter(CameraView cameraView)
    {
         return GetCameraBehaviour(cameraView).Parameter;
    }

    /// <summary>
    /// 获取所有的相机参数，如果没有UI，取出来的参数值不对
    /// </summary>
    public Dictionary<CameraBehaviour, CameraParameter> CameraParameters
    {
        get
        {
            // Inactive children are included, so hidden views appear in the result too. The getter
            // builds a new dictionary on every call, and the setter writes back only the
            // behaviours it is given.
            CameraBehaviour[] behaviours = transform.GetComponentsInChildren<CameraBehaviour>(true);
            Dictionary<CameraBehaviour, CameraParameter> parameters = new Dictionary<CameraBehaviour, CameraParameter>();
            foreach (CameraBehaviour beha in behaviours)
            {
                parameters.Add(beha, beha.Parameter);
            }
            return parameters;
        }
        set
        {
            foreach (KeyValuePair<CameraBehaviour, CameraParameter> parameter in value)
            {
                parameter.Key.Parameter = parameter.Value;
            }
        }
    }

    /// <summary>
    /// Toggles every T under this object, active or not, and returns isOn unchanged.
    /// </summary>
    private bool SwitchCameraEffect<T>(bool isOn) where T : MonoBehaviour
    {
        // 切换所有相机的效果
        T[] behaviours = GetComponentsInChildren<T>(true);
        foreach (T behaviour in behaviours)
        {
            behaviour.enabled = isOn;
        }
        return isOn;
    }

    /// <summary>
    /// Presses and scrolls decide whether the gesture started over UI. Releases clear that state,
    /// then keyboard shortcuts and the frame rate watch run.
    /// </summary>
    void Update()
    {
        // 控制相机的行为
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2) || Input.mouseScrollDelta != Vector2.zero)
        {
            // 在与UGUI交互时禁用其他相机的行为
            AlreadyHitUI =
                EventSystem.current && (
                    EventSystem.current.IsPointerOverGameObject()
                    || (Input.touchCount > 0 && EventSystem.current.IsPointerOverGameObject(Input.touches[0].fingerId))
                );
        }
        // Releasing any mouse button, or ending or cancelling the first touch, ends the gesture so
        // the behaviour can run again.
        if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1) || Input.GetMouseButtonUp(2)
            || Input.touchCount > 0 && (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled))
        {
            AlreadyHitUI = false;
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape leaves VR by reloading the control UI with the previous view; from any other
            // view it quits.
            if (CurrentView == CameraView.VRView) //当前在VR相机，返回上一相机
            {
                GUIManager.Load("UI/Prefabs/Control/CameraControl", LastView);
                Application.runInBackground = false;
            }
            else
            {
                GlobalFunc.QuitApplication();
            }
        }

        // 切换VR视角
        if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.V))
        {
            // Alt+V toggles VR only from the bird, roaming or VR views; entering VR keeps the app
            // running in the background, and leaving turns that off.
            if (CurrentView == CameraView.BirdView || CurrentView == CameraView.VRView || CurrentView == CameraView.RoamingView)
            {
                if (CurrentView != CameraView.VRView)
                {
                    GUIManager.Load("UI/Prefabs/Control/CameraControl", CameraView.VRView);
                    Application.runInBackground = true;
                }
                else
                {
                    GUIManager.Load("UI/Prefabs/Control/CameraControl", LastView);
                    Application.runInBackground = false;
                }
            }
        }

        if (!nonTips)
        {
            // Each frame moves the average 10% toward the new frame time; an average of 0.1 s and
            // a 0.3 s frame give 0.12 s, about 8.3 fps.
            deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
            float fps = 1.0f / deltaTime;
            if (fps < 5)
            {
                totalTime += Time.deltaTime;
            }
            else
            {
                totalTime = 0;
            }
            // Reached after more than 30 seconds without one frame at 5 fps or more. Continue
            // shows the view again and ends the checks; close quits.
            if (totalTime > 30)
            {
                totalTime = 0;
                // 隐藏
                if (viewObject)
                {
                    viewObject.gameObject.SetActive(false);
                }
                MessageBoxView.DisplayWithContent("性能警告", "您的机器标准达不到最低配置要求，可能无法正常使用！", "继续使用", "关闭软件", string.Empty, () =>
                {
                    if (viewObject)
                    {
                        viewObject.gameObject.SetActive(true);
                    }
                    nonTips = true;
                }, () =>
                {
                    GlobalFunc.QuitApplication(true);
                }, () =>
                {
                });
            }
        }
    }

    /// <summary>
    /// 鼠标拖动，移动相机
    /// </summary>
    private void OnDragOffset(Vector2 offset)
    {
        // Offset is scaled by frame time times 10 before the active behaviour applies it.
        cameraBehaviour.Move(offset * Time.deltaTime * 10); //太卡增加速度
    }

    /// <summary>
    /// 在UICamera中切换视角的时候响应
    /// </summary>
    /// <param name="lastView">之前的CameraView</param>
    /// <param name="currentView">当前的CameraView</param>
    private void OnSwitchCameraView(CameraView lastView, CameraView currentView)
    {
        Camera currentCamera;
        // CameraView.None marks the first switch, when no prior view exists.
        if (lastView == global::CameraView.None) //窗体打开第一次进入运行
        {
            viewObject = transform.Find(currentView.ToString());
            // No blend on the first switch: the view is shown and the done event raised at once.
            CameraEasingFinished(lastView, currentView);
            currentCamera = viewObject.GetComponentInChildren<Camera>();
        }
        else
        {
            if (easing) //过渡过程中又开始第二次过渡,直接用老值计算新值过渡
            {
                // viewObject still points at the interrupted target, so that view is shown and the
                // new pair recorded, without raising OnSwitchCameraDone. Its camera then starts
                // the new blend.
                StopAllCoroutines();
                CameraEasingFinished(lastView, currentView, true);
            }

            //lastView或者currentView都会是预设值的视角名字,所以可以用字符串来查找预设值下的子物体(关闭隐藏)
            Transform preView = transform.Find(lastView.ToString());
            viewObject = transform.Find(currentView.ToString());

            Camera lastCamera = preView.GetComponentInChildren<Camera>();
            // The target view is still hidden here, so the search includes inactive cameras;
            // preView is active, so plain GetComponentInChildren finds its camera.
            currentCamera = viewObject.GetComponentsInChildren<Camera>(true)[0];

            //关闭所有操纵镜头
            preView.gameObject.SetActive(false);

            //专门用作过渡的相机，修改连贯相机的参数（correctPosition之后的正确的参数）
            easingCamera.CopyFrom(lastCamera);
            //是否清空背景
            easingCamera.clearFlags = CameraClearFlags.Color;
            //未了加载出来的相机有显示，防止重叠
            easingCamera.cullingMask = currentCamera.cullingMask;
            // The easing camera starts from the old camera's exact settings and pose but draws the
            // new camera's layers.
            easingCamera.transform.position = lastCamera.transform.position;
            easingCamera.transform.rotation = lastCamera.transform.rotation;
            easingCamera.gameObject.SetActive(true);

            easing = true;

            //开启协程过渡镜头视角，过渡完成后开启正真的镜头状态，关闭过渡相机
            StartCoroutine(CameraEasing(easingCamera, currentCamera, 0.02f, () => { CameraEasingFinished(lastView, currentView); }));
        }

        // The sector marker is hidden for orthographic targets and shown for perspective ones, set
        // as soon as the switch begins.
        GameObject sector = (NavViewCamera.GetComponent<NavigationViewBehaviour>()).sector;
        if (currentCamera.orthographic)
        {
            sector.SetActive(false);
        }
        else
        {
            sector.SetActive(true);
        }
    }

    /// <summary>
    /// Hides the easing camera, shows the target view and takes its behaviour as the active one.
    /// stop suppresses the done event for an interrupted blend.
    /// </summary>
    private void CameraEasingFinished(CameraView lastView, CameraView currentView, bool stop = false)
    {
        easing = false;
        easingCamera.gameObject.SetActive(false);
        viewObject.gameObject.SetActive(true);
        cameraBehaviour = viewObject.GetComponentInChildren<CameraBehaviour>();

        LastView = lastView;
        CurrentView = currentView;

        if (OnSwitchCameraDone != null && !stop)
        {
            OnSwitchCameraDone(lastView, currentView);
        }
    }

    /// <summary>
    /// Waits one frame, then reads the target pose and projection. Progress rises by deltaTime
    /// (0.02) per fixed update, roughly 50 steps. Projection entries use progress times 1.5, which
    /// Lerp clamps, so they arrive near 0.67. Rotation and position lerp from their own current
    /// values each step, easing out faster than linear. Only six projection entries are blended and
    /// the rest stay zero; at the end all values snap to the target and endNotify runs.
    /// </summary>
    private IEnumerator CameraEasing(Camera _easingCamera, Camera _currentCamera, float deltaTime, Action endNotify)
    {
        yield return null;
        Matrix4x4 projectionMatrix = _currentCamera.projectionMatrix, proMatrixValue = new Matrix4x4();
        Vector3 position = _currentCamera.transform.position;
        Vector3 eulerAngle = _currentCamera.transform.eulerAngles;
        Matrix4x4 proMatrix = _easingCamera.projectionMatrix;
        float elapsedTime = 0;
        while (elapsedTime <= 1)
        {
            proMatrixValue.m00 = Mathf.Lerp(proMatrix.m00, projectionMatrix.m00, elapsedTime * 1.5f);
            proMatrixValue.m11 = Mathf.Lerp(proMatrix.m11, projectionMatrix.m11, elapsedTime * 1.5f);
            proMatrixValue.m22 = Mathf.Lerp(proMatrix.m22, projectionMatrix.m22, elapsedTime * 1.5f);
            proMatrixValue.m23 = Mathf.Lerp(proMatrix.m23, projectionMatrix.m23, elapsedTime * 1.5f);
            proMatrixValue.m32 = Mathf.Lerp(proMatrix.m32, projectionMatrix.m32, elapsedTime * 1.5f);
            proMatrixValue.m33 = Mathf.Lerp(proMatrix.m33, projectionMatrix.m33, elapsedTime * 1.5f);

            _easingCamera.projectionMatrix = proMatrixValue;
            _easingCamera.transform.rotation = Quaternion.Lerp(_easingCamera.transform.rotation, Quaternion.Euler(eulerAngle), elapsedTime);
            _easingCamera.transform.position = Vector3.Lerp(_easingCamera.transform.position, position, elapsedTime);

            elapsedTime += deltaTime;

            yield return new WaitForFixedUpdate();
        }
        _easingCamera.projectionMatrix = projectionMatrix;
        _easingCamera.transform.rotation = Quaternion.Euler(eulerAngle);
        _easingCamera.transform.position = position;
        endNotify();
    }

    /// <summary>
    /// Unsubscribes the handlers added in Awake.
    /// </summary>
    void OnDestroy()
    {
        CameraControlView.OnSwitchCameraView -= OnSwitchCameraView;
        CameraControlView.OnDragOffset -= OnDragOffset;
    }
}
