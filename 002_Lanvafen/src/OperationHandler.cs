/*
 * Records, per plan and per item id, the history of edits to rooms, walls and doorways and reduces
 * each history to one net operation. AddHandleDic appends a Param under the current plan id and
 * the item id. HandleParam takes the last entry of each history, turns it into Create or drops it
 * depending on earlier entries, filters doorways, then sorts the result by HouseStruct so rooms
 * come before walls and walls before doorways. A non-empty result marks the plan as modified.
 * HandleDic must already have an entry for the current plan id before either method runs.
 */
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class OperationHandler : Singleton<OperationHandler>
{
    /// <summary>
    /// One recorded edit; model holds the Room, Wall or Doorway it refers to, matching houseStruce.
    /// </summary>
    public struct Param
    {
        public object model;
        public HouseStruct houseStruce;
        public Operation operation;
        public Param(object model, HouseStruct houseStruce, Operation operation)
        {
            this.model = model;
            this.houseStruce = houseStruce;
            this.operation = operation;
        }
    }
    /// <summary>
    /// Declaration order matters because HandleParam sorts by this enum: Room (1), Wall (2),
    /// Doorway (3).
    /// </summary>
    public enum HouseStruct
    {
        None,
        Room,
        Wall,
        Doorway,
    }
    public enum Operation
    {
        None,
        Create,
        Modify,
        Delete,
    }

    /// <summary>
    /// Outer key is the plan id, inner key the item id; each list keeps edits in the order they
    /// were added.
    /// </summary>
    public Dictionary<string, Dictionary<string, List<Param>>> HandleDic = new Dictionary<string, Dictionary<string, List<Param>>>();
    public List<Param> HandleList = new List<Param>();

    public void AddHandleDic(string id, Param parma)
    {
        // The plan entry is read with the indexer, so a missing plan id throws
        // KeyNotFoundException.
        if (!HandleDic[HousePlanHelper.PlanInfo.Id].ContainsKey(id))
        {
            HandleDic[HousePlanHelper.PlanInfo.Id][id] = new List<Param>();
        }
        HandleDic[HousePlanHelper.PlanInfo.Id][id].Add(parma);
    }

    public void HandleParam()
    {
        HandleList.Clear();
        foreach (var item in HandleDic[HousePlanHelper.PlanInfo.Id])
        {
            // The last edit decides the net operation; Param is a struct, so changing operateParam
            // leaves the stored history untouched.
            Param operateParam = item.Value[item.Value.Count - 1];

            if (operateParam.operation == Operation.Modify)
            {
                // Find returns default(Param), whose model is null, when no Create exists, so
                // Modify becomes Create only if the item was created in this history.
                if (item.Value.Find(p => p.operation == Operation.Create).model != null)
                {
                    operateParam.operation = Operation.Create;
                }
            }

            if (operateParam.operation == Operation.Delete)
            {
                // An item created and later deleted within the same history produces nothing.
                if (item.Value[0].operation == Operation.Create)
                    continue;
            }

            switch (operateParam.houseStruce)
            {
                case HouseStruct.Doorway:
                    if (operateParam.model != null && !string.IsNullOrEmpty((operateParam.model as Doorway).WallId))
                    {
                        if (item.Value[0].operation == Operation.Create)
                        {
                            // A newly created doorway is kept only if an object with its id exists
                            // under DoorwayParent.
                            if (Singleton<DataController>.Instance.DoorwayParent.Find((operateParam.model as Doorway).Id) != null)
                            {
                                HandleList.Add(operateParam);
                            }
                        }
                        else
                        {
                            HandleList.Add(operateParam);
                        }
                    }
                    break;
                case HouseStruct.Room:
                    if (operateParam.model != null)
                    {
                        if (operateParam.operation == Operation.Delete)
                        {
                            // Doorways already added whose WallId is a wall or wall surface of the
                            // deleted room are removed; i and c are decremented after RemoveAt so
                            // the item shifted into slot i is not skipped.
                            for (int i = 0, c = HandleList.Count; i < c; i++)
                            {
                                if (HandleList[i].houseStruce == HouseStruct.Doorway
                                    && ((operateParam.model as Lanvafen.MelvoVio.Models.Room).Walls.Find(w => w.Id == (HandleList[i].model as Doorway).WallId) != null
                                    || (operateParam.model as Lanvafen.MelvoVio.Models.Room).WallSurfaces.Find(w => w.Id == (HandleList[i].model as Doorway).WallId) != null))
                                {
                                    HandleList.RemoveAt(i);
                                    --i;--c;
                                }
                            }
                        }
                        HandleList.Add(operateParam);
                    }
                    break;
                case HouseStruct.Wall:
                    if (operateParam.model != null)
                    {
                        HandleList.Add(operateParam);
                    }
                    break;
                default:
                    break;
            }
        }
        // OrderBy is stable, so items of the same HouseStruct keep the dictionary's enumeration
        // order.
        HandleList = HandleList.OrderBy(d => d.houseStruce).ToList();
        if (HandleList.Count > 0)
        {
            HousePlanHelper.PlanInfo.Modified = true;
        }
    }
}
