/*
 * Holds one decorated item's editable values as class fields beside the DecoData struct they came
 * from, and InitData copies that struct into Decodata and into each matching field.
 */
using UnityEngine;
using WELDAREX.Extand;

public class DecorateBase
{  //这里列出来写的方便，但是还不如类包含add，但是结构类不能包含
    public Vector3 itemsize;
    public Vector3 itemscale;
    public Vector3 itemangle;
    public Vector3 relativepos;
    public string itempath;
    public string itemgoodsid;
    public int itemlayer;    //物品层
    public int itemobjtype;//物体在房间内的属性形态
    public string itemframe;
    public string itemwf;//模拟离开概念墙面
    public string itemroomname;//所属的房间
    public string itemid;//改
    //无结构
    public string styleid;
    public string modelconfig;
    public DecoData Decodata = new DecoData();
    public DecorateBase()
    { }

    internal void InitData(DecoData data) {
        // Decodata keeps its own copy of the struct, so later changes to these fields do not reach
        // it; data.id goes to itemid.
        Decodata = data;
        itemid = data.id;
        itemgoodsid = data.itemgoodsid;
        itemlayer = data.itemlayer;
        itemobjtype = data.itemobjtype;
        itempath = data.itempath;
        itemsize = data.itemsize;
        itemscale = data.itemscale;
        itemangle = data.itemangle;
        relativepos = data.relativepos;
        itemframe = data.itemframe;
        itemwf = data.itemwf;
        itemroomname = data.itemroomname;
        styleid = data.styleid;
        modelconfig = data.modelconfig;
    }
}
