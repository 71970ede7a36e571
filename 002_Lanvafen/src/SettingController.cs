/*
 * Settings panel controller. It only wires the close button to the global page-close handler and
 * then defers to the base setup.
 */
using Lanvafen;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using Lanvafen.Http;
using UnityEngine;
using UnityEngine.Events;

public class SettingController : UIController
{
    public SettingController() : base(UIType.SettingView, UILayer.Forward, UIDepth.LastDepth)
    {

    }

    protected override void SetView()
    {
        if (view != null)
        {
            (view as SettingView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);
            base.SetView();
        }
    }

}
