/*
 * Keeps one realtime ReflectionProbe per room of HousePlanHelper.Plan, each named by its room id
 * under a "ReflectionProbe" child of PlanRoot. Refresh creates that root and any missing probe,
 * then places, sizes and re-renders the probes. UpdatePosition only moves existing probes, and
 * Delete destroys them. Each public method acts on every room when roomId is null or empty, and on
 * the matching room otherwise.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;
using Lanvafen.MelvoVio.Models;

public static class ReflectionProbeHelper
{

    public static void Delete(string roomId = null)
    {
        Transform reflectionProbeRoot = HousePlanHelper.PlanRoot.Find("ReflectionProbe");
        if (!reflectionProbeRoot)
        {
            return;
        }

        if (string.IsNullOrEmpty(roomId))
        {
            foreach (Lanvafen.MelvoVio.Models.Room r in HousePlanHelper.Plan.Rooms)
            {
                DestroyProbe(reflectionProbeRoot.Find(r.Id));
            }
        }
        else
        {
            DestroyProbe(reflectionProbeRoot.Find(roomId));
        }
    }

    static void DestroyProbe(Transform probe)
    {
        if (probe)
        {
            // Object.Destroy takes effect at the end of the frame, so Find still returns the probe
            // until then.
            UnityEngine.Object.Destroy(probe.gameObject);
        }
    }

    public static void UpdatePosition(string roomId = null)
    {
        Transform reflectionProbeRoot = HousePlanHelper.PlanRoot.Find("ReflectionProbe");
        if (!reflectionProbeRoot)
        {
            return;
        }

        if (string.IsNullOrEmpty(roomId))
        {
            foreach (Lanvafen.MelvoVio.Models.Room r in HousePlanHelper.Plan.Rooms)
            {
                UpdateProbePosition(r, reflectionProbeRoot);
            }
        }
        else
        {
            Lanvafen.MelvoVio.Models.Room room = HousePlanHelper.Plan.Rooms.Find(m => m.Id == roomId);
            UpdateProbePosition(room, reflectionProbeRoot);
        }
    }

    static void UpdateProbePosition(Lanvafen.MelvoVio.Models.Room room, Transform reflectionProbeRoot)
    {
        Transform probe = reflectionProbeRoot.Find(room.Id);
        if (probe)
        {
            var prb = probe.GetComponent<ReflectionProbe>();
            // Plan X and Y map to world X and Z, and the probe sits halfway up the floor; for
            // example, MidVert (3, 4) with FloorHeight 2.8 gives (3, 1.4, 4).
            prb.transform.position = new UnityEngine.Vector3(room.MidVert.X, HousePlanHelper.FloorHeight / 2,
                room.MidVert.Y);
        }
    }

    public static void Refresh(string roomId = null)
    {
        Transform reflectionProbeRoot = HousePlanHelper.PlanRoot.Find("ReflectionProbe");
        if (!reflectionProbeRoot)
        {
            // Unlike Delete and UpdatePosition, Refresh creates the root when it is missing.
            reflectionProbeRoot = new GameObject("ReflectionProbe").transform;
            reflectionProbeRoot.parent = HousePlanHelper.PlanRoot;
        }

        if (string.IsNullOrEmpty(roomId))
        {
            foreach (Lanvafen.MelvoVio.Models.Room r in HousePlanHelper.Plan.Rooms)
            {
                RefreshRoomProbe(r, reflectionProbeRoot);
            }
        }
        else
        {
            Lanvafen.MelvoVio.Models.Room room = HousePlanHelper.Plan.Rooms.Find(m => m.Id == roomId);
            RefreshRoomProbe(room, reflectionProbeRoot);
        }
    }

    static void RefreshRoomProbe(Lanvafen.MelvoVio.Models.Room room, Transform reflectionProbeRoot)
    {
        Transform probe = reflectionProbeRoot.Find(room.Id);

        if (!probe)
        {
            // New probes render in real time but only on demand, so each probe is rendered
            // explicitly with RenderProbe once it is placed and sized.
            var reflectionProbe = new GameObject(room.Id).AddComponent<ReflectionProbe>();
            reflectionProbe.boxProjection = true;
            reflectionProbe.mode = UnityEngine.Rendering.ReflectionProbeMode.Realtime;
            reflectionProbe.refreshMode = ReflectionProbeRefreshMode.ViaScripting;
            reflectionProbe.transform.parent = reflectionProbeRoot;
            reflectionProbe.transform.position = new UnityEngine.Vector3(room.MidVert.X, HousePlanHelper.FloorHeight / 2,
                room.MidVert.Y);
            // The box spans the room's footprint and the full floor height, so box projection fits
            // the room volume.
            reflectionProbe.size = new UnityEngine.Vector3(room.Size.X, HousePlanHelper.FloorHeight, room.Size.Y);
            reflectionProbe.RenderProbe();

        }
        else
        {
            // An existing probe gets the same placement and is rendered again, because
            // ViaScripting probes do not update on their own.
            var reflectionProbe = probe.GetComponent<ReflectionProbe>();
            reflectionProbe.transform.position = new UnityEngine.Vector3(room.MidVert.X, HousePlanHelper.FloorHeight / 2,
                room.MidVert.Y);
            reflectionProbe.size = new UnityEngine.Vector3(room.Size.X, HousePlanHelper.FloorHeight, room.Size.Y);
            reflectionProbe.RenderProbe();
        }
    }


}
