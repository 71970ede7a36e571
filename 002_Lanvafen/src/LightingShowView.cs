using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 灯光窗口: the rooms of the plan and the lights of the picked room. A light row selects its
/// light, its Switch toggle turns it on or off, and Add puts a virtual light in the room.
/// </summary>
public class LightingShowView : MonoBehaviour, IGUIControl
{
    public Transform rooms;
    public GameObject roomItem;
    public Transform lights;
    public GameObject lightItem;
    public Button add;
    public Button close;

    private string roomId;

    void Awake()
    {
        add.onClick.AddListener(() =>
        {
            if (!string.IsNullOrEmpty(roomId))
            {
                EventDispatcher.TriggerEvent<string>(MyEventType.CreateLighting, roomId);
                FillLights();
            }
        });
        close.onClick.AddListener(() => GUIManager.Close("UI/Prefabs/Control/LightingShowView"));
    }

    /// <summary>
    /// No values; every load shows the rooms again, keeping the picked room while it exists.
    /// </summary>
    public void PassValue(params object[] args)
    {
        List<Lanvafen.MelvoVio.Models.Room> list = HousePlanHelper.Plan.Rooms;
        UIUtility.CheckItem(list.Count, roomItem, rooms, RoomClick);
        for (int i = 0; i < list.Count; i++)
        {
            GameObject item = rooms.GetChild(i).gameObject;
            item.name = list[i].Id;
            item.GetComponentInChildren<Text>(true).text = list[i].Name;
            item.SetActive(true);
        }
        if (list.Find(m => m.Id == roomId) == null)
        {
            roomId = list.Count > 0 ? list[0].Id : null;
        }
        FillLights();
    }

    private void RoomClick(GameObject go)
    {
        roomId = go.name;
        FillLights();
    }

    private void LightClick(GameObject go)
    {
        EventDispatcher.TriggerEvent<string>(MyEventType.SelectLighting, go.name);
    }

    /// <summary>
    /// The room's lights as LightManager holds them for the current plan.
    /// </summary>
    private void FillLights()
    {
        List<LightN> list = null;
        Dictionary<string, List<LightN>> planLights;
        if (roomId != null && ISingleton<LightManager>.Instance.PlanLights.TryGetValue(HousePlanHelper.PlanInfo.Id, out planLights))
        {
            planLights.TryGetValue(roomId, out list);
        }
        list = list == null ? new List<LightN>() : list.FindAll(m => m != null);
        UIUtility.CheckItem(list.Count, lightItem, lights, LightClick);
        for (int i = 0; i < list.Count; i++)
        {
            Transform item = lights.GetChild(i);
            string id = list[i].lightid;
            item.name = id;
            item.Find("Name").GetComponent<Text>().text = "灯光" + (i + 1);
            Toggle power = item.Find("Switch").GetComponent<Toggle>();
            power.onValueChanged.RemoveAllListeners();
            LightItem light = list[i] as LightItem;
            power.isOn = light == null || light.lightenable;
            power.onValueChanged.AddListener(on => EventDispatcher.TriggerEvent<string, bool>(MyEventType.SwitchLighting, id, on));
            item.gameObject.SetActive(true);
        }
    }
}
