/*
 * Controller for the plan-editing page. It passes a HousePlanInfo to the view and wires its close
 * and back buttons, with back returning to the previous UI.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
public class EditPlanController : UIController{
	#region 构造
	public EditPlanController() : base(UIType.EditPlanView, UILayer.Forward, UIDepth.LastDepth)
	{

	}
    #endregion
    public override void PassValue(params object[] args)
    {
        // Only the first argument is used; because of the "as" cast, any other type sets
        // housePlanInfo to null.
        if (args.Length > 0)
        {
            ((EditPlanView)view).housePlanInfo = args[0] as HousePlanInfo;
        }
    }
	#region View设置
	protected override void SetView(){
		if(view != null){
            ((EditPlanView)view).close.AddClickListener (Driver.globalFunc.UIPageCloseClick); 
            ((EditPlanView)view).back.AddClickListener(Back);       
		}
	}
	public override void DestroyView (Action callback = null)
	{
		// When there is no view, nothing happens and the callback is never invoked.
		if (view != null) {
			((EditPlanView)view).close.RemoveClickListener (Driver.globalFunc.UIPageCloseClick); 
			base.DestroyView (callback);
		}
	}
    void Back(GameObject go)
    {
        Singleton<UIManager>.Instance.BackUI();
    }
	#endregion
}
