using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// GUI Manager Class
/// 
/// GUI管理器，用于控制GUI加载、关闭等方法
/// </summary>

public class GUIManager  {

    /// <summary>
    /// Cache of live panel instances keyed by their Resources path; one instance per path for the
    /// life of the process.
    /// </summary>
    private static Dictionary<string, GameObject> uiObjects;

    /// <summary>
    /// 实例化所有UI对象缓存列表
    /// </summary>
    static GUIManager()
    {
        uiObjects = new Dictionary<string, GameObject>();
    }

    /// <summary>
    /// 加载指定gui
    /// 
    /// 缓存列表中存在则显示至UI最上层
    /// 此方式会发送值给GUI，GUI根据自身逻辑一般会重新初始化一次
    /// </summary>
    /// <param name="path">Resource中GUI路径</param>
    /// <param name="args">待发送数值列表</param>
    public static IGUIControl Load(string path, params object[] args)
    {
        IGUIControl control = null;
        if (uiObjects.ContainsKey(path) && uiObjects[path])
        {
            // A cached entry that is a destroyed object (Unity's overloaded bool is false) is
            // skipped here and replaced by a fresh instance below.
            if (uiObjects[path])
            {
                if (uiObjects[path].activeSelf == false)
                    uiObjects[path].SetActive(true);

                control = uiObjects[path].GetComponent<IGUIControl>();
            }
            if (control != null)
            {
                // Cached panels receive the new args on every Load, so PassValue must tolerate
                // being called repeatedly.
                control.PassValue(args);
            }

            return control;
        }
        // First load instantiates under uiMiddle; parenting with worldPositionStays false keeps
        // the prefab's local layout.
        GameObject prefab = Resources.Load<GameObject>(path);
        GameObject gui = GameObject.Instantiate(prefab) as GameObject;
        // Strips the "(Clone)" suffix Instantiate adds, so the object keeps the prefab's name.
        gui.name = prefab.name;
        gui.transform.SetParent(Singleton<UIManager>.Instance.uiMiddle, false);
        control = gui.GetComponent<IGUIControl>();
        if (control != null)
        {
            control.PassValue(args);
        }
        uiObjects[path] = gui;
        return control;
    }
    /// <summary>
    /// 获取指定gui控制器，使用此方法并不显示gui，所以一般用于内部处理调用。
    /// </summary>
    /// <param name="path">Resource中路径</param>
    /// <returns>控制器</returns>
    public static IGUIControl Get(string path)
    {
        if (uiObjects.ContainsKey(path) && uiObjects[path])
        {
            // Returns the controller without activating the panel, so a hidden panel stays hidden.
            return uiObjects[path].GetComponent<IGUIControl>();
        }
        return null;
    }
    /// <summary>
    /// 隐藏指定GUI，使其不可见。
    /// </summary>
    /// <param name="path">Resource中路径</param>
    public static void Hide(string path)
    {
        if (uiObjects.ContainsKey(path) && uiObjects[path])
            uiObjects[path].SetActive(false);
    }
    /// <summary>
    /// 显示指定GUI
    /// </summary>
    /// <param name="path">gui在Assets/Resources中的完整路径</param>
    public static void Show(string path)
    {
        if (uiObjects.ContainsKey(path) && uiObjects[path])
            uiObjects[path].SetActive(true);
    }
    /// <summary>
    /// 关闭指定GUI
    /// </summary>
    /// <param name="path">Resource中路径</param>
    public static void Close(string path)
    {
        if (uiObjects.ContainsKey(path))
        {
            // Destroy is deferred to the end of the frame, but removing the key now means the next
            // Load builds a fresh instance.
            GameObject.Destroy(uiObjects[path]);
            uiObjects.Remove(path);
        }
    }
}
