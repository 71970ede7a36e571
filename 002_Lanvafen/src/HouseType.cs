/*
 * Builds a house's walls from wall records read out of DataManager and keeps window and door
 * openings in step with the plan. CreateHouse runs a fixed order: ConfigToSides1 fills mapsides,
 * GetNetMap3 merges wall endpoints that lie close together into shared nodes, HouseParam sizes the
 * floor, and WallFactory1 builds one WinDoorWall per side. The doorway methods find a wall by its
 * wallface id, change it, and then refresh the decorate plan of that wall's room and of every room
 * on its closewallids. Height, House, housetypecenter and housetypesize are static, so every
 * instance shares them.
 */
using House.Wall;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using WELDAREX.Extand;
using System.Collections;
using System.Collections.Generic;
using System;
using Grapher = WELDAREX.Extand.Graph<Map_Node>;
using DoorWay = House.Wall.DoorWay;

public class HouseType
{

	public static float Height = 2.9f;

	public static string House = "111";

	public List<WALL> walls;

	public GameObject HouseObj;

	public string houseid;

	public static Vector3 housetypecenter;

	public static Vector3 housetypesize;

	public static string housename;

	public List<Map_Side> mapsides = new List<Map_Side>();

	public float storeyheight = 2.9f;

	private List<Map_Node> mapvecteies = new List<Map_Node>();

	public static string currenroomid;

	public static bool readfile;

	private Graph<Map_Node> Graph;

	private GameObject floor;

	private GameObject ceiling;

	private bool removed;

	public HouseType()
	{
		walls = new List<WALL>();
		floor = Floor.floor;
		ceiling = Ceiling.ceiling;
	}

	public void InitHouse(string planname)
	{
		// Reuses an existing object under Homes if one has the plan name; otherwise it
		// instantiates the prefab. Either way it is moved 1000 units along z.
		HouseObj = GameObject.Find("Homes/" + planname) ?? UnityEngine.Object.Instantiate(Resources.Load("Perfab/House")) as GameObject;
		HouseObj.transform.position += new Vector3(0f, 0f, 1000f);
		HouseObj.name = planname;
		HouseObj.Parent("Homes");
		houseid = planname;
		House = "Homes/" + planname;
	}

	public void HouseTypeConstruct(string name)
	{
		CreateHouse(name);
	}

	private void CreateHouse(string name)
	{
		ConfigToSides1();
		GetNetMap3();
		HouseParam();
		WallFactory1();
	}

	private void HouseParam()
	{
		housetypecenter = GetCenter(mapsides.ToArray());
		// Floor scale example: size 7.2 by 5.2 gives x = ceil(7.2) + 0.5 = 8.5 and y = ceil(5.7) =
		// 6.
		GameObject.Find("Main/floor").transform.localScale = new Vector3(Mathf.CeilToInt(housetypesize.x) + 0.5f, Mathf.CeilToInt(housetypesize.z + 0.5f), 1f);
		GameObject.Find("Main/floor").transform.position = housetypecenter + new Vector3(0f, -0.5f, 0f);
	}

	public void SaveAs(string planid)
	{
		HouseObj.name = planid;
		houseid = planid;
		House = "Homes/" + planid;
	}

	public void RemoveHouse()
	{
		if (HouseObj != null)
		{
			ClearHouse();
			UnityEngine.Object.Destroy(HouseObj);
			HouseObj = null;
		}
	}

	public void ClearHouse()
	{
		// With no house object the walls and sides are left in place.
		if (!(HouseObj != null))
		{
			return;
		}
		for (int i = 0; i < walls.Count; i++)
		{
			walls[i].Destroy();
			walls[i] = null;
		}
		walls.Clear();
		mapsides.Clear();
	}

	public void PreDestroy()
	{
		// changplan ends up true after this call, whatever it was before.
		DecoratePlan.changplan = false;
		RemoveHouse();
		DecoratePlan.changplan = true;
	}

	public void UIInit()
	{
	}

	public void OnReturn()
	{
	}

