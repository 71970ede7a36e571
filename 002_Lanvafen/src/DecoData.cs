/*
 * Holds the saved values describing one decorated item, such as goods id, model path, layer, type,
 * size, scale, angle, position, attachment, room and style settings. CreateItem fills every field
 * at once.
 */
using WELDAREX.Extand;
using UnityEngine;

public struct DecoData {
    public Vector3 itemsize;
    public Vector3 itemscale;
    public Vector3 itemangle;
    public Vector3 relativepos;
    public string itempath;
    public string itemgoodsid;
    public string itemframe;
    public string itemwf;
    public string itemroomname;
    public string id;
    public int itemlayer;
    public int itemobjtype;
    //无结构
    public string styleid;
    public string modelconfig;

    internal void CreateItem(string goodid, int layer, int objtype, string path, string _itemname, string attchname, string wf, string roomname, Vector3 size, Vector3 scale, Vector3 pos, Vector3 angle,
        string _styleid, string _modelconfig)
    {
        // An empty name or "default" gets a generated id from Common.SetID; any other name, null
        // included, is used as the id. Since DecoData is a struct, calling this on a copy leaves
        // the original unchanged.
        if (_itemname == string.Empty || _itemname == "default")
            id = Common.SetID();
        else
            id = _itemname;
        itemgoodsid = goodid;
        itemlayer = layer;
        itemobjtype = objtype;
        itempath = path;
        itemsize = size;
        itemscale = scale;
        itemangle = angle;
        relativepos = pos;
        itemframe = attchname;
        itemwf = wf;
        itemroomname = roomname;
        styleid = _styleid;
        modelconfig = _modelconfig;
    }
}
