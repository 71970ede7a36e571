/*
 * Keeps the set of home plans and which one is current, and turns UI events into calls on that
 * plan. UIInit subscribes the handlers to EventDispatcher and OnReturn unsubscribes them, so
 * UIInit must run before events arrive. Most handlers forward to curplan and need a plan selected
 * first through OnSelectPlan. Each HomePlan owns its house shell, room, decoration and command
 * managers. It shows or hides its house by moving it along z, builds its 3D house a frame after
 * being asked and later applies only recorded edits, and sets day or night lighting and render
 * state per view.
 */
using System.Collections;
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;


internal class PlansManager : ISingleton<PlansManager>
{
    /// <summary>
    /// The plan whose house is shown and that most handlers act on. It is null before the first
    /// selection and after the current plan is removed.
    /// </summary>
    public HomePlan curplan;
    /// <summary>
    /// Every created plan, found by planid with a linear scan.
    /// </summary>
    List<HomePlan> homeplans = new List<HomePlan>();

    /// <summary>
    /// The new plan's id comes from the HousePlan stored in DataManager under "CurPlan", not from
    /// any argument.
    /// </summary>
    public void AddPlan()
    {
        homeplans.Add(new HomePlan(((HousePlan) DataManager.GetData("CurPlan")).Id));
    }
    /// <summary>
    /// Registers one handler per UI event. OnReturn removes the same event and handler pairs, so
    /// any handler added here must also be removed there.
    /// </summary>
    public void UIInit()
    {
        EventDispatcher.AddListener<GoodsItem, Ray>(MyEventType.InstantiateModel, OnUIGragToInstance);
        EventDispatcher.AddListener<GoodsItem>(MyEventType.ReplaceGoodItem, OnReplaceDecorateItem);

        EventDispatcher.AddListener<string, float, Vector2>(MyEventType.LoadDecorate, OneKeyDecorate);
        EventDispatcher.AddListener<string,string>(MyEventType.SelectRoom, ChoiceRoom);
        EventDispatcher.AddListener<string,string>(MyEventType.PlanSaveAs, PlanSaveAs);

        // Load3DData carries no arguments and starts building or updating the current house.
        EventDispatcher.AddListener(MyEventType.Load3DData, ConstructHouse);

        EventDispatcher.AddListener<string>(MyEventType.CreateRoom, CreateRoom);
        EventDispatcher.AddListener<string>(MyEventType.DeleteRoom, DeleteRoom);

        EventDispatcher.AddListener<string>(MyEventType.CreatePlan, OnCreatePlan);
        EventDispatcher.AddListener<string>(MyEventType.SelectPlan, OnSelectPlan);
        EventDispatcher.AddListener<string>(MyEventType.DeletePlan, OnRemovePlan);

        EventDispatcher.AddListener<string>(MyEventType.ClearDecorate, RemoveDecorates);
        EventDispatcher.AddListener<bool>(MyEventType.Clear, DeleteHome);

        EventDispatcher.AddListener(MyEventType.RotateDecorate, OnRotatePlan);

        EventDispatcher.AddListener(MyEventType.Undo, OnUndo);
        EventDispatcher.AddListener(MyEventType.Redo, OnRedo);
        EventDispatcher.AddListener<string, string,string>(MyEventType.DooywayMove, OnUpdateDoorWay);
        EventDispatcher.AddListener<int>(MyEventType.SwitchDayNight,SwitchDayNight);

        EventDispatcher.AddListener<Vector2>(MyEventType.UpdateSun,SetSun); 
        
        EventDispatcher.AddListener<string>(MyEventType.CreateLighting,CreateLight);
        EventDispatcher.AddListener<string>(MyEventType.SelectLighting,SelectLight);
        EventDispatcher.AddListener<string, bool>(MyEventType.SwitchLighting,SwitchLight);
    }


