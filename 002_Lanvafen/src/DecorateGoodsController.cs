using System;
using System.Collections.Generic;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using Lanvafen.Http;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The decorate menu's goods page. A goods cell dropped on the room places the goods
/// (MyEventType.InstantiateModel); while ReplaceGoodId is set, a click on a cell puts that goods in
/// place of the selected one (MyEventType.ReplaceGoodItem).
/// </summary>
public class DecorateGoodsController : UIController
{
    private int firstLevel;
    private int secondLevel;
    private int thirdLevel;
    private string keyword;
    /// <summary>
    /// The goods whose look-alikes are listed, 0 for a category's goods.
    /// </summary>
    private int similarId;
    private Dictionary<GameObject, GoodsItem> cells = new Dictionary<GameObject, GoodsItem>();
    private GoodsItem dragging;

    public DecorateGoodsController()
        : base(UIType.DecorateGoodsView, UILayer.Back, UIDepth.Forward)
    {
    }

    /// <summary>
    /// The id of the goods being replaced, 0 when none.
    /// </summary>
    public int ReplaceGoodId { get; set; }

    protected override void SetView()
    {
        DecorateGoodsView goodsView = view as DecorateGoodsView;
        goodsView.back.AddClickListener(BackClick);
        goodsView.close.AddClickListener(go => Close());
        goodsView.prev.AddClickListener(go => goodsView.scrollViewPage.ForeceSlider(true));
        goodsView.next.AddClickListener(go => goodsView.scrollViewPage.ForeceSlider(false));
        ScrollViewPage scroll = goodsView.scrollViewPage;
        scroll.Excute(scroll.constraintCount * 4);
        scroll.BeginChangePage += BeginChangePage;
        foreach (RectTransform page in new[] { scroll.CurPage, scroll.NextPage })
        {
            foreach (Transform cell in page)
            {
                GameObject item = cell.gameObject;
                UIDragListener listener = UIDragListener.Get(item);
                listener.BeginDragHandler = data => BeginDrag(item);
                listener.DragHandler = Drag;
                listener.EndDragHandler = EndDrag;
                UIClickListener.Get(item).ClickHandler = GoodsClick;
            }
        }
    }

    /// <summary>
    /// args: first, second and third level ids as strings ("-1" for any), the title (null for the
    /// replacing goods), the id of the goods to replace (0 for none) and a search keyword; or "-2"
    /// alone to show the hidden page again as it was.
    /// </summary>
    public override void PassValue(params object[] args)
    {
        if (args == null || args.Length < 4)
        {
            return;
        }
        firstLevel = int.Parse((string)args[0]);
        secondLevel = int.Parse((string)args[1]);
        thirdLevel = int.Parse((string)args[2]);
        ReplaceGoodId = args.Length > 4 ? (int)args[4] : 0;
        similarId = ReplaceGoodId;
        keyword = args.Length > 5 ? (args[5] as string) ?? string.Empty : string.Empty;
        (view as DecorateGoodsView).title.TextContent = (args[3] as string) ?? "替换商品";
        FillGoods(false, 1);
    }

    /// <summary>
    /// Another decorate menu was tapped: back to the category page with that menu.
    /// </summary>
    public void Back(string menuName)
    {
        ReplaceGoodId = 0;
        DestroyView(() => Singleton<UIManager>.Instance.ShowUI(UIType.DecorateSortView, null, menuName));
    }

    public void Close()
    {
        ReplaceGoodId = 0;
        DestroyView();
        (Singleton<UIManager>.Instance.GetController(UIType.DecorateSortView) as DecorateSortController).Close();
    }

    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            (view as DecorateGoodsView).scrollViewPage.BeginChangePage -= BeginChangePage;
            cells.Clear();
            dragging = null;
            base.DestroyView(callback);
        }
    }

    /// <summary>
    /// Back to the category page it was opened from, else closed.
    /// </summary>
    private void BackClick(GameObject go)
    {
        if ((Singleton<UIManager>.Instance.GetController(UIType.DecorateSortView) as DecorateSortController).Kept)
        {
            ReplaceGoodId = 0;
            DestroyView(() => Singleton<UIManager>.Instance.ShowUI(UIType.DecorateSortView));
        }
        else
        {
            Close();
        }
    }

    private void FillGoods(bool nextPage, int page)
    {
        DecorateGoodsView goodsView = view as DecorateGoodsView;
        ScrollViewPage scroll = goodsView.scrollViewPage;
        Action<GoodsItems, HTTPStatus> done = (list, status) =>
        {
            if (status != HTTPStatus.OK || view == null)
            {
                return;
            }
            int count = list.Items == null ? 0 : list.Items.Count;
            goodsView.noneResult.SetActive(list.Count == 0);
            RectTransform target = scroll.FillPage(count, list.Count, nextPage);
            for (int i = 0; i < count; i++)
            {
                Transform cell = target.GetChild(i);
                cells[cell.gameObject] = list.Items[i];
                cell.Find("Name").GetComponent<Text>().text = list.Items[i].Name;
                Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Goods, list.Items[i].Thumb, cell.Find("Thumb").GetComponent<RawImage>());
            }
        };
        if (similarId > 0)
        {
            APIHelper.GetSimilarGoodsItems(similarId, page, scroll.pageSize, done);
        }
        else
        {
            APIHelper.GetGoodsItems(firstLevel, secondLevel, thirdLevel, page, scroll.pageSize, keyword, -1, -1, -1, 0, -1, done);
        }
    }

    private void BeginChangePage(bool forward)
    {
        FillGoods(true, (view as DecorateGoodsView).scrollViewPage.TurnedIndex(forward));
    }

    private void GoodsClick(GameObject go)
    {
        GoodsItem goods;
        if (ReplaceGoodId > 0 && cells.TryGetValue(go, out goods))
        {
            ReplaceGoodId = 0;
            EventDispatcher.TriggerEvent<GoodsItem>(MyEventType.ReplaceGoodItem, goods);
        }
    }

    private void BeginDrag(GameObject cell)
    {
        if (!cells.TryGetValue(cell, out dragging))
        {
            return;
        }
        RawImage icon = (view as DecorateGoodsView).dragIcon;
        icon.texture = cell.transform.Find("Thumb").GetComponent<RawImage>().texture;
        icon.gameObject.SetActive(true);
    }

    private void Drag(PointerEventData data)
    {
        Vector3 world;
        if (dragging != null && RectTransformUtility.ScreenPointToWorldPointInRectangle(view.MyTransform, data.position, data.pressEventCamera, out world))
        {
            (view as DecorateGoodsView).dragIcon.transform.position = world;
        }
    }

    /// <summary>
    /// A drop outside the UI places the goods where the pointer's ray meets the room.
    /// </summary>
    private void EndDrag(PointerEventData data)
    {
        GoodsItem goods = dragging;
        dragging = null;
        (view as DecorateGoodsView).dragIcon.gameObject.SetActive(false);
        if (goods != null && !EventSystem.current.IsPointerOverGameObject())
        {
            EventDispatcher.TriggerEvent<GoodsItem, Ray>(MyEventType.InstantiateModel, goods, Camera.main.ScreenPointToRay(data.position));
        }
    }
}
