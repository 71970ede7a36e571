using System;
using System.Collections.Generic;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using Lanvafen.Http;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The decorate menu's first page. The menu name picks it: a first-level category (by id or
/// name) lists its second and third levels, any other name (the one-key button) lists the sample
/// designs. A third level opens the goods of that category in DecorateGoodsView.
/// </summary>
public class DecorateSortController : UIController
{
    private FirstLevel firstLevel;
    private SecondLevel secondLevel;
    public DecorateSortController()
        : base(UIType.DecorateSortView, UILayer.Back, UIDepth.Forward)
    {
    }

    /// <summary>
    /// True while the view is only set aside for the goods view, which goes back to it.
    /// </summary>
    public bool Kept { get; private set; }

    protected override void SetView()
    {
        DecorateSortView sortView = view as DecorateSortView;
        sortView.close.AddClickListener(go => Close());
        ScrollViewPage scroll = sortView.sampleScroll;
        scroll.Excute(scroll.constraintCount * 3);
        scroll.BeginChangePage += BeginChangePage;
        foreach (RectTransform page in new[] { scroll.CurPage, scroll.NextPage })
        {
            foreach (Transform cell in page)
            {
                GameObject item = cell.GetChild(0).gameObject;
                UIDragListener.Get(item).EndDragHandler = data => SampleEndDrag(item);
            }
        }
    }

    /// <summary>
    /// args[0] is the menu name; string.Empty (the same menu tapped again) closes the page.
    /// </summary>
    public override void PassValue(params object[] args)
    {
        if (args == null || args.Length == 0)
        {
            return;
        }
        string menuName = args[0] as string;
        if (string.IsNullOrEmpty(menuName))
        {
            Close();
            return;
        }
        Kept = false;
        DecorateSortView sortView = view as DecorateSortView;
        firstLevel = Singleton<DecorateMenuModel>.Instance.categorys.Find(m => m.Id.ToString() == menuName || m.Name == menuName);
        sortView.categorys.SetActive(firstLevel != null);
        sortView.samples.SetActive(firstLevel == null);
        if (firstLevel != null)
        {
            sortView.title.TextContent = firstLevel.Name;
            List<SecondLevel> list = firstLevel.SecondLevels ?? new List<SecondLevel>();
            Fill(sortView.seconds, sortView.secondItem, list.ConvertAll(m => new KeyValuePair<int, string>(m.Id, m.Name)), SecondClick);
            if (list.Count > 0)
            {
                SecondClick(sortView.seconds.GetChild(0).gameObject);
            }
        }
        else
        {
            sortView.title.TextContent = "一键装修";
            FillSamples(false, 1);
        }
    }

    /// <summary>
    /// true: the view is hidden for the goods view and comes back with it; false: it stays closed.
    /// </summary>
    public void SetShowHide(bool show)
    {
        Kept = show;
    }

    /// <summary>
    /// Closes the page and turns the decorate menu's buttons off.
    /// </summary>
    public void Close(Action callback = null)
    {
        Kept = false;
        UIController main = Singleton<UIManager>.Instance.GetController(UIType.MainView);
        if (main != null && main.View != null)
        {
            (main as MainController).ForceResetDecorateMenu();
        }
        if (view == null)
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }
        DestroyView(callback);
    }

    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            (view as DecorateSortView).sampleScroll.BeginChangePage -= BeginChangePage;
            base.DestroyView(callback);
        }
    }

    /// <summary>
    /// A sample dropped on the plan, or applied by its button: its decoration is copied into the
    /// selected room, or into the whole plan when no room is selected. The item's name is the
    /// design work id.
    /// </summary>
    public void scrollViewItemEndDrag(GameObject item)
    {
        DataManager.cursamplename = item.name;
        DataManager.UpdateSamplePlan();
    }

    private void SampleEndDrag(GameObject item)
    {
        if (!EventSystem.current.IsPointerOverGameObject())
        {
            scrollViewItemEndDrag(item);
        }
    }

    private void SecondClick(GameObject go)
    {
        DecorateSortView sortView = view as DecorateSortView;
        secondLevel = firstLevel.SecondLevels.Find(m => m.Id.ToString() == go.name);
        List<ThirdLevel> list = secondLevel.ThirdLevels ?? new List<ThirdLevel>();
        Fill(sortView.thirds, sortView.thirdItem, list.ConvertAll(m => new KeyValuePair<int, string>(m.Id, m.Name)), ThirdClick);
    }

    private void ThirdClick(GameObject go)
    {
        ThirdLevel third = secondLevel.ThirdLevels.Find(m => m.Id.ToString() == go.name);
        SetShowHide(true);
        Singleton<UIManager>.Instance.HideUI(UIType.DecorateSortView, () =>
        {
            Singleton<UIManager>.Instance.ShowUI(UIType.DecorateGoodsView, null, firstLevel.Id.ToString(), secondLevel.Id.ToString(),
                third.Id.ToString(), third.Name, 0, string.Empty);
        });
    }

    /// <summary>
    /// One button per entry, named by the id and labelled with the name.
    /// </summary>
    private void Fill(Transform parent, GameObject template, List<KeyValuePair<int, string>> items, Action<GameObject> onClick)
    {
        UIUtility.CheckItem(items.Count, template, parent, onClick);
        for (int i = 0; i < items.Count; i++)
        {
            GameObject item = parent.GetChild(i).gameObject;
            item.name = items[i].Key.ToString();
            item.GetComponentInChildren<Text>(true).text = items[i].Value;
            item.SetActive(true);
        }
    }

    private void FillSamples(bool nextPage, int page)
    {
        ScrollViewPage scroll = (view as DecorateSortView).sampleScroll;
        APIHelper.GetDesignWorks(0, -1, 0, 0, -1, string.Empty, string.Empty, page, scroll.pageSize, 0, (list, status) =>
        {
            if (status != HTTPStatus.OK || view == null)
            {
                return;
            }
            int count = list.Items == null ? 0 : list.Items.Count;
            RectTransform target = scroll.FillPage(count, list.Count, nextPage);
            for (int i = 0; i < count; i++)
            {
                Transform cell = target.GetChild(i);
                cell.GetChild(0).name = list.Items[i].Id.ToString();
                cell.Find("Name").GetComponent<Text>().text = list.Items[i].Name;
                Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Plan, list.Items[i].Thumb, cell.GetChild(0).GetComponent<RawImage>());
            }
        });
    }

    private void BeginChangePage(bool forward)
    {
        FillSamples(true, (view as DecorateSortView).sampleScroll.TurnedIndex(forward));
    }
}
