/*
 * Dropdown variant for search filters. It finds the InitType template next to itself. For a list
 * of options, it has UIUtility.CheckItem prepare child items under typeGroup, names each after its
 * option Id, and labels it with the option Name in normalColor. It then opens the item group.
 */
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class SearchDropdown : BaseDropdown {
    private RectTransform parent;
    private RectTransform initType;

    public Color normalColor;

    protected override void Init() {
        initType = m_Transform.parent.Find("InitType") as RectTransform;
    }

    /// <summary>
    /// 填充类型
    /// </summary>
    /// <param name="types"></param>
    public override void FillTypeGroup(List<ThirdLevel> types) {
        UIUtility.CheckItem(types.Count, initType.gameObject, typeGroup, ItemClick);
        for (int i = 0, len = types.Count; i < len; i++) {
            RectTransform item = typeGroup.GetChild(i) as RectTransform;
            // The object name holds the option Id as text, while the visible label holds the Name.
            item.name = types[i].Id.ToString();
            item.GetComponent<Text>().text = types[i].Name;
            item.GetComponent<Text>().color = normalColor;
            item.gameObject.SetActive(true);
            UIClickListener.Get(item.gameObject).ClickHandler = ItemClick;
        }
        SelectItemGroup(true); //过渡过程
    }
}
