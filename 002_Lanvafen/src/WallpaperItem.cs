/*
 * Applies wallpaper to wall faces from a material or texture asset. With a hit object name, it
 * targets the wall face under itemgameobj, sized by itemsize times itemscale. It records that
 * face's type, wall name and normal on the item. With an empty name, it applies the unscaled
 * itemsize to every wall face of the room. CopyItem takes material, scale and offset from the
 * selected item while copy mode is on, and DeleteItem forwards a Remove to the wall's component.
 */
using System.Collections.Generic;

using WELDAREX.Extand;
using House;
using House.Wall;
using UnityEngine;

class WallpaperItem : TextureItem, IReplaceable
{

    public override void InitItem(string hitobname, UnityEngine.Vector3 angle, bool write)
    {
        base.InitItem(hitobname, angle, write);
        itemtype = ItemType.it_wallpaper;
        if (itemobj.GetType() == typeof(UnityEngine.Material) || itemobj.GetType() == typeof(UnityEngine.ProceduralMaterial))
        {
            UnityEngine.Material mat = itemobj as Material;
            itemmat = new Material(mat);
            itemmat.shader = Shader.Find(mat.shader.name);
            itemtex = itemmat.mainTexture;
        }
        else
        {
            itemtex = itemobj as Texture;

            if (itemgameobj.GetComponent<Renderer>().material.shader.name == "Shandard")
            {
                itemmat = itemgameobj.GetComponent<Renderer>().material;
            }
            else
            {
                itemmat = new Material(Shader.Find("Standard"));
            }
        }
        // Only the single-face branch records itemwf, itemframe and itemdir and calls
        // InitMaterial.
        if (hitobname != string.Empty)
        {
            Common.SwitchHightLight(false);
            // The material is set before the texture, both on the same face found from
            // itemgameobj.
            SetWallMaterial(itemsize.Mul(itemscale), itemgameobj);
            SetWallTexture_N(itemsize.Mul(itemscale), angle, itemgameobj, write);
            InitMaterial();
            Common.SwitchHightLight(true);
        }
        else
        {
            foreach (var wf in decorateplan.room.WallFaces)
            {
                wf.SetMaterial(itemsize, itemmat);
                wf.SetWallpater(itemsize, itemtex);
            }
        }
    }
    public void SetWallTexture_N(Vector3 size, UnityEngine.Vector3 angle, UnityEngine.GameObject hitob, bool write)
    {
        WallFace wf = GetAttchedWallface(hitob);
        wf.SetWallpater(size, itemtex);
    }

    /// <summary>
    /// Also stores the face type, wall name and normal on the item, so later lookups by itemframe
    /// find this wall.
    /// </summary>
    public void SetWallMaterial(Vector3 size, UnityEngine.GameObject hitob)
    {
        WallFace wf = GetAttchedWallface(hitob);
        itemwf = wf.facetype.ToString();
        itemframe = wf.ownwall.wall.name;
        itemdir = wf.Normal;
        wf.SetMaterial(size, itemmat);
    }

    public override void DeleteItem()
    {
        // Removal goes to the component on the wall that owns the attached face, and is skipped
        // during a one-key decorate or room deletion.
        GameObject go = GetAttchedWallface(itemgameobj).ownwall.wall;
        if (go && go.GetComponent<BaseItemComponent>() &&
            !decorateplan.AKeyDecorate && !decorateplan.room.isdelete )
        {
            go.GetComponent<BaseItemComponent>().SetParam<int>(ObjBehaviour.Remove, 0);
        }
    }

    /// <summary>
    /// Copies the selected item's material properties, scale and offset onto this item, reapplies
    /// them to its face, and then starts the wall's MaterialTrans coroutine with itempos x and y.
    /// </summary>
    public override void CopyItem()
    {
        if (!GameobjectManager.CopyProcess.IsCopyModel)
        {
            return;
        }
        DecorateItem di = GameobjectManager.furniture.decitem;
        itemmat.CopyPropertiesFromMaterial(di.itemmat);
        itemscale = di.itemscale;
        SetWallMaterial(itemsize.Mul(itemscale), itemgameobj);
        SetWallTexture_N(itemsize.Mul(itemscale), Vector3.zero, itemgameobj, false);
        itempos = di.itempos;
        GameObject go = FindWall(itemgameobj.transform.parent.name, 0);
        Common.Coroutine(go.GetComponent<BaseItemComponent>().MaterialTrans(new Vector2(itempos.x, itempos.y)));
    }

    /// <summary>
    /// After the base renew, the texture is put back at the scaled size with zero angle and write
    /// off.
    /// </summary>
    public override void RenewDecorate()
    {
        base.RenewDecorate();
        SetWallTexture_N(itemsize.Mul(itemscale), Vector3.zero, itemgameobj, false);
    }

    /// <summary>
    /// Shifts the material offset of the wall face attached to hitob.
    /// </summary>
    internal void SetMaterialOffset(Vector2 s, GameObject hitob)
    {
        WallFace wf = GetAttchedWallface(hitob);
        wf.SetMaterialOffset(s);
    }
}
