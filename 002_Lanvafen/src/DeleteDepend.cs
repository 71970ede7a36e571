/*
 * Groups the doorways, goods and lights tied to a plan element so they can be taken out of the
 * house plan and later put back together. RemoveFromPlan deletes each item, and AddToPlan
 * re-creates it through the same managers. Clear only empties the lists and leaves the plan
 * untouched.
 */
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;

public class DeleteDepend
{
    public List<Doorway> doorways;
    public List<Goods> goods;
    public List<Lighting> lights;
    /// <summary>
    /// Static, so it is shared by all instances; it is false only while RemoveFromPlan runs.
    /// </summary>
    public static bool addOperation = true;
    public DeleteDepend()
    {
        doorways = new List<Doorway>();
        goods = new List<Goods>();
        lights = new List<Lighting>();
    }

    public void Clear()
    {
        doorways.Clear();
        goods.Clear();
        lights.Clear();
    }

    /// <summary>
    /// 添加回Plan
    /// </summary>
    public void AddToPlan()
    {
        for (int i = 0; i < doorways.Count; i++)
        {
            Singleton<DoorwayManager>.Instance.CreateDoorway(doorways[i]);
        }
        for (int i = 0; i < goods.Count; i++)
        {
            HousePlanHelper.AddDecorateItem(goods[i]);
        }
        for (int i = 0; i < lights.Count; i++)
        {
            HousePlanHelper.WriteLighting(lights[i]);
        }
    }

    public void RemoveFromPlan()
    {
        addOperation = false;
        for (int i = 0; i < doorways.Count; i++)
        {
            Singleton<DoorwayManager>.Instance.DeleteDoorway(doorways[i]);
        }
        for (int i = 0; i < goods.Count; i++)
        {
            HousePlanHelper.Plan.DecorateList.Remove(goods[i]);
        }
        for (int i = 0; i < lights.Count; i++)
        {
            HousePlanHelper.Plan.Lights.Remove(lights[i]);
        }
        addOperation = true;
    }
}