	public void ConfigToSides1()
	{
		mapsides.Clear();
		// Each index below the count reads one wall record, which becomes one Map_Side.
		int num = (int)DataManager.GetData("GetWallCount");
		for (int i = 0; i < num; i++)
		{
			WallParameter remoteWallData = DataManager.GetRemoteWallData(i);
			Map_Side item = new Map_Side(remoteWallData);
			mapsides.Add(item);
		}
	}

	public void WallFactory1()
	{
		// The walls of an earlier build go, as in ClearHouse, before the new ones are made.
		walls.ForEach(w => w.Destroy());
		walls.Clear();
		foreach (Map_Side mapside in mapsides)
		{
			WinDoorWall winDoorWall = new WinDoorWall(mapside);
			winDoorWall.CreateWall();
			// CloseWall gets the other sides that line up with and overlap this one.
			winDoorWall.CloseWall(CloseSide(mapside));
			walls.Add(winDoorWall);
		}
	}

	/// <summary>
	/// Picks sides with the same sideori and a different id whose positions line up on one axis
	/// within 0.1 and whose centres are closer than half their summed lengths. For example, lengths
	/// 4 and 2 give a limit of 3, so centres 2.5 apart match.
	/// </summary>
	private List<Map_Side> CloseSide(Map_Side _side)
	{
		List<Map_Side> list = new List<Map_Side>();
		for (int i = 0; i < mapsides.Count; i++)
		{
			Map_Side map_Side = mapsides[i];
			if (!(map_Side.wpm.id == _side.wpm.id) && _side.sideori == map_Side.sideori)
			{
				Vector3 vector = map_Side.wpm.position - _side.wpm.position;
				float num = (map_Side.sidelength + _side.sidelength) * 0.5f;
				if (_side.sideori)
				{
					if (Mathf.Abs(vector.z) < 0.1f && vector.magnitude < num)
					{
						list.Add(map_Side);
					}
				}
				else if (Mathf.Abs(vector.x) < 0.1f && vector.magnitude < num)
				{
					list.Add(map_Side);
				}
			}
		}
		return list;
	}

	public WALL FindWall(string _id)
	{
		return walls.Find((WALL wall) => wall.wpm.id == _id);
	}

	internal void CreateDoorWay(Lanvafen.MelvoVio.Models.Doorway doorway)
	{
		string name = "doorbox_" + doorway.Id;
		// The data's wall id is turned into a wallface id before matching, because walls are keyed
		// by wpm.id.
		WinDoorWall winDoorWall = (WinDoorWall)walls.Find((WALL w) => w.wpm.id == DataManager.GetWallfaceId(doorway.WallId));
		winDoorWall.CreateDoorway(doorway);
		DoorWay doorWay = winDoorWall.FindDoorway(name);
		// The wall's own room gets code 1 here; DeleteDoorWay passes 2 and ChangeDoorWay passes 3.
		Common.CurPlan.roomsmanager.FindRoomOfWall(winDoorWall.wpm.id).decorateplan.UpdateDoorway1(1, doorWay);
		foreach (string closewallid in winDoorWall.closewallids)
		{
			Room room = Common.CurPlan.roomsmanager.FindRoomOfWall(closewallid);
			// Rooms of neighbouring walls are refreshed with code 0. Empty ids and walls with no
			// room are skipped.
			if (!string.IsNullOrEmpty(closewallid) && room != null)
			{
				room.decorateplan.UpdateDoorway1(0);
			}
		}
	}

	internal void DeleteDoorWay(Lanvafen.MelvoVio.Models.Doorway doorway)
	{
		string name = "doorbox_" + doorway.Id;
		string wallfaceid = DataManager.GetWallfaceId(doorway.WallId);
		WinDoorWall winDoorWall = (WinDoorWall)walls.Find((WALL w) => w.wpm.id == wallfaceid);
		winDoorWall.RemoveDoorWay(doorway.Id);
		DoorWay doorWay = winDoorWall.FindDoorway(name);
		Common.CurPlan.roomsmanager.FindRoomOfWall(wallfaceid).decorateplan.UpdateDoorway1(2, doorWay);
		foreach (string closewallid in winDoorWall.closewallids)
		{
			Room room = Common.CurPlan.roomsmanager.FindRoomOfWall(closewallid);
			if (!string.IsNullOrEmpty(closewallid) && room != null)
			{
				room.decorateplan.UpdateDoorway1(0);
			}
		}
	}

