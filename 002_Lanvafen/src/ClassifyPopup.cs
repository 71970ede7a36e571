/*
 * Runs a three-level category picker. The first-level options are built once from
 * ConfigHelper.Category in Start. Clicking one fills the second-level grid, clicking a
 * second-level option fills the third, and clicking a third-level option shows one
 * "first-second-third" tag and records that option's id and layer. Option and tag objects are
 * reused through lists: they are parked under the Pool transform when not shown and cloned from
 * the Template children when a list is empty. Close and confirm both hide the popup, which makes
 * OnDisable reset the chosen names and empty the lower grids; confirm then reports curClassifyId.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.Http;
using Lanvafen.MelvoVio.Models;

public class ClassifyPopup : MonoBehaviour {

    private GameObject closeBtn;

    private GameObject confirmBtn;

    private Transform firstClassifyGrid;

    private Transform secondClassifyGrid;

    private Transform thirdClassifyGrid;

    private Transform tagGrid;

    private GameObject optionTemplate;

    private GameObject tagTemplate;

    private Transform poolRoot;

    public Action OnCloseBtnAction;

    public Action<int> OnConfirmBtnAction;

    /// <summary>
    /// Id and layer of the last accepted third-level option. OnDisable does not reset them, so
    /// OnConfirmBtnClick can still read curClassifyId after hiding the popup.
    /// </summary>
    public int curClassifyId;

    public string curLayer;

    /// <summary>
    /// Each option grid has its own list of parked objects, so an object taken from one list is
    /// only ever placed in that list's grid.
    /// </summary>
    private List<GameObject> firstItemPool = new List<GameObject>();

    private List<GameObject> secondItemPool = new List<GameObject>();

    private List<GameObject> thirdItemPool = new List<GameObject>();

    private List<GameObject> classifyTagPool = new List<GameObject>();

    /// <summary>
    /// Display text of the option chosen at each level. It is compared with the clicked option's
    /// text to ignore repeat clicks, and the three are joined into the tag text.
    /// </summary>
    private string firstSelectedName = string.Empty;

    private string secondSelectedName = string.Empty;

    private string thirdSelectedName = string.Empty;

    private string selectedClassifyName = string.Empty;

    private void Start()
    {
        optionTemplate = transform.Find("Template/Item").gameObject;
        tagTemplate = transform.Find("Template/Tag").gameObject;
        firstClassifyGrid = transform.Find("Bg/FirstLevelsBg/Grid");
        secondClassifyGrid = transform.Find("Bg/SecondLevelsBg/Grid");
        thirdClassifyGrid = transform.Find("Bg/ThirdLevelsBg/Grid");
        tagGrid = transform.Find("Bg/SelectedClassify/HorizontalGroup");
        closeBtn = transform.Find("Bg/CloseBtn").gameObject;
        confirmBtn = transform.Find("Bg/ConfirmBtn").gameObject;
        poolRoot = transform.Find("Pool");
        UIClickListener.Get(closeBtn).ClickHandler += OnClosePopupBtnClick;
        UIClickListener.Get(confirmBtn).ClickHandler += OnConfirmBtnClick;
        // The first-level grid is filled only here. Later its toggles are only switched off, while
        // the second and third grids are rebuilt on every click above them.
        ShowFirstLevel();
    }

    private void OnDisable()
    {
        // Hiding the popup leaves the first-level options in place with their toggles off, and
        // moves the second- and third-level options and the tag back to their pools.
        ResetParameters();
        TurnOffOptoin(firstClassifyGrid);
        ClearGridChild(secondClassifyGrid, secondItemPool);
        ClearGridChild(thirdClassifyGrid, thirdItemPool);
        ClearClassifyTags();
    }

    private void ShowFirstLevel()
    {
        for (int i = 0; i < ConfigHelper.Category.Categorys.Count; i++)
        {
            GameObject obj = GetOptionFromPool(firstItemPool);
            obj.transform.SetParent(firstClassifyGrid, false);
            obj.transform.Find("Text").GetComponent<Text>().text = ConfigHelper.Category.Categorys[i].Name;
            obj.GetComponent<ClassifyItem>().id = ConfigHelper.Category.Categorys[i].Id;
            UIClickListener.Get(obj).ClickHandler += OnFirstClassifyBtnClick;
        }
        // Collected after the loop so that every option just parented into the grid is included.
        ToggleButton[] btns = firstClassifyGrid.GetComponentsInChildren<ToggleButton>();
        var group = new MyToggleGroup(btns);
        SetGridSize(firstClassifyGrid, firstClassifyGrid.childCount);
    }

    private void OnFirstClassifyBtnClick(GameObject go)
    {
        // The comparison uses the displayed text, so clicking the option already chosen does
        // nothing, and two options with the same text count as one.
        if (IsRepeatClick(firstSelectedName, go)) return;
        secondSelectedName = string.Empty;
        thirdSelectedName = string.Empty;
        // The lower levels are emptied and their names cleared before the new second level is
        // built, so no third-level list from an earlier branch stays visible.
        ClearGridChild(thirdClassifyGrid, thirdItemPool);
        ClearGridChild(secondClassifyGrid, secondItemPool);
        FirstLevel config = ConfigHelper.Category.Categorys.Find((x) => { return x.Id == go.GetComponent<ClassifyItem>().id; });
        for (int j = 0; j < config.SecondLevels.Count; j++)
        {
            GameObject obj = GetOptionFromPool(secondItemPool);
            obj.transform.SetParent(secondClassifyGrid, false);
            obj.transform.Find("Text").GetComponent<Text>().text = config.SecondLevels[j].Name;
            obj.GetComponent<ClassifyItem>().id = config.SecondLevels[j].Id;
            UIClickListener.Get(obj).ClickHandler += OnSecondClassifyBtnClick;
        }
        ToggleButton[] btns = secondClassifyGrid.GetComponentsInChildren<ToggleButton>();
        var group = new MyToggleGroup(btns);
        SetGridSize(secondClassifyGrid, secondClassifyGrid.childCount);
        // Recorded only after the grid is built, so the repeat check compares against the previous
        // choice until this point.
        firstSelectedName = go.transform.Find("Text").GetComponent<Text>().text;
    }

    private void OnSecondClassifyBtnClick(GameObject go)
    {
        if (IsRepeatClick(secondSelectedName, go)) return;
        thirdSelectedName = string.Empty;
        ClearGridChild(thirdClassifyGrid, thirdItemPool);
        // The lookup goes through whichever first-level toggle is active, not through
        // firstSelectedName. If none is active or the id is not found, the third grid stays empty
        // and its height becomes 0.
        var secondLevel = GetSecondLevelConfig(go.GetComponent<ClassifyItem>().id);
        if (secondLevel != null)
        {
            for (int j = 0; j < secondLevel.ThirdLevels.Count; j++)
            {
                GameObject obj = GetOptionFromPool(thirdItemPool);
                obj.transform.SetParent(thirdClassifyGrid, false);
                obj.transform.Find("Text").GetComponent<Text>().text = secondLevel.ThirdLevels[j].Name;
                obj.GetComponent<ClassifyItem>().id = secondLevel.ThirdLevels[j].Id;
                obj.GetComponent<ClassifyItem>().layer = secondLevel.ThirdLevels[j].Layer;
                UIClickListener.Get(obj).ClickHandler += OnThirdClassifyBtnClick;
            }
        }
        ToggleButton[] btns = thirdClassifyGrid.GetComponentsInChildren<ToggleButton>();
        var group = new MyToggleGroup(btns);
        SetGridSize(thirdClassifyGrid, thirdClassifyGrid.childCount);
        secondSelectedName = go.transform.Find("Text").GetComponent<Text>().text;
    }

    private void OnThirdClassifyBtnClick(GameObject go)
    {
        if (IsRepeatClick(thirdSelectedName, go)) return;
        thirdSelectedName = go.transform.Find("Text").GetComponent<Text>().text;
        // Joins the three level names with hyphens. Names of 2, 3 and 2 characters give a tag text
        // of 9 characters.
        string tagStr = firstSelectedName + "-" + secondSelectedName + "-" + thirdSelectedName;
        if (selectedClassifyName == tagStr)
        {
            HTTPEvents.ErrorHandle(-1, "请勿重复选择分类");
            return;
        }
        // Only one tag is shown at a time. Any current tag goes back to the pool before the new
        // one is placed.
        if (tagGrid.childCount > 0)
        {
            GameObject child = tagGrid.GetChild(0).gameObject;
            AddTagToPool(child);
        }
        GameObject obj = GetTagFromPool();
        obj.transform.SetParent(tagGrid, false);
        int strLen = (tagStr).Length;
        // The width grows with the character count: a 9-character tag is 50 + 28 × 9 = 302 wide.
        // The height is fixed at 71, and both the tag and its Content text get the same size.
        obj.transform.Find("Content").GetComponent<RectTransform>().sizeDelta = new Vector2(50 + 28 * strLen, 71f);
        obj.GetComponent<RectTransform>().sizeDelta = new Vector2(50 + 28 * strLen, 71f);
        obj.transform.Find("Content").GetComponent<Text>().text = tagStr;
        obj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
        // These are the values confirm reports. They change only when a third-level option passes
        // both checks above.
        curLayer = go.GetComponent<ClassifyItem>().layer;
        curClassifyId = go.GetComponent<ClassifyItem>().id;
    }

    private void OnClosePopupBtnClick(GameObject go)
    {
        // SetActive(false) runs OnDisable immediately, so the picker is already reset before the
        // callback runs.
        gameObject.SetActive(false);
        if (OnCloseBtnAction != null)
        {
            OnCloseBtnAction();
        }
    }

    private void OnConfirmBtnClick(GameObject go)
    {
        // OnDisable runs first but leaves curClassifyId alone, so the callback still receives the
        // last third-level id.
        gameObject.SetActive(false);
        if (OnConfirmBtnAction != null)
        {
            OnConfirmBtnAction(curClassifyId);
        }
    }

    private void ClearClassifyTags()
    {
        // The count is taken first and child 0 is taken on each pass. AddTagToPool reparents that
        // child to poolRoot, so the next child moves to index 0.
        int count = tagGrid.childCount;
        for (int j = 0; j < count; j++)
        {
            GameObject go = tagGrid.GetChild(0).gameObject;
            AddTagToPool(go);
        }
    }

    private void TurnOffOptoin(Transform classifyGrid)
    {
        // Switches off every active toggle in the grid without removing the options.
        for (int i = 0; i < classifyGrid.childCount; i++)
        {
            if (classifyGrid.GetChild(i).GetComponent<ToggleButton>().isActive)
            {
                classifyGrid.GetChild(i).GetComponent<ToggleButton>().IsOn(false);
            }
        }
    }

    private void ResetParameters()
    {
        firstSelectedName = string.Empty;
        secondSelectedName = string.Empty;
        thirdSelectedName = string.Empty;
        selectedClassifyName = string.Empty;
    }

    /// <summary>
    /// Returns null when no first-level toggle is active or no config matches the active id.
    /// </summary>
    private FirstLevel GetFirstLevelConfig()
    {
        int firstID = GetSelectedID(firstClassifyGrid);
        if (firstID != -1)
        {
            return ConfigHelper.Category.Categorys.Find((x) => { return x.Id == firstID; });
        }
        return null;
    }

    private SecondLevel GetSecondLevelConfig(int id)
    {
        var firstLevel = GetFirstLevelConfig();
        if (firstLevel != null)
        {
            return firstLevel.SecondLevels.Find((x) => { return x.Id == id; });
        }
        return null;
    }

    private bool IsRepeatClick(string btnName, GameObject btn)
    {
        return btnName == btn.transform.Find("Text").GetComponent<Text>().text;
    }

    /// <summary>
    /// Returns the id of the first child whose ToggleButton is active, or -1 when none is. Every
    /// child needs both a ToggleButton and a ClassifyItem.
    /// </summary>
    private int GetSelectedID(Transform grid)
    {
        var id = -1;
        for (int j = 0; j < grid.childCount; j++)
        {
            if (grid.GetChild(j).GetComponent<ToggleButton>().isActive)
            {
                id = grid.GetChild(j).GetComponent<ClassifyItem>().id;
                break;
            }
        }
        return id;
    }

    private void ClearGridChild(Transform grid,List<GameObject> pool)
    {
        // Uses the same take-child-0 pattern as ClearClassifyTags. Each toggle is switched off
        // before pooling so that a reused option does not come back already selected.
        int childCount = grid.childCount;
        for (int i = 0; i < childCount; i++)
        {
            if (grid.GetChild(0).GetComponent<ToggleButton>().isActive)
            {
                grid.GetChild(0).GetComponent<ToggleButton>().IsOn(false);
            }
            GameObject go = grid.GetChild(0).gameObject;
            AddOptionToPool(go,pool);
        }
    }

    private GameObject GetTagFromPool()
    {
        GameObject go = null;
        // Takes objects from the front of the list. When the list is empty, a fresh copy of the
        // tag template is made, so the number of tag objects only grows.
        if (classifyTagPool.Count > 0)
        {
            go = classifyTagPool[0];
            classifyTagPool.RemoveAt(0);
        }
        else
        {
            go = GameObject.Instantiate(tagTemplate);
        }
        return go;
    }

    private GameObject GetOptionFromPool(List<GameObject> pool)
    {
        GameObject go = null;
        if (pool.Count > 0)
        {
            go = pool[0];
            pool.RemoveAt(0);
        }
        else
        {
            go = GameObject.Instantiate(optionTemplate);
        }
        return go;
    }

    private void SetGridSize(Transform grid, int count)
    {
        // The width is fixed at 375 and the height is 85.5 per option: 4 options give 342.
        grid.GetComponent<RectTransform>().sizeDelta = new Vector2(375f, count * 85.5f);
    }

    private void AddOptionToPool(GameObject classifyOption, List<GameObject> pool)
    {
        classifyOption.transform.SetParent(poolRoot, false);
        // Keeps each object listed at most once, so GetOptionFromPool cannot hand out the same
        // object twice.
        if (!pool.Contains(classifyOption))
        {
            pool.Add(classifyOption);
        }
    }

    private void AddTagToPool(GameObject classifyTag)
    {
        classifyTag.transform.SetParent(poolRoot, false);
        if (!classifyTagPool.Contains(classifyTag))
        {
            classifyTagPool.Add(classifyTag);
        }
    }
}
