using System;
using UnityEngine;

/// <summary>
/// The logic of one screen. It lives as long as the UIManager; its view is loaded by ShowUI and
/// is null while the screen is closed.
/// </summary>
public class UIController : IGUIControl
{
    protected ViewPresenter view;
    protected internal UIType uiType;
    protected internal UILayer uiLayer;
    protected internal UIDepth uiDepth;
    /// <summary>
    /// A resident screen is only hidden when it is closed, never destroyed.
    /// </summary>
    protected internal bool resident;
    internal bool hidden;
    public UIType preUI;

    public UIController(UIType type, UILayer layer, UIDepth depth)
    {
        uiType = type;
        uiLayer = layer;
        uiDepth = depth;
    }

    public ViewPresenter View
    {
        get { return view; }
    }

    /// <summary>
    /// The prefab is copied while inactive, so that the view wakes up under its layer.
    /// </summary>
    internal void LoadView(Transform parent)
    {
        GameObject prefab = Resources.Load<GameObject>("UI/Prefabs/" + uiType);
        prefab.SetActive(false);
        GameObject go = UnityEngine.Object.Instantiate(prefab);
        prefab.SetActive(true);
        go.transform.SetParent(parent, false);
        go.SetActive(true);
        view = go.GetComponent<ViewPresenter>();
        hidden = false;
        SetDepth(uiDepth);
        SetView();
    }

    internal void ShowView(Action callback)
    {
        hidden = false;
        view.gameObject.SetActive(true);
        view.Show(callback);
    }

    protected virtual void SetView()
    {
    }

    public virtual void PassValue(params object[] args)
    {
    }

    public virtual void Refresh()
    {
    }

    public virtual void HideView(Action callback = null)
    {
        if (view != null)
        {
            hidden = true;
            view.Hide(callback);
        }
    }

    /// <summary>
    /// Hides the view, then destroys it and runs the callback.
    /// </summary>
    public virtual void DestroyView(Action callback = null)
    {
        if (view == null)
        {
            return;
        }
        if (Singleton<UIManager>.Instance.currentUI == uiType)
        {
            Singleton<UIManager>.Instance.currentUI = preUI;
        }
        if (resident)
        {
            HideView(callback);
            return;
        }
        ViewPresenter closing = view;
        view = null;
        hidden = false;
        closing.Hide(() =>
        {
            UnityEngine.Object.Destroy(closing.gameObject);
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// Back is behind the other views of the layer, Forward in front of them, LastDepth just under
    /// the front one and Insert at index.
    /// </summary>
    public void SetDepth(UIDepth depth, int index = 0)
    {
        uiDepth = depth;
        if (view == null)
        {
            return;
        }
        Transform t = view.transform;
        switch (depth)
        {
            case UIDepth.Back:
                t.SetAsFirstSibling();
                break;
            case UIDepth.Forward:
                t.SetAsLastSibling();
                break;
            case UIDepth.LastDepth:
                t.SetAsLastSibling();
                t.SetSiblingIndex(Mathf.Max(0, t.parent.childCount - 2));
                break;
            case UIDepth.Insert:
                t.SetSiblingIndex(index);
                break;
        }
    }
}