	internal void ChangeDoorWay(Lanvafen.MelvoVio.Models.Doorway doorway)
	{
		string text = "doorbox_" + doorway.Id;
		// The current wall comes from the doorbox object in the scene, not from the data, so this
		// works before the data and the scene agree.
		WinDoorWall winDoorWall = (WinDoorWall)GameObject.Find(text).transform.GetComponentInParent<WallItem>().wall;
		DoorWay doorWay = winDoorWall.FindDoorway(text);
		string wallfaceid = DataManager.GetWallfaceId(doorway.WallId);
		// Moving to another wall is done as a delete on the old wall and then a create on the new
		// one.
		if (doorWay.wallid != wallfaceid)
		{
			string wallId = doorway.WallId;
			// WallId is set for each call in turn and is restored at the end, so the caller's
			// doorway object is left unchanged.
			doorway.WallId = doorWay.wallid;
			DeleteDoorWay(doorway);
			doorway.WallId = wallfaceid;
			CreateDoorWay(doorway);
			doorway.WallId = wallId;
		}
		else
		{
			DoorWay doorWay3 = winDoorWall.ChangeDoorWay(doorway);
			Common.CurPlan.roomsmanager.FindRoomOfWall(winDoorWall.wpm.id).decorateplan.UpdateDoorway1(3, doorWay3);
			foreach (string closewallid in winDoorWall.closewallids)
			{
				Room room = Common.CurPlan.roomsmanager.FindRoomOfWall(closewallid);
				if (!string.IsNullOrEmpty(closewallid) && room != null)
				{
					room.decorateplan.UpdateDoorway1(0);
				}
			}
		}
	}

	internal void OnUpdateDoorWay(string doorid, string wallid, string roomid)
	{
		wallid = DataManager.GetWallfaceId(wallid);
		doorid = "doorbox_" + doorid;
		if (!(GameObject.Find(doorid) == null))
		{
			WinDoorWall winDoorWall = (WinDoorWall)GameObject.Find(doorid).transform.parent.parent.GetComponent<WallItem>().wall;
			DoorWay doorWay = winDoorWall.FindDoorway(doorid);
			// Only a door already on a different wall is moved, and only when its doorbox has a
			// "door" child.
			if (winDoorWall.wpm.id != wallid)
			{
				Transform transform = winDoorWall.wall.transform.Find("doors/" + doorid);
				Transform transform2 = transform.Find("door");
				if ((bool)transform2)
				{
					WinDoorItem decitem = (WinDoorItem)transform2.GetComponent<DoorItem>().decitem;
					// The door item leaves its current plan and joins the plan of the room given
					// by roomid.
					decitem.decorateplan.RemoveAItem(decitem);
					Common.CurPlan.roomsmanager.FindRoom(roomid).decorateplan.ChangeItemRoom(decitem);
					// Detaching first keeps the door object alive while the old doorway is
					// removed.
					transform.DetachChildren();
					winDoorWall.RemoveDoorWay(doorWay.doorwayid);
					// From here roomid names the room of the old wall, which is refreshed with
					// code 2.
					roomid = Common.CurPlan.roomsmanager.FindRoomOfWall(winDoorWall.wpm.id).roomname;
					Common.CurPlan.roomsmanager.FindRoom(roomid).decorateplan.UpdateDoorway1(2);
					winDoorWall = (WinDoorWall)walls.Find((WALL w) => w.wpm.id == wallid);
					winDoorWall.CreateDoorway(doorWay);
					transform2.parent = winDoorWall.wall.transform.Find("doors/" + doorid);
					decitem.wall = winDoorWall;
					decitem.doorway = winDoorWall.FindDoorway(doorWay.doorwayid);
					// The moved door is reset to angle 0, toward false and a -90 degree x
					// rotation.
					decitem.doorway.doorangle = 0f;
					decitem.toward = false;
					decitem.itemframe = doorWay.doorwayid;
					transform2.transform.localEulerAngles = new Vector3(-90f, 0f, 0f);
					transform2.GetComponent<DoorItem>().decitem = decitem;
				}
			}
		}
	}

