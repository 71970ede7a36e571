/*
 * Component for wall surfaces whose edits change the wallpaper texture rather than geometry. Scale
 * rebuilds the texture tiling from item size times scale, and Trans and Rotate shift or turn the
 * texture as other texture items do. Remove runs a ReplaceItem1Command with a clone whose path is
 * "local" when the plan has walls and the room is not deleted. Binding reapplies the saved angle
 * and offset from itempos.
 */
using System;
using WELDAREX.Extand;
using UnityEngine;


public class WallItem : BaseItemComponent
{
    public WALL wall;
    public override void ItemInit()
    {
        Obparam[0] = BehaviourTarget.Texture;
        Obparam[1] = decitem.itempos;
        Obparam[2] = Scale;
        // The reported size keeps the wall's x and y with depth fixed at 1.
        Obparam[3] = new Vector3(Size.x, Size.y, 1);
    }
    public override void SetParam<T>(ObjBehaviour objbehaviour, T result)
    {
        if (objbehaviour == ObjBehaviour.Scale)
        {
            SetTexture((Vector3)(object)result);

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
                DecorateItem newitem = (DecorateItem)decitem.Clone();
                newitem.itempath = "local";
                Common.GetPlan(decitem.decorateplan.planname).commandmanager.ActiveBehavious(new ReplaceItem1Command(ObjBehaviour.Replace, newitem, decitem, null, false));
            }
        }
    }

    public override void SetParam(Vector3 decoratesize, DecorateItem ditem)
    {
        base.SetParam(decoratesize, ditem);

        TextureRotate(ditem.itempos.z);
        // itempos converts to a Vector2, so its x and y become the texture offset.
        StartCoroutine(MaterialTrans(decitem.itempos));
    }

    public override void Remove()
    {

    }

    public override void Replace()
    {
        DecorateItem newitem = new DecorateItem();
        newitem = (DecorateItem)decitem.Clone();
        newitem.itemid = Common.SetID();
        // The clone gets a fresh id and is created from its path; curcommand must be a Command.
        newitem.CreateItem(newitem.itempath,true); 
        ((Command)curcommand).Decitem = newitem;
    }

    void SetTexture(Vector3 _scale)
    {
        // Requires decitem to be a WallpaperItem; Obparam is refreshed afterward to report the new
        // scale.
        Scale = _scale;
        decitem.itemscale = Scale;
        Size = decitem.itemsize.Mul(Scale);
        ((WallpaperItem)decitem).SetWallTexture_N(Size, Vector3.zero, decitem.itemgameobj,true);
        ItemInit();
    }
}
