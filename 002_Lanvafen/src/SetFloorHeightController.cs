/*
 * Shows or hides the floor-height panel and fills it with the current floor height. Two static
 * helpers apply a new height to the plan: one lowers matching walls and their surfaces, the other
 * re-docks every doorway and then deletes or shifts any doorway that no longer fits under the new
 * height.
 */
using Lanvafen;
using Lanvafen.MelvoVio.Models;
using Lanvafen.Http;
using UnityEngine;

public class SetFloorHeightController : UIController
{
    public SetFloorHeightController() : base(UIType.SetFloorHeightView, UILayer.Back, UIDepth.Forward)
    {
        resident = true;
    }

    public void Display(bool isDispaly = true)
    {
        // view must already exist, because it is used without a null check.
        view.gameObject.SetActive(isDispaly);
        if (isDispaly)
        {
            (view as SetFloorHeightView).SetHeight(HousePlanHelper.FloorHeight);
        }
    }

    public static void UpdateWallHeight(float height)
    {
        ViewHelper.Close();
        WallController wall = null;
        WallSurfacesController surfaces = null;

        foreach (Wall item in HousePlanHelper.Plan.Walls)
        {
            // Only walls taller than the new height, or exactly at the old floor height, are
            // changed. Example: with the old floor at 2.9 and a new height of 3.2, a 2.9 wall is
            // raised and a 2.5 wall keeps its height.
            if (item.Height > height
                || item.Height == HousePlanHelper.FloorHeight)
            {
                // Walls that have no controller for the current plan are skipped, along with their
                // surface lookup.
                if (Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id].ContainsKey(item.Id))
                {
                    wall = Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id][item.Id];
                    wall.UpdateHeight(height);

                    surfaces = Singleton<WallManager>.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id][item.WallFaceId];
                    surfaces.Model.Height = height;
                }
            }
        }
    }

    public static void UpdateDoorWay(float height)
    {
        ViewHelper.Close();
        DoorwayController doorway = null;
        for (int j = 0, k = HousePlanHelper.Plan.Doorways.Count; j < k; j++)
        {
            doorway = Singleton<DoorwayManager>.Instance.doorways[HousePlanHelper.PlanInfo.Id][HousePlanHelper.Plan.Doorways[j].Id];
            doorway.SetDockPosition(height);
            // Example: at height 2.8 the limit is 2.7, so a doorway with Size.Y of 2.8 exceeds it
            // by 0.1, which is more than 0.05, and is deleted.
            if (HousePlanHelper.Plan.Doorways[j].Size.Y - (height - 0.1f) > 0.05f)
            {
                doorway.Delete();
                // Both the index and the bound step back so that position j is visited again. This
                // expects Delete to have removed that doorway from Plan.Doorways.
                j -= 1;
                k -= 1;
                continue;
            }
            else if (HousePlanHelper.Plan.Doorways[j].Size.Y + HousePlanHelper.Plan.Doorways[j].Distance > height - 0.1f)
            {
                // Moves the doorway down so that its top sits at height − 0.1. Example: height 2.8
                // with Size.Y 2.0 and Distance 0.9 gives 2.9 > 2.7, so Distance becomes 0.7.
                doorway.Distance(height - 0.1f - HousePlanHelper.Plan.Doorways[j].Size.Y);
            }
        }
    }
}
