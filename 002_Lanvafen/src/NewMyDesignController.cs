/*
 * Runs the newer "my designs" page. The page shows the same plans either as a list (grid) or as
 * image tiles (imageGrid). Users can search by name, filter by style and access level, sort by
 * time, open the recycle bin or start a new design. The filters and refreshes end in
 * FillDesignInfo, which drops removed plans and fills the list, then calls FillImageGrid; that
 * method moves a topped plan to the front and pads the tiles to a multiple of four. The filter
 * methods start from PersonalModel.designList, so each new filter replaces the last one rather
 * than narrowing it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

public class NewMyDesignController : UIController
{

    public NewMyDesignController()
        : base(UIType.NewMyDesignView, UILayer.Forward, UIDepth.LastDepth)
    {
    }

    protected override void SetView()
    {
        if (view != null)
        {
            (view as NewMyDesignView).back.AddClickListener(Driver.globalFunc.UIPageCloseClick);
            (view as NewMyDesignView).imageShow.AddClickListener(ImageClick);
            (view as NewMyDesignView).imageShow.gameObject.SetActive(false);
            (view as NewMyDesignView).horizontal.AddClickListener(HorizontalClick);
            (view as NewMyDesignView).inputField.inputField.onValueChanged.AddListener(OnValueChange);
            (view as NewMyDesignView).designStyle.ChangeList += OnChangList;
            (view as NewMyDesignView).openHide.ChangeList += OnChangList;
            (view as NewMyDesignView).timeSort.ChangeList += OnChangList;
            (view as NewMyDesignView).timeSort.TimeSort += TimeSortList;
            (view as NewMyDesignView).recycleBin.AddClickListener(RecycleBin);
            (view as NewMyDesignView).newDesign.AddClickListener(NewDesign);
            // These events are static, so they hold this controller until DestroyView removes the
            // handlers. DeleteDesign redraws only the image tiles, while StickUp redraws both
            // grids.
            NewSingleDesignView.DeleteDesign += FillImageGrid;
            NewSingleDesignView.StickUp += FillDesignInfo;
            Refresh();
        }
    }

    /// <summary>
    /// Fills both grids from the cached list, without the first-fetch check that Refresh makes.
    /// </summary>
    void OnEnable()
    {
        FillDesignInfo(Singleton<PersonalModel>.Instance.designList);
        Debug.Log("onEnable");
    }

    public override void Refresh()
    {
        if (Singleton<PersonalModel>.Instance.isFirstRequestDesignList)
        {
            // The first call fetches the list and fills it in the callback; the flag is cleared as
            // soon as the request starts, so later calls use the cached designList.
            Singleton<PersonalModel>.Instance.UpdateDesignList(list => FillDesignInfo(list));
            Singleton<PersonalModel>.Instance.isFirstRequestDesignList = false;
        }
        else
        {
            FillDesignInfo(Singleton<PersonalModel>.Instance.designList);
        }
    }

    public override void DestroyView(System.Action callback = null)
    {
        if (view != null)
        {
            (view as NewMyDesignView).back.RemoveAllListenter();
            (view as NewMyDesignView).imageShow.RemoveAllListenter();
            (view as NewMyDesignView).horizontal.RemoveAllListenter();
            (view as NewMyDesignView).inputField.inputField.onValueChanged.RemoveAllListeners();
            (view as NewMyDesignView).designStyle.ChangeList -= OnChangList;
            (view as NewMyDesignView).openHide.ChangeList -= OnChangList;
            (view as NewMyDesignView).timeSort.ChangeList -= OnChangList;
            (view as NewMyDesignView).timeSort.TimeSort -= TimeSortList;
            // Must mirror the subscriptions made in SetView; a leftover static handler would keep
            // running against this controller after the view is gone.
            NewSingleDesignView.DeleteDesign -= FillImageGrid;
            NewSingleDesignView.StickUp -= FillDesignInfo;
            base.DestroyView(callback);
        }
    }

    public void UpdateDesignList()
    {
        //更新之前删除
        DestroyShow();
        // Reapplies the selections held in NewSelect's static fields, so a refreshed list keeps
        // the user's style, access and sort choices; DestroyShow first clears placeholder clones
        // from the image grid.
        OnChangList(NewSelect.designStyleId, NewSelect.isSort, NewSelect.openHideId);

    }
    IEnumerator UpdateDesign()
    {
        yield return new WaitForFixedUpdate();
        FillDesignInfo(Singleton<PersonalModel>.Instance.designList);
    }

    public void UpdateThumb(string infoId)
    {
        Transform design = (view as NewMyDesignView).grid.Find(infoId);
        if (design)
        {
            design.GetComponent<NewSingleDesignView>().UpdateThumb();
        }
    }

    /// <summary>
    /// 新建设计
    /// </summary>
    private void NewDesign(GameObject go)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.SearchView);
    }

    /// <summary>
    /// Predicate for FindIndex; it is true only when Topped equals 1, and any other value counts as
    /// not topped.
    /// </summary>
    public bool FindToppedIndex(HousePlanInfo s)
    {
        if (s.Topped == 1)
            return true;
        return false;
    }

    /// <summary>
    /// 结果信息显示
    /// </summary>
    /// <param name="designLists"></param>
    private void FillDesignInfo(List<HousePlanInfo> designLists)
    {
        // Works on a new list without Removed plans, so the caller's list is not reordered here
        // and removed plans stay out of both grids.
        List<HousePlanInfo> designList = new List<HousePlanInfo>();
        foreach (var info in designLists)
        {
            if (!info.Removed)
            {
                designList.Add(info);
            }
        }
        Transform designGrid = (view as NewMyDesignView).grid;
        // CheckItem sizes the grid to the filtered count, cloning initDesign when short, before
        // the children are indexed by position.
        UIUtility.CheckItem(designList.Count, (view as NewMyDesignView).initDesign.gameObject, designGrid);
        for (int i = 0, len = designList.Count; i < len; i++)
        {
            designGrid.GetChild(i).gameObject.SetActive(true);
            designGrid.GetChild(i).GetComponent<NewSingleDesignView>().FillData(designList[i]);
        }
        // The image tiles get the same filtered list, so both panels show the same plans.
        FillImageGrid(designList);
    }

    private void deletePlan()
    {
        // Removes only the first image tile, after letting its view clean up through DestroyShow.
        GameObject singleImage = (view as NewMyDesignView).imageGrid.GetChild(0).gameObject;
        singleImage.GetComponent<NewSingleImageView>().DestroyShow();
        UnityEngine.Object.DestroyImmediate(singleImage);
    }

    /// <summary>
    /// 显示右边图像
    /// </summary>
    /// <param name="designList"></param>
    private void FillImageGrid(List<HousePlanInfo> designList)
    {
        // FindIndex returns the first topped plan, or -1 when no plan is topped. An index of 0
        // means the plan is already first, so both cases leave the order unchanged.
        int topedIndex = designList.FindIndex(FindToppedIndex);
        if (topedIndex <= 0)
        {
           //没有置顶的文件
        }
        else
        {//把置顶的文件放在第一个
            var toppedInfo =  designList[topedIndex];
            // Example: in [A, B, C] with C topped, the index is 2; Insert makes [C, A, B, C], and
            // RemoveAt(3) drops the old C, leaving [C, A, B]. The list passed in is reordered in
            // place.
            designList.Insert(0, toppedInfo);
            designList.RemoveAt(topedIndex + 1);
        }
        Transform imageGrid = (view as NewMyDesignView).imageGrid;
        // Rounds the tile count up to a multiple of four so the last row is full. For example, 5
        // plans give 5 + (4 - 1) = 8 tiles, 8 give 8, and 0 give 0.
        var nullImageNum = designList.Count%4 > 0 ? designList.Count + (4 - designList.Count%4) : designList.Count;
        UIUtility.CheckItem(nullImageNum, (view as NewMyDesignView).initImage.gameObject, imageGrid);
        for (int i = 0, iLen = nullImageNum; i < iLen; i++)
        {
            imageGrid.GetChild(i).gameObject.SetActive(true);
            if (designList.Count > i)
            {
                imageGrid.GetChild(i).GetComponent<NewSingleImageView>().FillData(designList[i]);
                imageGrid.GetChild(i).GetComponent<CanvasGroup>().alpha = 1;
                imageGrid.GetChild(i).GetComponent<CanvasGroup>().blocksRaycasts = true;
            }
            else
            {
                // Padding tiles are renamed, made invisible and stop blocking raycasts, so they
                // fill the row without being clickable.
                imageGrid.GetChild(i).name = "nullImage";
                imageGrid.GetChild(i).GetComponent<CanvasGroup>().alpha = 0;
                imageGrid.GetChild(i).GetComponent<CanvasGroup>().blocksRaycasts = false;
            }
            }
    }

    /// <summary>
    /// 显示设计列表
    /// </summary>
    /// <param name="go"></param>
    public void ImageClick(GameObject go)
    {
        (view as NewMyDesignView).horizontal.gameObject.SetActive(true);
        // Hides the clicked object and shows horizontal, switching from the image panel to the
        // list panel; HorizontalClick does the reverse.
        go.SetActive(false);
        (view as NewMyDesignView).designList.gameObject.SetActive(true);
        (view as NewMyDesignView).imageList.gameObject.SetActive(false);
    }

    /// <summary>
    /// 显示图片列表
    /// </summary>
    /// <param name="go"></param>
    public void HorizontalClick(GameObject go)
    {
        (view as NewMyDesignView).imageShow.gameObject.SetActive(true);
        go.SetActive(false);
        (view as NewMyDesignView).designList.gameObject.SetActive(false);
        (view as NewMyDesignView).imageList.gameObject.SetActive(true);
    }

    #region 搜索
    public void OnValueChange(string s)
    {
        // Both the query and each plan name are lowercased, so the match ignores case; for
        // example, "Villa" matches the query "vil".
        s = s.ToLower();   // 转换小写
        //大小写问题
        List<HousePlanInfo> designList = new List<HousePlanInfo>();
        foreach (var info in Singleton<PersonalModel>.Instance.designList)
        {
            //转换小写
            if (info.Name.ToLower().Contains(s))
            {
                designList.Add(info);
            }
        }
        FillDesignInfo(designList);
    }
    #endregion

    #region 风格筛选
  
    public void OnDesignStyle(int id)
    {//风格筛选
        List<HousePlanInfo> designList = new List<HousePlanInfo>();
        foreach (var info in Singleton<PersonalModel>.Instance.designList)
        {
            // Keeps only plans whose StyleId equals id, starting from the full cached list.
            if (info.StyleId == id)
            {
                designList.Add(info);
            }
        }
        FillDesignInfo(designList);
    }

    #endregion

    #region 公开隐藏

    public void OnOpenHide(int id)
    {
        List<HousePlanInfo> designList = new List<HousePlanInfo>();
        foreach (var info in Singleton<PersonalModel>.Instance.designList)
        {
            // Needs an exact AccessLevel match, unlike OnChangList, where level 1 also takes lower
            // levels.
            if (info.AccessLevel == id)
            {
                designList.Add(info);
            }
        }
        FillDesignInfo(designList);
    }
    #endregion

    /// <summary>
    /// A value of 0 for styleId or accesslevel turns that filter off. Access level 1 admits any
    /// level up to 1, while other levels need an exact match. Example: styleId 3 with accesslevel 1
    /// keeps style-3 plans at level 0 or 1; styleId 0 with accesslevel 2 keeps plans of every style
    /// at level 2.
    /// </summary>
    public List<HousePlanInfo> OnChangList(int styleId, bool isSort, int accesslevel)
    {
        List<HousePlanInfo> designList = new List<HousePlanInfo>();
        if (styleId != 0 && accesslevel != 0)
        {
            if (accesslevel==1)
            {
                foreach (var info in Singleton<PersonalModel>.Instance.designList)
                {
                    if (info.StyleId == styleId && info.AccessLevel <= 1)
                    {
                        designList.Add(info);
                    }
                }
            }
            else
            {
                foreach (var info in Singleton<PersonalModel>.Instance.designList)
                {
                    if (info.StyleId == styleId && info.AccessLevel==accesslevel)
                    {
                        designList.Add(info);
                    }
                }
            }
        }
        else if (styleId == 0 && accesslevel != 0)
        {
            if (accesslevel == 1)
            {
                foreach (var info in Singleton<PersonalModel>.Instance.designList)
                {
                    if ( info.AccessLevel <= 1)
                    {
                        designList.Add(info);
                    }
                }
            }
            else
            {
                foreach (var info in Singleton<PersonalModel>.Instance.designList)
                {
                    if (info.AccessLevel == accesslevel)
                    {
                        designList.Add(info);
                    }
                }
            }
        }
        else if (styleId != 0 && accesslevel == 0)
        {
            foreach (var info in Singleton<PersonalModel>.Instance.designList)
            {
                if (info.StyleId == styleId)
                {
                    designList.Add(info);
                }
            }
        }
        else if (styleId == 0 && accesslevel == 0)
        {
            // With no filter, the whole cached list is copied, so the sort below does not reorder
            // PersonalModel.designList.
            designList.AddRange(Singleton<PersonalModel>.Instance.designList);
           
        }

        // Both branches end in FillDesignInfo, and the returned list is sorted only when isSort is
        // set.
        if (isSort)
        {
            TimeSortList(designList);
        }
        else
        {
            FillDesignInfo(designList);
        }
        return designList;
    }
    //时间排序
    public void TimeSortList(List<HousePlanInfo> list)
    {
        // Sorts the given list in place, newest ModifyTime first, because it compares y to x.
        list.Sort((x, y) =>  y.ModifyTime.CompareTo(x.ModifyTime) );
        FillDesignInfo(list);
    }


    /// <summary>
    ///  设计方案列表右边的
    /// </summary>
    /// <param name="count"></param>
    /// <param name="initObj"></param>
    /// <param name="parent"></param>
    public void CheckItem(int count, GameObject initObj, Transform parent)
    {
        if (count < 0)
        {
            count = 0;
        }
        // When there are too few children, it clones initObj up to count and makes every child
        // visible. When there are too many, it destroys children from the end, keeping indices 0
        // to count-1. Example: 3 children with count 5 gets 2 clones; 6 children with count 4
        // loses indices 5 and 4.
        if (parent.childCount < count)
        {
            // 创建不足的个数
            for (int i = parent.childCount; i < count; i++)
            {
                GameObject item = UnityEngine.Object.Instantiate(initObj);
                item.transform.SetParent(parent, false);
                item.transform.localScale = Vector3.one;
            }

            // 显示所有
            for (int i = 0; i < parent.childCount; i++)
            {
                parent.GetChild(i).GetComponent<CanvasGroup>().alpha = 1;
                parent.GetChild(i).GetComponent<CanvasGroup>().blocksRaycasts = true;
            }
        }
        else if (parent.childCount > count)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                parent.GetChild(i).GetComponent<CanvasGroup>().alpha = 1;
                parent.GetChild(i).GetComponent<CanvasGroup>().blocksRaycasts = true;
            }
            // 删除多出的个数
            for (int i = parent.childCount - 1; i >= count; i--)
            {
                UnityEngine.Object.DestroyImmediate(parent.GetChild(i).gameObject);
            }
        }
        // 确保缩放比例正确
        for (int i = 0; i < parent.childCount; i++)
        {
            parent.GetChild(i).localScale = Vector3.one;
        }
    }

    //进入回收站
    public void RecycleBin(GameObject go)
    {
        // Delegates to MyDesignModel, which opens the recycle bin and hides this page through the
        // show callback.
        Singleton<MyDesignModel>.Instance.RecycelBin();
    }
    //销毁生成的没有什么的记录
    public void DestroyShow()
    {
        Transform imageGrid = (view as NewMyDesignView).imageGrid.transform;
        // Walks backwards because DestroyImmediate removes children at once and would shift the
        // later indices. Only children named InitEmpty(Clone) are removed, so padding tiles
        // renamed nullImage stay.
        for (int i = imageGrid.childCount - 1; i >= 0; i--)
        {
            Transform child = imageGrid.GetChild(i);
            if (child.name.Equals("InitEmpty(Clone)"))
            {
                UnityEngine.Object.DestroyImmediate(child.gameObject);
            }
        }
       
    }




}
