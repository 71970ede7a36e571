/*
 * Applies a material or texture decorate item to door-head geometry and tags it with
 * ItemType.it_hungceiling. InitItem runs the base setup and builds its own Material. A material
 * asset is cloned with its shader looked up again by name, and a plain texture gets a new Standard
 * material. It then assigns that material to one renderer or to every child renderer, depending on
 * itemlayer. Tiling comes from collider bounds divided by itemsize, times 100. Highlighting is
 * switched off around these changes and back on afterwards. DeleteItem forwards a Remove to the
 * object's BaseItemComponent, and GetOldItem finds an existing DoorHeadItem on the same layer and
 * frame.
 */
using WELDAREX.Extand;
using House;
using House.Wall;
using UnityEngine;

class DoorHeadItem : TextureItem, IReplaceable
{
    public override void InitItem(string hitobname, UnityEngine.Vector3 angle, bool write)
    {
        base.InitItem(hitobname, angle, write);
        itemtype = ItemType.it_hungceiling;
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
            itemmat = new Material(Shader.Find("Standard"));
        }
        Common.SwitchHightLight(false);
        // Layer value 100 uses the single renderer on itemgameobj; 102 uses every child renderer;
        // any other value only gets InitMaterial.
        if (itemlayer == 100)
        {
            itemgameobj.GetComponent<Renderer>().enabled = true;
            itemgameobj.GetComponent<Renderer>().material = itemmat;
            UnityEngine.Vector3 size = itemgameobj.GetComponent<Collider>().bounds.size;
            // Puts the larger horizontal extent in x. For bounds (2, 0.1, 0.5) and itemsize (0.8,
            // 0.6), tiling is (2/0.8, 0.5/0.6)*100 = (250, 83.3).
            if (size.x > size.z)
            {
                size = new UnityEngine.Vector3( size.x, size.y, size.z);
            }
            else
            {
                size = new UnityEngine.Vector3( size.z, size.y, size.x);
            }
            itemgameobj.GetComponent<Renderer>().material.mainTextureScale = new Vector2(size.x / itemsize.x, size.z / itemsize.y) * 100;
        }
        else if (itemlayer == 102)
        {
            Renderer[] rs = itemgameobj.GetComponentsInChildren<Renderer>();
            foreach (var r in rs)
            {
               
                r.material = itemmat;
                UnityEngine.Vector3 size = r.gameObject.GetComponent<Collider>().bounds.size;
                // Each child is treated as a thin panel. The axis at or under 0.02 is moved out of
                // x and z, so the tiling uses the two larger extents. When y is the thin axis, the
                // larger of x and z ends up in z, which is divided by itemsize.y.
                if (size.x <= 0.02f)
                {
                    size = new UnityEngine.Vector3( size.z, size.x, size.y);
                }
                else if (size.z <= 0.02f)
                {
                    size = new UnityEngine.Vector3( size.x, size.z, size.y);
                }
                else if (size.y <= 0.02f)
                {
                    if (size.x > size.z)
                    {
                        size = new UnityEngine.Vector3( size.z, size.y, size.x);
                    }
                    else
                    {
                        size = new UnityEngine.Vector3( size.x, size.y, size.z);
                    }
                }
                r.material.mainTextureScale = new Vector2(size.x / itemsize.x,
                        size.z / itemsize.y) * 100;
            }
        }
        InitMaterial();
        Common.SwitchHightLight(true);
    }

    public override void DeleteItem()
    {
        Debug.Log("delete");
        // The Remove is skipped during a one-key decorate or while the room is being deleted, and
        // also when the object has no BaseItemComponent.
        if (itemgameobj.GetComponent<BaseItemComponent>()&&
            !decorateplan.AKeyDecorate && !decorateplan.room.isdelete )
        {
            itemgameobj.GetComponent<BaseItemComponent>().SetParam<int>(ObjBehaviour.Remove,0);
        }
    }

    /// <summary>
    /// Returns the first DoorHeadItem in the plan with the same itemlayer and itemframe, which may
    /// be this item itself; it returns null if there is none.
    /// </summary>
    public override DecorateItem GetOldItem(DecorateItem ditem)
    {
        foreach(var item in decorateplan.decorateitems)
        {
            if (item is DoorHeadItem && item.itemlayer == itemlayer && item.itemframe == itemframe)
            {
                return item;
            }
        }
        return null;
    }
}