    public void OnReturn()
    {
        EventDispatcher.RemoveListener<GoodsItem, Ray>(MyEventType.InstantiateModel, OnUIGragToInstance);
        EventDispatcher.RemoveListener<GoodsItem>(MyEventType.ReplaceGoodItem, OnReplaceDecorateItem);

        EventDispatcher.RemoveListener<string, float, Vector2>(MyEventType.LoadDecorate, OneKeyDecorate);
        EventDispatcher.RemoveListener<string,string>(MyEventType.SelectRoom, ChoiceRoom);
        
        EventDispatcher.RemoveListener<string,string>(MyEventType.PlanSaveAs, PlanSaveAs);
        EventDispatcher.RemoveListener(MyEventType.Load3DData, ConstructHouse);

        EventDispatcher.RemoveListener<string>(MyEventType.CreateRoom, CreateRoom);
        EventDispatcher.RemoveListener<string>(MyEventType.DeleteRoom, DeleteRoom);

        EventDispatcher.RemoveListener<string>(MyEventType.CreatePlan, OnCreatePlan);
        EventDispatcher.RemoveListener<string>(MyEventType.SelectPlan, OnSelectPlan);
        EventDispatcher.RemoveListener<string>(MyEventType.DeletePlan, OnRemovePlan);

        EventDispatcher.RemoveListener<string>(MyEventType.ClearDecorate, RemoveDecorates);
        EventDispatcher.RemoveListener<Vector2>(MyEventType.UpdateSun, SetSun);

        EventDispatcher.RemoveListener<bool>(MyEventType.Clear, DeleteHome);
        EventDispatcher.RemoveListener(MyEventType.RotateDecorate, OnRotatePlan);

        EventDispatcher.RemoveListener(MyEventType.Undo, OnUndo);
        EventDispatcher.RemoveListener(MyEventType.Redo, OnRedo);
        EventDispatcher.RemoveListener<string, string, string>(MyEventType.DooywayMove, OnUpdateDoorWay);
        EventDispatcher.RemoveListener<int>(MyEventType.SwitchDayNight, SwitchDayNight);

        EventDispatcher.RemoveListener<Vector2>(MyEventType.UpdateSun, SetSun);

        EventDispatcher.RemoveListener<string>(MyEventType.CreateLighting, CreateLight);
        EventDispatcher.RemoveListener<string>(MyEventType.SelectLighting, SelectLight);
        EventDispatcher.RemoveListener<string, bool>(MyEventType.SwitchLighting, SwitchLight);
    }

    /// <summary>
    /// Returns false when no plan is current.
    /// </summary>
    public bool IsCurPlan(string planid)
    {
        if (curplan != null && curplan.planid == planid)
            return true;
        else
            return false;
    }

