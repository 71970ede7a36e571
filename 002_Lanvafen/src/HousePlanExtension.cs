/*
 * Extension lookups on a house plan: filtering decorations by room, finding vertices and walls by
 * id, and measuring a room. RoomSize builds the room's edge list and floor-plane vertices from its
 * ordered vertex ids and passes them to DecorateManager to get the size.
 */
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

public static class HousePlanExtension
{
	public static List<Goods> DecorateList(this HousePlan housePlan, string roomId)
	{
		return housePlan.DecorateList.FindAll(m => m.RoomId == roomId);
	}

	//获取Vector2数据
	public static Vector2 GetVertexData(this HousePlan houseplan, string id)
	{
		Vertex v = houseplan.Vertexs.Find(m => m.Id == id);
		// A missing id yields GlobalValue.initVec2 rather than failing, so callers always get a
		// position.
		return v == null ? GlobalValue.initVec2 : (Vector2)v.Data;
	}

	//获取Vertex
	public static Vertex GetVertex(this HousePlan houseplan, string id)
	{
		return houseplan.Vertexs.Find(v => v.Id == id);
	}

	public static Wall GetWall(this HousePlan houseplan, string id1, string id2)
	{
		List<Wall> walls = houseplan.Walls;

		for (int i = 0, count = walls.Count; i < count; i++) {
			// Walls are undirected, so either id order matches. The first matching wall in list
			// order is returned, or null when none matches.
			if ((id1 == walls[i].StartId && id2 == walls[i].EndId) || (id2 == walls[i].StartId && id1 == walls[i].EndId)) {
				return walls[i];
			}
		}

		return null;
	}

	/// <summary>
	/// 根据不同版本号来获取房间的万能方法
	/// </summary>
	public static Vector2 RoomSize(this HousePlan plan, string currenroomid, string copyroomId, float version)
	{
		// The room is looked up by copyroomId, while currenroomid is only passed on to the size
		// calculation.
		Lanvafen.MelvoVio.Models.Room room = plan.Rooms.Find(m => m.Id == copyroomId);

		if (room != null) {
			List<Map_Side> sides = new List<Map_Side>();

			for (int i = 0, count = room.VertexIds.Count; i < count; i++) {
				// The modulo wraps the last vertex back to the first, closing the polygon, so a
				// room with n vertices gives n sides.
				Wall wall = plan.GetWall(room.VertexIds[i], room.VertexIds[(i + 1) % count]);
				sides.Add(new Map_Side(plan.GetVertexData(room.VertexIds[i]), plan.GetVertexData(room.VertexIds[(i + 1) % count]), wall.Angle, wall.Width));
			}

			List<Vector3> vertexs = new List<Vector3>();

			foreach (string id in room.VertexIds) {
				Vector2 v = plan.GetVertexData(id);
				// Plan coordinates map onto the XZ ground plane with y = 0, and the returned size
				// takes x and z back into a Vector2.
				vertexs.Add(new Vector3(v.x, 0, v.y));
			}

			//获取到房间的大小
			Vector3 roomSize = DecorateManager.SampleRoomDataUpgrade(sides, currenroomid, version, vertexs);

			return new Vector2(roomSize.x, roomSize.z);
		}
		//默认值
		return Vector2.zero;
	}
}
