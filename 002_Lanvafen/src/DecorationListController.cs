using System;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

/// <summary>
/// The decoration bill of the plan given when opening (a design card's or the open plan's info).
/// </summary>
public class DecorationListController : UIController
{
    public DecorationListController()
        : base(UIType.DecorationListView, UILayer.Forward, UIDepth.LastDepth)
    {
    }

    /// <summary>
    /// args[0] is the HousePlanInfo; the view requests the bill when it starts.
    /// </summary>
    public override void PassValue(params object[] args)
    {
        if (args.Length > 0)
        {
            (view as DecorationListView).planInfo = args[0] as HousePlanInfo;
        }
    }

    protected override void SetView()
    {
        (view as DecorationListView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);
        (view as DecorationListView).back.AddClickListener(Back);
    }

    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            (view as DecorationListView).close.RemoveClickListener(Driver.globalFunc.UIPageCloseClick);
            base.DestroyView(callback);
        }
    }

    private void Back(GameObject go)
    {
        Singleton<UIManager>.Instance.BackUI();
    }
}
