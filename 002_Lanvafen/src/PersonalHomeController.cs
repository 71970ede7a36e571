using System;
using UnityEngine;

/// <summary>
/// The designer's home page opened from my info; the view loads and saves its own data.
/// </summary>
public class PersonalHomeController : UIController
{
    public PersonalHomeController()
        : base(UIType.PersonalHomeView, UILayer.Forward, UIDepth.LastDepth)
    {
    }

    protected override void SetView()
    {
        (view as PersonalHomeView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);
        (view as PersonalHomeView).back.AddClickListener(Back);
    }

    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            (view as PersonalHomeView).close.RemoveClickListener(Driver.globalFunc.UIPageCloseClick);
            base.DestroyView(callback);
        }
    }

    private void Back(GameObject go)
    {
        Singleton<UIManager>.Instance.BackUI();
    }
}
