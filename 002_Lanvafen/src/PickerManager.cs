/*
 * Casts physics rays, mostly from the pointer position through Camera.main, and caches the last
 * result in static fields shared by all overloads. A static layer mask drives RayHit(Ray) and
 * every overload that goes through it. That mask is set by LayerInit from Main.CurState, by Main's
 * view handlers, or by the three RayHit overloads that take a mask and return HitTram. The other
 * overloads use their mask for one cast only and update the cache partly or not at all, so
 * HitTram, HitObj, Hitpoint and Hitnormal may come from different casts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PickerManager
{
    private static PickerManager instance;

    public PickerManager()
    {
        // The first Instance access resets the static mask from the state current at that moment.
        LayerInit();
    }

    public static PickerManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PickerManager();
            }

            return PickerManager.instance;
        }
    }

    private static Transform hitTram;
    private static GameObject hitObj;
    private static Vector3 hitnormal;
    private static Vector3 hitpiont;
    public static Transform HitTram
    {
        get
        {
            return PickerManager.hitTram;
        }

        set
        {
            PickerManager.hitTram = value;
        }
    }

    public static GameObject HitObj
    {
        get
        {
            return PickerManager.hitObj;
        }

        set
        {
            PickerManager.hitObj = value;
        }
    }

    public static Vector3 Hitnormal
    {
        get
        {
            return PickerManager.hitnormal;
        }
        set
        {
            PickerManager.hitnormal = value;
        }
    }

    public static Vector3 Hitpoint
    {
        get
        {
            return PickerManager.hitpiont;
        }
        set
        {
            PickerManager.hitpiont = value;
        }
    }


    ////射线距离
    private static float Distance = 200f;
    //射线碰撞的层级
    private static int layerMask;
    public static int LayerMask
    {
        get { return PickerManager.layerMask; }
        set { PickerManager.layerMask = value; }
    }

    public static void LayerInit()
    {
        switch (Main.CurState)
        {
            case ViewState.VBottomView:
                layerMask = (1 << 14);
                break;
            case ViewState.VOverlook:
            case ViewState.VFspView:
            case ViewState.VTopView:
            case ViewState.VCloseUpView:
            case ViewState.VVrView:
            case ViewState.VMobileView:
                // Bits 28 and 9 are cleared from an all-ones mask, so these views pick every layer
                // except 28 and 9. States not listed keep the previous mask.
                layerMask = (1 << 28) + (1<<9);
                layerMask = ~layerMask;

                break;
            case ViewState.VLayoutView:
            case ViewState.VFirInterface:
                layerMask = 1 << 9;
                break;
            default:
                break;
        }
    }

    public static void RayHit()
    {
        // Without a main camera nothing is cast, and the cached results keep their old values.
        if (Camera.main == null) return;
        Ray ray = Camera.main.ScreenPointToRay(InputPag.Instance.InputPosition());
        RayHit(ray);
    }

    /// <summary>
    /// Uses the given camera and mask only for this cast and caches just the hit point. A miss
    /// returns null.
    /// </summary>
    public  static GameObject RayHit(Camera cam, int layerMask)
    {
        Ray ray = cam.ScreenPointToRay(InputPag.Instance.InputPosition());
        RaycastHit hit;
        Physics.Raycast(ray,out hit, Distance,layerMask);
        bool hasValue = hit.transform;
        if (hasValue)
        {
            hitpiont = hit.point;
            return hit.transform.gameObject;
        }
        else
        {
            return null;
        }
    }

    public static  RaycastHit RayHit(Ray ray)
    {
        RaycastHit hit;
        // The cache is written on a miss too, where the default hit gives a zero point and normal
        // and null objects. Rays reach at most Distance, which is 200 units.
        Physics.Raycast(ray, out hit, Distance, layerMask);
        hitpiont = hit.point;
        hitnormal = hit.normal;
        if (hit.transform)
        {
            hitTram = hit.transform;
            hitObj = hit.transform.gameObject;
        }
        else
        {
            hitTram = null;
            hitObj = null;
        }
        return hit;
    }

    public static Transform RayHit(int _layerMask)
    {
        // The mask is stored and stays in force for later RayHit calls.
        layerMask = _layerMask;
        RayHit();
        return hitTram;
    }

    public static Transform RayHit(out RaycastHit hit)
    {
        if (Camera.main == null)
        {
            hit = new RaycastHit();
            return null;
        }
        Ray ray = Camera.main.ScreenPointToRay(InputPag.Instance.InputPosition());
        hit = RayHit(ray);
        return hitTram;
    }

    public static Transform RayHit(int _layerMask, out RaycastHit hit)
    {
        if (Camera.main == null)
        {
            hit = new RaycastHit();
            return null;
        }

        Ray ray = Camera.main.ScreenPointToRay(InputPag.Instance.InputPosition());
        // The mask is not stored, and hitTram is not updated here, so HitTram may still refer to
        // an earlier hit.
        Physics.Raycast(ray, out hit, Distance, _layerMask);
        hitpiont = hit.point;
        hitnormal = hit.normal;

        if (hit.transform)
        {
            hitObj = hit.transform.gameObject;
        }
        else
        {
            hitObj = null;
        }
        
        return hit.transform;
    }

    public static Transform RayHit(int _layerMask,Ray ray)
    {
        if (Camera.main == null)
        {
            // Returns null when there is no main camera, before the mask is stored or anything is
            // cast.
            return null;
        }
        layerMask = _layerMask;
        RayHit(ray);
        return HitTram;
    }
    public static Transform RayHit(int _layerMask,Ray ray, out RaycastHit hit)
    {
        if (Camera.main == null)
        {
            hit = new RaycastHit();
            return null;
        }
        
        Physics.Raycast(ray, out hit, Distance, _layerMask);
        hitpiont = hit.point;
        hitnormal = hit.normal;

        if (hit.transform)
        {
            hitTram = hit.transform;
            hitObj = hit.transform.gameObject;
        }
        else
        {
            hitTram = null;
            hitObj = null;
        }

        return hit.transform;
    }

    public static Transform RayHit(int _layerMask, Vector3 ori,Vector3 dir, out RaycastHit hit)
    {
        Ray ray = new Ray(ori, dir);
        // A pure query: neither the mask nor the cache is touched.
        Physics.Raycast(ray, out hit, Distance, _layerMask);
        return hit.transform;
    }

    public static Transform RayHit(int _layerMask, Vector3 ori, Vector3 dir,float dis, out RaycastHit hit)
    {
        Ray ray = new Ray(ori, dir);
        Physics.Raycast(ray, out hit, dis, _layerMask);
        return hit.transform;
    }

    public static Transform RayHit(int _layerMask, Vector3 ori, Vector3 dir)
    {
        layerMask = _layerMask;

        Ray ray = new Ray(ori, dir);
        RayHit(ray);
        return HitTram;
    }
    public static Vector3 GetNormal(int _layerMask, Vector3 ori, Vector3 dir)
    {
        RaycastHit hit;
        Ray ray = new Ray(ori, dir);
        Physics.Raycast(ray, out hit, Distance, _layerMask);
        // A miss yields a zero normal.
        hitnormal = hit.normal;
        return hitnormal;
    }

    public static Transform GetNearby(GameObject cenob,float dis)
    {
        RaycastHit hit;
        // Starts 1 unit above the object and dis units along world +Z, then casts straight down on
        // layer 10. Ray normalises the direction, so its length of 100 does not change the 200
        // reach. For example, an object at the origin with dis 2 casts from (0, 1, 2).
        Vector3 ori = cenob.transform.position + new Vector3(0, 1f, 1f * dis);
        RayHit(1 << 10, ori, new Vector3(0, -100f, 0),out hit);
        return hit.transform;
    }

    public  Transform GetNearby(int layermask, Vector3 ori, Vector3 dir)
    {
        RaycastHit hit;
        RayHit(layermask, ori, dir, out hit);
        if (!hit.transform)
        {
            // On a miss the object named Main is returned; it must exist or this throws.
            return GameObject.Find("Main").transform;
        }
        return hit.transform;
    }

    public Transform GetNearby(int layermask, Vector3 ori, Vector3 dir,float dis)
    {
        RaycastHit hit;
        RayHit(layermask, ori, dir,dis, out hit);
        return hit.transform;
    }

    private bool drawray;
    public void DrawRay(Vector3 ori, Vector3 dir)
    {
        drawray = false;
        // Clears the flag so the coroutine below keeps drawing.
        Common.Coroutine(DrawRay1(ori, dir,1f));
    }

    private IEnumerator DrawRay1(Vector3 ori, Vector3 dir,float dis)
    {
        while (!drawray)
        {
            yield return null;

            // Redrawn every frame while drawray is false, as a red line of length dis whatever the
            // magnitude of dir. It shows only in the editor's Scene view or with gizmos on.
            Debug.DrawRay(ori, dir.normalized * dis, Color.red);
        }
    }
}
