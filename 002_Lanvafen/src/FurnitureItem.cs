/*
 * Component for movable furniture, wall decor, lights, skirting and similar items, combining
 * rotate, scale, translate, keep-inside and keep-out behaviours over the transform. SetParam
 * records an edit through BehaviourRespond: it captures the undo value on the first step of a new
 * command, applies the change to the behaviours and the DecorateItem, stores the redo value and
 * asks CommandManager for the matching command. ExeBehaviour then runs each behaviour that exists,
 * in the order rotate, scale, translate, keep inside, keep out. Removal either hides the object
 * for recovery or destroys it, and Copy clones the item at a chosen or picked point.
 */
using UnityEngine;
using System;
using WELDAREX.Extand;

public class FurnitureItem : BaseItemComponent
{
    GameobjectRotateBehavious objrotate;
    GameobjectScaleBehavious objscale;
    GameobjectTransBehavious objtrans;
    public GameobjectKeepInsideBehavious objinside;
    public GameobjectKeepoutBehavious objout;

    void Awake()
    {
        objrotate = new GameobjectRotateBehavious(transform);
        objscale = new GameobjectScaleBehavious(transform);
        if (transform.GetComponent<Collider>())
        {
            // Keep-inside needs a collider, so objects without one skip every inside constraint.
            objinside = new GameobjectKeepInsideBehavious (transform);
        }
    }

    void Start()
    {
        // Skirting, shadehorn and window items get no translate or keep-out behaviour, so they are
        // never moved by drag.
        if (decitem.itemtype != ItemType.im_skirting && decitem.itemtype != ItemType.im_shadehorn && decitem.itemtype != ItemType.im_window)
        {
            objtrans = new GameobjectTransBehavious(transform);
            objout = new GameobjectKeepoutBehavious();
        }
        ItemInit1();
    }

    public override void OnDisable()
    {
        // Hides the item when its DecorateItem implements IEnableHidden; ItemInit1 shows it again.
        if (decitem as IEnableHidden != null)
        {
            (decitem as IEnableHidden).Hide();
        }
     }
    public override void ItemInit()
    {
        Obparam[0] = BehaviourTarget.Object;
        // Current rotation angle, or 0 without a rotate behaviour.
        Obparam[1] = objrotate == null ? 0 : objrotate.curangle;
        //为了解决物体被放大后进入vr模式违反约束，重新进入编辑模式，应该是以scale为1的尺寸去放大的；
        Obparam[2] = Scale.x < 0 ? Scale.Mul(new Vector3(-1, 1, 1)) : Scale;
        Obparam[3] = Size;
        // Lights and skirting-type items override the target set above; lights also report their
        // lighting.
        if (decitem.IsLight())
        {
            Obparam[0] = BehaviourTarget.Light;
            Obparam[4] = decitem.itemlight.lighting;
        }
        else if (decitem.itemtype == ItemType.im_skirting || decitem.itemtype == ItemType.im_shadehorn)
        {
            Obparam[0] = BehaviourTarget.Skirting;
        }
        ItemInit1();
    }
    /// <summary>
    /// Runs from Start and from ItemInit: syncs Scale from the item, resets the inside constraint
    /// and bounds, rebinds keep-out and shows hideable items.
    /// </summary>
    void ItemInit1()
    {
        Scale = decitem.itemscale;
        if (objinside != null)
        {
            InsideSet(string.Empty);
            objinside.GetBound();
        }

        if (objout != null)
        {
            // Replaces the instance built in Start with one bound to this transform.
            objout = new GameobjectKeepoutBehavious(transform);
        }
        if (decitem as IEnableHidden != null)
        {
            (decitem as IEnableHidden).Show();
        }
    }
    void InsideSet(string param)
    {
        // Wall decor, unless placed by coordinates, is bounded by its wall face: center raised by
        // half the face height and extent from the face collider, with dir right when the face
        // normal lies along z and forward otherwise.
        if (decitem.itemtype == ItemType.im_walldecor && param != "coords")
        {
            WallFace wf = ((WalldecorItem)decitem).wf;
            objinside.ChangeObjParam<Vector3, Vector3>(wf.facecenter + new Vector3(0, wf.facesize.y * 0.5f, 0), wf.faceobj.transform.GetComponent<Collider>().bounds.size);
            if (ExMath.NumCorrection(Mathf.Abs(wf.Normal.z)) == 1)
            {
                objinside.dir = Vector3.right;
            }
            else
            {
                objinside.dir = Vector3.forward;
            }
        }
        else
        {
            // Every other case is bounded by the room sides, with dir up.
            objinside.encircle.Init(decitem.decorateplan.room.Sides);
            objinside.dir = Vector3.up;
            objinside.GetBound();
        }
    }

