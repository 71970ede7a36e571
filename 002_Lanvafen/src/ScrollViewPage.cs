using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Pages of cells turned one at a time by a drag or by ForeceSlider, wrapping round at the ends.
/// Excute builds the two pages (CurPage shown, NextPage coming) from the first child, the cell.
/// forward is a turn back to the previous page; page indexes start at 1.
/// </summary>
public class ScrollViewPage : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public Direction direction;
    public int constraintCount = 1;
    public Vector2 cellSize;
    public int curPageIndex = 1;
    public Action<bool> BeginChangePage;
    public Action<bool> EndChangePage;
    private int size;
    private RectTransform curPage;
    private RectTransform nextPage;
    private float moved;
    private bool dragging;
    private bool dragForward;
    private bool sliding;

    public int pageSize { get { return size; } }
    public int MaxPageCount { get; set; }
    public int CurPageIndex { get { return curPageIndex; } set { curPageIndex = value; } }
    public RectTransform CurPage { get { return curPage; } }
    public RectTransform NextPage { get { return nextPage; } }

    public void Excute(int pageSize = 1)
    {
        size = pageSize;
        if (curPage != null)
        {
            DestroyImmediate(curPage.gameObject);
            DestroyImmediate(nextPage.gameObject);
        }
        GameObject cell = transform.GetChild(0).gameObject;
        cell.SetActive(false);
        curPage = NewPage(cell);
        nextPage = NewPage(cell);
        ReSize();
    }

    private RectTransform NewPage(GameObject cell)
    {
        RectTransform page = new GameObject("Page", typeof(RectTransform)).transform as RectTransform;
        page.SetParent(transform, false);
        page.anchorMin = page.anchorMax = page.pivot = new Vector2(0, 1);
        for (int i = 0; i < size; i++)
        {
            Instantiate(cell).transform.SetParent(page, false);
        }
        return page;
    }

    /// <summary>
    /// Lays the cells out again after cellSize or constraintCount changed.
    /// </summary>
    public void ReSize()
    {
        foreach (RectTransform page in new[] { curPage, nextPage })
        {
            page.sizeDelta = new Vector2(cellSize.x * constraintCount, cellSize.y * Mathf.CeilToInt(size / (float)constraintCount));
            for (int i = 0; i < size; i++)
            {
                RectTransform cell = page.GetChild(i) as RectTransform;
                cell.anchorMin = cell.anchorMax = cell.pivot = new Vector2(0, 1);
                cell.sizeDelta = cellSize;
                cell.anchoredPosition = new Vector2(i % constraintCount * cellSize.x, -(i / constraintCount) * cellSize.y);
            }
        }
        moved = 0;
        Place(false);
    }

    /// <summary>
    /// Shows the first count cells of the page.
    /// </summary>
    public void FillCurPage(int count = 1)
    {
        Fill(curPage, count);
    }

    public void FillNextPage(int count = 1)
    {
        Fill(nextPage, count);
    }

    /// <summary>
    /// Takes one answered page of total items: the first page goes on the current page, a turned
    /// one on the next page. Returns the page whose first count cells now show.
    /// </summary>
    public RectTransform FillPage(int count, int total, bool turned)
    {
        MaxPageCount = Mathf.CeilToInt(total * 1f / pageSize);
        if (!turned)
        {
            CurPageIndex = 1;
        }
        Fill(turned ? nextPage : curPage, count);
        return turned ? nextPage : curPage;
    }

    /// <summary>
    /// The page a turn leads to, wrapping round at both ends.
    /// </summary>
    public int TurnedIndex(bool forward)
    {
        int index = forward ? CurPageIndex - 1 : CurPageIndex + 1;
        if (index < 1)
        {
            return MaxPageCount;
        }
        return index > MaxPageCount ? 1 : index;
    }

    private void Fill(RectTransform page, int count)
    {
        for (int i = 0; i < page.childCount; i++)
        {
            page.GetChild(i).gameObject.SetActive(i < count);
        }
    }

    public void ForeceSlider(bool forward)
    {
        if (sliding || MaxPageCount <= 1)
        {
            return;
        }
        moved = 0;
        Begin(forward);
        Slide(forward);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        dragging = false;
        if (!sliding)
        {
            moved = 0;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (sliding || MaxPageCount <= 1)
        {
            return;
        }
        moved += direction == Direction.Honrizontal ? eventData.delta.x : -eventData.delta.y;
        if (moved == 0)
        {
            return;
        }
        if (!dragging || dragForward != moved > 0)
        {
            dragging = true;
            Begin(moved > 0);
        }
        Place(dragForward);
    }

    /// <summary>
    /// A drag past a fifth of the page turns it; a shorter one springs back.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (!dragging || sliding)
        {
            return;
        }
        dragging = false;
        if (Mathf.Abs(moved) > Extent / 5)
        {
            Slide(dragForward);
            return;
        }
        sliding = true;
        bool forward = dragForward;
        DOTween.To(() => moved, x => { moved = x; Place(forward); }, 0, 0.2f).OnComplete(() => sliding = false).Play();
    }

    private void Begin(bool forward)
    {
        dragForward = forward;
        Place(forward);
        if (BeginChangePage != null)
        {
            BeginChangePage(forward);
        }
    }

    private void Slide(bool forward)
    {
        sliding = true;
        DOTween.To(() => moved, x => { moved = x; Place(forward); }, forward ? Extent : -Extent, 0.3f).OnComplete(() =>
        {
            RectTransform page = curPage;
            curPage = nextPage;
            nextPage = page;
            curPageIndex = forward ? (curPageIndex <= 1 ? MaxPageCount : curPageIndex - 1) : (curPageIndex >= MaxPageCount ? 1 : curPageIndex + 1);
            moved = 0;
            Place(false);
            sliding = false;
            if (EndChangePage != null)
            {
                EndChangePage(forward);
            }
        }).Play();
    }

    private float Extent
    {
        get { return direction == Direction.Honrizontal ? curPage.sizeDelta.x : curPage.sizeDelta.y; }
    }

    // Offset m toward the previous page: right for horizontal pages, down for vertical ones.
    private Vector2 Along(float m)
    {
        return direction == Direction.Honrizontal ? new Vector2(m, 0) : new Vector2(0, -m);
    }

    // The previous page waits before the shown one, the next page after it.
    private void Place(bool forward)
    {
        curPage.anchoredPosition = Along(moved);
        nextPage.anchoredPosition = Along(moved + (forward ? -Extent : Extent));
    }
}
