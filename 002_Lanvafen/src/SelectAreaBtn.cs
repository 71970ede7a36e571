/*
 * Builds a pick list of cities when the button is clicked and reports the chosen name. Open fills
 * areaList from ConfigHelper.Citys and shows it; a row click runs Select, which hides the list
 * before calling SelectAction.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Clicked, lists the cities in areaList (copies of its first child); the picked city's name goes
/// to SelectAction.
/// </summary>
public class SelectAreaBtn : MonoBehaviour
{
    public RectTransform areaList;
    public Action<string> SelectAction;

    void Awake()
    {
        UIClickListener.Get(gameObject).ClickHandler += Open;
    }

    private void Open(GameObject go)
    {
        int count = ConfigHelper.Citys.Count;
        // Rows past count are turned off here, so a shorter city list hides the leftover rows.
        UIUtility.CheckItem(count, areaList.GetChild(0).gameObject, areaList);
        for (int i = 0; i < count; i++)
        {
            Transform item = areaList.GetChild(i);
            item.GetComponent<Text>().text = ConfigHelper.Citys[i].Name;
            // Assigned with = rather than +=, so reopening the list does not stack Select on a
            // row.
            UIClickListener.Get(item.gameObject).ClickHandler = Select;
            item.gameObject.SetActive(true);
        }
        areaList.gameObject.SetActive(true);
    }

    private void Select(GameObject item)
    {
        areaList.gameObject.SetActive(false);
        if (SelectAction != null)
        {
            SelectAction(item.GetComponent<Text>().text);
        }
    }
}
