/*
 * Lights are kept per plan in a nested dictionary that maps plan id to room id to a list of
 * lights; the reserved key "Sun" holds the plan's sun as its only element. InitPlanLight creates a
 * plan's entry and sun and makes that plan current. Most other members index PlanLights[curplan]
 * and act on cursun, so a plan must be initialised before them. SwichPlanLighs re-points both
 * fields to another stored plan and applies its flag to the sun and, a frame later, to the room
 * lights. The static SetAmbient overloads act only on RenderSettings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MathUtil = WELDAREX.Extand.ExVector;

/// <summary>
/// 照明多方案管理
/// </summary>
public class LightManager : ISingleton<LightManager>
{
    /// <summary>
    /// 存所有灯光
    /// </summary>
    public Dictionary<string, Dictionary<string, List<LightN>>> PlanLights = new Dictionary<string, Dictionary<string, List<LightN>>>();

    /// <summary>
    /// 当前方案的阳光
    /// </summary>
    private LightN cursun;

    /// <summary>
    /// 当前方案
    /// </summary>
    private string curplan;

    /// <summary>
    /// 开启照明方案
    /// </summary>
    /// <param name="planid"></param>
    public void SwichPlanLighs(string planid,bool enable)
    {
        curplan = planid;
        // Throws KeyNotFoundException unless InitPlanLight already ran for planid. The sun is
        // element 0 of its "Sun" list.
        cursun = PlanLights[planid]["Sun"][0];
        EnableSun(enable);
        // The coroutine started here reads curplan only after a frame, so it acts on whichever
        // plan is current by then.
        EnablePlanLight(enable);
    }
    /// <summary>
    /// 开关阳光
    /// </summary>
    /// <param name="enable"></param>
    public void EnableSun(bool enable)
    {
        cursun.EnableLight(enable);
    }

    public void EnableShadow(bool enable)
    {
        foreach (KeyValuePair<string, List<LightN>> item in PlanLights[curplan])
        {
            if (item.Key != "Sun")
            {
                foreach (LightItem light in item.Value)
                {
                    if(light != null)
                        light.EnableShadow(enable);
                }
            }
        }
    }
    /// <summary>
    /// 调节顶灯
    /// </summary>
    /// <param name="enable"></param>
    public void EnablePlanLight(bool enable)
    {
        Common.Coroutine(EnablePlanLights(enable));
    }

    IEnumerator EnablePlanLights(bool enable)
    {
        //等到灯光材质加载完毕
        yield return null;
        foreach (KeyValuePair<string, List<LightN>>  item in PlanLights[curplan])
        {
            if (item.Key != "Sun")
            {
                foreach (LightItem light in item.Value)
                {
                    if (light != null)
                    {
                        light.EnableLight(!enable);
                        light.EnableShadow();
                    }
                }
            }
        }
    }
    /// <summary>
    /// 个体房间的灯光
    /// </summary>
    /// <param name="roomid"></param>
    /// <param name="lightitem"></param>
    public void AddRoomLightitem(string roomid, LightN lightitem)
    {
        if (PlanLights[curplan].ContainsKey(roomid))
            PlanLights[curplan][roomid].Add(lightitem);
        else
            PlanLights[curplan].Add(roomid, new List<LightN>() { lightitem });
    }
    /// <summary>
    /// 根据户型位置朝向太阳
    /// </summary>
    internal void SetSunDir(Vector3 pos)
    {
        // The yaw is 270 minus the angle between world +X and pos, with a fixed pitch of 30. For
        // example, an angle of 90 gives the vector (30, 180, 0).
        float rote = MathUtil.Angle(Vector3.right, pos);
        cursun.SetLightDir(new Vector3(30f, 270f - rote, 0f));
    }
       
    /// <summary>
    /// 设置阳光颜色
    /// </summary>
    /// <param name="type"></param>
    internal void SetSunColor(ViewState type)
    {
        float curintensity = 1f;

        // Overlook and first-person views get intensity 2, close-up gets 0, and every other state
        // gets 1.
        if (type == ViewState.VFspView || type == ViewState.VOverlook)
            curintensity = 2f;
        else if (type == ViewState.VCloseUpView)
            curintensity = 0f;
        cursun.SetLightParam("intensity", curintensity);
    }


    /// <summary>
    /// 切换阳光
    /// </summary>
    /// <param name="enable"></param>
    /// <param name="viewstate"></param>
    internal void SwitchSun(bool enable, ViewState viewstate)
    {
        EnableSun(enable);
        SetSunColor(viewstate);
    }

    internal void InitPlanLight(string planid,GameObject mlight)
    {
        Dictionary<string, List<LightN>> curlights = new Dictionary<string, List<LightN>>();
        cursun = new LightN();
        cursun.InitLight(mlight);
        // cursun is assigned first because SetSunDir turns it. The Vector2 cast followed by
        // implicit widening passes a position with z = 0.
        SetSunDir((Vector2)DataManager.Sunlight.Position);
        curlights.Add("Sun", new List<LightN> {cursun });
        // Dictionary.Add throws if planid is already stored, so each id is initialised once.
        PlanLights.Add(planid, curlights);
        curplan = planid;
    }

    internal void RemovePlanLight(string planid)
    {
        PlanLights.Remove(planid);
    }

    /// <summary>
    /// The current plan saved as a copy: its lights are filed under the new id.
    /// </summary>
    internal void MovePlanLight(string oldid, string newid)
    {
        // The same room dictionary is filed under newid, so its lists are moved, not copied. This
        // throws if newid exists or oldid is missing, and cursun is left as it was.
        PlanLights.Add(newid, PlanLights[oldid]);
        PlanLights.Remove(oldid);
        curplan = newid;
    }

    internal void ClearRoomLight(string roomid)
    {
        PlanLights[curplan].Remove(roomid);
    }

    internal void RemoveAlight(string roomid,string itemid)
    {
        if (PlanLights[curplan].ContainsKey(roomid))
        {
            // If no light has itemid, Find yields null, and Remove takes nothing out unless the
            // list holds a null entry.
            PlanLights[curplan][roomid].Remove(PlanLights[curplan][roomid].Find(item => item.lightid == itemid));
        }
    }
    /// <summary>
    /// 根据唯一ID找到灯光
    /// </summary>
    /// <param name="id"></param>
    internal LightN FindALight(string planid,string id)
    {
        // Searches every room of the given plan, the sun included, and returns the first match or
        // null.
        foreach (KeyValuePair<string, List<LightN>> item in PlanLights[planid])
        {
            foreach (var itemid in item.Value)
            {
               if(itemid.lightid == id)
                    return itemid;
            }
        }
        return null;
    }
    /// <summary>
    /// 整体环境光
    /// </summary>
    /// <param name="brightness"></param>
    public static void SetAmbient(float brightness)
    {
        // Color * float scales all four channels, so 0.5 gives (0.5, 0.5, 0.5, 0.5).
        RenderSettings.ambientLight = Color.white * brightness;
    }
    /// <summary>
    /// 调整环境光
    /// </summary>
    internal static void SetAmbient(float brightness,float plantime)
    {
        float time = 0.5f;
        float starbrightness = RenderSettings.ambientLight.r;
        // The start value is read from the red channel, and the change toward 0.6 (plantime up to
        // 12) or 0.2 (later) is computed once. For example, a start of 0.2 at plantime 10 gives a
        // change of 0.4, so t = 0.5 yields 0.4 if the timer passes t from 0 to 1.
        float targetbrightness = (plantime <= 12) ? (0.6f - starbrightness) : (0.2f - starbrightness);
        Common.InvokeTimer(time, (float t) =>
        {
            float cachetime = targetbrightness * t;
            SetAmbient(starbrightness + cachetime);
        });
    }
    /// <summary>
    /// 补光开关
    /// </summary>
    /// <param name="enable"></param>
    internal void SwitchFilllights(bool enable)
    {
        // GameObject.Find only finds active objects, so the fill light is looked up as a child
        // of the Lights object, which also finds it while inactive.
        GameObject lights = GameObject.Find("Homes/" + curplan + "/Lights");
        Transform filllight = lights != null ? lights.transform.Find("FilllightSFX") : null;
        // A missing Lights object or fill light leaves everything as it is.
        if (filllight != null)
        {
            filllight.gameObject.SetActive(enable);
        }
    }
    /// <summary>
    /// 开启主灯
    /// </summary>
    internal void SwitchMainLight(float value)
    {
        
        foreach (KeyValuePair<string, List<LightN>> item in PlanLights[curplan])
        {
            if (item.Key != "Sun")
            {
                foreach (LightItem itemid in item.Value)
                {
                    // Only lights flagged isprimary are switched on; the others keep their state.
                    if (itemid != null && itemid.isprimary)
                    {
                        itemid.EnableLight(true);
                    }
                }
            }
        }
    }
    /// <summary>
    /// 点击定位灯光
    /// </summary>
    /// <param name="planid"></param>
    /// <param name="id"></param>
    internal void SelectLight(string planid,string id)
    {
        var lght = FindALight(planid, id);
        // The light must exist in planid, because FindALight returns null otherwise. Its parent
        // object is what gets picked.
        InputManager.Instance.PickObject(lght.mlight.transform.parent.gameObject);
    }
}
