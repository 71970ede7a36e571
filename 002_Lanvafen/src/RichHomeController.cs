/*
 * Drives the home page: SetView wires the close button and both company arrows, then asks
 * RichHomeModel for the first company, the designers and the design works, whose callbacks fill
 * the card and grids.
 */
using System;
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

/// <summary>
/// The home page beside the side bar; its close button goes the way of the other pages'
/// (UIPageCloseClick, which opens the search page from here when no plan is open).
/// </summary>
public class RichHomeController : UIController
{
    public RichHomeController()
        : base(UIType.RichHomeView, UILayer.Forward, UIDepth.LastDepth)
    {
    }

    protected override void SetView()
    {
        RichHomeView home = view as RichHomeView;
        // DestroyView removes this same delegate, so the shared close handler does not stay on the
        // button.
        home.close.AddClickListener(Driver.globalFunc.UIPageCloseClick);
        home.companyPrev.AddClickListener(go => home.company.FillData(false));
        home.companyNext.AddClickListener(go => home.company.FillData(true));
        // Company 0 comes from the model's list or its first fetched page; the callback ignores it
        // and has the card fill itself forward.
        Singleton<RichHomeModel>.Instance.GetCompany(0, company =>
        {
            // An answer can come after the page closed, when view is null.
            if (view != null)
            {
                (view as RichHomeView).company.FillData(true);
            }
        });
        Singleton<RichHomeModel>.Instance.GetDesigners(FillDesigners);
        Singleton<RichHomeModel>.Instance.GetDesignWorks(FillDesignWorks);
    }

    public override void DestroyView(Action callback = null)
    {
        // With no view, nothing is torn down and the callback is not run.
        if (view != null)
        {
            (view as RichHomeView).close.RemoveClickListener(Driver.globalFunc.UIPageCloseClick);
            base.DestroyView(callback);
        }
    }

    private void FillDesigners(List<Designer> list)
    {
        if (view == null)
        {
            return;
        }
        RichHomeView home = view as RichHomeView;
        // The loop below reads list.Count children of the grid, so CheckItem must leave at least
        // that many template clones there.
        UIUtility.CheckItem(list.Count, home.designerItem.gameObject, home.designerGrid);
        for (int i = 0; i < list.Count; i++)
        {
            home.designerGrid.GetChild(i).gameObject.SetActive(true);
            home.designerGrid.GetChild(i).GetComponent<DesignerItem>().FillData(list[i]);
        }
    }

    private void FillDesignWorks(List<DesignWork> list)
    {
        if (view == null)
        {
            return;
        }
        RichHomeView home = view as RichHomeView;
        UIUtility.CheckItem(list.Count, home.designItem.gameObject, home.designGrid);
        for (int i = 0; i < list.Count; i++)
        {
            home.designGrid.GetChild(i).gameObject.SetActive(true);
            home.designGrid.GetChild(i).GetComponent<HouseItemView>().FillData(RawImageFlag.Plan, list[i]);
        }
    }
}
