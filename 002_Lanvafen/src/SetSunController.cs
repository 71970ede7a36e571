/*
 * Sun-direction panel controller. Display shows or hides the panel. When shown, it makes sure the
 * plan has a sun light, using time 9 and direction (1, 0) if either the light or its position is
 * missing, and then places the handle from that direction.
 */
using UnityEngine;
using Lanvafen.MelvoVio;

public class SetSunController : UIController
{
    public SetSunController()
        : base(UIType.SetSunView, UILayer.Back, UIDepth.Forward)
    {
        resident = true;
    }

    protected override void SetView()
    {
        // On setup the handle is moved to GlobalValue.initVec2.
        SetPosition(GlobalValue.initVec2);
    }

    public void SetPosition(Vector2 calmpPos)
    { 
        if(view != null)
        {
            (view as SetSunView).SetPos(calmpPos);
        }
    }

    public void Display(bool isDispaly = true)
    {
        view.gameObject.SetActive(isDispaly);
        if (isDispaly)
        {
            // Direction (1, 0) is the 0° entry in SetSunView's table, so the default puts the
            // handle at the right-hand end of the ellipse.
            if (HousePlanHelper.Plan.SunLight == null 
                || HousePlanHelper.Plan.SunLight.Position == null)
            {
                HousePlanHelper.Plan.SunLight = new Lanvafen.MelvoVio.Models.SunLight()
                {
                    Time = 9,
                    Position = new Lanvafen.MelvoVio.Models.IVector2(1, 0)
                };
            }
            (view as SetSunView).SetPos(HousePlanHelper.Plan.SunLight.Position);
        }
    }
}
