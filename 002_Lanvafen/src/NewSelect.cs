/*
 * Drives one dropdown of filter choices, and the GameObject's name decides which kind it is:
 * DesignStyle, TimeSort or OpenHide. On waking it builds the choice entries under textGroup by
 * cloning normalText. Each choice updates upText and backText, stores its value in a static field
 * and calls ChangeList with all three current filters. The static fields are shared by every
 * instance, so a choice in one dropdown is combined with the values last picked in the others.
 * Clicking backText opens the list; picking a choice, clicking upText or pressing outside the
 * dropdown closes it.
 */
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 点击文字下拉条
/// </summary>
public class NewSelect : ViewPresenter
{
    /// <summary>
    /// 选中背景板
    /// </summary>
    public GameObject backPanelText;

    /// <summary>
    /// 文本组
    /// </summary>
    public GameObject textGroup;

    /// <summary>
    /// 选中背景板对应Text
    /// </summary>
    public TextView backText;
    /// <summary>
    /// 点击Text名
    /// </summary>
    public string selectName;

    public GameObject normalText;

    public TextView upText;

    public TextView allText;

    /// <summary>
    /// Entries wired by AddClick; entry 0 takes the text of whichever later entry was clicked.
    /// </summary>
    public List<TextView> list = new List<TextView>();
    /// <summary>
    /// 返回可改变的文本排序
    /// </summary>
    public static List<HousePlanInfo> housePlanList = new List<HousePlanInfo>();

    public Action<int> DesignStyle;
    public Action<List<HousePlanInfo>> TimeSort;
    public Action<int> OpenHide;
    /// <summary>
    /// Called with the design style id, the sort flag and the access level id, in that order.
    /// </summary>
    public Func<int, bool, int, List<HousePlanInfo>> ChangeList;

    /// <summary>
    /// Zero and false are the starting values and the ones the All entry sets back; as statics they
    /// keep their values when dropdowns are destroyed and built again.
    /// </summary>
    public static bool isSort = false;
    public static int designStyleId = 0;
    public static int openHideId = 0;
    protected override void WhenAwake()
    {
        // The name is compared with three literals here, in the All handler and in SeletCell; any
        // other name gives a dropdown with no choices and an All entry that only copies text.
        selectName = transform.name;
        backPanelText = transform.Find("BackPanelText").gameObject;
        textGroup = transform.Find("TextGroup").gameObject;
        backText = backPanelText.GetComponentInChildren<TextView>();
        backText.AddClickListener((GameObject go) =>
        {
            textGroup.SetActive(true);
        });
        normalText = transform.Find("NormalText").gameObject;

        upText = transform.Find("TextGroup/UpText").GetComponent<TextView>();
        allText = transform.Find("TextGroup/AllText").GetComponent<TextView>();
        upText.AddClickListener((GameObject go) =>
        {
            textGroup.SetActive(false);
        });
        allText.AddClickListener((GameObject go) =>
        {
            // All resets only this dropdown's own filter, calls ChangeList with the other two
            // unchanged and puts back this dropdown's default label.
            upText.TextContent = allText.TextContent;
            if (transform.name == "DesignStyle")
            {
                designStyleId = 0;
                if (ChangeList != null)
                {
                    ChangeList(designStyleId, isSort, openHideId);
                }
                backText.TextContent = "设计风格";
            }
            else if (transform.name == "TimeSort")
            {
                if (ChangeList != null)
                {
                    // isSort goes back to false only when a handler is attached.
                    isSort = false;
                    ChangeList(designStyleId, isSort, openHideId);
                }
                backText.TextContent = "综合排序";
            }
            else if (transform.name == "OpenHide")
            {
                openHideId = 0;
                if (ChangeList != null)
                {
                    ChangeList(designStyleId, isSort, openHideId);
                }
                backText.TextContent = "是否公开";
            }
            HideList();
        });
        // Runs last because it clones normalText into textGroup, and its handlers write upText,
        // all of which are found above.
        SeletCell();
    }

    void Update()
    {
        // GetMouseButton stays true while the left button is held, so the open list closes on any
        // press for which UIUtility.IsHitUI returns false for this transform.
        if (Input.GetMouseButton(0) && textGroup.activeSelf)
        {
            if (!UIUtility.IsHitUI(transform))
            {
                textGroup.SetActive(false);
            }
        }    
    }

