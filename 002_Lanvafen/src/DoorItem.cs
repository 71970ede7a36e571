/*
 * Component for doors and windows. It turns the leaf 180 degrees through a rotate behaviour,
 * mirrors it by flipping local x scale, plays its animation and builds the command for each edit.
 * SetParam picks the behaviour and sets curcommand; ExeBehaviour then runs the rotation, and for
 * PCWin windows also tells the WinDoorItem to rotate. The reverse flag is true after a forward
 * play and false after a backward one. The parent collider stays a trigger during play and becomes
 * solid again only when a backward run ends.
 */
using UnityEngine;
using System.Collections;
using WELDAREX.Extand;



public class DoorItem : BaseItemComponent
{
    GameobjectRotateBehavious objrotate;
    /// <summary>
    /// Flipped on each play; when true, the next play runs backward.
    /// </summary>
    bool reverse = false;
    float rotatedegree = 180;
    /// <summary>
    /// Set to rotatedegree on each Face edit and reported in Obparam[1].
    /// </summary>
    float startangle;
    int t = 1;

    void Awake()
    {
        objrotate = new GameobjectRotateBehavious(transform);
    }

    void Start()
    {
    }

    public override void ItemInit()
    {
        Obparam[0] = BehaviourTarget.DoorWindow;
        Obparam[1] = startangle;
        Obparam[2] = Vector3.one;
        Obparam[3] = Size;
    }

    public override void ExeBehaviour()
    {
        if (objrotate != null)
        {
            if (decitem.itemtype == ItemType.im_window)
            {
                if (((WinDoorItem)decitem).doorway.doortype == House.Wall.DoorType.PCWin)
                {
                    objrotate.ExecuteBehavious();
                    (decitem as WinDoorItem).DoorRotate();
                }
                else
                {
                    objrotate.ExecuteBehavious();
                }
            }
            else
            {
                objrotate.ExecuteBehavious();
            }
        }
    }

    public override void SetParam<T>(ObjBehaviour objbehaviour, T result)
    {
        //模型旋转 一次旋转180°
        if (objbehaviour == ObjBehaviour.Face)
        {
            // Passes 180 as both arguments on every Face edit, so the turn is a fixed half turn
            // whatever result holds.
            startangle = rotatedegree;
            objrotate.ChangeObjParam(startangle, startangle);
            curcommand = new ComCommand(ExeBehaviour);
            // result must be a float; only -1 also records the flip in DataManager by door frame
            // id, so RotateDoor's 180 skips it.
            if ((float)(object)result == -1)
            {
                DataManager.RotateDoor(((WinDoorItem)decitem).doorway.doorframe.id);
            }
        }
        else if (objbehaviour == ObjBehaviour.Switch)
        {
                // In VR view result is parsed as 0 or 1, and nothing plays when it already matches
                // the state: 1 while reverse is set, 0 while it is clear.
                if (CameraControl.Instance.CurrentView == CameraView.VRView)
                {
                    int t = int.Parse(result.ToString());
                    if ((reverse && t == 1) || (!reverse && t == 0))
                    {
                        return;
                    }
                }
                PlayAnimation();
            curcommand = new EmptyCommand();
        }
        else if (objbehaviour == ObjBehaviour.Mirror)
        {
            Vector3 tsc = transform.localScale;
            // E.g. local scale (1, 1, 1) becomes (-1, 1, 1), and a second mirror restores it; the
            // item's saved scale follows.
            tsc.x *= -1;
            transform.localScale = tsc;
            decitem.itemscale = tsc;
            Scale = decitem.itemscale;
            curcommand = new EmptyCommand();
        }
        else if (objbehaviour == ObjBehaviour.Remove)
        {
            if (isnewcommand)
            {
                isnewcommand = false;
            }
            curcommand = new RemoveItemCommand(objbehaviour, decitem.itemroomname, decitem.itemid, null, null);
        }
         
    }
    public override void SetParam(Vector3 decoratesize, DecorateItem ditem)
    {
        base.SetParam(decoratesize, ditem);
       
        if (objrotate != null)
        {
            objrotate.Axis = Vector3.forward;
            // If the WinDoorItem reports a turned door, its toward flag is toggled and the
            // 180-degree Face edit is applied at once.
            if ((decitem as WinDoorItem).IsDoorRotate())
            {
                (decitem as WinDoorItem).toward = !(decitem as WinDoorItem).toward;
                RotateDoor(rotatedegree);
            }
        }
    }
    public override void Remove()
    {
        // Detaches the parent's manager and makes its collider a trigger; Destroy is deferred to
        // frame end, so gameObject.name is still readable below, and changplan is true only around
        // RemoveAItem.
        Destroy(transform.parent.GetComponent<GameobjectManager>());
        transform.parent.GetComponent<Collider>().isTrigger = true;
        Destroy(gameObject); 
        DecoratePlan.changplan = true;
        decitem.RemoveAItem(gameObject.name);
        DecoratePlan.changplan = false;
    }
    public void RotateDoor(float angle)
    {
        SetParam<float>(ObjBehaviour.Face, angle);
        ExeBehaviour();
    }
    public void PlayAnimation()
    {
        Transform parent = this.transform.parent;
        // Plays only when the parent is on layer 11 or 13 and an enabled Animation component
        // exists.
        if (parent.gameObject.layer == 11 || parent.gameObject.layer == 13)
        {
            Animation anim = GetComponent<Animation>();
            if (anim && anim.enabled)
            {
                parent.GetComponent<Collider>().isTrigger = true; 
                if (reverse)
                {
                    // A backward run starts every state at its end and plays at speed -2.
                    foreach (AnimationState state in anim)
                    {
                        state.normalizedTime = state.length;
                        state.time = state.length;
                        state.speed = -2;
                    }
                    reverse = !reverse;
                }
                else
                {
                    reverse = !reverse;
                    foreach (AnimationState state in anim)
                    {
                        state.speed = 2;
                    }
                }
                StartCoroutine(AnimPlay(anim, parent));
            }
        }
    }
    IEnumerator AnimPlay(Animation anim, Transform doorbox)
    {
        anim.Play();
        while (anim.isPlaying)
        {
            yield return null;
        }
        PlayEnd(anim, doorbox);
    }
    void PlayEnd(Animation anim, Transform doorbox)
    {
            if (!reverse)
            {
                    doorbox.GetComponent<Collider>().isTrigger = false;
            }
    }
    float GetNormaltime(Animation anim)
    {
        // Returns the first state's normalized time, or 0 when the animation has no states.
        foreach (AnimationState state in anim)
        {
            return state.normalizedTime;
        }
        return 0;
    }
}