	internal void ChangeWall(Lanvafen.MelvoVio.Models.Wall _wall)
	{
		// Each plan doorway on the changed wall goes through ChangeDoorWay, which can move it to
		// another wall.
		foreach (Lanvafen.MelvoVio.Models.Doorway current in HousePlanHelper.Plan.Doorways)
		{
			if (current.WallId == _wall.Id)
			{
				this.ChangeDoorWay(current);
			}
		}
	}

	private void GetNetMap3()
	{
		VertexSideMap1();
		VerteiesClose1();
	}

	private void VertexSideMap1()
	{
		// Two nodes per side, in side order: mapvectex1 and then mapvectex2.
		mapvecteies.Clear();
		foreach (Map_Side mapside in mapsides)
		{
			mapvecteies.Add(mapside.mapvectex1);
			mapvecteies.Add(mapside.mapvectex2);
		}
	}

	/// <summary>
	/// Groups endpoints that lie close together and replaces each group with one merged node in
	/// Graph. After each merge, removed makes the next pass set i back to 0, so the scan starts
	/// again on the shortened list. Endpoints with no close neighbour go into the graph on their
	/// own.
	/// </summary>
	private void VerteiesClose1()
	{
		List<Map_Node> list = new List<Map_Node>();
		Graph = new Graph<Map_Node>(10);
		for (int i = 0; i < mapvecteies.Count; i++)
		{
			if (removed)
			{
				removed = false;
				i = 0;
			}
			GetClosedNodes(list, i);
			if (list.Count == 0)
			{
				continue;
			}
			list.Add(mapvecteies[i]);
			float num = 0f;
			float num2 = 0f;
			int num3 = 0;
			int num4 = 0;
			foreach (Map_Node item in list)
			{
				// For a sideori side the y is taken from mapvectex2 when member is 1 and from
				// mapvectex1 otherwise. For a side at 90 degrees the x is taken from the endpoint
				// that is not this node. Other sides add both coordinates of the node.
				if (item.belongto.sideori)
				{
					num2 += ((item.member != 1) ? item.belongto.mapvectex1.vertex.y : item.belongto.mapvectex2.vertex.y);
					num4++;
				}
				else if (item.belongto.wpm.angle == 90f)
				{
					num += (((object)item != (object)item.belongto.mapvectex1) ? item.belongto.mapvectex1.vertex.x : item.belongto.mapvectex2.vertex.x);
					num3++;
				}
				else
				{
					num += item.vertex.x;
					num2 += item.vertex.y;
					num4++;
					num3++;
				}
			}
			// If no node added an x (or, below, a y), the plain mean over the whole group is used
			// for that coordinate.
			if (num3 != 0)
			{
				num /= (float)num3;
			}
			else
			{
				foreach (Map_Node item2 in list)
				{
					num += item2.vertex.x;
				}
				num /= (float)list.Count;
			}
			if (num4 != 0)
			{
				num2 /= (float)num4;
			}
			else
			{
				foreach (Map_Node item3 in list)
				{
					num2 += item3.vertex.y;
				}
				num2 /= (float)list.Count;
			}
			Map_Node map_Node = new Map_Node(new Vector3(num, num2, 0f));
			Graph.AddVertex(map_Node);
			foreach (Map_Node item4 in list)
			{
				map_Node.AddSide(item4.belongto);
				// Each side in the group points to the merged node in place of its old endpoint,
				// and the old endpoint leaves mapvecteies.
				item4.belongto.SetVectex(item4.member, map_Node);
				mapvecteies.Remove(item4);
			}
			removed = true;
			list.Clear();
		}
		foreach (Map_Node mapvecty in mapvecteies)
		{
			Graph.AddVertex(mapvecty);
			mapvecty.AddSide(mapvecty.belongto);
		}
		// Runs once every endpoint is final.
		foreach (Map_Side mapside in mapsides)
		{
			mapside.SetParam();
		}
	}

