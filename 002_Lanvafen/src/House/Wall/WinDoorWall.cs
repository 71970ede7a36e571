using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using WELDAREX.Extand;

namespace House.Wall
{
    /// <summary>
    /// 3D wall "Walls/&lt;id&gt;" with one box per door or window under its "doors" child. Each box
    /// is the cut-out of its opening, sized by DoorWay; the faces are the plan's wall surfaces.
    /// </summary>
    public class WinDoorWall : SimpleWall1
    {
        public List<DoorWay> doors = new List<DoorWay>();
        public WinDoorType walltype;

        /// <summary>
        /// The opening being built now; DoorWay(WinDoorWall) reads both.
        /// </summary>
        public string doorid;
        public DoorFrame doorframe;

        public WinDoorWall(Map_Side ms)
        {
            InitWallParm(ms);
        }

        public override void CreateWall()
        {
            walltype = GetWallType(wpm.doorways);
            string path = walltype == WinDoorType.WallDoor ? Global.WallDoor : walltype == WinDoorType.WallWin ? Global.WallWin : Global.SimpleWall;
            GameObject prefab = Resources.Load<GameObject>(path);
            wall = prefab != null ? Object.Instantiate(prefab) : new GameObject();
            wall.name = wpm.id;
            wall.Parent(HouseType.House + "/Walls");
            // Same turn as the door boxes, so local x runs along the wall.
            wall.transform.position = wallposition;
            wall.transform.eulerAngles = new Vector3(0, angle > 90 && angle < 180 ? 180 - angle : -angle, 0);
            if (wall.transform.Find("doors") == null)
            {
                new GameObject("doors").transform.SetParent(wall.transform, false);
            }
            if (wall.GetComponent<WallItem>() == null)
            {
                wall.AddComponent<WallItem>();
            }
            wall.GetComponent<WallItem>().wall = this;
            InitFaces();
            if (wpm.doorways != null)
            {
                foreach (DoorFrame frame in wpm.doorways)
                {
                    AddDoorway(frame);
                }
            }
        }

        public void CloseWall(List<Map_Side> sides)
        {
            closewallids = sides.ConvertAll(s => s.wpm.id);
        }

        public void CreateDoorway(Doorway doorway)
        {
            AddDoorway(DataManager.Doorway2Frame(doorway));
        }

        /// <summary>
        /// Rebuilds a doorway taken from another wall, at the place its record now gives.
        /// </summary>
        public void CreateDoorway(DoorWay doorway)
        {
            CreateDoorway(DataManager.CurPlan.Doorways.Find(m => "doorbox_" + m.Id == doorway.doorwayid));
        }

        public DoorWay ChangeDoorWay(Doorway doorway)
        {
            DoorWay dw = FindDoorway("doorbox_" + doorway.Id);
            doorid = doorway.Id;
            doorframe = DataManager.Doorway2Frame(doorway);
            dw.ChangeDoorWay(this);
            walltype = GetWallType(doors.ConvertAll(d => d.doorframe));
            return dw;
        }

        /// <summary>
        /// Takes the record id or the box name "doorbox_&lt;id&gt;".
        /// </summary>
        public void RemoveDoorWay(string id)
        {
            DoorWay dw = doors.Find(d => d.doorwayid == id || d.doorwayid == "doorbox_" + id);
            if (dw == null)
            {
                return;
            }
            dw.DeleteDoor();
            doors.Remove(dw);
            walltype = GetWallType(doors.ConvertAll(d => d.doorframe));
        }

        public DoorWay FindDoorway(string boxname)
        {
            return doors.Find(d => d.doorwayid == boxname);
        }

        public GameObject FindDoorwayObj(string boxname)
        {
            Transform box = wall.transform.Find("doors/" + boxname);
            return box == null ? null : box.gameObject;
        }

        private void AddDoorway(DoorFrame frame)
        {
            doorid = frame.id;
            doorframe = frame;
            if (FindDoorwayObj("doorbox_" + frame.id) == null)
            {
                CreateDoorBox("doorbox_" + frame.id);
            }
            DoorWay dw = new DoorWay(this);
            dw.InitDoorWay();
            doors.Add(dw);
            walltype = GetWallType(doors.ConvertAll(d => d.doorframe));
        }

        /// <summary>
        /// A unit box that DoorWay then stretches to the opening: it sorts the corners by the sign
        /// of each coordinate.
        /// </summary>
        private void CreateDoorBox(string name)
        {
            GameObject box = new GameObject(name, typeof(MeshFilter), typeof(MeshRenderer));
            box.AddComponent<BoxCollider>();
            // A door's box is on the door layer (MD); DoorWay moves a window's to CK.
            box.layer = LayerMask.NameToLayer("MD");
            Vector3[] corners = new Vector3[8];
            for (int i = 0; i < 8; i++)
            {
                corners[i] = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
            }
            Mesh mesh = new Mesh();
            mesh.vertices = corners;
            mesh.triangles = new int[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 };
            mesh.RecalculateNormals();
            box.GetComponent<MeshFilter>().mesh = mesh;
            box.transform.SetParent(wall.transform.Find("doors"), false);
        }

        /// <summary>
        /// The faces are "fr" and "bk" of the plan's surface object of this wall, when the 2D plan
        /// has built it.
        /// </summary>
        private void InitFaces()
        {
            GameObject surface = GameObject.Find("PlanRoot/" + Common.CurPlan.planid + "/WallsSurfaces/" + wpm.id);
            if (surface == null)
            {
                return;
            }
            f_face.Init1(this, surface.FindChild("fr"), WallFaceType.FR);
            b_face.Init1(this, surface.FindChild("bk"), WallFaceType.BK);
            f_face.GetNormal(b_face.facecenter);
            b_face.GetNormal(f_face.facecenter);
        }

        /// <summary>
        /// Any door (type below 10) makes a door wall, otherwise any window a window wall.
        /// </summary>
        private static WinDoorType GetWallType(List<DoorFrame> frames)
        {
            WinDoorType type = WinDoorType.Wall;
            if (frames == null)
            {
                return type;
            }
            foreach (DoorFrame frame in frames)
            {
                if (frame.doortype < 10)
                {
                    return WinDoorType.WallDoor;
                }
                type = WinDoorType.WallWin;
            }
            return type;
        }
    }
}
