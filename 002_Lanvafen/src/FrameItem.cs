/*
 * Component for floor and ceiling texture frames, whose edits change the material rather than the
 * mesh. Scale recomputes the tiled size and re-lays the room floor texture on layer 10 or the
 * ceiling texture on layer 14. Trans offsets the texture a frame later, and Rotate adds the global
 * texture angle to itempos.z. Remove does not delete the frame: when the plan has walls and the
 * room is not deleted, it runs a ReplaceItem1Command with a clone whose path is "local".
 */
using UnityEngine;
using System;
using WELDAREX.Extand;

public class FrameItem : BaseItemComponent
{
    public override void ItemInit()
    {
        Obparam[0] = BehaviourTarget.Texture;
        Obparam[1] = decitem.itempos;
        Obparam[2] = Scale;
        Obparam[3] = Size;
    }
    public override void SetParam<T>(ObjBehaviour objbehaviour, T result)
    {
        if (objbehaviour == ObjBehaviour.Scale)
        {
            Scale = (Vector3)(object)result;
            decitem.itemscale = Scale;
            // E.g. itemsize (2, 0, 3) with scale (0.5, 1, 2) gives Size (1, 0, 6).
            Size = decitem.itemsize.Mul(Scale);
            if (gameObject.layer == 10)
            {
                decitem.decorateplan.room.mfloor.SetFloorTexture(Size);
            }
            else if (gameObject.layer == 14)
            {
                decitem.decorateplan.room.mceiling.SetFloorTexture(Size);
            }
            // Refreshes Obparam so it reports the new scale and size.
            ItemInit();
        }
        else if (objbehaviour == ObjBehaviour.Trans)
        {
            StartCoroutine(MaterialTrans((Vector2)(object)result));
        }
        else if (objbehaviour == ObjBehaviour.Rotate)
        {
              decitem.itempos.z += Global.TextureRotateAngle;
              TextureRotate(Global.TextureRotateAngle);
   
        }
        else if (objbehaviour == ObjBehaviour.Remove)
        {
            if (isnewcommand)
            {
                isnewcommand = false;
            }
            if (Common.GetPlan(decitem.decorateplan.planname).housetype.walls.Count != 0 && !decitem.decorateplan.room.isdelete)
            {
                // The clone is pointed at "local" and takes the original's place through the
                // plan's command manager.
                DecorateItem newitem = (DecorateItem)decitem.Clone();
                newitem.itempath = "local";
                Common.GetPlan(decitem.decorateplan.planname).commandmanager.ActiveBehavious(new ReplaceItem1Command(ObjBehaviour.Replace, newitem, decitem, null, false));

            }
        }
    }

    public override void SetParam(Vector3 decoratesize, DecorateItem ditem)
    {
        base.SetParam(decoratesize, ditem); 
        // Reapplies the saved texture angle from itempos.z once the item is bound.
        TextureRotate(ditem.itempos.z);
    }

    public override void Remove()
    {
        decitem.DeleteItem();
    }

    public override void Replace()
    {
        DecorateItem newitem = new DecorateItem();
        newitem = (DecorateItem)decitem.Clone();
        // The clone gets a fresh id and is created from its path; curcommand must be a Command,
        // which then receives the new item.
        newitem.itemid = Common.SetID();
        newitem.CreateItem(newitem.itempath,true); 
        ((Command)curcommand).Decitem = newitem;
    }
}