    public bool PlanIsExist(string id)
    {
        foreach (var plan in homeplans)
        {
            if (plan.planid == id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Renames the plan found under oldid, then looks it up again by the new id to save it. The
    /// rename must come first or the second lookup finds nothing. A plan with oldid must exist.
    /// </summary>
    void PlanSaveAs(string oldid,string newid)
    {
        Debug.Log("saveas"+newid);
        FindPlan(oldid).planid = newid;
        FindPlan(newid).PlanSaveAs();
    }

    /// <summary>
    /// Adds a plan only when planid is not yet known. The added plan takes its id from
    /// DataManager's current HousePlan rather than from planid.
    /// </summary>
    void OnCreatePlan(string planid)
    {
        Debug.Log("create: "+planid);
        if (!PlanIsExist(planid))
        {
            AddPlan();

            if (Main.Is2DView)
            {
                // In 2D view, the callback sets isreadconfig on the current plan's decoration
                // manager unless the draw view is open.
                Common.Coroutine(() =>
                {
                    if (Singleton<UIManager>.Instance.currentUI != UIType.DrawView && curplan != null)
                    {
                        curplan.decoratemanager.isreadconfig = true;
                    }
                });
            }
        }
    }

    /// <summary>
    /// Runs the same check as the callback above, one frame after the coroutine starts.
    /// </summary>
    IEnumerator OnCreatePlan()
    {
        if (Main.Is2DView)
        {
            yield return null;
            if (Singleton<UIManager>.Instance.currentUI != UIType.DrawView && curplan != null)
            {
                curplan.decoratemanager.isreadconfig = true;
            }
        }
    }

    void OnSelectPlan(string planid)
    {
        Debug.Log("select: "+planid);

        // Selecting the plan that is already current does nothing, so its house is not rebuilt.
        if (curplan == null || curplan.planid != planid)
        {
            // The current plan is hidden only while it is still in homeplans.
            if (curplan != null && (PlanIsExist(curplan.planid)))
                HidePlan(curplan.planid);

            // FindPlan returns null for an unknown id, so the plan must have been created first.
            curplan = FindPlan(planid);
            curplan.ShowPlan();
            curplan.CreateHome();
        }
    }

    /// <summary>
    /// An unknown id skips the teardown. Once the last plan is gone, the view returns to
    /// VFirInterface.
    /// </summary>
    void OnRemovePlan(string planid)
    {
        Debug.Log("delete"+planid);
        if (FindPlan(planid) != null)
        {
            RemoveHome(planid);
        }

        if(homeplans.Count == 0)
            Main.CurState = ViewState.VFirInterface;
    }

    public void OnRotatePlan()
    {
        curplan.RotatePlan();
    }

    /// <summary>
    /// The work is deferred one frame: the state switches to VOverlook, the current house is built
    /// or updated, and fill lights are turned off.
    /// </summary>
    void ConstructHouse()
    {
        Common.Coroutine(StartConstructHouse());
    }
    IEnumerator StartConstructHouse()
    {
        yield return null;
        Debug.Log("CreateHome");
        Main.CurState = ViewState.VOverlook;
		
        GoToHome();
        ISingleton<LightManager>.Instance.SwitchFilllights(false);
    }

    public void GoToHome()
    {
        // The check compares curplan's own id with itself, so it passes whenever curplan is set;
        // curplan must not be null here.
        if(IsCurPlan(curplan.planid))
			curplan.GoToHome();
    }

    /// <summary>
    /// Tears down rooms, then the house, then the list entry. It clears curplan if this was the
    /// current plan, then destroys the lights and asset bundles grouped under planid. The plan must
    /// exist.
    /// </summary>
    public void RemoveHome(string planid)
    {
        HomePlan plan = FindPlan(planid);
        plan.roomsmanager.RemoveRooms();
        plan.housetype.RemoveHouse();
        homeplans.Remove(plan);

        if (IsCurPlan(planid))
        {
            curplan = null;
        }

        ISingleton<LightManager>.Instance.RemovePlanLight(planid);
        AssetBundleManager.DestroyByGroup(planid);
    }

    /// <summary>
    /// Clears the current plan's rooms and house shell only when removeall is true; false does
    /// nothing.
    /// </summary>
    public void DeleteHome(bool removeall)
    {
        if (removeall)
        {
            curplan.roomsmanager.RemoveRooms();
            curplan.housetype.ClearHouse();
        }
    }

    /// <summary>
    /// The forwarders from here down dereference curplan, so each needs a plan selected.
    /// </summary>
    public void RemoveDecorates(string roomid)
    {
        curplan.RemoveDecorates(roomid);
    }

    public void ChoiceRoom(string lassid,string curid)
    {
        curplan.roomsmanager.ChoiceRoom(lassid, curid);
    }

    /// <summary>
    /// Uses the plan whose id is DataManager's current HousePlan, which need not be curplan.
    /// </summary>
    public void CreateRoom(string roomid)
    {
        Debug.Log("CreateRoom ");
		FindPlan(((HousePlan) DataManager.GetData("CurPlan")).Id).CreateRoom(roomid);
    }

    public void DeleteRoom(string roomid)
    {
        curplan.DeleteRoom(roomid);
    }

    public void OneKeyDecorate(string roomid, float version,Vector2 roomsize)
    {
        Debug.Log("a key");
        curplan.OneKeyDecorate(roomid, version, roomsize);
    }

    public void OnUIGragToInstance(GoodsItem arg1, Ray arg2)
    {
        curplan.decoratemanager.UIGragToDecorate1(arg1, arg2);
    }

    public void DragSide(string roomid, Vector2 center, Vector2 size)
    {
        curplan.decoratemanager.DragSide(roomid, center, size);
    }

    private void OnReplaceDecorateItem(GoodsItem obj)
    {
        curplan.decoratemanager.ReplaceDecorateItem(obj);
    }
    private void SwitchDayNight(int time)
    {
        curplan.EnterTimeManager(time);
    }
    private void SetSun(Vector2 pos)
    {
        ISingleton<LightManager>.Instance.SetSunDir(pos);
    }
    private void CreateLight(string roomid)
    {
        var light = curplan.decoratemanager.VirtualLight(roomid);
    }
    private void SelectLight(string id)
    {
        // Lights are looked up by plan id and light id.
        ISingleton<LightManager>.Instance.SelectLight(curplan.planid,id);
    }
    private void SwitchLight(string id,bool enable)
    {
        (ISingleton<LightManager>.Instance.FindALight(curplan.planid, id) as LightItem).EnableLight(enable);

    }

    private void OnRedo()
    {
        curplan.OnRedo();
    }

    private void OnUndo()
    {
        curplan.OnUndo();
    }

	/// <summary>
	/// Hides curplan; the planid argument is not read.
	/// </summary>
	void HidePlan(string planid)
    {
        if (curplan != null)
        {   
            Debug.Log("hide: " + curplan.planid);
            curplan.HidePlan();
        }
    }

	/// <summary>
	/// Returns the first plan with a matching id, or null when none matches.
	/// </summary>
	public HomePlan FindPlan(string id)
    {
        foreach (var plan in homeplans)
        {
            if (plan.planid == id)
            {
                return plan;
            }
        }
        

        return null;
    }

    private void OnUpdateDoorWay(string arg1, string arg2, string arg3)
    {
        curplan.OnUpdateDoorWay(arg1, arg2, arg3);
    }
}

/// <summary>
/// One home design: its house shell, rooms, decorations, undo and redo commands, and its time of
/// day.
/// </summary>
public class HomePlan
{
    public string planid;
    public HouseType housetype;
    public DecorateManager decoratemanager;
    public CommandManager commandmanager;
    public RoomsManager roomsmanager;
    /// <summary>
    /// Set once the house is first built. After that, CreateHome does nothing and GoToHome applies
    /// recorded edits instead of rebuilding.
    /// </summary>
    private bool isdecorated;
    /// <summary>
    /// The time value that EnterTimeManager reads; only 9 and 20 change the lighting.
    /// </summary>
    private float plantime = 9f;

    /// <summary>
    /// Leaves all managers null.
    /// </summary>
    public HomePlan()
    {
    }

    public HomePlan(string _planid)
    {
        planid = _planid;
        isdecorated = false;

        // The managers are built in dependency order: rooms take the house, and decorations take
        // both.
        housetype = new HouseType();
        housetype.InitHouse(planid);

        roomsmanager = new RoomsManager(housetype);
        decoratemanager = new DecorateManager(housetype, roomsmanager);

        commandmanager = new CommandManager();

        // The sun is looked up under the current static HouseType.House path, which ShowPlan later
        // sets to Homes/ plus the plan id.
        ISingleton<LightManager>.Instance.InitPlanLight(planid, GameObject.Find(HouseType.House + "/Lights/Sun"));
    }

    /// <summary>
    /// When the house is already built and OperationHandler has recorded edits, each edit is
    /// applied in list order. Otherwise the whole home goes through CreateHome. The list is read
    /// here but not cleared.
    /// </summary>
    public void GoToHome()
    {
            if (isdecorated && Singleton<OperationHandler>.Instance.HandleList.Count > 0)
            {
                // Each entry pairs a house part and an operation with the model it concerns.
                foreach (OperationHandler.Param param in Singleton<OperationHandler>.Instance.HandleList)
                {
                    var tmpmodel = param.model;
                    switch (param.houseStruce)
                    {
                        case OperationHandler.HouseStruct.None:
                            break;
                        case OperationHandler.HouseStruct.Room:
                        {
                            Debug.Log(param.operation);
                            switch (param.operation)
                            {
                                case OperationHandler.Operation.None:
                                    break;
                                // A created or changed room rebuilds the house shell, then updates
                                // that room and starts redecorating it.
                                case OperationHandler.Operation.Create:
                                case OperationHandler.Operation.Modify:
                                {
                                    Debug.Log("room change:" + (tmpmodel as Lanvafen.MelvoVio.Models.Room).Id);
                                    HouseTypeConstruct();
                                    string roomid = (tmpmodel as Lanvafen.MelvoVio.Models.Room).Id;
                                    roomsmanager.UpdateRoom(roomid, 0);
                                    Common.Coroutine(decoratemanager.UpdateRoomDecorate(roomid));
                                    break;
                                }
                                case OperationHandler.Operation.Delete:
                                    Debug.Log("room delete:" + (tmpmodel as Lanvafen.MelvoVio.Models.Room).Id);
                                    roomsmanager.DeleteRoom((tmpmodel as Lanvafen.MelvoVio.Models.Room).Id);
                                    break;
                            }

                            break;
                        }
                        // Only wall modifications act; created and deleted walls are ignored here.
                        case OperationHandler.HouseStruct.Wall:
                            switch (param.operation)
                            {
                                case OperationHandler.Operation.None:
                                    break;
                                case OperationHandler.Operation.Create:
                                    break;
                                case OperationHandler.Operation.Modify:
                                    Debug.Log("wall change:" + (tmpmodel as Wall).Id);
                                    housetype.ChangeWall(tmpmodel as Wall);
                                    break;
                                case OperationHandler.Operation.Delete:
                                    break;
                            }

                            break;
                        // WallId is read only for the log messages; the doorway model itself goes
                        // to housetype.
                        case OperationHandler.HouseStruct.Doorway:
                        {
                            string wallid = (tmpmodel as Doorway).WallId;
                            switch (param.operation)
                            {
                                case OperationHandler.Operation.None:
                                    break;
                                case OperationHandler.Operation.Create:
                                    Debug.Log("Doorway create:" + wallid);
                                    housetype.CreateDoorWay(tmpmodel as Doorway);
                                    break;
                                case OperationHandler.Operation.Modify:
                                    Debug.Log("Doorway change:" + wallid);
                                    housetype.ChangeDoorWay(tmpmodel as Doorway);
                                    break;
                                case OperationHandler.Operation.Delete:
                                    Debug.Log("Doorway delete:" + wallid);
                                    housetype.DeleteDoorWay(tmpmodel as Doorway);
                                    break;
                            }

                            break;
                        }
                    }
                }
            }
            else
                CreateHome();
    }

    /// <summary>
    /// Builds only once and never while the draw view is open; the work runs one frame later.
    /// </summary>
    public void CreateHome()
    {
        if (!isdecorated)
        {
            if (Singleton<UIManager>.Instance.currentUI != UIType.DrawView)
            {
                Debug.Log("Construct");
                Common.Coroutine(IECreateHome());
            }
        }
    }

    IEnumerator IECreateHome()
    {
        yield return null;
        // The flag is set when the coroutine resumes, before building starts.
        isdecorated = true;
        HouseTypeConstruct();
        roomsmanager.CreateRooms();

        // Decoration starts in a coroutine that waits one more frame, after the shell and rooms
        // are created.
        Common.Coroutine(IEHousetypeDecorate());
    }

    void HouseTypeConstruct()
    {
        // changplan is false while the shell is built and true afterwards. With no walls the build
        // is skipped, but the flag still ends true.
        DecoratePlan.changplan = false;
        if (DataManager.GetWallCount() != 0)
        {
            housetype.HouseTypeConstruct(planid);
        }

        DecoratePlan.changplan = true;
    }

    public void CreateRoom(string roomid)
    {
        roomsmanager.CreateRoom(roomid);
    }

    internal void ShowPlan()
    {
        // Showing moves the house 1000 units toward -z and hiding moves it 1000 toward +z, so a
        // hide followed by a show returns it to its place.
        housetype.HouseObj.transform.position += new Vector3(0, 0, -1000f);
        // The static House path and GlobalValue.JZ are repointed to this plan each time it is
        // shown.
        HouseType.House = "Homes/" + planid;
        GlobalValue.JZ = housetype.HouseObj.transform;
        // The time comes from DataManager and is applied before the render state, which reads
        // plantime.
        plantime = DataManager.GetPlanTime();
        ISingleton<LightManager>.Instance.SwichPlanLighs(planid, false);
        EnterTimeManager(plantime);
        SwitchRenderState(Main.CurState);
    }

    internal void HidePlan()
    {
        // Does nothing if the house object no longer exists, which Unity's object bool test
        // reports as false.
        if(housetype.HouseObj)
        {
            GameobjectManager.Hide();
            housetype.HouseObj.transform.position += new Vector3(0, 0, 1000f);
            ISingleton<LightManager>.Instance.SwichPlanLighs(planid, false);
        }
    }

    internal void RotatePlan()
    {
        
        DecorateRotate(string.Empty);
    }

    internal void PlanSaveAs()
    {
        // Saves the house, then the rooms, under planid; the manager's PlanSaveAs has already set
        // it to the new id.
        housetype.SaveAs(planid);
        roomsmanager.SaveAs(planid);
    }

    internal void OneKeyDecorate(string roomid,float version, Vector2 roomsize)
    {
        decoratemanager.OneKeyDecorate(roomid, version, roomsize);
    }

    internal void OnUpdateDoorWay(string doorid, string wallid, string roomid)
    {
        // Doorway updates are ignored until the house has been built.
        if(!isdecorated) return;

        housetype.OnUpdateDoorWay(doorid, wallid, roomid);
    }

    /// <summary>
    /// After redo or undo, the picked-object manager is refreshed only if its instance exists.
    /// </summary>
    internal void OnRedo()
    {
        commandmanager.OnRedo();
        if (GameobjectManager.Instance)
        {
            GameobjectManager.Instance.UpdataObj();
        }
    }

    internal void OnUndo()
    {
        commandmanager.OnUndo();
        if (GameobjectManager.Instance)
        {
            GameobjectManager.Instance.UpdataObj();
        }
    }

    /// <summary>
    /// Only 9 and 20 change the lighting; any other value is only stored. At 9: ambient 0.6, sun
    /// and fill lights on, main light 0.5 and the day skybox. At 20: ambient 0.2, both off, main
    /// light 2.2 and the night skybox. Both refresh probes with an empty string.
    /// </summary>
    internal void EnterTimeManager(float time)
    {
        plantime = time;

        if (plantime == 9f)
        {
            LightManager.SetAmbient(0.6f,plantime);
            ISingleton<LightManager>.Instance.EnableSun(true);
            ISingleton<LightManager>.Instance.SwitchFilllights(true);
            RenderSettings.skybox = Resources.Load<Material>("Materials/day/Skybox");
            ISingleton<LightManager>.Instance.SwitchMainLight(0.5f);
            roomsmanager.probesmanager.RefreshProbe(string.Empty);
        }
        else if (plantime == 20f)
        {
            LightManager.SetAmbient(0.2f,plantime);
            ISingleton<LightManager>.Instance.EnableSun(false);
            ISingleton<LightManager>.Instance.SwitchFilllights(false);
            RenderSettings.skybox = Resources.Load<Material>("Materials/night/SKY");
            ISingleton<LightManager>.Instance.SwitchMainLight(2.2f);
            roomsmanager.probesmanager.RefreshProbe(string.Empty);
		}
	}

    /// <summary>
    /// Ambient starts at 0.6 and each view adjusts it. At plantime 20, the overlook and VFspView
    /// cases turn the sun off and drop ambient to 0.2. The tool grid sits at y = -1 in the layout
    /// and overlook views and moves to y = 1000 in VFspView.
    /// </summary>
    internal void SwitchRenderState(ViewState viewstate)
    {
        LightManager.SetAmbient(0.6f);

        switch (viewstate)
        {
            case ViewState.VLayoutView:
                InputManager.Instance.PickObjectClear();
                ISingleton<LightManager>.Instance.SwitchSun(false,viewstate);
                ISingleton<LightManager>.Instance.EnablePlanLight(true);
                ISingleton<LightManager>.Instance.SwitchFilllights(false);
                LightManager.SetAmbient(0.6f);
                GameObject.Find("2D/ToolGrid").transform.position = new Vector3(0, -1f, 0);
                break;
            case ViewState.VOverlook:
                ISingleton<LightManager>.Instance.SwitchSun(true, viewstate);
                ISingleton<LightManager>.Instance.EnableShadow(false);
                ISingleton<LightManager>.Instance.SwitchFilllights(false);
                if (plantime == 20f)
                {
                    ISingleton<LightManager>.Instance.SwitchSun(false, viewstate);
                    LightManager.SetAmbient(0.2f);
                }
					
                GameObject.Find("2D/ToolGrid").transform.position = new Vector3(0, -1f, 0);
                roomsmanager.probesmanager.RefreshProbe(string.Empty);
                break;
            case ViewState.VFspView:
                ISingleton<LightManager>.Instance.SwitchSun(true, viewstate);
                ISingleton<LightManager>.Instance.EnablePlanLight(false);
                ISingleton<LightManager>.Instance.EnableShadow(true);
                if (plantime == 20f)
                {
                    ISingleton<LightManager>.Instance.SwitchSun(false, viewstate);
                    LightManager.SetAmbient(0.2f);
                    ISingleton<LightManager>.Instance.SwitchFilllights(false);                }

                GameObject.Find("2D/ToolGrid").transform.position = new Vector3(0, 1000f, 0);
                roomsmanager.probesmanager.RefreshProbe(string.Empty);
                break;
        } 
    }
    public IEnumerator IEHousetypeDecorate()
    {
        yield return null;
        Common.Coroutine(decoratemanager.IEStartDecorate());
    }

    /// <summary>
    /// roomname is not read. The rotation applies to roomsmanager.curroom, with changplan false
    /// only while it runs.
    /// </summary>
    public void DecorateRotate(string roomname)
    {
        DecoratePlan.changplan = false;
        decoratemanager.RotateRoomDecorate(roomsmanager.curroom);
        DecoratePlan.changplan = true;
    }

    public void AKeyDecoInit(string id)
    {
        Room r = roomsmanager.FindRoom(id);
    }

    public void RemoveDecorates(string roomid)
    {
        decoratemanager.ClearDecorates(roomid);
    }

    /// <summary>
    /// An unknown room id returns without change.
    /// </summary>
    internal void DeleteRoom(string roomid)
    {
        Room room = roomsmanager.FindRoom(roomid);
        if (room == null) return;
        roomsmanager.DeleteRoom(room);
        
    }
}
