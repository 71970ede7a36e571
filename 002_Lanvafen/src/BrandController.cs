/*
 * Builds the controller for BrandManagerView; once the view exists, close goes to the shared
 * page-close handler and back to UIManager.BackUI. DestroyView unbinds close before base teardown,
 * and skips both when no view exists.
 */
using System;
using Lanvafen.MelvoVio;
using UnityEngine;
using UnityEngine.UI;

 public class BrandController : UIController {

	public BrandController(): base(UIType.BrandManagerView, UILayer.Forward,UIDepth.LastDepth)
	{
	}

	protected override void SetView()
	{
		if (view != null)
		{
			(view as BrandManagerView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);
			(view as BrandManagerView).back.AddClickListener(Back);
		}
	}

	public override void DestroyView(Action callback=null)
	{
		if (view != null)
		{
			(view as BrandManagerView).close.RemoveClickListener(Driver.globalFunc.UIPageCloseClick);

			base.DestroyView(callback);
		}
	}

	void Back(GameObject go){
		Singleton<UIManager>.Instance.BackUI ();
	}
}
