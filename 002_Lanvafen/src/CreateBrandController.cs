/*
 * Builds the controller for CreateBrandView; when a view exists, its close button goes to the
 * shared page-close handler and back to UIManager.BackUI. DestroyView removes only the close
 * listener before base teardown, and does nothing without a view.
 */
using System;
using Lanvafen.MelvoVio;
using UnityEngine;
using UnityEngine.UI;

 public class CreateBrandController : UIController {

	public CreateBrandController(): base(UIType.CreateBrandView, UILayer.Forward,UIDepth.LastDepth)
	{
	}

	protected override void SetView()
	{
		if (view != null)
		{
			(view as CreateBrandView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);
			(view as CreateBrandView).back.AddClickListener(Back);
		}
	}

	public override void DestroyView(Action callback=null)
	{
		if (view != null)
		{
			(view as CreateBrandView).close.RemoveClickListener(Driver.globalFunc.UIPageCloseClick);

			base.DestroyView(callback);
		}
	}

	void Back(GameObject go){
		Singleton<UIManager>.Instance.BackUI ();
	}
}
