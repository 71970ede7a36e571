/*
 * Builds and reshapes a box mesh that marks a door or window opening in a wall. The constructor
 * reuses an existing box named after the door id or instantiates one from a resource, then parents
 * it under the wall's doors child. It then sorts the mesh vertices into six index sets by the sign
 * of each coordinate and copies sizes from the wall's door frame; it does not resize the mesh
 * itself. InitDoorWay, reached through ChangeDoorWay, moves those vertex sets to the frame's
 * width, the wall's thickness and the frame's height. It then writes the mesh back, fits the
 * BoxCollider and places the box. DoorHead attaches item components to the top and bottom parts of
 * a matching box under the current plan.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using WELDAREX.Extand;
namespace House
{
	namespace Wall {	
		public class DoorWay {
		#region Property
		public GameObject doorwinbox;
		public GameObject addslight;
	
		public string doorwayid;
		public float doorwidth;
		public float doorheight = 2.1f;
		public float doorthickness;
		public float sillheight = 0.9f; 
		public float doorheader = 0.5f;
		public float angle;
		public float doorangle;
		public int rotatecount;
	
		public bool mirror;
	
		public DoorFrame doorframe;
		public DoorType doortype;
		public Vector3 doorpos;
		internal string roomid;
		
		internal string wallid;
		internal bool isouthome;
	
		/// <summary>
		/// Vertex index sets are filled once by GetVertices. InitDoorWay moves every vertex in a
		/// set to the same coordinate, and each vertex sits in exactly one set of each pair
		/// (top/bottom, front/back, left/right).
		/// </summary>
		List<int> doortop = new List<int>();
		List<int> doorbottom = new List<int>();
		List<int> doorfront = new List<int>();
		List<int> doorback = new List<int>();
		List<int> doorleft = new List<int>();
		List<int> doorright = new List<int>();
	
		private Mesh mesh;
		private Vector3[] doorVertices;
		private Vector3[] vertices;
		#endregion
	
		#region API
		public DoorWay(){}
	
		public DoorWay(WinDoorWall wdwall)
		{
			doorwayid = "doorbox_" + wdwall.doorid;
			wallid = wdwall.wpm.id;
			if (wdwall.FindDoorwayObj(doorwayid))
			{
				doorwinbox = wdwall.FindDoorwayObj(doorwayid);
			}
			else
			{
				doorwinbox = MonoBehaviour.Instantiate(Resources.Load<GameObject>(Global.DoorWayPath)) as GameObject;
			}
	        doorwinbox.transform.parent = wdwall.wall.transform.Find("doors");
	        doorwinbox.name = doorwayid;
	      
	        // GetVertices must run before any InitDoorWay call, because the index sets it fills
	        // are what InitDoorWay moves.
	        GetVertices();
			InitDoorData(wdwall);
			new DoorHead (wdwall.doorid);
		}
	
	    internal void ChangeDoorWay(WinDoorWall winDoorWall)
	    {
	        InitDoorData(winDoorWall);
	        InitDoorWay();
	    }
		#endregion
	
		#region  Private Methods
		void GetVertices()
		{
		    if (doorwinbox.GetComponent<MeshFilter>() == null)
		    {
		        return;
		    }
			
			MeshFilter filter =  doorwinbox.GetComponent<MeshFilter>();
			mesh = filter.mesh;
			vertices = mesh.vertices;
		    // Mesh.vertices returns a copy, so doorVertices can be edited freely and only reaches
		    // the mesh when SetDoor assigns it back.
		    doorVertices = doorwinbox.GetComponent<MeshFilter>().mesh.vertices;
		    for (int i = 0; i < doorVertices.Length; i++)
		    {
		        // A coordinate of exactly 0 counts as left, bottom or back.
		        if (doorVertices[i].x > 0)
		        {
		            doorright.Add(i);
		        }
		        else
		        {
		            doorleft.Add(i);
		        }
		        if (doorVertices[i].y > 0)
		        {
		            doortop.Add(i);
		        }
		        else
		        {
		            doorbottom.Add(i);
		        }
		        if (doorVertices[i].z > 0)
		        {
		            doorfront.Add(i);
		        }
		        else
		        {
		            doorback.Add(i);
		        }
		    }
		}
		
		private void InitDoorData(WinDoorWall wdwall)
		{
		    doorframe = wdwall.doorframe;
		    doorpos = wdwall.doorframe.doorpos;
		    doorwidth = wdwall.doorframe.doorwidth;
		    doorheight = wdwall.doorframe.doorheight;
		    sillheight = wdwall.doorframe.sillheight;
		    doortype = (DoorType)wdwall.doorframe.doortype;
		    doorangle = wdwall.doorframe.doorangle;
		    mirror = wdwall.doorframe.doormirror;
		    doorthickness = wdwall.wpm.width;
		    angle = wdwall.angle;
		    // The header is what remains of the wall above the opening; for example, wall 2.9,
		    // sill 0.9 and door 1.2 give 0.8.
		    doorheader = wdwall.wallheight - sillheight - doorheight;
		    // Door type values of 10 or more move the box to layer 13.
		    if ((int)doortype >= 10)
		    {
		        doorwinbox.layer = 13;
		    }
		}
		#endregion
	
		public void InitDoorWay()
		{
			// Width and thickness are centred on the box origin, so width 0.9 and wall width 0.2
			// put x at ±0.45 and z at ±0.1.
			foreach (var f in doorfront)
			{
				doorVertices[f].z = doorthickness * 0.5f;
			}
			foreach (var f in doorback)
			{
				doorVertices[f].z = -doorthickness * 0.5f;
			}
			foreach (var f in doorright)
			{
				doorVertices[f].x = doorwidth * 0.5f;
			}
			foreach (var f in doorleft)
			{
				doorVertices[f].x = -doorwidth * 0.5f;
			}
			SetDoorHeight ();
			SetDoor ();
		}
	
		private void SetDoorHeight()
		{
		    // Type values of 10 or more, other than LDWin, are raised off the floor: sill 0.9 and
		    // height 1.2 span y 0.9 to 2.1. LDWin and all lower types run from the floor up to
		    // doorheight.
		    if ((int)doortype >= 10 && doortype != DoorType.LDWin)
		    {
		        foreach (var f in doortop)
		        {
		            doorVertices[f].y = sillheight + doorheight;
		        }
		
		        foreach (var f in doorbottom)
		        {
		            doorVertices[f].y = sillheight;
		        }
		
		        // 窗户
		    }
		    else if (doortype == DoorType.LDWin)
		    {
		        foreach (var f in doortop)
		        {
		            doorVertices[f].y = doorheight;
		        }
		
		        foreach (var f in doorbottom)
		        {
		            doorVertices[f].y = 0;
		        }
		    }
		    else
		    {
		        foreach (var f in doortop)
		        {
		            doorVertices[f].y = doorheight;
		        }
		
		        foreach (var f in doorbottom)
		        {
		            doorVertices[f].y = 0;
		        }
		    }
		}
	
		private void SetDoor()
		{
		    doorwinbox.GetComponent<MeshFilter>().mesh.vertices = doorVertices;
		    doorwinbox.GetComponent<MeshFilter>().mesh.RecalculateBounds();
		    SetDoorCollider();
		    SetDoorPosition();
		}
	
		private void SetDoorCollider()
		{
		    // The collider centre comes from the front vertices' x/y extent; a window from y 0.9
		    // to 2.1 is centred at y 1.5. The depth gets 0.01 extra over the wall thickness.
		    Vector2[] minmax = GetMinMaxXY(doorVertices, doorfront.ToArray());
		    float width = (minmax[1].x - minmax[0].x);
		    float height = (minmax[1].y - minmax[0].y);
		    float y = minmax[0].y + height / 2f;
		    float x = minmax[0].x + width / 2f;
		    doorwinbox.GetComponent<BoxCollider>().center = new Vector3(x, y, 0);
		    doorwinbox.GetComponent<BoxCollider>().size = new Vector3(doorwidth, doorheight, doorthickness + 0.01f);
		    
		}
	
		private void SetDoorPosition()
		{     
		    // Angles strictly between 90 and 180 become 180 minus the angle (120 gives 60). All
		    // others are negated (30 gives -30, 90 gives -90).
		    if (angle > 90 && angle < 180)
			{
				doorwinbox.transform.eulerAngles = new Vector3(0, 180 - angle, 0);
			}
			else
			{
				doorwinbox.transform.eulerAngles = new Vector3(0, -angle, 0);
			}
		    doorwinbox.transform.position = doorpos;
		}
	
		internal void DeleteDoor()
		{
			// A DoorItem on a child is told to Remove before the box is destroyed at once; the
			// light object goes through the deferred Destroy.
			if (doorwinbox)
			{
				if (doorwinbox.transform.childCount>0) {
					doorwinbox.GetComponentInChildren<DoorItem>().Remove ();
				}
				MonoBehaviour.DestroyImmediate(doorwinbox);
			}
			if (addslight)
			{
				MonoBehaviour.Destroy(addslight);
			}
		}

		internal string FindRoomOfDoor()
		{
			// Returns an empty string when there is no box or no DoorItem among its children.
			if (doorwinbox && doorwinbox.GetComponentInChildren<DoorItem>())
			{
				return doorwinbox.GetComponentInChildren<DoorItem>().decitem.decorateplan.room.roomname;
			}
			return string.Empty;
		}

		/// <summary>
		/// Returns the lower-left and upper-right x/y corners of the listed vertices. IA needs at
		/// least two indices, because the result is seeded from the first two before the loop scans
		/// them all.
		/// </summary>
		internal Vector2[] GetMinMaxXY(Vector3[] VA, int[] IA)
		{
		    Vector2[] res = new Vector2[2];
		    
		    res[0] = VA[IA[0]];
		    res[1] = VA[IA[1]];
		    for (int n = 0; n < IA.Length; ++n)
		    {
		        res[0].x = VA[IA[n]].x < res[0].x ? VA[IA[n]].x : res[0].x;
		        res[0].y = VA[IA[n]].y < res[0].y ? VA[IA[n]].y : res[0].y;
		        res[1].x = VA[IA[n]].x > res[1].x ? VA[IA[n]].x : res[1].x;
		        res[1].y = VA[IA[n]].y > res[1].y ? VA[IA[n]].y : res[1].y;
		    }
			return res;
		}
		}	}	}
/// <summary>
/// DoorWay's constructor creates this only for its side effects. Init looks under
/// PlanRoot/&lt;current plan id&gt; for DoorwayBoxs/&lt;door id&gt;/box, then adds a FrameItem to
/// its Buttom child and a WallItem to its Top child.
/// </summary>
class DoorHead
	{
		GameObject box;
		string doorid;

		public DoorHead () {}

		public DoorHead (string id)
		{
			doorid = id;
			Init ();
		}

	public void Init()
	{
		box = ExGameObject.FindChild(GameObject.Find("PlanRoot/"+Common.CurPlan.planid), "DoorwayBoxs/"+doorid+"/box");
			ExGameObject.FindChild(box, "Buttom").AddComponent<FrameItem>();
			ExGameObject.FindChild(box, "Top").AddComponent<WallItem>();
	}
	}
