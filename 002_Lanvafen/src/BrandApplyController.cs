/*
 * Controller for the dealer certification page that connects the page's close button to the shared
 * page-close handler and its back button to a return to the previous UI. DestroyView removes the
 * close listener before base teardown, and does so only when a view exists.
 */
using System;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

/// <summary>
/// 认证经销商
/// </summary>

public class BrandApplyController : UIController
{
    public BrandApplyController() : base(UIType.BrandApplyView, UILayer.Forward, UIDepth.LastDepth)
    {
    }

    protected override void SetView()
    {
        if (view != null)
        {
            (view as BrandApplyView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);
            (view as BrandApplyView).back.AddClickListener(Back);
        }
    }

    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            (view as BrandApplyView).close.RemoveClickListener(Driver.globalFunc.UIPageCloseClick);
            base.DestroyView(callback);
        }
    }

    private void Back(GameObject go)
    {
        Singleton<UIManager>.Instance.BackUI();
    }
}
