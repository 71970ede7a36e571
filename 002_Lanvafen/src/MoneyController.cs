/*
 * Drives the money page on the forward layer at the last depth, and wires its close button to the
 * shared page-close handler before base setup.
 */
using UnityEngine;

public class MoneyController : UIController
{
    public MoneyController()
        : base(UIType.MoneyView, UILayer.Forward, UIDepth.LastDepth)
    {
    }

    protected override void SetView()
    {
        if (view != null)
        {
            (view as MoneyView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);
			base.SetView();
        }
    }
}
