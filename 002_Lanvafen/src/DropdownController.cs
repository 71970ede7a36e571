/*
 * Wraps a row of toggle buttons found under one transform, each paired with a dropdown on the same
 * object, and tracks which one is open and what each has picked. A toggle click reaches Select,
 * which raises dropdownClick with that toggle's index, and SelectCallback fills the dropdown at an
 * index with items. Picked items arrive in ItemClick, are stored in selectArray and announced
 * through dropdownItemClick. Destroy detaches the click handlers that the constructor attached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.MelvoVio.Models;

public class DropdownController
{
	public ToggleButton[] 	selects;
	public BaseDropdown[] 	dropdown;
    public Action<int>      dropdownClick;
    public Action           dropdownItemClick;
    private MyToggleGroup   toggleButton;
    public int[]        selectArray;
    /// <summary>
    /// Index of the open toggle, or -1 when none is open.
    /// </summary>
    private int selectIndex = - 1;

    /// <summary>
    /// selectTex must hold at least as many entries as there are child toggles, because each toggle
    /// takes selectTex[i] as its content.
    /// </summary>
    public DropdownController(Transform m_Transform, string[] selectTex,bool charLimit=true,float arrawspace=38f)
    {
        selects     = m_Transform.GetComponentsInChildren<ToggleButton>(true);
        toggleButton = new MyToggleGroup(selects);
        dropdown    = new BaseDropdown[toggleButton.childrens.Length];
        for (int i = 0; i < selects.Length; i++)
        {
			selects[i].image   = selects[i].transform.Find ("Icon").GetComponent<Image>();
            selects[i].index	= i;
            selects[i].ClickAction  += Select;
            dropdown[i]             = selects[i].GetComponent<BaseDropdown>();
            dropdown[i].content     = selectTex[i];
            dropdown[i].ItemClickAction   = ItemClick;
            dropdown[i].charLimit = charLimit;
            dropdown[i].arrawSpace=arrawspace;
        }
        // One slot per selectTex entry, where -1 marks a dropdown with no item picked.
        selectArray  = new int[selectTex.Length];
        for (int i = 0; i < selectArray.Length; i++)
        {
            selectArray[i] = -1;
        }
    }

    public string GetSelectName(int index)
    {
        return selects[index].text.text;
    }

    public void Destroy()
    {
        for (int i = 0; i < selects.Length; i++)
        {
            selects[i].ClickAction -= Select;
        }
    }

    void Select(GameObject go)
    {
        int index = go.GetComponent<ToggleButton>().index;
        // Clicking the open toggle again closes its item group and clears the selection, and any
        // other toggle becomes the open one.
        if (selectIndex != index)
        {
            selectIndex = index;
            if (dropdownClick != null)
            {
                dropdownClick(selectIndex);
            }
        }
        else
        {
            go.GetComponent<BaseDropdown>().SelectItemGroup(false);
            selectIndex = -1;
        }
    }

    public void SetSelect(int index, string typeName)
    {
        // selectIndex is set only for this call and is reset afterwards, so it reads -1 once the
        // call returns.
        selectIndex = index;
        dropdown[selectIndex].ItemClick(typeName);
        selectIndex = -1;
    }

    public void ResetSelect()
    {
        if (selectIndex != -1)
        {
            UIClickListener.Get(selects[selectIndex].gameObject).OnClick();
            selectIndex = -1;
        }
    }

    public void SelectToggleSet(bool enable)
    {
        for (int i = 0; i < selects.Length; i++)
        {
            SelectToggleSet(i, enable);
        }
    }

    public void SelectToggleSet(int index, bool enable)
    {
        selects[index].GetComponent<UIClickListener>().enabled = enable;
        selects[index].enabled = enable;
		CanvasGroup cg = selects [index].GetComponent<CanvasGroup> ();
		if (cg) {
			// Disabled toggles are dimmed to half opacity.
			cg.alpha = enable ? 1 : 0.5f;
			cg.interactable = enable;
		}
    }

    void ItemClick(GameObject parent, string item)
    {
        int index = parent.GetComponent<ToggleButton>().index;
        
        if (item != null)
        {
            // item must be a numeric string, or int.Parse throws FormatException. A null item
            // clears the slot to -1.
            selectArray[index] = int.Parse(item);
        }
        else
        {
            selectArray[index] = -1;
        }

        if (dropdownItemClick != null)
        {
            dropdownItemClick();
        }

    }
	public void SelectCallback(int index,List<ThirdLevel> list)
	{
		dropdown[index].FillTypeGroup(list);
	}
}
