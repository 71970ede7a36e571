/*
 * Lays a textured parquet over the room floor, and keeps at most one such item per plan by
 * removing the parquet and entry of every other PingHuaItem first. An item whose itemsize is
 * exactly 10 by 10 removes itself from the plan instead. Otherwise the material is built the same
 * way as in the other texture items, and a Parquer is started on the room's floor object with that
 * texture. base.InitItem is not called here.
 */
using UnityEngine;
using WELDAREX.Extand;
class PingHuaItem : TextureItem,IReplaceable
{
    public Parquer parquer;
    public override void InitItem(string hitobname, UnityEngine.Vector3 angle, bool write)
    {
        itemtype = ItemType.it_pinghua;
        RemoveOldItem();
        // In this case the item leaves the plan and its decorateplan is cleared, so no parquet is
        // laid.
        if (itemsize.x == 10 && itemsize.y == 10)
        {
            decorateplan.RemoveAItem(this, true);
            decorateplan = null;
            return;
        }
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
        Parquer(decorateplan.room.mfloor.mfloor);
       
        Common.SwitchHightLight(true);
    }
    void RemoveOldItem()
    {
        // Walks backwards so that removing an entry does not shift the ones still to be visited.
        for (int i = decorateplan.decorateitems.Count - 1; i >= 0; i--)
        {
            var o = decorateplan.decorateitems[i];
            if (o is PingHuaItem && o != this)
            {
                (o as PingHuaItem).parquer.RemoveParquer();
                decorateplan.RemoveAItem(o, true);
            }
        }
    }

    /// <summary>
    /// Does nothing; an old parquet is cleared by the next item's RemoveOldItem.
    /// </summary>
    public override void DeleteItem()
    {
    }
    void Parquer(GameObject ob)
    {
        parquer = new Parquer();
        parquer.StartParquer(ob, itemtex);
    }

    /// <summary>
    /// Returns the first PingHuaItem on the same layer and frame, which may be this item itself; it
    /// returns null if there is none.
    /// </summary>
    public override DecorateItem GetOldItem(DecorateItem ditem)
    {
        foreach (var item in decorateplan.decorateitems)
        {
            if (item is PingHuaItem && item.itemlayer == itemlayer && item.itemframe == itemframe)
            {
                return item;
            }
        }
        return null;
    }
}
