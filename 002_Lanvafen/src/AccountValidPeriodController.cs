/*
 * Binds the panorama tips view to the middle UI layer at back depth.
 */
using UnityEngine;

public class AccountValidPeriodController : UIController
{
    public AccountValidPeriodController() : base(UIType.PanoramaTipsView, UILayer.Middle, UIDepth.Back)
    { 

    }
}
