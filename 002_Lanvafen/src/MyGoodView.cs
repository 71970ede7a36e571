/*
 * Shows the user's goods in a recycled grid driven by ScrollViewEx, with search, category and tag
 * filters, capacity text and per-row delete and edit buttons. ScrollViewEx asks this view for load
 * counts through IScrollView and calls its first-load, bottom, top and pool actions; each fetch
 * asks GetGoodsItems for pages of 12. Ids of loaded goods are kept in grid order in curGoodsQueue,
 * and names and textures are cached by id so rows scrolled back into view fill without a request.
 * Bottom loads run one after another through loadRequestQueue, and top loads wait until that queue
 * is empty. Every refresh bumps curViewID so coroutines and replies begun for an older list drop
 * out.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using Lanvafen.Http;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine.Events;

/// <summary>
/// Implementing IScrollView lets ScrollViewEx ask this view how many rows to build first and how
/// many to add at either end; those counts come from the total and child index figures kept below.
/// </summary>
public class MyGoodView : PersonalNextView, IScrollView {

    /// <summary>
    /// WhenAwake registers this view with it and hooks the load and pool actions, so every row
    /// placement and recycling passes through it.
    /// </summary>
    public ScrollViewEx scrollViewEx;

    private Text capacity;
    private GameObject expandCapacityBtn;
    private InputField searchInputField;
    private GameObject searchGoodBtn;
    private GameObject classifyBtn;
    private GameObject classifyDropdown;
    private Transform classifyOptionsGrid;
    private GameObject tagBtn;
    private GameObject tagDropdown;
    private Transform tagOptionsGrid;
    private GameObject addGoodBtn;
    private GameObject moreOptionsBtn;
    private GameObject moreOptionDropdown;
    private GameObject batchProcessingOption;
    private GameObject brandManagementOption;
    private GameObject tagManagementOption;
    private Transform goodsGrid;
    private Transform scrollView;

    private GameObject optionTemplate;
    private GameObject goodTemplate;
    private GameObject lineTemplate;

    private Image downArrowImage;
    private Image upArrowImage;
    private Image blackImage;
    private Image whiteImage;

    /// <summary>
    /// Maps each tag option object to its tag id; the first option maps to -1, which the goods
    /// request treats as no tag filter.
    /// </summary>
    private Dictionary<GameObject, int> dicTagOption = new Dictionary<GameObject, int>();
    /// <summary>
    /// Maps each category option object to its category id, with -1 for the first option meaning
    /// all categories.
    /// </summary>
    private Dictionary<GameObject, int> dicClassifyOption = new Dictionary<GameObject, int>();
    /// <summary>
    /// Maps each dropdown panel to the button that opens it, so Update and SwitchOptionList can
    /// reset a button's look from its panel.
    /// </summary>
    private Dictionary<GameObject, GameObject> dicDropdown = new Dictionary<GameObject, GameObject>();

    /// <summary>
    /// The one dropdown now open, or null when none is; SwitchOptionList keeps at most one open.
    /// </summary>
    private GameObject curShowingDropdown;

    /// <summary>
    /// Carries the search field's focus from earlier frames, so Update can react to Return or an
    /// outside click after the field took focus.
    /// </summary>
    private bool isInputFieldFocus;

    private MJTextureLoader loader;

    /// <summary>
    /// Layout figures for the option chips that FillList places in the dropdowns.
    /// </summary>
    private const float FIRST_ITEM_POS_X = 15f;
    private const float FIRST_ITEM_POS_Y = -17.7f;
    private const float ITEM_INTERVAL_X = 8.9f;
    private const float ITEM_INTERVAL_Y = 37.6f;
    private const float ITEM_HEIGHT = 53f;
    private const float X_SPACING_INSIDE_ITEM = 70f;
    private const float GRID_WIDTH = 1776f;
    private const float ONE_ROW_HEIGHT_IN_GRID = 90.6f;

    private const float FIRST_LINE_POS_X = 888f;
    private const float FIRST_LINE_POS_Y = -90.5f;

    /// <summary>
    /// Width given to each character of an option label; FillList makes a chip 31 per character
    /// plus 70 wide.
    /// </summary>
    private const float CHAR_WIDTH = 31f;

    /// <summary>
    /// Stays -1 until the first page arrives, then holds that page's item count for
    /// GetFirstLoadCount.
    /// </summary>
    private int firstLoadCount = -1;

    /// <summary>
    /// Layout cursor shared by FillList calls; InitOptionPosData resets all three before a dropdown
    /// is built.
    /// </summary>
    private int intervalLineCount = -1;
    private float nextOptionPosX = -1f;
    private float nextOptionPosY = -1f;

    /// <summary>
    /// Textures and names cached by good id; the bottom and top loads read from them directly, so
    /// an id reached that way needs an entry here first.
    /// </summary>
    public Dictionary<int, Texture> dicTextureCache = new Dictionary<int, Texture>();
    public Dictionary<int, string> dicNameCache = new Dictionary<int, string>();

    /// <summary>
    /// Ids in grid order: entry i is the good shown at child index i, which StartLoadBottom and
    /// StartLoadTop rely on when they fill rows.
    /// </summary>
    public List<int> curGoodsQueue = new List<int>();

    /// <summary>
    /// Total reported by the server for the current query, -1 before the first reply and
    /// decremented on each successful delete.
    /// </summary>
    private int curGoodsTotalCount = -1;

    /// <summary>
    /// Current category and tag filters; -1 means none, matching the value given to the first
    /// option of each dropdown.
    /// </summary>
    private int curClassify = -1;
    private int curTag = -1;

    /// <summary>
    /// Keyword the current list was fetched with; a repeat search of the same text is skipped, and
    /// Update puts it back into the field when the user clicks away.
    /// </summary>
    private string lastSearchKeyWords = string.Empty;

    /// <summary>
    /// Pending bottom loads in the order they were asked for; only the head has a null
    /// previousRequest and may run, and whoever finishes it removes it and clears the link of the
    /// next.
    /// </summary>
    private List<PreloadRequest> loadRequestQueue = new List<PreloadRequest>();

    /// <summary>
    /// Bumped by ChangeViewID on each refresh; loads capture it at start and give up if it has
    /// moved on.
    /// </summary>
    private int curViewID;

    private void Update() {

        //输入框回车搜索
        if (isInputFieldFocus) {
            // The flag is re-read from the field before searching, so it follows the field's focus
            // after Return.
            if (Input.GetKeyDown(KeyCode.Return)) {
                isInputFieldFocus = searchInputField.isFocused;
                OnSearchGoodsBtnClick();
            }
        }

        //隐藏分类和标签下拉菜单
        if (curShowingDropdown != null) {
            if (Input.GetMouseButtonDown(0)) {
                // A click on the open dropdown's own button is left to that button's click
                // handler; any other click is checked against the dropdown with a callback that
                // closes it through SwitchOptionList.
                if (!UIUtility.IsHitUI(dicDropdown[curShowingDropdown].transform)) {

                    UIUtility.IsHitUI(curShowingDropdown.transform, null, () => {
                        SwitchOptionList(dicDropdown[curShowingDropdown], curShowingDropdown);
                    });
                }
            }
        }

        //当输入框第一次被点击输入文字时的处理
        if (searchInputField.isFocused) {
            // Set once the field gains focus, which arms the Return and click-away checks below.
            if (!isInputFieldFocus) {
                isInputFieldFocus = true;
            }
        }

        //点击空白区域时搜索框恢复上一次搜索关键字的处理
        if (isInputFieldFocus) {
            if (Input.GetMouseButtonDown(0)) {
                // A click anywhere except the field or search button discards text that was typed
                // but not searched.
                if (!UIUtility.IsHitUI(searchInputField.transform) && !UIUtility.IsHitUI(searchGoodBtn.transform)) {
                    searchInputField.text = lastSearchKeyWords;
                }
                isInputFieldFocus = searchInputField.isFocused;
            }
        }
    }

    protected override void WhenAwake() {
        base.WhenAwake();

        // The load actions are hooked inside the success callback below, so if the first request
        // fails no paging is wired up.
        scrollViewEx.iScrollView = this;
        scrollViewEx.childToPoolAction += ChildToPoolAction;

        APIHelper.DoWaiting();
        // First page of 12 with no filters or keyword; across the calls in this view the first
        // argument is the category, the fourth the page index, the fifth the page size, the sixth
        // the keyword and the last the tag.
        APIHelper.GetGoodsItems(-1, -1, -1, 1, 12, string.Empty, -1, -1, -1, 0, -1, (result, status) => {
            if (status == HTTPStatus.OK) {

                curGoodsTotalCount = result.Count;
                firstLoadCount = result.Items.Count;

                ShowCapacityInfo(curGoodsTotalCount);

                // Fills the rows ScrollViewEx builds first; it indexes result.Items by row, so the
                // scroll view is expected to build no more rows than GetFirstLoadCount returned.
                scrollViewEx.firstLoadAction += (transformList) => {
                    for (int i = 0; i < transformList.Count; i++) {
                        curGoodsQueue.Add(result.Items[i].Id);
                        MonitorGoodDeleteBtn(transformList[i]);
                        transformList[i].GetComponent<GoodBase>().id = result.Items[i].Id;

                        transformList[i].Find("Name").GetComponent<Text>().text = result.Items[i].Name;
                        if (!dicNameCache.ContainsKey(result.Items[i].Id)) {
                            dicNameCache.Add(result.Items[i].Id, result.Items[i].Name);
                        }
                        RawImage itemRawImage = transformList[i].Find("RawImage").GetComponent<RawImage>();
                        LoadInitialGoodTexture(itemRawImage, i, result);

                    }
                };

                scrollViewEx.loadBottomAction += LoadBottomAction;
                scrollViewEx.loadTopAction += LoadTopAction;

            }
        });

    }

    protected override void WhenStart() {
        base.WhenStart();

        // Everything below locates widgets by child path, so a renamed or moved child in the
        // prefab breaks the matching lookup.
        loader = new MJTextureLoader();

        capacity = transform.Find("Capacity").GetComponent<Text>();
        expandCapacityBtn = transform.Find("ExpandCapacityBtn").gameObject;
        searchInputField = transform.Find("TopBar/SearchGoodInputField").GetComponent<InputField>();
        searchGoodBtn = transform.Find("TopBar/SearchGoodBtn").gameObject;
        classifyBtn = transform.Find("TopBar/ClassifyBtn").gameObject;
        tagBtn = transform.Find("TopBar/TagBtn").gameObject;
        addGoodBtn = transform.Find("TopBar/AddGoodBtn").gameObject;
        moreOptionsBtn = transform.Find("TopBar/MoreOptionsBtn").gameObject;
        batchProcessingOption = transform.Find("TopBar/MoreOptionList/BatchManage").gameObject;
        brandManagementOption = transform.Find("TopBar/MoreOptionList/BrandManage").gameObject;
        tagManagementOption = transform.Find("TopBar/MoreOptionList/TagManage").gameObject;

        classifyDropdown = transform.Find("TopBar/ClassifyList").gameObject;
        tagDropdown = transform.Find("TopBar/TagList").gameObject;
        moreOptionDropdown = transform.Find("TopBar/MoreOptionList").gameObject;

        optionTemplate = transform.Find("Templates/DropdownItemTemplate").gameObject;
        goodTemplate = transform.Find("Templates/GoodTemplate").gameObject;
        lineTemplate = transform.Find("Templates/LineTemplate").gameObject;

        downArrowImage = transform.Find("Sprites/DownArrowSprite").GetComponent<Image>();
        upArrowImage = transform.Find("Sprites/UpArrowSprite").GetComponent<Image>();
        blackImage = transform.Find("Sprites/BlackBg").GetComponent<Image>();
        whiteImage = transform.Find("Sprites/WhiteBg").GetComponent<Image>();

        classifyOptionsGrid = transform.Find("TopBar/ClassifyList/Grid");
        tagOptionsGrid = transform.Find("TopBar/TagList/Grid");
        goodsGrid = transform.Find("ScrollView/Content/Grid");
        scrollView = transform.Find("ScrollView");

        // Lets Update and SwitchOptionList reach the button of whichever dropdown is open.
        dicDropdown.Add(classifyDropdown, classifyBtn);
        dicDropdown.Add(tagDropdown, tagBtn);
        dicDropdown.Add(moreOptionDropdown, moreOptionsBtn);

        UIClickListener.Get(expandCapacityBtn).ClickHandler = OnExpandCapacityBtnClick;
        UIClickListener.Get(searchGoodBtn).ClickHandler = OnSearchGoodsBtnClick;
        UIClickListener.Get(classifyBtn).ClickHandler = OnClassifyBtnClick;
        UIClickListener.Get(tagBtn).ClickHandler = OnTagBtnClick;
        UIClickListener.Get(addGoodBtn).ClickHandler = OnAddGoodBtnClick;
        UIClickListener.Get(moreOptionsBtn).ClickHandler = OnMoreOptionsBtnClick;
        UIClickListener.Get(brandManagementOption).ClickHandler = OnBrandManageBtnClick;
        UIClickListener.Get(batchProcessingOption).ClickHandler = OnBatchProcessingBtnClick;
        UIClickListener.Get(tagManagementOption).ClickHandler = OnTagManagementBtnClick;

        // Runs last because option building needs the templates, grids and dropdown panels found
        // above.
        CreateOptions();

    }

    private void CreateOptions() {
        CreateClassifyOptions();
        // Category options come from config right away; tag options are built when the tag list
        // arrives, and the reply status is not checked here.
        APIHelper.GetTags((r, s) => { CreateTagOptions(r); });
    }

    private void ShowCapacityInfo(int uploadedCount) {
        // Capacity is a fixed 200; with 37 uploaded the text shows 37 uploaded and 163 remaining,
        // and a count above 200 gives a negative remainder.
        int remain = 200 - uploadedCount;
        capacity.text = "已上传<color=#1DBAFFFF>" + uploadedCount + "</color>个物品,还可上传<color=#1DBAFFFF>" + remain + "</color>个物品";
    }

    private void OnExpandCapacityBtnClick(GameObject go) {

    }

    private void OnSearchGoodsBtnClick(GameObject go = null) {

        // Searching the same text again does nothing, so pressing Return twice does not refetch.
        if (lastSearchKeyWords == searchInputField.text) {
            return;
        }

        curClassify = -1;
        curTag = -1;
        lastSearchKeyWords = searchInputField.text;

        // The category and tag filters are reset to their first options by clicking them in code.
        // The Plus handlers are taken off around these clicks so no dropdown opens, and because
        // both filters are already -1 the option handlers return before sending a request.
        UIClickListener.Get(classifyOptionsGrid.GetChild(0).gameObject).ClickHandler -= OnClassifyOptionClickPlus;
        UIClickListener.Get(tagOptionsGrid.GetChild(0).gameObject).ClickHandler -= OnTagOptionClickPlus;

        UIClickListener.Get(classifyOptionsGrid.GetChild(0).gameObject).OnClick();
        UIClickListener.Get(tagOptionsGrid.GetChild(0).gameObject).OnClick();

        UIClickListener.Get(classifyOptionsGrid.GetChild(0).gameObject).ClickHandler += OnClassifyOptionClickPlus;
        UIClickListener.Get(tagOptionsGrid.GetChild(0).gameObject).ClickHandler += OnTagOptionClickPlus;

        classifyBtn.transform.Find("Text").GetComponent<Text>().text = "分类";
        tagBtn.transform.Find("Text").GetComponent<Text>().text = "标签";

        APIHelper.DoWaiting();
        // The new keyword is fetched with both filters cleared; on success the id and request
        // queues are emptied before RefreshGoods rebuilds the grid.
        APIHelper.GetGoodsItems(-1, -1, -1, 1, 12, searchInputField.text, -1, -1, -1, 0, -1, (r, s) => {
            if (s == HTTPStatus.OK) {
                curGoodsTotalCount = r.Count;
                curGoodsQueue.Clear();
                loadRequestQueue.Clear();
                RefreshGoods(r);
            }
        });
    }

    private void OnClassifyBtnClick(GameObject go) {
        SwitchOptionList(go, classifyDropdown);
    }

    private void OnClassifyOptionClick(GameObject go) {

        // Picking the option already in force sends no request.
        if (curClassify == dicClassifyOption[go]) {
            return;
        }

        curClassify = dicClassifyOption[go];
        if (curClassify == -1) {
            classifyBtn.transform.Find("Text").GetComponent<Text>().text = "分类";
        } else {
            classifyBtn.transform.Find("Text").GetComponent<Text>().text = go.transform.Find("Text").GetComponent<Text>().text;
        }

        APIHelper.DoWaiting();
        // Keeps the current keyword and tag, changing only the category, and restarts from page 1.
        APIHelper.GetGoodsItems(curClassify, -1, -1, 1, 12, lastSearchKeyWords, -1, -1, -1, 0, curTag, (r, s) => {
            if (s == HTTPStatus.OK) {
                curGoodsQueue.Clear();
                curGoodsTotalCount = r.Count;
                loadRequestQueue.Clear();
                RefreshGoods(r);
            }
        });
    }

    /// <summary>
    /// Added after the option handler, so a pick closes the category dropdown after the filter is
    /// applied.
    /// </summary>
    private void OnClassifyOptionClickPlus(GameObject go) {
        SwitchOptionList(classifyBtn, classifyDropdown);
    }

    private void OnTagBtnClick(GameObject go) {
        SwitchOptionList(go, tagDropdown);
    }

    private void OnTagOptionClick(GameObject go) {

        // Picking the tag already in force sends no request.
        if (curTag == dicTagOption[go]) {
            return;
        }

        curTag = dicTagOption[go];
        if (curTag == -1) {
            tagBtn.transform.Find("Text").GetComponent<Text>().text = "标签";
        } else {
            tagBtn.transform.Find("Text").GetComponent<Text>().text = go.transform.Find("Text").GetComponent<Text>().text;
        }

        APIHelper.DoWaiting();
        // Keeps the current keyword and category, changing only the tag, and restarts from page 1.
        APIHelper.GetGoodsItems(curClassify, -1, -1, 1, 12, lastSearchKeyWords, -1, -1, -1, 0, curTag, (r, s) => {
            if (s == HTTPStatus.OK) {
                curGoodsQueue.Clear();
                curGoodsTotalCount = r.Count;
                loadRequestQueue.Clear();
                RefreshGoods(r);
            }
        });

    }

    private void OnTagOptionClickPlus(GameObject go) {
        SwitchOptionList(tagBtn, tagDropdown);
    }

    private void OnAddGoodBtnClick(GameObject go) {

        // The callback hides this view once the upload view is shown.
        UIManager.Instance.ShowUI(UIType.UploadModelView, () => {
            UIManager.Instance.HideUI(UIType.MyGoodView);
        }, null);
    }

    private void OnMoreOptionsBtnClick(GameObject go) {
        SwitchOptionList(go, moreOptionDropdown);
    }

    private void OnBatchProcessingBtnClick(GameObject go) {
    }

    private void OnBrandManageBtnClick(GameObject go) {
    }

    private void OnTagManagementBtnClick(GameObject go) {
    }

    private void OnDeleteGoodBtnClick(GameObject go) {

        // Pooled rows have their name cleared by ChildToPoolAction, so an empty name marks a row
        // holding no good and the click is ignored.
        string name = go.transform.parent.Find("Name").GetComponent<Text>().text;

        if (string.IsNullOrEmpty(name)) {
            return;
        }

        // The id is read before the dialog opens, so the delete request uses the good the row held
        // at click time.
        int id = go.transform.parent.GetComponent<GoodBase>().id;

        MessageBoxView.DisplayWithContent("提示", "确定删除：" + name, "确定", "取消", string.Empty, delegate {
            APIHelper.DeleteGoods(id.ToString(), (r, s) => {
                if (s == HTTPStatus.OK) {
                    // On success the total drops by one, the row leaves the scroll view and the id
                    // leaves curGoodsQueue, keeping queue positions in step with child indexes.
                    curGoodsTotalCount--;

                    scrollViewEx.DeleteChild(go.transform.parent.gameObject);
                    curGoodsQueue.Remove(id);

                }
            });
        }, null, null);

    }

    public void OnEditGoodBtnClick(GameObject go) {
        // Passes 1 and the row's good id to the edit view and hides this view from the callback.
        UIManager.Instance.ShowUI(UIType.InfoHandleView, () => {
            UIManager.Instance.HideUI(UIType.MyGoodView);
        }, 1, go.transform.parent.GetComponent<GoodBase>().id);
    }

    private void LoadBottomAction(List<Transform> list, int oldEndChildIndex) {

        // Each bottom load is linked to the load queued before it, so loads run in the order they
        // were asked for; with an empty queue the link stays null and it runs at once.
        PreloadRequest pr = new PreloadRequest();

        int count = loadRequestQueue.Count;
        if (count > 0) {
            pr.previousRequest = loadRequestQueue[count - 1];
        }

        loadRequestQueue.Add(pr);

        StartCoroutine(StartLoadBottom(pr, list, oldEndChildIndex, curViewID));
    }

    /// <summary>
    /// Waits until released, then fills the rows in one of three ways: from the caches when at
    /// least 12 loaded ids lie past the old end, from the caches when every good is already loaded,
    /// or by fetching the next page.
    /// </summary>
    private IEnumerator StartLoadBottom(PreloadRequest pr, List<Transform> list, int oldEndChildIndex, int curViewID) {

        while (pr.previousRequest != null) {
            yield return null;
        }

        // A refresh while this load waited leaves it belonging to a list that no longer exists.
        if (curViewID != this.curViewID) {
            yield break;
        }

        // Loaded ids past the last shown child; with 36 ids and oldEndChildIndex 11, remain is 24,
        // so children 12 to 23 are filled from the caches.
        int remain = curGoodsQueue.Count - oldEndChildIndex - 1;

        if (remain >= 12) {
            int count = 0;
            for (int i = oldEndChildIndex + 1; i < oldEndChildIndex + 1 + 12; i++) {
                MonitorGoodDeleteBtn(list[count]);

                list[count].Find("Name").GetComponent<Text>().text = dicNameCache[curGoodsQueue[i]];
                list[count].Find("RawImage").GetComponent<RawImage>().texture = dicTextureCache[curGoodsQueue[i]];

                list[count].GetComponent<GoodBase>().id = curGoodsQueue[i];

                count++;
            }

            // This branch finishes synchronously, so it releases the head here and lets the next
            // queued load run.
            loadRequestQueue.RemoveAt(0);

            if (loadRequestQueue.Count > 0) {
                loadRequestQueue[0].previousRequest = null;
            }

        } else if (curGoodsQueue.Count == curGoodsTotalCount) {
            int count = 0;
            for (int i = oldEndChildIndex + 1; i < oldEndChildIndex + 1 + remain; i++) {
                MonitorGoodDeleteBtn(list[count]);

                list[count].Find("Name").GetComponent<Text>().text = dicNameCache[curGoodsQueue[i]];
                list[count].Find("RawImage").GetComponent<RawImage>().texture = dicTextureCache[curGoodsQueue[i]];

                list[count].GetComponent<GoodBase>().id = curGoodsQueue[i];

                count++;
            }

            loadRequestQueue.RemoveAt(0);

            if (loadRequestQueue.Count > 0) {
                loadRequestQueue[0].previousRequest = null;
            }
        } else {

            // The next page is worked out from the number of loaded ids; with 24 ids and
            // oldEndChildIndex 23, pageIndex is 3 and pageSize is 0 + 12 = 12, so items 25 to 36
            // are asked for.
            int pageIndex = curGoodsQueue.Count / 12 + 1;
            int pageSize = (oldEndChildIndex + 1) % 12 + 12;

            APIHelper.GetGoodsItems(curClassify, -1, -1, pageIndex, pageSize, lastSearchKeyWords, -1, -1, -1, 0, curTag, (result, status) => {
                // A reply to a view left by a search or filter meanwhile belongs to no queue now.
                if (curViewID != this.curViewID) {
                    return;
                }

                // A failed reply, or one with no item past the start, releases the head request
                // here, as no item below will.
                if (status != HTTPStatus.OK || result.Items.Count <= (oldEndChildIndex + 1) % 12) {
                    loadRequestQueue.RemoveAt(0);

                    if (loadRequestQueue.Count > 0) {
                        loadRequestQueue[0].previousRequest = null;
                    }
                }

                if (status == HTTPStatus.OK) {

                    int index = 0;
                    // The loop skips the first (oldEndChildIndex + 1) % 12 items of the reply, and
                    // each remaining item is appended to curGoodsQueue so its position matches its
                    // child index.
                    for (int i = (oldEndChildIndex + 1) % 12; i < result.Items.Count; i++) {

                        MonitorGoodDeleteBtn(list[index]);

                        curGoodsQueue.Add(result.Items[i].Id);
                        // A row is written only if it is still active and still at the child index
                        // it was handed out for; a row recycled meanwhile keeps its new content.
                        if (list[index].gameObject.activeSelf) {
                            if (oldEndChildIndex + index + 1 == scrollViewEx.GetChildIndex(list[index])) {
                                list[index].Find("Name").GetComponent<Text>().text = result.Items[i].Name;
                            }
                        }

                        if (!dicNameCache.ContainsKey(result.Items[i].Id)) {
                            dicNameCache.Add(result.Items[i].Id, result.Items[i].Name);
                        }

                        list[index].GetComponent<GoodBase>().id = result.Items[i].Id;

                        RawImage itemRawImage = list[index].Find("RawImage").GetComponent<RawImage>();
                        if (dicTextureCache.ContainsKey(result.Items[i].Id)) {
                            if (list[index].gameObject.activeSelf) {
                                if (oldEndChildIndex + index + 1 == scrollViewEx.GetChildIndex(list[index])) {
                                    itemRawImage.texture = dicTextureCache[result.Items[i].Id];
                                }
                            }

                            // When the last item's texture is already cached no download callback
                            // will release the head, so it is released here.
                            if (i == result.Items.Count - 1) {
                                loadRequestQueue.RemoveAt(0);

                                if (loadRequestQueue.Count > 0) {
                                    loadRequestQueue[0].previousRequest = null;
                                }
                            }
                        } else {
                            // The last item, if it needs a download, releases the head from inside
                            // that download's callback.
                            LoadBottomTexture(result, list, itemRawImage, index, oldEndChildIndex, i);
                        }

                        index++;
                    }
                }
            });
        }
    }

    private void LoadTopAction(List<Transform> list, int oldFirstRowIndex) {

        // Nothing to fill, so no coroutine is started.
        if (list.Count == 0) {
            return;
        }

        StartCoroutine(StartLoadTop(list, oldFirstRowIndex, curViewID));
    }

    private IEnumerator StartLoadTop(List<Transform> list, int oldFirstChildIndex, int curViewID) {

        // Waits for all bottom loads to finish so every id they add to curGoodsQueue is in place.
        while (loadRequestQueue.Count > 0) {
            yield return null;
        }
        if (curViewID != this.curViewID) {
            yield break;
        }

        int preloadCount = list.Count;

        int index = 0;
        // Fills backwards from the row above the old first child: with oldFirstChildIndex 24 and
        // 12 rows, list[0] gets child 23 and list[11] gets child 12, all from the caches.
        for (int i = oldFirstChildIndex - 1; i > oldFirstChildIndex - 1 - preloadCount; i--) {

            if (list[index].gameObject.activeSelf) {
                if (oldFirstChildIndex - index - 1 == scrollViewEx.GetChildIndex(list[index])) {
                    MonitorGoodDeleteBtn(list[index]);

                    list[index].GetComponent<GoodBase>().id = curGoodsQueue[i];

                    list[index].Find("Name").GetComponent<Text>().text = dicNameCache[curGoodsQueue[i]];
                    list[index].Find("RawImage").GetComponent<RawImage>().texture = dicTextureCache[curGoodsQueue[i]];
                }
            }

            index++;
        }
    }

    private void LoadBottomTexture(GoodsItems result, List<Transform> list, RawImage tempRawImage, int index, int oldEndChildIndex, int i) {
        // Captured now so a callback arriving after a refresh does not pop a load from the new
        // list's queue.
        int viewID = curViewID;
        // The row's texture is set inside the callback rather than from the value the loader
        // returns.
        Texture texture = loader[ConfigHelper.WebConfig.PicturePath + result.Items[i].Thumb, (t) => {

            if (list[index].gameObject.activeSelf) {
                if (oldEndChildIndex + index + 1 == scrollViewEx.GetChildIndex(list[index])) {
                    tempRawImage.texture = t as Texture;
                }
            }

            // The first texture for an id is kept; later downloads of the same id do not replace
            // it.
            if (!dicTextureCache.ContainsKey(result.Items[i].Id)) {
                dicTextureCache.Add(result.Items[i].Id, t as Texture);
            }

            // This is the release point for a page whose last item needed a download, and it runs
            // in the loader callback, unless a search or filter has reset the queue meanwhile.
            if (i == result.Items.Count - 1 && viewID == curViewID) {
                loadRequestQueue.RemoveAt(0);

                if (loadRequestQueue.Count > 0) {
                    loadRequestQueue[0].previousRequest = null;
                }
            }
        }];
    }

    private void LoadInitialGoodTexture(RawImage itemRawImage, int i, GoodsItems result) {
        // The row gets the loader's return value at once and is given the loaded texture again in
        // the callback, which also caches it.
        itemRawImage.texture = loader[ConfigHelper.WebConfig.PicturePath + result.Items[i].Thumb, (t) => {
            itemRawImage.texture = t as Texture;
            if (!dicTextureCache.ContainsKey(result.Items[i].Id)) {
                dicTextureCache.Add(result.Items[i].Id, t as Texture);
            }

        }];
    }

    private void LoadRefreshTexture(RawImage ri, GoodsItems goodsItems, int i) {
        // Same pattern for rows built by RefreshGoods whose texture was not cached.
        ri.texture = loader[ConfigHelper.WebConfig.PicturePath + goodsItems.Items[i].Thumb, (t) => {
            ri.texture = t as Texture;
            if (!dicTextureCache.ContainsKey(goodsItems.Items[i].Id)) {
                dicTextureCache.Add(goodsItems.Items[i].Id, t as Texture);
            }
        }];
    }

    public Transform InstantiateTemplate(GameObject template, Transform parent) {
        GameObject go = GameObject.Instantiate(template);
        go.SetActive(true);
        // Passing false keeps the template's local layout under the new parent; the clone is
        // activated whatever the template's active state.
        go.transform.SetParent(parent, false);

        return go.transform;
    }

    private void CreateTagOptions(List<TagItem> tags) {

        // The shared layout cursor restarts at the top-left for this dropdown.
        InitOptionPosData();

        // One extra pass adds the all-tags option at index 0, mapped to -1.
        for (int i = 0; i < tags.Count + 1; i++) {
            Transform option = InstantiateTemplate(optionTemplate, tagOptionsGrid);

            string optionName = string.Empty;
            if (i == 0) {
                optionName = "全部";
                dicTagOption.Add(option.gameObject, -1);
            } else {
                optionName = tags[i - 1].Name;
                dicTagOption.Add(option.gameObject, tags[i - 1].Id);
            }

            UIClickListener.Get(option.gameObject).ClickHandler += OnTagOptionClick;
            FillList(option, tagDropdown.transform, optionName);
        }

        MyToggleGroup myToggleGroup = new MyToggleGroup(tagOptionsGrid.GetComponentsInChildren<ToggleButton>());

        // Selects the all-tags option; curTag is already -1 at that point, so OnTagOptionClick
        // returns without a request.
        UIClickListener.Get(tagOptionsGrid.GetChild(0).gameObject).OnClick();

        // Added after that click so building the options does not open the dropdown.
        for (int i = 0; i < tagOptionsGrid.childCount; i++) {
            UIClickListener.Get(tagOptionsGrid.GetChild(i).gameObject).ClickHandler += OnTagOptionClickPlus;
        }

    }

    private void CreateClassifyOptions() {

        InitOptionPosData();

        // Same layout as the tag options, with categories taken from config and the first option
        // mapped to -1.
        for (int i = 0; i < ConfigHelper.Category.Categorys.Count + 1; i++) {

            Transform option = InstantiateTemplate(optionTemplate, classifyOptionsGrid);

            string optionName = (i == 0) ? "全部" : ConfigHelper.Category.Categorys[i - 1].Name;

            UIClickListener.Get(option.gameObject).ClickHandler += OnClassifyOptionClick;
            FillList(option, classifyDropdown.transform, optionName);

            if (i == 0) {
                dicClassifyOption.Add(option.gameObject, -1);
            } else {
                dicClassifyOption.Add(option.gameObject, ConfigHelper.Category.Categorys[i - 1].Id);
            }

        }

        MyToggleGroup myToggleGroup = new MyToggleGroup(classifyOptionsGrid.GetComponentsInChildren<ToggleButton>());

        UIClickListener.Get(classifyOptionsGrid.GetChild(0).gameObject).OnClick();

        // Added after the initial click so building the options does not open the dropdown.
        for (int i = 0; i < classifyOptionsGrid.childCount; i++) {
            UIClickListener.Get(classifyOptionsGrid.GetChild(i).gameObject).ClickHandler += OnClassifyOptionClickPlus;
        }

    }

    private void FillList(Transform item, Transform list, string content) {

        // A two-character label gives 31 × 2 + 70 = 132; the first chip sits at x 15 and the next
        // at 15 + 132 + 8.9 = 155.9.
        float width = CHAR_WIDTH * content.Length + X_SPACING_INSIDE_ITEM;

        // A chip that would cross the 1776 grid width starts a new row 90.6 lower, with a
        // separator line placed at -90.5 times the row number.
        if ((nextOptionPosX + width + FIRST_ITEM_POS_X) > GRID_WIDTH) {
            nextOptionPosX = FIRST_ITEM_POS_X;
            nextOptionPosY -= ONE_ROW_HEIGHT_IN_GRID;

            Transform line = InstantiateTemplate(lineTemplate, list);
            line.GetComponent<RectTransform>().anchoredPosition = new Vector2(FIRST_LINE_POS_X, (intervalLineCount + 1) * FIRST_LINE_POS_Y);

            intervalLineCount++;
        }

        // The panel is resized after each chip so its height always covers every row started so
        // far.
        list.GetComponent<RectTransform>().sizeDelta = new Vector2(GRID_WIDTH, (intervalLineCount + 1) * ONE_ROW_HEIGHT_IN_GRID);

        item.GetComponent<RectTransform>().sizeDelta = new Vector2(width, ITEM_HEIGHT);
        item.GetComponent<RectTransform>().anchoredPosition = new Vector2(nextOptionPosX, nextOptionPosY);
        item.Find("Text").GetComponent<Text>().text = content;

        nextOptionPosX += width + ITEM_INTERVAL_X;
    }

    private void SwitchOptionList(GameObject btn, GameObject dropdown) {

        Text btenText = btn.transform.Find("Text").GetComponent<Text>();

        // Opening the dropdown that is already open closes it and puts its button back to the
        // closed look: down arrow, black background, light text.
        if (curShowingDropdown == dropdown) {
            btenText.color = new Color(0.686f, 0.804f, 0.914f, 1);
            btn.transform.Find("Image").GetComponent<Image>().sprite = downArrowImage.sprite;

            btn.GetComponent<Image>().sprite = blackImage.sprite;
            curShowingDropdown.SetActive(false);
            curShowingDropdown = null;
        } else {
            // Another dropdown open at the time is closed first and its button restored through
            // dicDropdown, so at most one stays open.
            if (curShowingDropdown != null) {
                curShowingDropdown.SetActive(false);

                dicDropdown[curShowingDropdown].transform.Find("Image").GetComponent<Image>().sprite = downArrowImage.sprite;
                dicDropdown[curShowingDropdown].GetComponent<Image>().sprite = blackImage.sprite;
                dicDropdown[curShowingDropdown].transform.Find("Text").GetComponent<Text>().color = new Color(0.686f, 0.804f, 0.914f, 1);
            }

            curShowingDropdown = dropdown;

            curShowingDropdown.SetActive(true);
            btenText.color = new Color(0, 0, 0, 1);

            btn.transform.Find("Image").GetComponent<Image>().sprite = upArrowImage.sprite;

            btn.GetComponent<Image>().sprite = whiteImage.sprite;
        }
    }

    public int GetFirstLoadCount() {
        // Stays -1 until the first page has arrived.
        return firstLoadCount;
    }

    public int GetBottomLoadCount() {

        int index = 0;
        // Finds the child index of the last active child: with perRowChildCount 4, endRowIndex 2
        // and 10 active children, remain 2 gives 2 × 4 + 2 - 1 = 9.
        int remain = scrollViewEx.ActiveChildCount() % scrollViewEx.perRowChildCount;
        if (remain == 0) {
            index = (scrollViewEx.endRowIndex + 1) * scrollViewEx.perRowChildCount - 1;
        } else {
            index = scrollViewEx.endRowIndex * scrollViewEx.perRowChildCount + remain - 1;
        }

        // Goods left past that child, capped at one page of 12; with a total of 30 and index 9, 20
        // remain and 12 is returned.
        int remainGoodCount = curGoodsTotalCount - index - 1;
        if (remainGoodCount >= 12) {
            return 12;
        }

        return remainGoodCount;
    }

    public int GetTopLoadCount() {
        // The child index of the first grid child equals the number of goods above it, capped at
        // 12.
        int index = scrollViewEx.GetChildIndex(goodsGrid.GetChild(0));

        if (index >= 12) {
            return 12;
        } else {
            return index;
        }
    }

    public int GetFirstTotalCount() {
        return curGoodsTotalCount;
    }

    private void RefreshGoods(GoodsItems goodsItems) {

        // Bumped first so waiting coroutines and replies for the old list give up.
        ChangeViewID();

        // The first screen holds at most one page of 12 rows, whatever the reply returned.
        int loadCount = goodsItems.Items.Count;
        if (loadCount >= 12) {
            loadCount = 12;
        }

        scrollViewEx.ResetScrollView(loadCount, curGoodsTotalCount, (transformList) => {

            // Scrolling is switched off when the query found nothing.
            if (loadCount == 0) {
                scrollView.GetComponent<ScrollRect>().enabled = false;
            } else {
                scrollView.GetComponent<ScrollRect>().enabled = true;
            }

            for (int i = 0; i < loadCount; i++) {
                curGoodsQueue.Add(goodsItems.Items[i].Id);
                MonitorGoodDeleteBtn(transformList[i]);
                transformList[i].GetComponent<GoodBase>().id = goodsItems.Items[i].Id;

                if (!dicNameCache.ContainsKey(goodsItems.Items[i].Id)) {
                    dicNameCache.Add(goodsItems.Items[i].Id, goodsItems.Items[i].Name);
                }
                transformList[i].Find("Name").GetComponent<Text>().text = goodsItems.Items[i].Name;

                // A cached texture is used at once; otherwise LoadRefreshTexture downloads and
                // caches it.
                if (dicTextureCache.ContainsKey(goodsItems.Items[i].Id)) {
                    transformList[i].Find("RawImage").GetComponent<RawImage>().texture = dicTextureCache[goodsItems.Items[i].Id];
                } else {
                    RawImage ri = transformList[i].Find("RawImage").GetComponent<RawImage>();
                    LoadRefreshTexture(ri, goodsItems, i);
                }
            }
        });

    }

    private void InitOptionPosData() {
        // Called at the start of each dropdown build so its chips begin at the first row.
        nextOptionPosX = FIRST_ITEM_POS_X;
        nextOptionPosY = FIRST_ITEM_POS_Y;
        intervalLineCount = 0;
    }

    private void MonitorGoodDeleteBtn(Transform good) {
        GameObject deleteGoodBtn = good.Find("DeleteBtn").gameObject;
        // Handlers are assigned rather than added, so a recycled row rebound many times still runs
        // one delete and one edit handler.
        UIClickListener.Get(deleteGoodBtn).ClickHandler = OnDeleteGoodBtnClick;
        UIClickListener.Get(good.Find("EditBtn").gameObject).ClickHandler = OnEditGoodBtnClick;
    }

    private void ChildToPoolAction(GameObject child) {
        // The empty name lets OnDeleteGoodBtnClick ignore pooled rows, and the image goes back to
        // the template's picture.
        child.transform.Find("Name").GetComponent<Text>().text = string.Empty;
        child.transform.Find("RawImage").GetComponent<RawImage>().texture = goodTemplate.transform.Find("RawImage").GetComponent<RawImage>().texture;
    }

    private void ChangeViewID() {
        // Any load holding the previous value stops when it next checks.
        curViewID += 1;
    }

}