	private void GetClosedNodes(List<Map_Node> tem, int i)
	{
		// The limit is on the squared distance, so nodes about 0.2 apart (0.04) are grouped, while
		// 0.4 apart (0.16) are not.
		float num = 0.1f;
		for (int j = 0; j < mapvecteies.Count; j++)
		{
			float num2 = Vector3.SqrMagnitude(mapvecteies[i].vertex - mapvecteies[j].vertex);
			if (i != j && num2 < num)
			{
				tem.Add(mapvecteies[j]);
			}
		}
	}

	private void SidesCross()
	{
		// For each endpoint, the other end of its side is checked against sides of the opposite
		// orientation. If that end lies within 0.1 of such a side's line and falls within its
		// length, it is snapped onto the line and the side is split there.
		for (int i = 0; i < mapvecteies.Count; i++)
		{
			Map_Node map_Node = mapvecteies[i];
			if (mapvecteies[i].member == 1)
			{
				map_Node = map_Node.belongto.mapvectex1;
			}
			else
			{
				map_Node = map_Node.belongto.mapvectex2;
			}
			for (int j = 0; j < mapsides.Count; j++)
			{
				Map_Side map_Side = mapsides[j];
				if (!(map_Node.belongto.sideori == !map_Side.sideori) || !(Mathf.Abs(SideVertex(map_Node, map_Side)) < 0.1f) || SidePoint(map_Node, map_Side))
				{
					continue;
				}
				if (map_Node.belongto.sideori)
				{
					map_Node.vertex.x = map_Side.vertex1.x;
				}
				else
				{
					map_Node.vertex.y = map_Side.vertex1.y;
				}
				mapsides.Add(map_Side.SideSplit(map_Node.vertex));
				break;
			}
		}
	}

	private void GenerateMap()
	{
	}

	private static float SideVertex(Map_Node node, Map_Side side)
	{
		// Distance from the node to the line through the side, found as the length of node minus
		// vertex1 times the sine of its angle to the side.
		float num = (node.vertex - side.vertex1).magnitude * Mathf.Sin(Vector3.Angle(node.vertex - side.vertex1, side.vertex2 - side.vertex1) * ((float)Math.PI / 180f));
		return num;
	}

	private static bool SidePoint(Map_Node node, Map_Side side)
	{
		// Both angles over 90 puts the node past vertex2. Both under 90 puts it past vertex1. So
		// true means the node is beyond the segment's ends.
		if (Mathf.Abs(Vector3.Angle(node.vertex - side.vertex1, side.vertex1 - side.vertex2)) > 90f && Mathf.Abs(Vector3.Angle(node.vertex - side.vertex2, side.vertex1 - side.vertex2)) > 90f)
		{
			return true;
		}
		if (Mathf.Abs(Vector3.Angle(node.vertex - side.vertex1, side.vertex1 - side.vertex2)) < 90f && Mathf.Abs(Vector3.Angle(node.vertex - side.vertex2, side.vertex1 - side.vertex2)) < 90f)
		{
			return true;
		}
		return false;
	}

	public IEnumerator GrowWall()
	{
		// GrowWalls runs only after the current frame has rendered.
		yield return new WaitForEndOfFrame();
		GrowWalls();
	}

	private void GrowWalls()
	{
	}

	private Vector3 GetCenter(Map_Side[] _walls)
	{
		Vector3[] array = new Vector3[_walls.Length];
		for (int i = 0; i < _walls.Length; i++)
		{
			array[i] = _walls[i].wpm.position;
		}
		// Also reloads the shared height and storey height and sets housetypesize, whose y is the
		// house height.
		Height = DataManager.GetHouseHeight();
		storeyheight = DataManager.GetHouseHeight();
		housetypesize = Common.GetSize(array);
		housetypesize.y = Height;
		return Common.GetCenter(array);
	}
}
