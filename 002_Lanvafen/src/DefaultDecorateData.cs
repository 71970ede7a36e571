/*
 * Builds default Goods records for a room from the DefaultGoods config list, matching entries
 * whose trimmed Name equals the requested name. GetDefaultGoods walks the room's wall ids, its
 * floor, ceiling, lights, skirting and cornice, and the doorways on each wall face. For each slot
 * it picks a config name and tags the Goods with a two-letter code as Id, the room name as RoomId,
 * and an attach id. GetRoomName and GetWallName map a room's display name onto the smaller set of
 * names the config uses. When no entry matches, GetDefaultGood returns null, and GetDefaultGoods
 * adds that null to its list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanvafen.MelvoVio.Models;
using House.Wall;

using UnityEngine;

class DefaultDecorateData
{
    internal static string GetDefaultPath(string name)
    {
        // There is no null check here, so the name must exist in DefaultGoods before this is
        // called.
        return ConfigHelper.Category.DefaultGoods.Find(gl => gl.Name.Trim() == name).Bundle;
    }
    internal static Goods GetDefaultGood(string name)
    {
        GoodsItem gi = ConfigHelper.Category.DefaultGoods.Find(g => g.Name.Trim() == name);
        if (gi == null)
        {
            return null;
        }
        return new Goods()
        {
            GoodsId = gi.Id.ToString(),
            Path = gi.Bundle,
            Size = gi.Size,
            Layer = LayerMask.NameToLayer(gi.Layer),
            ResType = gi.ResType,
        };
    }
    /// <summary>
    /// Unlike the short overload, the code passed as layer is stored in Id, while the Unity Layer
    /// still comes from the config entry; RoomId, AttachId, StyleId and ModelConfig are also
    /// filled.
    /// </summary>
    internal static Goods GetDefaultGood(string name, string layer,string roomid,string attchid)
    {
        GoodsItem gi = ConfigHelper.Category.DefaultGoods.Find(g => g.Name.Trim() == name);
        if (gi == null)
        {
            return null;
        }
        return new Goods()
        {
            Id = layer,
            RoomId = roomid,
            AttachId = attchid,
            GoodsId = gi.Id.ToString(),
            Path = gi.Bundle,
            Size = gi.Size,
            Layer = LayerMask.NameToLayer(gi.Layer),
            ResType = gi.ResType,
            StyleId=gi.StyleId,
            ModelConfig=gi.ModelConfig,
        };
    }
    internal static List<Goods> GetDefaultGoods(Room room)
    {
        List<Goods> goods = new List<Goods>();
        // Name mapping uses the Name of the room looked up by room.roomname, while every Goods
        // keeps room.roomname itself as RoomId.
        string roomname = DataManager.FindRoom(room.roomname).Name;
        foreach (var walls in room.WallIds)
        {
            // One "QM" record is added per wall id, with that wall id as its attach id.
            goods.Add(GetDefaultGood(GetWallName(roomname),"QM", room.roomname, walls));
        }
        goods.Add(GetDefaultGood(GetRoomName(roomname),"DM",room.roomname,room.roomname));
        goods.Add(GetDefaultGood("天花板","DD",room.roomname,room.roomname));
        goods.Add(GetDefaultGood("灯饰","DD", room.roomname, room.roomname));
        goods.Add(GetDefaultGood("踢脚线", "TJ", room.roomname, room.roomname));
        goods.Add(GetDefaultGood("顶角线", "DJ", room.roomname, room.roomname));
        foreach(var wf in room.WallFaces)
        {
            // Each wall face's ownwall is assumed to be a WinDoorWall; the as-cast gives null
            // otherwise and the loop cannot run.
            foreach(var doors in (wf.ownwall as WinDoorWall).doors)
            {
                int dt = (int)doors.doortype;
                // The config name is the DoorwayType enum name; type values of 10 and above get
                // "CK", lower ones "MD". The attach id is the second '_'-separated part of
                // doorwayid, so "a_b_c" gives "b".
                goods.Add(GetDefaultGood(((DoorwayType)dt).ToString(),dt >= 10?"CK":"MD",room.roomname, doors.doorwayid.Split('_')[1]));
            }
        }
        return goods;
    }
    internal static string GetRoomName(string roomName)
    {
        // Every name not among these six falls back to "卧室", so any other name maps to that one
        // config entry.
        if (roomName != "卫生间" && roomName != "阳台" && roomName != "厨房" && roomName != "餐厅" && roomName != "客厅" && roomName!="客餐厅")
        {
            roomName = "卧室";
        }
        if (roomName == "客餐厅")//////////客厅、餐厅不分开的我们把它看做客厅
        {
            roomName = "客厅";
        }
        return roomName;
    }
    internal static string GetWallName(string roomName)
    {
        // Works on the raw room name: "厨房" gives "厨房墙面", a name containing "卧" gives "卧室墙面", and
        // "客厅" falls through to "墙面".
        if (roomName == "卫生间" || roomName == "阳台" || roomName == "厨房")
        {
            return roomName + "墙面";
        }
        else if (roomName.Contains("房") || roomName.Contains("卧"))
        {
            return "卧室墙面";
        }
        else
        {
            return "墙面";
        }
    }
}
