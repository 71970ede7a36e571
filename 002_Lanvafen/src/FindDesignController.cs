/*
 * Drives the design-search page: a paged vertical grid of design works, filtered by a keyword and
 * four dropdowns (style, house type, area, room). SetView wires the buttons and the search input,
 * sizes the grid columns from the UI root width, and builds the option list for each dropdown. A
 * search or filter change reloads page 1 through FillScrollViewItem, while page turns from the
 * scroll view fetch the neighbouring page. Results from APIHelper.GetDesignWorks are written into
 * the page's HouseItemView cells. Their thumbnail URLs are tracked so the textures can be released
 * in batches and when the view is destroyed.
 */
using System;
using System.Collections.Generic;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using Lanvafen.Http;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class FindDesignController : UIController {
    /// <summary>
    /// Number of grid columns. Each request and page holds two rows, designCount * 2 items, and the
    /// count stays 0 if there is no UI root.
    /// </summary>
    private int designCount = 0;
    private const float designItemWidth = 592.2f;
    private const float designSpace = 20f;
    private ScrollViewPage scrollView;
    private DropdownController dropdownController;
    private List<ThirdLevel>[] dropdownList;
    private float[] tipImagePos;

    /// <summary>
    /// Thumbnail URLs loaded by this page; once the list grows past cacheMax, the oldest cacheMax
    /// entries are released.
    /// </summary>
    private List<string> cacheTex;
    private const int cacheMax = 36;

    public FindDesignController()
        : base(UIType.FindDesignView, UILayer.Forward, UIDepth.Forward) {
    }

    /// <summary>
    /// An optional first argument pre-fills the keyword and runs a fresh search from page 1.
    /// </summary>
    public override void PassValue(params object[] args) {
        if (args != null && args.Length > 0) {
            (view as FindDesignView).input.TextContent = (string)args[0];
			FillCurScrollViewItem();
        }
    }

    protected override void SetView() {
        if (view != null) {
            (view as FindDesignView).back.AddClickListener(Back);
            (view as FindDesignView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);
            (view as FindDesignView).input.inputField.onEndEdit.AddListener(SearchExecute);
            (view as FindDesignView).search.AddClickListener(SearchExecute);
            if (UIManager.Instance.uiRoot) {
                // Columns that fit after a 120.9 margin: one item, plus each further item-and-gap
                // width that fits. For a width of 1920, (1920-120.9-592.2)/612.2 = 1.97, which
                // truncates to 1, so the grid gets 2 columns.
                designCount =
                    (int)((UIManager.Instance.uiRoot.rect.width - 120.9f - designItemWidth) / (designItemWidth + designSpace)) +
                    1;
            }
            scrollView = (view as FindDesignView).scrollViewPage;
            scrollView.BeginChangePage += BeginChangePage;
            scrollView.direction = Direction.Vertical;
            scrollView.constraintCount = designCount;
			scrollView.cellSize = new Vector2(designItemWidth, 530.8f);
            scrollView.Excute(designCount * 2);
            dropdownController = new DropdownController((view as FindDesignView).select, new string[] { "风格", "房型", "面积", "房间" }
                , false, 42f);
            dropdownController.dropdownItemClick = FillCurScrollViewItem;
            dropdownController.dropdownClick = SelectAction;
            //此处的Position是根据刚初始化时的偏移，一次性使用
            tipImagePos = new float[] { -184.25f, 61.6f, 283.7f, 512.4f };
            //开始种类的填充与数据初始化
            dropdownList = new List<ThirdLevel>[]
            {
                new List<ThirdLevel>(),
                new List<ThirdLevel>(),
                new List<ThirdLevel>(),
                new List<ThirdLevel>()
            };
            List<Style> styles = DecorateMenuModel.Instance.styles;
            // Every list starts with an entry named "全部" that has Id -1. The style entries use the
            // style Ids from DecorateMenuModel, while house type, area and room use their position
            // from 0.
            ThirdLevel third = new ThirdLevel(); 
            third.Id = -1;
            third.Name = "全部";
            dropdownList[0].Add(third);
            for (int i = 0; i < styles.Count; i++) {
                third = new ThirdLevel();
                third.Id = styles[i].Id;
                third.Name = styles[i].Name;
                dropdownList[0].Add(third);
            }
            string[] houseTypes = new string[] { "一居室", "二居室", "三居室", "四居室", "五居室" };
            third = new ThirdLevel();
            third.Id = -1;
            third.Name = "全部";
            dropdownList[1].Add(third);
            for (int i = 0; i < houseTypes.Length; i++) {
                third = new ThirdLevel();
                // FillScrollViewItem sends this position index to the server directly as the house
                // type.
                third.Id = i;
                third.Name = houseTypes[i];
                dropdownList[1].Add(third);
            }
            string[] areas = new string[] { "50-80㎡", "80-100㎡", "100-130㎡", "130㎡以上" };
            third = new ThirdLevel();
            third.Id = -1;
            third.Name = "全部";
            dropdownList[2].Add(third);
            for (int i = 0; i < areas.Length; i++) {
                third = new ThirdLevel();
                third.Id = i;
                third.Name = areas[i];
                dropdownList[2].Add(third);
            }
            // Room entries are matched later by Id, but only their Name is sent.
            List<RoomType> roomTypes = DecorateMenuModel.Instance.roomType;
            third = new ThirdLevel();
            third.Id = -1; ;
            third.Name = "全部";
            dropdownList[3].Add(third);
            for (int i = 0; i < roomTypes.Count; i++) {
                third = new ThirdLevel();
                third.Id = i;
                third.Name = roomTypes[i].Name;
                dropdownList[3].Add(third);
            }

            cacheTex = new List<string>();
        }
    }

    public override void DestroyView(Action callback = null) {
        if (view != null) {
            scrollView.BeginChangePage -= BeginChangePage;
            // Chains the release of every tracked thumbnail onto the callback before the base
            // controller destroys the view.
            UIUtility.CombineAction(ref callback, () => { Singleton<RawImageManager>.Instance.DestroyTex(cacheTex.ToArray()); });
            base.DestroyView(callback);
        }
    }

    /// <summary>
    /// Both overloads ignore their argument, because FillScrollViewItem reads the keyword from the
    /// input field itself.
    /// </summary>
    private void SearchExecute(string keyword) {
        FillScrollViewItem(false, 1);
    }

    private void SearchExecute(GameObject go) {
        FillScrollViewItem(false, 1);
    }

    private void Back(GameObject go) {
        UIManager.Instance.BackUI();
    }

    /// <summary>
    /// 填充当前方案ScrollView值
    /// </summary>
    private void FillCurScrollViewItem() {
        FillScrollViewItem(false, 1);
    }

    /// <summary>
    /// 填充ScrollView的值
    /// </summary>
    /// <param name="nextPage">是否下一页</param>
    private void FillScrollViewItem(bool nextPage, int page) {
		// Style and house-type selections are sent as they are, while area and room are looked up
		// by Id to read their labels.
		int styleId = dropdownController.selectArray[0];
        int houseType = dropdownController.selectArray[1];
        ThirdLevel area = dropdownList[2].Find(m => m.Id == dropdownController.selectArray[2]);
        int minArea = 0;
        int maxArea = 0;
        if (area != null) {
            // Area bounds come from parsing the label. "80-100㎡" gives min 80 and max 100, and
            // "130㎡以上" splits into a single part, so min is 130 and max stays 0. The "全部" entry
            // has no ㎡, so both bounds stay 0.
            int index = area.Name.IndexOf('㎡');
            if (index > 0) {
                var areaArray = area.Name.Remove(index).Split('-');
                if (areaArray.Length == 1) {
                    minArea = int.Parse(areaArray[0]);
                }
                else {
                    minArea = int.Parse(areaArray[0]);
                    maxArea = int.Parse(areaArray[1]);
                }
            }
        }
        ThirdLevel roomType = dropdownList[3].Find(m => m.Id == dropdownController.selectArray[3]);
        string roomTypeName = string.Empty;
        // The "全部" entry sends an empty room name.
        if (roomType != null && roomType.Name != "全部") {
            roomTypeName = roomType.Name;
        }
        // Requests the given page, passing designCount * 2 as the item count alongside the keyword
        // from the input field.
        APIHelper.GetDesignWorks(0, styleId, minArea, maxArea, houseType, roomTypeName, (view as FindDesignView).input.TextContent, page, designCount * 2, 0, (list, status) => {
            if (status == HTTPStatus.OK) {
                if (list.Count == 0) {
                    (view as FindDesignView).noneResult.SetActive(true);
                }
                else {
                    (view as FindDesignView).noneResult.SetActive(false);
                }
                // The page count is list.Count divided by the page size, rounded up; for example,
                // 25 with a page size of 8 gives 4.
                scrollView.MaxPageCount = Mathf.CeilToInt(list.Count * 1f / scrollView.pageSize);
                // A page turn fills the incoming page, while a fresh search resets to page 1 and
                // refills the current page.
                if (nextPage) {
                    scrollView.FillNextPage(list.Items.Count);
                }
                else {
                    scrollView.CurPageIndex = 1;
                    scrollView.FillCurPage(list.Items.Count);
                }
                FillDesigns(nextPage, list.Items);
            }
        });
    }

    /// <summary>
    /// 切换到指定筛选条件
    /// </summary>
    /// <param name="index">0-风格，1-房型，2-面积，3-房间</param>
    public void SelectAction(int index) {
        // Moves the tip marker under the chosen category, then hands that category's option list
        // to the dropdown.
        var tip = (view as FindDesignView).tipimage;
        tip.anchoredPosition = new Vector2(tipImagePos[index], tip.anchoredPosition.y);
        dropdownController.SelectCallback(index, dropdownList[index]);
    }

    /// <summary>
    /// The dropdown is reset on every page-turn attempt. forward steps back one page index and the
    /// other direction steps ahead; a target outside 1..MaxPageCount fetches nothing.
    /// </summary>
    private void BeginChangePage(bool forward) {
        dropdownController.ResetSelect();
        int index;
        if (forward) {
            index = scrollView.CurPageIndex - 1;
            if (index <= 0) return;
        }
        else {
            index = scrollView.CurPageIndex + 1;
            if (index > scrollView.MaxPageCount) return;
        }
        FillScrollViewItem(true, index);
    }

    private void FillDesigns(bool nextPage, List<DesignWork> list) {
        if (view != null && list != null && list.Count > 0) {
            HouseItemView[] houses = new HouseItemView[list.Count];
            if (nextPage) {
                houses = scrollView.NextPage.GetComponentsInChildren<HouseItemView>();
            }
            else {
                houses = scrollView.CurPage.GetComponentsInChildren<HouseItemView>();
            }
            // The target page must hold at least list.Count cells; FillNextPage or FillCurPage was
            // given the item count just before this.
            for (int i = 0; i < list.Count; i++) {
                houses[i].FillData(RawImageFlag.Plan, list[i]);
				CacheTex(list[i].Thumb);
            }
        }
    }

    private void CacheTex(string url) {
        // URLs that are already tracked, or listed in RichHomeModel.designWorkPic, are not
        // tracked, so this page never releases those textures.
        if (!cacheTex.Contains(url) && !Singleton<RichHomeModel>.Instance.designWorkPic.Contains(url)) {
            cacheTex.Add(url);
        }

        // When the list reaches 37 entries, the first 36 are released and removed, leaving only
        // the newest.
        if (cacheTex.Count > cacheMax) {
            string[] urls = new string[cacheMax];
            for (int i = 0; i < urls.Length; i++) {
                urls[i] = cacheTex[i];
            }
            Singleton<RawImageManager>.Instance.DestroyTex(urls);
            cacheTex.RemoveRange(0, cacheMax);
        }
    }
}
