/*
 * Keeps camera parameters for each plan id. RemovePlan and PlanSaveAs drop or move them and pass
 * the same change to DataController.MovePlan; PlanSaveAs also passes it to the light manager.
 */
using System.Collections.Generic;

/// <summary>
/// Data kept for every open plan, by plan id.
/// </summary>
public static class ManagerHelper
{
    static Dictionary<string, Dictionary<CameraBehaviour, CameraParameter>> cameraParameters = new Dictionary<string, Dictionary<CameraBehaviour, CameraParameter>>();

    public static Dictionary<string, Dictionary<CameraBehaviour, CameraParameter>> CameraParameters
    {
        get { return cameraParameters; }
    }

    public static void RemovePlan(string planId)
    {
        cameraParameters.Remove(planId);
        DataController.MovePlan(planId, null);
    }

    public static void PlanSaveAs(string oldId, string newId)
    {
        Dictionary<CameraBehaviour, CameraParameter> parameters;
        if (cameraParameters.TryGetValue(oldId, out parameters))
            cameraParameters[newId] = new Dictionary<CameraBehaviour, CameraParameter>(parameters);
        cameraParameters.Remove(oldId);
        DataController.MovePlan(oldId, newId);
        ISingleton<LightManager>.Instance.MovePlanLight(oldId, newId);
    }
}
