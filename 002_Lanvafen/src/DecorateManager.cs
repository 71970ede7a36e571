/*
 * Turns goods dragged from the UI into decoration commands on a house's rooms, walls, floors and
 * ceilings. A drag ray is resolved through PickerManager to a target object and a room id.
 * DecorateCommandGenerator then builds one command, or a macro for batch wallpaper, and pushes it
 * onto the plan's command manager. The last hit point is kept in curhitpoint so that the item
 * generator can place the item there. Static helpers upgrade version-1 room data;
 * SampleRoomDataUpgrade must run before PlanDataUpgrade because it fills the static room center
 * and size that PlanDataUpgrade reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DecorateManager
{
	public static bool AKeyDecorate;

	/// <summary>
	/// sversion, sroomsize and sroomcenter are written by SampleRoomDataUpgrade and read back by
	/// PlanDataUpgrade.
	/// </summary>
	public static float sversion;

	public static Vector3 sroomsize;

	public static Vector3 sroomcenter;

	/// <summary>
	/// Chooses the IEStartDecorate branch; that method clears it again after a config-driven pass.
	/// </summary>
	public bool isreadconfig;

	private HouseType housetype;

	private RoomsManager roomsmanager;

	/// <summary>
	/// Written by each ray-based entry point and read later by DecorateItemGenerator and the
	/// progress view, so a stale value carries over between drags.
	/// </summary>
	public Vector3 curhitpoint;

	/// <summary>
	/// Indexed by layer number minus 10 in the drop error messages, so entry 0 is layer 10 and
	/// entry 2 is layer 12.
	/// </summary>
	public string[] layername = new string[]
	{
		"地面",
		"门洞",
		"墙面",
		"窗框",
		"天花板",
		string.Empty,
		"顶角线",
		"踢脚线",
		string.Empty,
		string.Empty,
		"窗帘",
		"阳台"
	};

	public DecorateManager()
	{
	}

	public DecorateManager(HouseType ht, RoomsManager rm)
	{
		this.housetype = ht;
		this.roomsmanager = rm;
	}

	public IEnumerator IEStartDecorate()
	{
		// This branch has no yield, so default goods for every first-time room are applied within
		// the first step of the coroutine.
		if (!this.isreadconfig)
		{
			foreach (Room current in this.roomsmanager.Rooms)
			{
				if (current.Isfirst)
				{
					List<Lanvafen.MelvoVio.Models.Goods> defaultGoods = DefaultDecorateData.GetDefaultGoods(current);
					foreach (Lanvafen.MelvoVio.Models.Goods current2 in defaultGoods)
					{
						current.decorateplan.DefauleDecorate(current2);
					}
					// Clearing Isfirst means defaults are applied once per room, whether through
					// this branch or UpdateRoomDecorate.
					current.Isfirst = false;
				}
			}
		}
		else
		{
			foreach (Room room in this.roomsmanager.Rooms)
			{
				// Waits one frame before each room so a large house is decorated over several
				// frames.
				yield return null;
				this.RoomDecorate(room);
			}
			this.isreadconfig = false;
			yield return new WaitForSeconds(0.5f);
			this.EndDecorate();
		}
		yield break;
	}

	public IEnumerator UpdateRoomDecorate(string roomid)
	{
		yield return null;
		// -513 is every bit except bit 9, so the picker ignores layer 9 from here on.
		PickerManager.LayerMask = -513;
		Room room = this.roomsmanager.FindRoom(roomid);
		if (room.Isfirst)
		{
			List<Lanvafen.MelvoVio.Models.Goods> defaultGoods = DefaultDecorateData.GetDefaultGoods(room);
			foreach (Lanvafen.MelvoVio.Models.Goods current in defaultGoods)
			{
				room.decorateplan.DefauleDecorate(current);
			}
			room.Isfirst = false;
		}
		this.RenewRoom(roomid);
		yield break;
	}

	public string UIGragToDecorate1(Lanvafen.MelvoVio.Models.GoodsItem arg1, Ray ray)
	{
		string result = string.Empty;
		int num = LayerMask.NameToLayer(arg1.Layer);
		// Layer 0 is rejected with "error" before any ray is cast.
		if (num == 0)
		{
			return "error";
		}
		PickerManager.LayerInit();
		PickerManager.RayHit(ray);
		Transform transform = PickerManager.HitTram;
		this.curhitpoint = PickerManager.Hitpoint;
		// ResType above 10 is the model range (see GetGoodstype). The TJ, DJ and CL layers are
		// retargeted to layer 12, YT to 10 and CT to 13.
		if (arg1.ResType > 10)
		{
			if (arg1.Layer == "TJ" || arg1.Layer == "DJ" || arg1.Layer == "CL")
			{
				num = 12;
			}
			if (arg1.Layer == "YT")
			{
				num = 10;
			}
			if (arg1.Layer == "CT")
			{
				num = 13;
			}
		}
		else
		{
			if (arg1.Layer == "PH")
			{
				num = 10;
			}
			// A texture on the DD layer may only land on a ceiling object; any other hit is
			// discarded.
			if (arg1.Layer == "DD" && transform != null && !transform.name.Contains("ceiling"))
			{
				transform = null;
			}
		}
		if (transform)
		{
			// The checks below are exclusive. A doorbox hit by low-ResType goods, a layer mismatch
			// (waived for DD and CL), layers 11 and 13, layer 12 wall resolution and the DD
			// ceiling redirect each take their own branch.
			if (arg1.ResType <= 3 && transform.name.Contains("doorbox"))
			{
				result = this.GetRoomname(transform);
			}
			else if (transform.gameObject.layer != num && arg1.Layer != "DD" && arg1.Layer != "CL")
			{
				transform = null;
			}
			else if (num == 11 || num == 13)
			{
				result = this.GetRoomname(transform);
			}
			else if (num == 12)
			{
				string text = string.Empty;
				if (transform.name.Contains("doorbox"))
				{
					WALL wall = (transform.parent.parent.GetComponent<BaseItemComponent>() as WallItem).wall;
					// If the hit normal equals the wall's b_face normal, the wall itself is the
					// target. Otherwise every adjoining wall that passes IsBelongToWall is tried,
					// and the last match wins.
					if (wall.b_face.Normal == PickerManager.Hitnormal)
					{
						text = wall.wpm.id;
					}
					else
					{
						foreach (string current in (wall as House.Wall.SimpleWall1).closewallids)
						{
							if (DecorateManager.IsBelongToWall(transform.position, this.housetype.FindWall(current).mside))
							{
								text = current;
							}
						}
					}
				}
				else
				{
					text = transform.parent.name;
				}
				// If no wall id is found, the drop has no target and takes the error path below.
				if (text == string.Empty)
				{
					transform = null;
				}
				else
				{
					transform = this.housetype.HouseObj.transform.Find("Walls/" + text);
				}
			}
			else if (arg1.Layer == "DD" && !transform.name.Contains("ceiling"))
			{
				string roomname = "ceiling_" + this.GetRoomname(transform);
				transform = GameObject.Find(roomname).transform;
			}
			// Any resolved target that carries a BaseItemComponent overrides the room chosen
			// above.
			if (transform && transform.GetComponent<BaseItemComponent>() != null)
			{
				result = this.GetRoomname(transform);
			}
		}
		if (!transform)
		{
			if (num > 10)
			{
				// For example, num 12 reports layername[2].
				DataManager.ErrorInfo(string.Format("请将该商品拖放到{0}上!", this.layername[num - 10]));
				return "error";
			}
			// With no target, layer-10 goods are dropped straight down 10 units onto layer 10.
			// Landing on the plain "floor", or on nothing, returns an empty string and places nothing.
			if (num == 10)
			{
				PickerManager.RayHit(1024, this.curhitpoint, 10f * Vector3.down);
				this.curhitpoint = PickerManager.Hitpoint;
				transform = PickerManager.HitTram;
				if (!transform || transform.name == "floor")
				{
					return string.Empty;
				}
				result = transform.GetComponent<BaseItemComponent>().decitem.itemroomname;
			}
		}
		// result is the room id; FindRoom turns it into the Room that receives the command.
		this.DecorateCommandGenerator(arg1, transform.gameObject, this.roomsmanager.FindRoom(result), false);
		return "sucess";
	}

	private string GetRoomname(Transform attchob)
	{
		// A doorbox sits two levels under its WallItem, which owns the room id.
		if (attchob.name.Contains("doorbox"))
		{
			return (attchob.parent.parent.GetComponent<BaseItemComponent>() as WallItem).roomid;
		}
		// A "bk" object on layer 12 is resolved through the wall named after its parent under
		// Walls, one level of recursion.
		if (attchob.name == "bk" && attchob.gameObject.layer == 12)
		{
			return this.GetRoomname(this.housetype.HouseObj.transform.Find("Walls/" + attchob.parent.name));
		}
		return attchob.GetComponent<BaseItemComponent>().roomid;
	}

	public void UIGragToDecorate(Lanvafen.MelvoVio.Models.GoodsItem arg1, Ray ray)
	{
		int num = LayerMask.NameToLayer(arg1.Layer);
		if (arg1.Layer == "TJ" || arg1.Layer == "DJ" || arg1.Layer == "CL")
		{
			num = 12;
		}
		if (arg1.Layer == "YT")
		{
			num = 10;
		}
		// The first ray only sees the goods' own layer; for example, num 12 gives mask 4096.
		PickerManager.RayHit(1 << num, ray);
		this.curhitpoint = PickerManager.Hitpoint;
		Transform transform = PickerManager.HitTram;
		Debug.Log(arg1.ResType);
		if (arg1.ResType == 3)
		{
			// 10240 sets bits 11 and 13. DM adds bit 10 and QM adds bit 12.
			int num2 = 10240;
			if (arg1.Layer == "DM")
			{
				num2 |= 1024;
			}
			if (arg1.Layer == "QM")
			{
				num2 |= 4096;
			}
			PickerManager.RayHit(num2, ray);
			transform = PickerManager.HitTram;
		}
		if (arg1.Layer == "DM" && arg1.ResType == 11)
		{
			// 7168 sets bits 10 to 12. If the first hit is on layer 11 or 12, the floor goods are
			// treated as having no target, and the error names layername[0].
			int mask = 7168;
			PickerManager.RayHit(mask, ray);
			if (PickerManager.HitTram && (PickerManager.HitObj.layer == 12 || PickerManager.HitObj.layer == 11))
			{
				transform = null;
				num = 10;
			}
		}
		if (!transform)
		{
			if (num >= 10)
			{
				DataManager.ErrorInfo(string.Format("请将该商品拖放到{0}上!", this.layername[num - 10]));
			}
			return;
		}
		if (arg1.Layer != "DM" && arg1.Layer != "DD")
		{
			// Casts 100 units down onto layer 10 from 0.1 outside the hit surface. If that lands
			// on the plain "floor", it retries from 0.5 behind the surface to find a room-named
			// floor.
			Vector3 hitpoint = PickerManager.Hitpoint;
			Vector3 hitnormal = PickerManager.Hitnormal;
			Vector3 vector = hitpoint + hitnormal * 0.1f;
			num = 1024;
			PickerManager.RayHit(num, vector, 100f * Vector3.down);
			if (PickerManager.HitObj.name == "floor")
			{
				vector = hitpoint + hitnormal * -0.5f;
				PickerManager.RayHit(num, vector, 100f * Vector3.down);
			}
		}
		string name = PickerManager.HitObj.name;
		Debug.Log(name);
		// Only hits named with a floor_ or ceiling_ prefix produce a command. The room id is the
		// text after the first underscore, so "floor_r3" gives "r3".
		if (name.Contains("floor_") || name.Contains("ceiling_"))
		{
			this.DecorateCommandGenerator(arg1, transform.gameObject, this.roomsmanager.FindRoom(name.Split(new char[]
			{
				'_'
			})[1]), false);
		}
	}

	public void OneKeyDecorate(string roomid, float version, Vector2 roomsize)
	{
		Room room = this.roomsmanager.FindRoom(roomid);
		room.OneKeyDecorate(roomid, roomsize);
	}

	public void RotateRoomDecorate(string roomname)
	{
		if (string.IsNullOrEmpty(roomname))
		{
			DataManager.ErrorInfo("请选择房间");
			return;
		}
		Room room = this.roomsmanager.FindRoom(roomname);
		room.DecorateRotate();
	}

	private void DecorateCommandGenerator(Lanvafen.MelvoVio.Models.GoodsItem goods, GameObject attchob, Room room, bool replace)
	{
		Command command = new Command();
		// Batch mode applies only to texture goods on the QM layer; it covers every wall face of
		// the room.
		if (Global.IsBatchWallpaper && goods.Layer == "QM" && DecorateManager.GetGoodstype(goods.ResType) == typeof(Texture2D))
		{
			command = this.BatchDecorate(goods, room);
		}
		else
		{
			command = this.DecorateItemGenerator(goods, attchob, room, replace);
		}
		// The command goes onto the house plan's command manager. The progress view is then shown
		// at the last hit point with the full bundle path.
		Common.GetPlan(this.housetype.houseid).commandmanager.OnPush(command);
		BundleProgressView.Show(new object[]
		{
			this.curhitpoint,
			ConfigHelper.WebConfig.BundlePath + goods.Bundle
		});
	}

	private Command BatchDecorate(Lanvafen.MelvoVio.Models.GoodsItem goods, Room room)
	{
		MacroCommand macroCommand = new MacroCommand();
		foreach (WallFace current in room.WallFaces)
		{
			macroCommand.AddCommand(this.DecorateItemGenerator(goods, current.faceobj, room, false));
		}
		return macroCommand;
	}

	private Command DecorateItemGenerator(Lanvafen.MelvoVio.Models.GoodsItem goods, GameObject attchob, Room room, bool replace)
	{
		DecoData decoData = new DecoData();
		int num = DecorateManager.LayerMaping(goods.Layer);
		if (num == 0)
		{
			return null;
		}
		string text = string.Empty;
		// For wall targets on layers 16, 17, 12 or 20, a "bk" child is swapped for its parent
		// wall. The attach text becomes the layer name, or "bk" for layers 12 and 20.
		if (attchob.name == "bk" || attchob.transform.parent.name == "Walls")
		{
			if (num == 16 || num == 17 || num == 12 || num == 20)
			{
				if (attchob.name == "bk")
				{
					attchob = attchob.transform.parent.gameObject;
				}
				text = LayerMask.LayerToName(num);
				if (num == 12 || num == 20)
				{
					text = "bk";
				}
			}
		}
		GameobjectManager.CopyProcess.ShiftCopy();
		Vector3 itempos = this.curhitpoint;
		Vector3 vector = Vector3.one;
		if (replace)
		{
			vector = GameobjectManager.curpickedobj.transform.position;
		}
		// Layer 11 items take the attach object's position. Replacements take the picked object's
		// position, and everything else takes curhitpoint. The room plan then converts the chosen
		// point.
		Vector3 pos = room.decorateplan.InCaculateRealPos((num != 11) ? ((!replace) ? itempos : vector) : attchob.transform.position);
		// Textures with ResType up to 3 carry no position. On a doorbox they are recoded as 100
		// when on layer 10 and 102 otherwise.
		if (goods.ResType <= 3)
		{
			pos = Vector3.zero;
			if (attchob.name.Contains("doorbox"))
			{
				num = ((num != 10) ? 102 : 100);
			}
		}
		else if (goods.Name == "virtuallight")
		{
			num = 110;
		}
		decoData.CreateItem(goods.Id.ToString(), num, goods.ResType, goods.Bundle, string.Empty, attchob.name, text, room.roomname, (Vector3)goods.Size, Vector3.one, pos, Vector3.zero, goods.StyleId, goods.ModelConfig);
		Command command = room.decorateplan.DecorateItemGenerator1(decoData, DecorateManager.GetGoodstype(goods.ResType), true);
		return command;
	}

	internal string VirtualLight(string roomid)
	{
		// Builds a synthetic model item with id -1001 on the DD layer, attached to the room
		// ceiling. curhitpoint is zeroed first, so its position comes from the origin.
		Lanvafen.MelvoVio.Models.GoodsItem goodsItem = new Lanvafen.MelvoVio.Models.GoodsItem();
		goodsItem.Id = -1001;
		goodsItem.Layer = "DD";
		goodsItem.ResType = 11;
		goodsItem.Bundle = "Re:Perfab/pointlight/point";
		goodsItem.Name = "virtuallight";
		goodsItem.Size = (Lanvafen.MelvoVio.Models.IVector3)Vector3.one;
		Room room = this.roomsmanager.FindRoom(roomid);
		this.curhitpoint = Vector3.zero;
		return this.DecorateItemGenerator(goodsItem, room.mceiling.mceiling, room, false).Decitem.itemid;
	}

	private void RoomDecorate(Room room)
	{
		room.RoomDecorate(room.roomname);
	}

	private void ClearDecorate(Room room)
	{
		if (room != null)
		{
			room.ClearDecorate();
		}
	}

	public void ClearDecorates(string roomid)
	{
		// A null or empty id clears every room; unknown ids are skipped by the null check in
		// ClearDecorate.
		if (string.IsNullOrEmpty(roomid))
		{
			foreach (Room current in this.roomsmanager.Rooms)
			{
				this.ClearDecorate(this.roomsmanager.FindRoom(current.roomname));
			}
		}
		else
		{
			this.ClearDecorate(this.roomsmanager.FindRoom(roomid));
		}
	}

	public void RemoveAItem(string itemid)
	{
		this.FindAItem(itemid).itemgameobj.GetComponent<BaseItemComponent>().Remove();
	}

	public DecorateItem FindAItem(string itemname)
	{
		// Linear search over all rooms; the first item with a matching id wins, and null means
		// none.
		foreach (Room current in this.roomsmanager.Rooms)
		{
			foreach (DecorateItem current2 in current.decorateplan.decorateitems)
			{
				if (current2.itemid == itemname)
				{
					return current2;
				}
			}
		}
		return null;
	}

	public void ReplaceDecorateItem(Lanvafen.MelvoVio.Models.GoodsItem arg1)
	{
		if (GameobjectManager.furniture)
		{
			Debug.Log(arg1.Bundle + string.Empty + arg1.ResType);
			// Passing true makes DecorateItemGenerator take the position of the currently picked
			// object.
			this.DecorateCommandGenerator(arg1, GameObject.Find(GameobjectManager.furniture.decitem.itemframe), GameobjectManager.furniture.decitem.decorateplan.room, true);
			GameobjectManager.curpickedobj.GetComponent<GameobjectManager>().MouseDownMenu(1);
		}
	}

	public void DragSide(string roomid, Vector2 center, Vector2 size)
	{
		Room room = this.roomsmanager.FindRoom(roomid);
		room.center = Common.V2ToV3(center);
		room.roomsize = Common.V2ToV3(size);
		// The height is always reset to the storey height. Afterwards, every child on layer 8
		// re-derives its position from the new center and size.
		room.roomsize.y = this.housetype.storeyheight;
		foreach (Transform transform in room.room.transform)
		{
			if (transform.gameObject.layer == 8)
			{
				transform.GetComponent<FurnitureItem>().decitem.ResetPos();
			}
		}
	}

	public void RenewRoom(string roomid)
	{
		Room room = this.roomsmanager.FindRoom(roomid);
		if (room == null)
		{
			return;
		}
		// Walking from the end means an item that drops itself from the list does not shift any
		// index still to be visited.
		for (int i = room.decorateplan.decorateitems.Count - 1; i >= 0; i--)
		{
			room.decorateplan.decorateitems[i].RenewDecorate();
		}
		room.isrenew = false;
	}

	private void EndDecorate()
	{
		Room.Filter.Clear();
		if (Main.CurState == ViewState.VTopView)
		{
			this.housetype.PreDestroy();
		}
	}

	public static Vector3 SampleRoomDataUpgrade(List<Map_Side> sides, string currenroomid, float version, List<Vector3> _vectors)
	{
		// Fits the largest rectangle inside the room polygon and gives it the house height. Its
		// center and size are stored for PlanDataUpgrade, and its size is returned for any
		// version.
		ISingleton<PolygonWithRect>.Instance.Init(sides);
		ISingleton<PolygonWithRect>.Instance.GetMaxRect();
		ISingleton<PolygonWithRect>.Instance.A._size.y = DataManager.GetHouseHeight();
		DecorateManager.sroomcenter = ISingleton<PolygonWithRect>.Instance.A._center;
		DecorateManager.sroomsize = ISingleton<PolygonWithRect>.Instance.A._size;
		DecorateManager.sversion = version;
		if (version == 1f)
		{
			DecorateManager.PlanDataUpgrade(currenroomid, _vectors.ToArray());
		}
		return ISingleton<PolygonWithRect>.Instance.A._size;
	}

	public static void PlanDataUpgrade(string id, Vector3[] vectors)
	{
		List<Lanvafen.MelvoVio.Models.Goods> list = (List<Lanvafen.MelvoVio.Models.Goods>)DataManager.GetData("GetRoomItems", new object[]
		{
			id
		});
		foreach (Lanvafen.MelvoVio.Models.Goods current in list)
		{
			Vector3 a = (Vector3)current.Position;
			// Stored positions are scaled by half the size of the given points, offset by their
			// center, then mapped into the fitted room before saving.
			a = WELDAREX.Extand.ExVector.Mul(a, Common.GetSize(vectors) * 0.5f);
			a = Common.GetCenter(vectors) + a;
			a = Common.InCaculateRealPos(a, DecorateManager.sroomcenter, DecorateManager.sroomsize);
			DataManager.SaveItem(current.Id, a);
		}
	}

	public static Type GetGoodstype(int type)
	{
		if (type == 0)
		{
			return null;
		}
		// 0 means no type, 1 to 10 are textures and 11 or more are models; for example, ResType 3
		// gives Texture2D.
		if (type < 11)
		{
			return typeof(Texture2D);
		}
		return typeof(GameObject);
	}

	public static int LayerMaping(string layer)
	{
		// A null or empty layer gives 0, which makes DecorateItemGenerator return null.
		if (string.IsNullOrEmpty(layer))
		{
			return 0;
		}
		return LayerMask.NameToLayer(layer);
	}

	public static bool IsBelongToWall(Vector3 doorpos, Map_Side side)
	{
		Vector3 a = WELDAREX.Extand.ExVector.XYZ(side.vertex1, 1);
		Vector3 vector = WELDAREX.Extand.ExVector.XYZ(side.vertex2, 1);
		a -= doorpos;
		vector -= doorpos;
		// Measures the angle at the door between the two wall ends. A door near the segment gives
		// close to 180, and rounding up means 169.2 becomes 170 and passes.
		float f = Vector3.Angle(a, vector);
		float num = Mathf.CeilToInt(f);
		return num >= 170f;
	}

	internal void RightClick()
	{
		// On a layer 11 or 13 hit that has a "door" child, it toggles that door unless the input
		// is being held.
		if (PickerManager.HitObj.layer == 11 || PickerManager.HitObj.layer == 13)
		{
			if (WELDAREX.Extand.ExGameObject.FindChild(PickerManager.HitObj, "door") && InputManager.Instance.Inputstate != InputState.Hold)
			{
				WELDAREX.Extand.ExGameObject.FindChild(PickerManager.HitObj, "door").GetComponent<DoorItem>().SetParam<string>(ObjBehaviour.Switch, string.Empty);
			}
		}
	}
}
