/*
 * Builds one wall decoration at construction. A WallFace from the scene object "Wall" is attached
 * first, then fixed sample data goes through InitData, and the item is created from that data's
 * path.
 */
using System.Timers;
using UnityEngine;

class DecorateitemTest : ITest
{
    DecorateItem ditem;
    DecoData data=new DecoData();
    public DecorateitemTest()
    {

        ditem = new WalldecorItem();

        var wf = new WallFace();
        wf.Init2(GameObject.Find("Wall"), WallFaceType.BK);
        (ditem as WalldecorItem).wf = wf;

        data.CreateItem("2805", 12, 11, "201606300203366825.lanvafen", "", "Wall", "bk", "9iqo43n5", new Vector3(5, 81, 117), Vector3.one, new Vector3(0.4f, 1.3f, 1000), new Vector3(0, 0, 0), "", "");
        ditem.InitData(data);
        ditem.CreateItem(data.itempath,false);
    }

    public void Execute()
    {

    }

    public void OnGUI()
    {

    }

    public void Update()
    {
    }
}