    public override void ExeBehaviour()
    {
        if (objrotate != null)
        {
            objrotate.ExecuteBehavious();
        }
        if (objscale != null)
        {
            objscale.ExecuteBehavious();
        }
        if (objtrans != null)
        {
            objtrans.ExecuteBehavious();
        }
        // Skirting and shadehorn skip the inside clamp; for the rest relativepos is recomputed
        // from the clamped world position.
        if (objinside != null && (decitem.itemtype != ItemType.im_skirting && decitem.itemtype != ItemType.im_shadehorn))
        {
            objinside.ExecuteBehavious();
            decitem.relativepos = decitem.decorateplan.InCaculateRealPos(transform.position);
        }
        if (objout != null)
        {
            objout.ExecuteBehavious();
        }
    }

    public override void PhyExeBehaviour()
    {

    }

    public override void SetParam<T>(ObjBehaviour objbehaviour, T result)
    {
        //更改xy,并且使物件到墙面的距离为0，进行位置的矫正
        if (objbehaviour == ObjBehaviour.Trans)
        {
            // A non-string result only updates curpos and builds no command; a string result
            // commits the move through BehaviourRespond, with the prior curpos as undo value.
            if (result.GetType() != typeof(string))
            {
                objtrans.curpos = (Vector3)(object)result;
            }
            else
            {
                // Copied first because BehaviourRespond clears isnewcommand before the action
                // runs.
                bool tem = isnewcommand;
                BehaviourRespond(objbehaviour, objtrans.curpos, () =>
                {
                    string pams = (string)(object)result;
                    // A "coords" string sets the position from typed coordinates and re-bounds the
                    // item by the room sides.
                    if (pams.Contains("coords"))
                    {
                        objtrans.ChangeObjParam<string>(pams);
                        if (objinside != null)
                        {
                            InsideSet("coords");
                        }
                    }
                    else
                    {
                        if (decitem.itemtype == ItemType.im_walldecor)
                        {
                            // For wall decor, a ray against the layer-12 mask finds the face under
                            // the cursor; on a different wall the item moves to that face's room
                            // and is placed at the hit point.
                            GameObject faceobj = PickerManager.RayHit(Camera.main, 1 << 12);
                            if (faceobj && faceobj.transform.parent.name != decitem.itemframe)
                            {
                                ((WalldecorItem)decitem).ChangeRoom(faceobj.transform.parent.name);
                                Vector3 pos = decitem.decorateplan.InCaculateRealPos(PickerManager.Hitpoint);
                                decitem.itempos = Vector3.one;
                                ((WalldecorItem)decitem).WallItemParam(faceobj.transform.parent.name, false, pos);
                            }
                            if (objinside != null)
                            {
                                InsideSet(string.Empty);
                            }
                        }
                        if (tem)
                        {
                            objtrans.ChangeObjParam<bool>(true);
                        }
                        else
                        {
                            objtrans.ChangeObjParam<bool>(false);
                        }
                    }
                    if (objinside != null)
                    {
                        // Redo value is the clamped position.
                        redoparam = objinside.GetInsidepos();
                    }
                });
            }
        }
        else if (objbehaviour == ObjBehaviour.Rotate)
        {
            BehaviourRespond(objbehaviour, objrotate.curangle, () =>
            {
                objrotate.ChangeObjParam(result);
                // itemangle.x keeps the angle so it survives saving and reloading.
                decitem.itemangle.x = objrotate.curangle;
                redoparam = objrotate.curangle;
            });
        }
        else if (objbehaviour == ObjBehaviour.Scale)
        {
            BehaviourRespond(objbehaviour, objscale.scale, () =>
            {
                ScaleProc(result);
                redoparam = objscale.scale;
            });
        }
        else if (objbehaviour == ObjBehaviour.Light)
        {
            decitem.itemlight.LightBehavious(result);
        }
        else if (objbehaviour == ObjBehaviour.Mirror)
        {
            BehaviourRespond(objbehaviour, objscale.scale, () =>
            {
                // Mirror reaches ScaleProc as (-1, 1, 1), which flips the sign of itemscale.x.
                Vector3 vpos = Vector3.one;
                vpos.x = -1;
                ScaleProc(vpos);
                redoparam = objscale.scale;
            });
        }
        else if (objbehaviour == ObjBehaviour.Copy)
        {
            if (isnewcommand)
            {
                isnewcommand = false;
            }
            curcommand = new CopyItemCommand(objbehaviour, decitem.itemroomname, decitem.itemid, null, null) ;
        }
        else if (objbehaviour == ObjBehaviour.Remove)
        {
            // Makes Remove hide the object instead of destroying it.
            decitem.Recoverable = true;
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
        roomid = ditem.itemroomname;
        if (objscale != null)
        {
            // Multiplies the prefab's local scale by the saved scale, e.g. a unit prefab with
            // saved (2, 1, 1) ends at (2, 1, 1).
            decitem.itemgameobj.transform.localScale = decitem.itemgameobj.transform.localScale.Mul(decitem.itemscale);
            objscale.ChangeObjParam(decitem.itemscale);
        }
        if (objrotate != null)
        {
            // Restores the saved rotation about the axis from GetAxis, in world space.
            objrotate.Axis = GetAxis();
            objrotate.curangle = decitem.itemangle.x;
            objrotate.cureulerangle = decitem.itemangle;
            decitem.itemgameobj.transform.Rotate(objrotate.Axis, objrotate.curangle, Space.World);
        }
    }
    public override void Remove()
    {
        // Recoverable items stay in the scene, deactivated and without their manager; others are
        // destroyed.
        if (decitem.Recoverable)
        {
            gameObject.SetActive(false);
            Destroy(gameObject.GetComponent<GameobjectManager>());
        }
        else
        {
            Destroy(gameObject);
        }
        DecoratePlan.changplan = true;
        decitem.RemoveAItem(gameObject.name);
        DecoratePlan.changplan = false;
    }
    void BehaviourRespond(ObjBehaviour objbehaviour, object _undoparam, Action action)
    {
        // Only the first step of a new command stores undoparam, so a multi-step drag undoes to
        // where it began.
        if (isnewcommand)
        {
            undoparam = _undoparam;
            isnewcommand = false;
        }
        // The action must set redoparam before CommandFactory reads it below.
        action();
        string roomid = decitem.itemroomname;
        curcommand = CommandManager.CommandFactory(objbehaviour, decitem, roomid, decitem.itemid, undoparam, redoparam);
    }

    #region busincommand
    public void TransProc()
    {
        objtrans.isnew = true;
    }
    public void RotateProc(Vector3 axis, float angle)
    {
        objrotate.Axis = axis;
        // Angles add up: curangle 90 plus 90 gives 180, also written to itemangle.x.
        objrotate.curangle += angle;
        decitem.itemangle.x = objrotate.curangle;
        objrotate.Rotate();
    }
    void ScaleProc<T>(T result)
    {
        Vector3 tv = (Vector3)(object)result;

        // x of -1 is the mirror signal and toggles the sign of itemscale.x.
        if (tv.x == -1)
        {
            decitem.itemscale.x *= -1;
        }
        else
        {
            // Any other value is a new absolute scale that keeps an existing mirror: itemscale
            // (-1, 1, 1) with tv (2, 2, 2) gives (-2, 2, 2).
            if (decitem.itemscale.x < 0)
            {
                decitem.itemscale = tv.Mul(new Vector3(-1, 1, 1));
            }
            else
            {
                decitem.itemscale = tv;
            }
        }
        Scale = decitem.itemscale;
        objscale.ChangeObjParam(Scale);
    }
    #endregion

    #region 复制
    public void FurnitureCopy()
    {
        DecorateItem decopyitem = new DecorateItem();
        // Needs curcommand to be a CopyItemCommand, as SetParam(Copy) sets; the new id becomes its
        // undo value.
        decopyitem = (DecorateItem)decitem.Clone();
        if (decitem.itemtype == ItemType.im_walldecor)
        {
            // Wall decor copies start from a zero position before init places them.
            decopyitem.itempos = Vector3.zero;
        }
        decopyitem.itemid = Common.SetID();
        ((CopyItemCommand)curcommand).undoparam = decopyitem.itemid;

        decopyitem.InitItem(decopyitem.itemframe, decopyitem.itemangle, true, decitem.decorateplan.InCaculateRealPos(CopyObjPos()));
        if (decitem.itemlight != null)
        {
            // A copied light takes the new id and the source's lighting.
            decopyitem.itemlight.lightid = decopyitem.itemid;
            decopyitem.itemlight.CopyLightToCom(decitem.itemlight.lighting);
        }
        decitem.decorateplan.AddItem(decopyitem, true);
    }
    Vector3 CopyObjPos()
    {
        Vector3 pos = gameObject.transform.position;
        // A vpos of (100, 100, 100) means no given target, so the last picker hit point is used.
        if (((CopyItemCommand)curcommand).vpos == Vector3.one * 100)
        {
            pos = PickerManager.Hitpoint;
        }
        else
        {
            pos = ((CopyItemCommand)curcommand).vpos;
        }
        return pos;
    }
    #endregion
}
