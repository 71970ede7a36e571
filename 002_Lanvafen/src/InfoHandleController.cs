using System;
using UnityEngine;

/// <summary>
/// Publishes a new product or edits one; the view does the work.
/// </summary>
public class InfoHandleController : UIController
{
    public InfoHandleController()
        : base(UIType.InfoHandleView, UILayer.Forward, UIDepth.LastDepth)
    {
    }

    /// <summary>
    /// args: the view's operatingType (-1 new, 1 edit) and, to edit, the product id; given, the view
    /// fills its fields for them anew, also when it is shown again after Close hid it.
    /// </summary>
    public override void PassValue(params object[] args)
    {
        if (args.Length > 0)
        {
            (view as InfoHandleView).operatingType = (int)args[0];
        }
        if (args.Length > 1)
        {
            (view as InfoHandleView).oldGoodID = (int)args[1];
        }
        if (args.Length > 0)
        {
            (view as InfoHandleView).ShowGoodInfo();
        }
    }

    protected override void SetView()
    {
        (view as InfoHandleView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);
        (view as InfoHandleView).back.AddClickListener(Back);
    }

    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            (view as InfoHandleView).close.RemoveClickListener(Driver.globalFunc.UIPageCloseClick);
            base.DestroyView(callback);
        }
    }

    private void Back(GameObject go)
    {
        Singleton<UIManager>.Instance.BackUI();
    }
}
