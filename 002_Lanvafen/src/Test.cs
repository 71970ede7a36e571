/*
 * Runs small test scenarios on the Main object. ComTest adds a Test component there if one is
 * missing and registers a new instance of the given ITest type. Each registration runs Execute on
 * every test registered so far, and Unity's OnGUI and Update calls are forwarded to all of them.
 */
using UnityEngine;
using System.Collections.Generic;

public class Test : MonoBehaviour {

    public string TestAssetName;

    List<ITest> itests = new List<ITest>();
	// Use this for initialization
	void Start () {
		
	}

    void Init(ITest it)
    {
        itests.Add(it);
        Excute();
    }

    /// <summary>
    /// Earlier tests run again on each registration: after both calls in ComTest() finish, the
    /// first test has executed twice and the second once.
    /// </summary>
    void Excute()
    {
        foreach (var item in itests)
        {
            item.Execute();
        }
    }

    void OnGUI()
    {
        foreach (var item in itests)
        {
            item.OnGUI();
        }
    }

    void Update()
    {
        foreach (var item in itests)
        {
            item.Update();
        }
    }

    public static void ComTest<T>() where T :ITest,new()
    {
        var comp = GameObject.Find("Main").GetComponent<Test>();
        if (!comp)
            comp = GameObject.Find("Main").AddComponent<Test>();

        comp.Init(new T());
    }

    public static void ComTest()
    {
        ComTest<AssetInstantiateTest>();
        ComTest<EffectCtrl>();
    }

}
/// <summary>
/// An empty ITest skeleton.
/// </summary>
class Template : ITest
{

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
/// <summary>
/// Puts Cube on the Item layer, wraps it as a furniture item and adds InputManager to Main. It then
/// sets a blank HomePlan as the current plan and gives it a CommandManager through Common.CurPlan.
/// Cube and Main must both exist in the scene.
/// </summary>
class IphoneInputTest : ITest
{
    public IphoneInputTest()
    {
         var obj= GameObject.Find("Cube");
        obj.layer = (int)Layers.Item;
        GameObject.Find("Main").AddComponent<InputManager>();

        var fitem = GameObject.Find("Cube").AddComponent<FurnitureItem>();
        fitem.objinside = null;
        fitem.decitem = new JiajuItem();
        fitem.decitem.itemgameobj = obj;
        fitem.decitem.itemtype = ItemType.im_jiaju;

        ISingleton<PlansManager>.Instance.curplan = new HomePlan();
        Common.CurPlan.commandmanager = new CommandManager();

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
