using System;
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

/// <summary>
/// A drop-down on a ToggleButton: FillTypeGroup lists the items in typeGroup, shown in the frame
/// that holds selectGrid; a picked item becomes the button's label and is reported by its name.
/// </summary>
public class BaseDropdown : MonoBehaviour
{
    /// <summary>
    /// The label while nothing is picked.
    /// </summary>
    public string content;
    public Action<GameObject, string> ItemClickAction;
    public bool charLimit;
    public float arrawSpace;
    [SerializeField]
    protected RectTransform selectGrid;
    [SerializeField]
    protected RectTransform typeGroup;
    protected Transform m_Transform;

    void Awake()
    {
        m_Transform = transform;
        Init();
    }

    void Start()
    {
        SetLabel(content);
    }

    protected virtual void Init()
    {
    }

    public virtual void FillTypeGroup(List<ThirdLevel> types)
    {
    }

    public void SelectItemGroup(bool show)
    {
        selectGrid.parent.gameObject.SetActive(show);
    }

    /// <summary>
    /// Picks the item of that name; an unknown name clears the pick.
    /// </summary>
    public void ItemClick(string typeName)
    {
        Transform item = typeGroup.Find(typeName);
        if (item != null)
        {
            ItemClick(item.gameObject);
            return;
        }
        SetLabel(content);
        SelectItemGroup(false);
        if (ItemClickAction != null)
        {
            ItemClickAction(gameObject, null);
        }
    }

    public void ItemClick(GameObject item)
    {
        SetLabel(item.GetComponent<UnityEngine.UI.Text>().text);
        SelectItemGroup(false);
        if (ItemClickAction != null)
        {
            ItemClickAction(gameObject, item.name);
        }
    }

    private void SetLabel(string label)
    {
        GetComponent<ToggleButton>().text.text = label;
    }
}
