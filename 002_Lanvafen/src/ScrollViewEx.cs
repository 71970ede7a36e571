/*
 * Keeps a fixed-width grid of pooled item objects inside a ScrollRect, so that only rows near the
 * viewport exist. It adds rows at the bottom or top and recycles rows that scroll well out of
 * view. Drag, wheel and inertia events all feed the same remove and load decisions. Each decision
 * compares verticalNormalizedPosition with a threshold built from the row pitch (childHeight +
 * spacingY), firstRowIndex, endRowIndex, visualHeight and scrollHeigh. Item counts come from
 * iScrollView, and the caller binds data through the load callbacks, which receive the new
 * transforms plus a data index. Start must run first to work out the columns; Show or
 * ResetScrollView then fills the first rows and sizes the content.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Collections;
using DG.Tweening;

public class ScrollViewEx : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
{
    public ScrollRect scrollRect;
    public Transform scrollRectContent;
    /// <summary>
    /// Parent of the item objects; DeleteChild, ResetScrollView and GetChildIndex rely on the
    /// active items being the first ActiveChildCount() siblings, in data order.
    /// </summary>
    public Transform grid;
    /// <summary>
    /// Prefab cloned by the pool getters when childPool is empty; Start forces its pivot to the
    /// top-left, so anchoredPosition is an item's top-left corner.
    /// </summary>
    public GameObject child;
    /// <summary>
    /// Show polls the first-load and total counts once per frame while they are negative, and a top
    /// or bottom load count of 0 makes LoadTop or LoadBottom return without adding anything.
    /// </summary>
    public IScrollView iScrollView;
    /// <summary>
    /// Extra rows that must be scrolled past above the first loaded row before IsRemoveFirstRow
    /// lets that row be recycled.
    /// </summary>
    public int topReservedRow;
    /// <summary>
    /// Subtracted from endRowIndex in IsRemoveEndRow, so that many more rows stay loaded below the
    /// view.
    /// </summary>
    public int bottomReservedRow;
    public float spacingX;
    public float spacingY;
    public float childWidth;
    public float childHeight;
    /// <summary>
    /// Recycled items, reused from index 0 first; entries may sit under poolRoot (PutChildIntoPool)
    /// or stay under grid while inactive (MoveChildToPool), and ActiveChildCount subtracts only the
    /// latter.
    /// </summary>
    public List<GameObject> childPool = new List<GameObject>();
    public Action<List<Transform>> firstLoadAction;
    /// <summary>
    /// Receives the newly added bottom items and the data index of the item that was last before
    /// them, -1 when nothing was loaded yet.
    /// </summary>
    public Action<List<Transform>, int> loadBottomAction;
    /// <summary>
    /// Receives the newly added top items and the data index of the item that was first before
    /// them; the last transform in the list ends up topmost.
    /// </summary>
    public Action<List<Transform>, int> loadTopAction;
    public Action<Transform, Vector2> childAnimation;
    public Action<GameObject> childToPoolAction;

    Transform poolRoot;
    /// <summary>
    /// Set after a wheel scroll or a drag end, so that Update handles ScrollRect inertia; cleared
    /// on drag start and after one slow-speed preload check.
    /// </summary>
    bool isCheckOnUpdate;
    /// <summary>
    /// Scrollable distance, which is content height minus visualHeight; pixels scrolled from the
    /// top equal (1 - pos) * scrollHeigh. It stays 0 until Show finishes or ResetScrollView runs.
    /// </summary>
    float scrollHeigh;
    /// <summary>
    /// Data row of the last loaded row; -1 means no row yet, and AddChildToEnd increments it
    /// whenever an item opens a new row.
    /// </summary>
    public int endRowIndex = -1;
    public int perRowChildCount;
    float contentWidth;
    float scrollSpeed;
    float visualHeight;
    float rowEndX;
    float scrollContentWidth;

    /// <summary>
    /// Cursors for the next free slot above the first row (filled right to left) and after the last
    /// item (filled left to right), in grid coordinates where row r sits at y = -r * (childHeight +
    /// spacingY).
    /// </summary>
    float nextFirstChildX;
    float nextFirstChildY;
    float nextEndChildX;
    float nextEndChildY;
    /// <summary>
    /// Data row of the first loaded row; multiplied by perRowChildCount it becomes the data index
    /// of sibling 0.
    /// </summary>
    public int firstRowIndex;

    /// <summary>
    /// Velocity magnitude that separates Update's slow branch (one auto-preload check) from its
    /// fast branch (recycle and force-preload every frame).
    /// </summary>
    public float preloadSpeed = 2;

    /// <summary>
    /// Scroll distances recorded by the last LoadBottom and LoadTop; the auto-preload tests only
    /// pass once the view has moved past them. For the top test, 0 disables the window check.
    /// </summary>
    float upSpaceWhenAutoPreloadBottom;
    float upSpaceWhenAutoPreloadTop;

    void Update()
    {
        if (!isCheckOnUpdate) return;

        // ScrollRect velocity is the content's motion: a positive y moves the content up and
        // reveals lower rows, so positive speeds recycle the first row and load at the bottom.
        scrollSpeed = scrollRect.velocity.y;

        if (0 < scrollSpeed && scrollSpeed < preloadSpeed)
        {
            // Slow motion means inertia is ending; checking stops after this frame, so the
            // auto-preload runs once per gesture.
            isCheckOnUpdate = false;
            if (IsAutoPreloadBottom())
            {
                LoadBottom();
            }
        }
        else if (-preloadSpeed < scrollSpeed && scrollSpeed < 0)
        {
            isCheckOnUpdate = false;
            if (IsAutoPreloadTop())
            {
                LoadTop();
            }
        }

        if (scrollSpeed > preloadSpeed)
        {
            if (IsRemoveFirstRow())
            {
                RemoveFirstRow();
            }
            if (IsForcePreloadBottom())
            {
                LoadBottom();
            }
        }
        else if (scrollSpeed < -preloadSpeed)
        {
            if (IsRemoveEndRow())
            {
                RemoveEndRow();
            }
            if (IsForcePreloadTop())
            {
                LoadTop();
            }
        }

    }

    void Start()
    {

        // Inactive holder for items pooled by PutChildIntoPool; an inactive parent hides them
        // without changing their own active flag.
        poolRoot = new GameObject().transform;
        poolRoot.SetParent(transform.parent);
        poolRoot.name = "PoolRoot";
        poolRoot.gameObject.SetActive(false);

        scrollContentWidth = scrollRectContent.GetComponent<RectTransform>().sizeDelta.x;
        scrollRect.scrollSensitivity = 60;
        visualHeight = scrollRect.GetComponent<RectTransform>().sizeDelta.y;
        child.GetComponent<RectTransform>().pivot = new Vector2(0, 1);


        //重新计算每行之间的宽度和高度
        nextEndChildX = 0;
        nextEndChildY = 0;
        contentWidth = grid.GetComponent<RectTransform>().sizeDelta.x;
        upSpaceWhenAutoPreloadBottom = 0;
        upSpaceWhenAutoPreloadTop = 0;
        perRowChildCount = 1;

        // Counts how many columns fit: n + 1 items need childWidth + n * (childWidth + spacingX).
        // With contentWidth 500, childWidth 100 and spacingX 10 the sums are 210, 320, 430 and
        // 540, so perRowChildCount ends at 4.
        while (childWidth + perRowChildCount * (childWidth + spacingX) <= contentWidth)
        {
            perRowChildCount++;
        }

        // x of the last column, 330 in that example; filling above the first row starts here and
        // moves left.
        rowEndX = (perRowChildCount - 1) * (childWidth + spacingX);

        nextFirstChildX = rowEndX;
        // The first slot above row 0 is one row pitch higher than y 0.
        nextFirstChildY = childHeight + spacingY;

        StartCoroutine(Show());
    }

    IEnumerator Show()
    {

        // A negative count means the data is not ready yet.
        while (iScrollView.GetFirstLoadCount() < 0)
        {
            yield return null;
        }

        List<Transform> targetList = new List<Transform>();

        for (int i = 0; i < iScrollView.GetFirstLoadCount(); i++)
        {
            GameObject newChild = GetChildFromPool();
            AddChildToEnd(newChild);

            targetList.Add(newChild.transform);
        }

        // Items are placed before the callback exists; waiting here lets the callback be assigned
        // after Start.
        while (firstLoadAction == null)
        {
            yield return null;
        }

        firstLoadAction(targetList);

        while (iScrollView.GetFirstTotalCount() < 0)
        {
            yield return null;
        }

        SetContentSize(iScrollView.GetFirstTotalCount());
        scrollHeigh = scrollRectContent.GetComponent<RectTransform>().sizeDelta.y - visualHeight;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // While the pointer is down, OnDrag drives recycling, so Update's inertia checks pause
        // until OnEndDrag.
        isCheckOnUpdate = false;
    }

    public void OnScroll(PointerEventData eventData)
    {
        // Wheel down gives a negative delta and moves toward the bottom, which matches a positive
        // velocity in Update.
        float val = eventData.scrollDelta.y;
        if (val < 0)
        {
            if (IsRemoveFirstRow())
            {
                RemoveFirstRow();
            }
            if (IsForcePreloadBottom())
            {
                LoadBottom();
            }
        }
        else if (val > 0)
        {
            if (IsRemoveEndRow())
            {
                RemoveEndRow();
            }
            if (IsForcePreloadTop())
            {
                LoadTop();
            }
        }

        isCheckOnUpdate = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (scrollRect.velocity.y > 0)
        {
            if (IsRemoveFirstRow())
            {
                RemoveFirstRow();
            }
            if (IsForcePreloadBottom())
            {
                LoadBottom();
            }
        }
        else if (scrollRect.velocity.y < 0)
        {
            if (IsRemoveEndRow())
            {
                RemoveEndRow();
            }
            if (IsForcePreloadTop())
            {
                LoadTop();
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isCheckOnUpdate = true;
    }

    void LoadTop()
    {
        // Data index of the current first item, read before the new items shift it.
        int firstChildIndex = firstRowIndex * perRowChildCount;
        // Recorded before the zero-count early return, so even an empty top load moves the
        // auto-preload window.
        upSpaceWhenAutoPreloadTop = (firstRowIndex + 1) * (childHeight + spacingY);

        int topLoadCount = iScrollView.GetTopLoadCount();

        if (topLoadCount == 0)
        {
            return;
        }

        List<Transform> targetList = new List<Transform>();
        // AddChildToFirst inserts each item as sibling 0, so later items end up earlier in the
        // hierarchy and higher on screen.
        for (int i = 0; i < topLoadCount; i++)
        {
            GameObject newChild = GetChildFromPool();
            AddChildToFirst(newChild);
            targetList.Add(newChild.transform);
        }

        if (loadTopAction != null)
        {
            loadTopAction(targetList, firstChildIndex);
        }
    }

    bool IsForcePreloadTop()
    {
        // Distance from the content top to the bottom edge of the first loaded row. With
        // firstRowIndex 3 and a pitch of 110 it is 440, and the test passes while less than 440 is
        // scrolled, meaning the view's top edge is above that row's bottom edge.
        float upSpace = (firstRowIndex + 1) * (childHeight + spacingY);
        return scrollRect.verticalNormalizedPosition > (1 - upSpace / scrollHeigh);
    }

    bool IsAutoPreloadTop()
    {
        // No top load has recorded a distance since the last reset, so any slow upward motion may
        // load.
        if (upSpaceWhenAutoPreloadTop <= 0)
        {
            return true;
        }
        float currentScrollPos = scrollRect.verticalNormalizedPosition;

        // Passes only when the scrolled distance is at most the recorded one and at least the
        // current first row's bottom edge.
        if (currentScrollPos >= 1 - upSpaceWhenAutoPreloadTop / scrollHeigh)
        {
            float upSpace = (firstRowIndex + 1) * (childHeight + spacingY);
            return (currentScrollPos <= (1 - upSpace / scrollHeigh));
        }
        return false;
    }


    /// <summary>
    /// Removes one item and closes the gap: each later active item slides into its predecessor's
    /// slot. With 6 items, deleting sibling 1 moves siblings 2 to 5 back one slot each, and the old
    /// last item's slot becomes the next end slot.
    /// </summary>
    public void DeleteChild(GameObject child)
    {
        int childIndex = child.transform.GetSiblingIndex();

        // Children moved by MoveChildToPool stay under grid as the last siblings, so the active
        // ones are the first ActiveChildCount(). This reads the last active child's
        // x before the shift.
        float oldEndChildPosX = grid.GetChild(ActiveChildCount() - 1).GetComponent<RectTransform>().anchoredPosition.x;

        MoveChildToPool(child);

        RectTransform childRecTrans = child.GetComponent<RectTransform>();
        float nextX = childRecTrans.anchoredPosition.x;
        float nextY = childRecTrans.anchoredPosition.y;
        float tempX;
        float tempY;
        int activeChildCount = ActiveChildCount();
        // After MoveChildToPool, the following item now holds childIndex, so the walk starts
        // there; nextX and nextY carry the slot being vacated.
        for (int i = childIndex; i < activeChildCount; i++)
        {
            tempX = grid.GetChild(i).GetComponent<RectTransform>().anchoredPosition.x;
            tempY = grid.GetChild(i).GetComponent<RectTransform>().anchoredPosition.y;
            grid.GetChild(i).GetComponent<RectTransform>().anchoredPosition = new Vector2(nextX, nextY);
            nextX = tempX;
            nextY = tempY;
        }

        nextEndChildX = nextX;
        nextEndChildY = nextY;

        // An end x of 0 means the old last item was alone in its row; that row is now empty, so
        // the row count, the auto-preload distance and the content height each drop by one row.
        if (oldEndChildPosX == 0)
        {
            endRowIndex--;
            upSpaceWhenAutoPreloadBottom -= (childHeight + spacingY);
            scrollRectContent.GetComponent<RectTransform>().sizeDelta -= new Vector2(0, childHeight + spacingY);
        }

        // The shortened list may leave the bottom of the view without loaded rows, so the bottom
        // preload check runs.
        if (IsAutoPreloadBottom())
        {
            LoadBottom();
        }
    }

    /// <summary>
    /// Reuses existing items for a fresh list: it trims or grows the active set to loadCount, lays
    /// the items out again from the top through AddChildToEnd, and resizes the content for
    /// totalCount.
    /// </summary>
    public void ResetScrollView(int loadCount, int totalCount, Action<List<Transform>> resetAction = null)
    {

        ResetParams();

        int currentChildCount = ActiveChildCount();

        if (currentChildCount > loadCount)
        {
            // Extra items are pooled from the end, so the first loadCount siblings stay the active
            // ones.
            for (int i = currentChildCount - 1; i > loadCount - 1; i--)
            {
                GameObject childObj = grid.GetChild(i).gameObject;
                MoveChildToPool(childObj);
            }
        }
        else if (currentChildCount < loadCount)
        {
            for (int i = currentChildCount; i < loadCount; i++)
            {
                GameObject childObj = GetNewChild();
                childObj.transform.SetParent(grid, false);
                // New items go to the front, so they come before any inactive pooled items still
                // under grid.
                childObj.transform.SetAsFirstSibling();
            }
        }

        List<Transform> targetList = new List<Transform>();
        for (int i = 0; i < loadCount; i++)
        {
            // ResetParams set the end cursor to (0, 0) with endRowIndex -1, so this lays out the
            // first loadCount siblings from row 0.
            AddChildToEnd(grid.GetChild(i).gameObject);
            targetList.Add(grid.GetChild(i));
        }

        float contentHeigh = SetContentSize(totalCount);

        scrollHeigh = contentHeigh - visualHeight;

        if (resetAction != null)
        {
            resetAction(targetList);
        }
    }

    void RemoveFirstRow()
    {
        // Removing row 0 at y 0 lowers the slot above the first row from one pitch to 0, which is
        // where a re-added row would go.
        nextFirstChildY -= (childHeight + spacingY);

        // Takes sibling 0 each time because every removal shifts the remaining siblings forward;
        // exactly perRowChildCount items are removed.
        for (int i = 0; i < perRowChildCount; i++)
        {
            PutChildIntoPool(grid.GetChild(0).gameObject);
        }

        // Keeps the recorded top distance in step with the shifted window; a value of 0 stays 0,
        // so the top test stays open.
        if (upSpaceWhenAutoPreloadTop > 0)
        {
            upSpaceWhenAutoPreloadTop += childHeight + spacingY;
        }

        firstRowIndex++;
    }
    bool IsRemoveFirstRow()
    {
        // Passes once more than (topReservedRow + firstRowIndex + 1) row pitches are scrolled.
        // With pitch 110, topReservedRow 1, firstRowIndex 0 and scrollHeigh 1100, the threshold is
        // 1 - 220/1100 = 0.8, so row 0 is recycled below position 0.8.
        return scrollRect.verticalNormalizedPosition < 1 - (childHeight + spacingY) * (topReservedRow + firstRowIndex + 1) / scrollHeigh;
    }


    void RemoveEndRow()
    {
        int temp = ActiveChildCount();
        // The last row may be partial: 10 items in 4 columns leave 2 to remove, while 8 items
        // remove a full 4.
        int removeCount = temp % perRowChildCount > 0 ? temp % perRowChildCount : perRowChildCount;
        nextEndChildX = 0;
        // The next end slot becomes the start of the removed row.
        nextEndChildY = grid.GetChild(temp - 1).GetComponent<RectTransform>().anchoredPosition.y;

        while (removeCount > 0)
        {
            GameObject child = grid.GetChild(temp - 1).gameObject;
            PutChildIntoPool(child);
            removeCount--;
            temp--;
        }

        upSpaceWhenAutoPreloadBottom -= childHeight + spacingY;
        endRowIndex--;
    }
    bool IsRemoveEndRow()
    {
        // Passes while less than downSpace is scrolled, meaning the view's bottom edge is above
        // row endRowIndex - bottomReservedRow. With pitch 110, endRowIndex 12, bottomReservedRow 2
        // and visualHeight 400, downSpace is 700; with scrollHeigh 1100 the threshold is about
        // 0.364.
        float downSpace = (childHeight + spacingY) * (endRowIndex - bottomReservedRow) - visualHeight;
        return scrollRect.verticalNormalizedPosition > (1 - downSpace / scrollHeigh);
    }


    void LoadBottom()
    {
        // Scrolled distance at which the top of the current last row reaches the view's bottom;
        // stored before the zero-count return, as LoadTop does.
        upSpaceWhenAutoPreloadBottom = endRowIndex * (childHeight + spacingY) - visualHeight;

        int bottomLoadCount = iScrollView.GetBottomLoadCount();
        if (bottomLoadCount == 0)
        {
            return;
        }

        int lastChildIndex = 0;
        // Works out the data index of the current last item. With 4 columns, endRowIndex 2 and 10
        // active items (2 in the last row), it is 2*4 + 2 - 1 = 9; a full last row gives 11, and
        // no items with endRowIndex -1 gives -1.
        int temp = ActiveChildCount() % perRowChildCount;
        if (temp == 0)
        {
            lastChildIndex = (endRowIndex + 1) * perRowChildCount - 1;
        }
        else
        {
            lastChildIndex = endRowIndex * perRowChildCount + temp - 1;
        }

        List<Transform> targetList = new List<Transform>();

        for (int i = 0; i < bottomLoadCount; i++)
        {
            GameObject newChild = GetChildFromPool();
            AddChildToEnd(newChild);

            targetList.Add(newChild.transform);
        }

        if (loadBottomAction != null)
        {
            loadBottomAction(targetList, lastChildIndex);
        }

    }

    bool IsForcePreloadBottom()
    {
        // Passes once more than downSpace is scrolled, meaning the view's bottom has passed the
        // top of the last loaded row.
        float downSpace = endRowIndex * (childHeight + spacingY) - visualHeight;

        return scrollRect.verticalNormalizedPosition < 1 - downSpace / scrollHeigh;
    }

    bool IsAutoPreloadBottom()
    {

        float currentScrollPos = scrollRect.verticalNormalizedPosition;

        // Passes only for scroll distances between the one recorded by the last LoadBottom and the
        // current downSpace.
        if (currentScrollPos <= (1 - upSpaceWhenAutoPreloadBottom / scrollHeigh))
        {
            float downSpace = endRowIndex * (childHeight + spacingY) - visualHeight;
            return currentScrollPos >= 1 - downSpace / scrollHeigh;
        }

        return false;
    }

    void AddChildToFirst(GameObject newChild)
    {
        newChild.transform.SetParent(grid, false);
        newChild.transform.SetAsFirstSibling();

        newChild.GetComponent<RectTransform>().anchoredPosition = new Vector2(nextFirstChildX, nextFirstChildY);

        // Filling a new row above always starts at rowEndX, so that is when the first row index
        // moves up.
        if (nextFirstChildX == rowEndX)
        {
            firstRowIndex--;
        }

        // Once the leftmost slot is filled, the next top slot is the right end of the row above.
        // With 4 columns the x sequence is 330, 220, 110, 0, then 330 again one pitch higher.
        if (nextFirstChildX == 0)
        {
            nextFirstChildY += childHeight + spacingY;
            nextFirstChildX = rowEndX;
        }
        else
        {
            nextFirstChildX -= (childWidth + spacingX);
        }
    }

    void AddChildToEnd(GameObject newChild)
    {
        newChild.transform.SetParent(grid, false);

        // An x of 0 marks the first item of a new row.
        if (nextEndChildX == 0)
        {
            endRowIndex++;
        }

        newChild.GetComponent<RectTransform>().anchoredPosition = new Vector2(nextEndChildX, nextEndChildY);

        // Wraps when another item would not fit. In the 500/100/10 example, x 330 gives 330 + 200
        // + 10 = 540 > 500, while x 220 gives 430 and advances to 330.
        if (nextEndChildX + childWidth * 2 + spacingX > contentWidth)
        {
            nextEndChildX = 0;
            nextEndChildY -= childHeight + spacingY;
        }
        else
        {
            nextEndChildX += childWidth + spacingX;
        }
    }

    float SetContentSize(int childTotalCount)
    {

        int totalRow;

        // Rounds up: 10 items in 4 columns make 3 rows. With childHeight 100 and spacingY 10 the
        // height is 320, with spacing only between rows.
        if (childTotalCount % perRowChildCount > 0)
        {
            totalRow = 1 + childTotalCount / perRowChildCount;
        }
        else
        {
            totalRow = childTotalCount / perRowChildCount;
        }

        scrollRectContent.GetComponent<RectTransform>().sizeDelta = new Vector2(scrollContentWidth, totalRow * childHeight + (totalRow - 1) * spacingY);

        return scrollRectContent.GetComponent<RectTransform>().sizeDelta.y;

    }

    void ResetParams()
    {
        // Jumps to the top and returns both cursors and both row indices to the empty state that
        // Start sets up.
        scrollRect.verticalNormalizedPosition = 1;
        nextFirstChildX = rowEndX;
        nextFirstChildY = childHeight + spacingY;
        nextEndChildX = 0;
        nextEndChildY = 0;
        firstRowIndex = 0;
        endRowIndex = -1;
        upSpaceWhenAutoPreloadBottom = 0;
        upSpaceWhenAutoPreloadTop = 0;
    }

    /// <summary>
    /// Pooled items under poolRoot are not grid children, so only pooled items still parented to
    /// grid are subtracted.
    /// </summary>
    public int ActiveChildCount()
    {
        int count = grid.childCount;
        foreach (GameObject pooled in childPool)
        {
            if (pooled.transform.parent == grid)
            {
                count--;
            }
        }
        return count;
    }

    void MoveChildToPool(GameObject child)
    {
        // Keeps the item under grid, inactive and after every active sibling, which DeleteChild
        // and ResetScrollView rely on.
        child.SetActive(false);
        child.transform.SetAsLastSibling();
        childPool.Add(child);

        if (childToPoolAction != null)
        {
            childToPoolAction(child);
        }
    }

    /// <summary>
    /// Takes the oldest pooled item first; an item pooled by MoveChildToPool stays under grid until
    /// the caller reparents it.
    /// </summary>
    GameObject GetNewChild()
    {
        GameObject newChild = null;

        if (childPool.Count > 0)
        {
            newChild = childPool[0];
            childPool.RemoveAt(0);
        }
        else
        {
            newChild = Instantiate(child);
        }

        newChild.SetActive(true);

        return newChild;
    }

    public int GetChildIndex(Transform child)
    {
        // Data index of an active item; with firstRowIndex 5, 4 columns and sibling 2 it is 22.
        return firstRowIndex * perRowChildCount + child.GetSiblingIndex();
    }

    void PutChildIntoPool(GameObject child)
    {
        // Unlike MoveChildToPool, this leaves the item's active flag set and does not call
        // childToPoolAction; the Contains check prevents a second entry for an item already
        // pooled.
        child.transform.SetParent(poolRoot, false);

        if (!childPool.Contains(child))
        {
            childPool.Add(child);
        }
    }

    GameObject GetChildFromPool()
    {
        GameObject newChild = null;

        if (childPool.Count > 0)
        {
            newChild = childPool[0];
            childPool.RemoveAt(0);
        }
        else
        {
            newChild = Instantiate(child);
        }
        newChild.SetActive(true);
        return newChild;
    }


}