    /// <summary>
    /// 添加点击事件
    /// </summary>
    public void AddClick()
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (i == 0)
            {
                list[i].AddClickListener((GameObject go) =>
                {
                    backText.TextContent = list[0].TextContent;
                });
            }
            else
            {
                // A copy of i for each pass, because a lambda that closes over the for variable
                // would see its final value, list.Count, and read past the end.
                var f = i;
                list[f].AddClickListener((GameObject go) =>
                {
                    backText.TextContent = list[f].TextContent;
                    list[0].TextContent = list[f].TextContent;
                });
            }
        }
    }

    /// <summary>
    /// 选择文本条
    /// </summary>
    public void SeletCell()
    {
        switch (selectName)
        {
            case "DesignStyle":
                // One clone for each style in ConfigHelper.Category.Styles; id is copied into a
                // local inside the loop so each handler keeps its own style.
                for (int i = 0; i < ConfigHelper.Category.Styles.Count; i++)
                {
                    GameObject designInstant = Instantiate(normalText);
                    designInstant.transform.SetParent(textGroup.transform);
                    designInstant.GetComponent<TextView>().TextContent = ConfigHelper.Category.Styles[i].Name;
                    var id = ConfigHelper.Category.Styles[i].Id;
                    designInstant.GetComponent<TextView>().AddClickListener((GameObject go) =>
                    {
                        upText.TextContent = designInstant.GetComponent<TextView>().TextContent;
                        designStyleId = id;
                        if (ChangeList != null)
                        {
                            // The returned list replaces what housePlanList held; Clear runs only
                            // when the list is not already empty.
                            var temp = ChangeList(designStyleId, isSort, openHideId);
                            if (housePlanList.Count > 0)
                                housePlanList.Clear();
                            housePlanList.AddRange(temp);
                        }
                        OnSortChanged(designInstant.GetComponent<TextView>().TextContent);
                        HideList();
                    });
                }
                break;
            case "TimeSort":
                GameObject timeInstant = Instantiate(normalText);
                timeInstant.transform.SetParent(textGroup.transform);
                timeInstant.GetComponent<TextView>().TextContent = "修改时间";
                timeInstant.GetComponent<TextView>().AddClickListener((GameObject go) =>
                {
                    upText.TextContent = timeInstant.GetComponent<TextView>().TextContent;
                    if (ChangeList != null)
                    {
                        // isSort becomes true only when a handler is attached, and this choice
                        // leaves housePlanList as it is.
                        isSort = true;
                        ChangeList(designStyleId, isSort, openHideId);
                    }
                    HideList();
                    OnSortChanged(timeInstant.GetComponent<TextView>().TextContent);
                });
                break;
            case "OpenHide":
                // Same pattern as the style list, with one clone for each access level in
                // ConfigHelper.WebConfig.PlanAccessLevels.
                for (int i = 0; i < ConfigHelper.WebConfig.PlanAccessLevels.Count; i++)
                {
                    GameObject openInstant = Instantiate(normalText);
                    openInstant.transform.SetParent(textGroup.transform);
                    openInstant.GetComponent<TextView>().TextContent = ConfigHelper.WebConfig.PlanAccessLevels[i].Name;
                    var id = ConfigHelper.WebConfig.PlanAccessLevels[i].Id;
                    openInstant.GetComponent<TextView>().AddClickListener((GameObject go) =>
                    {
                        upText.TextContent = openInstant.GetComponent<TextView>().TextContent;
                        openHideId = id;
                        if (ChangeList != null)
                        {
                            var temp = ChangeList(designStyleId, isSort, openHideId);
                            if (housePlanList.Count > 0)
                                housePlanList.Clear();
                            housePlanList.AddRange(temp);
                        }
                        OnSortChanged(openInstant.GetComponent<TextView>().TextContent);
                        HideList();
                    });
                }
                break;
        }
    }

    /// <summary>
    /// 隐藏列表
    /// </summary>
    private void HideList()
    {
        textGroup.SetActive(false);
    }

    /// <summary>
    /// 排序条件改变，改变底板文本
    /// </summary>
    /// <param name="sortName"></param>
    private void OnSortChanged(string sortName)
    {
        // backText shows the last chosen entry until the All entry puts the default label back.
        backText.TextContent = sortName;
    }
}
