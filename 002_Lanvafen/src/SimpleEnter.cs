/*
 * Boots a standalone scene from a local sample plan. It sets up storage and the API helper, waits
 * for the web config, then reads and parses a plan JSON file and creates and loads the plan. Next
 * it builds 3D doorways, recolors walls, adjusts room floors, and positions the camera before
 * finally asking for 3D data. All steps run in one coroutine, so each depends on the ones before
 * it having finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using System.IO;
using LitJson;
using Lanvafen.Http;

public class SimpleEnter : MonoBehaviour
{
	// Use this for initialization
    public IEnumerator Start()
    {
        // The key must be set before APIHelper.Init, which is passed this value.
        StorageHelper.Key = "STORAGE_KEY_PLACEHOLDER";

        Lanvafen.MelvoVio.APIHelper.Init(ConfigHelper.Address, StorageHelper.Key, ConfigHelper.DeviceId);
        ConfigHelper.SyncWebConfig();

        // Waits one frame at a time until Category is non-null; if it stays null, the coroutine
        // never goes on.
        while (ConfigHelper.Category == null)
        {
            yield return null;
        }
        string content = File.ReadAllText(Application.dataPath + "/Sandbox/ExamplePlan.txt");

        HousePlan plan = JsonMapper.ToObject<HousePlan>(content);
        HousePlanInfo planInfo = new HousePlanInfo();
        HousePlanHelper.Create(planInfo, plan);


        Singleton<DataController>.Instance.CheckInit(planInfo.Id);
        EventDispatcher.TriggerEvent<string>(MyEventType.CreatePlan, planInfo.Id);
        HousePlanHelper.Load2DData();

        Singleton<DataController>.Instance.SelectView(false);

        foreach (var wall in Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id])
        {
            wall.Value.CurColor = GlobalValue.normal3DWallColor;
        }

        // Walks backward so that, if DeleteDoorway removes an entry from this list, the entry that
        // follows it is not skipped.
        for (int i = HousePlanHelper.Plan.Doorways.Count - 1; i >= 0; --i)
        {
            var doorway = HousePlanHelper.Plan.Doorways[i];
            if (string.IsNullOrEmpty(doorway.WallId))
            {
                Singleton<DoorwayManager>.Instance.DeleteDoorway(doorway);
            }
            else
            {
                Singleton<DoorwayManager>.Instance.Instantiate3DDoorway(doorway);
            }
        }

        foreach (var room in Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id])
        {
            room.Value.HideSideFace();
            room.Value.ChangeFloorShader(true);
        }

        Vector3 layoutCenter = Vector3.zero;
        Vector2 layoutSize = Vector2.zero;
        Vector3 wanderCenter = Vector3.zero;
        Vector3 roomCenter = Vector3.zero;
        MiniModel.Calcule(ref layoutCenter, ref wanderCenter, ref roomCenter, ref layoutSize);

        CameraControl.Instance.CorrectCamera(layoutCenter, wanderCenter, roomCenter, layoutSize);

        GUIManager.Load("UI/Prefabs/Control/CameraControl", new object[] { CameraView.BirdView });
        
        EventDispatcher.TriggerEvent<string>(MyEventType.SelectPlan, planInfo.Id);

        yield return new WaitForSeconds(0.6f);

        EventDispatcher.TriggerEvent(MyEventType.Load3DData);


	}
}
