/*
 * Keeps a transform inside an axis-aligned box, given by a centre (boundpos) and a size
 * (boundsize), by clamping its offset from the centre. The constructor binds BB to the
 * parameterless IsInside, the only overload that fits the BB() call in ExecuteBehavious. dir
 * chooses which axes are clamped: up clamps x and z, right clamps x and y, and forward clamps z
 * and y. The box is set either by ChangeObjParam or by GetBound. GetBound only acts when dir is
 * up, building the box from EncircleFrame.
 */
using UnityEngine;
namespace WELDAREX.Extand
{
	//不移出房间
	public class GameobjectKeepInsideBehavious:GameobjectBehavious
	{
		public EncircleFrame encircle;
		public Vector3 dir;
		private Transform transform;
		private Vector3 boxpos;
		private Vector3 boxsize;
		private Vector3 boundsize; //inside
		private Vector3 boundpos;
		private Vector3 oldpos;
		Vector3 bpos;
		bool istriggered;
		DrawBoundBox db;
		public GameobjectKeepInsideBehavious(Transform _trans)
		{
			transform=_trans;
			BB=new BehaviousBody(IsInside);
			Init();
		}
		private void Init()
		{
			boxsize=transform.GetComponent<Collider>().bounds.size;
			encircle=new EncircleFrame();
		}
		public override void ExecuteBehavious()
		{
			BB();
		}
		public void IsInside()
		{
			// The clamp uses the bound as it was before this call, and GetBound then refreshes it
			// for the next one.
			transform.position=GetInsidepos();
			GetBound();
		}
		private bool IsInside(Vector3 boundpos1,Vector3 boundsize1)
		{
			Vector3 temppos=GetInsidepos();
			transform.position=temppos;
			return false;
		}
		public Vector3 GetInsidepos()
		{
			Vector3 cp=Vector3.zero;
			Vector3 gcp=transform.GetComponent<Collider>().bounds.center;
			boxpos=transform.position;
			Vector3 mdis=boxpos-boundpos;
			// Example: boundpos 0, boundsize.x 4, boxsize.x 1, position x 2.2. absdis.x is 2.7,
			// which is more than 2, so x becomes limit 1.5 and the box edge sits at 2.
			Vector3 absdis=ExVector.Abs(mdis)+boxsize * 0.5f;
			Vector3 limit=(boundsize-boxsize) * 0.5f;
			if(absdis.x>boundsize.x * 0.5f)
			{
				if(dir==Vector3.up||dir==Vector3.right){
					if(mdis.x>0) mdis.x=limit.x;
					else mdis.x =-limit.x;
				}
			}
			if(absdis.z>boundsize.z * 0.5f)
			{
				if(dir==Vector3.up||dir==Vector3.forward){
					if(mdis.z>0) mdis.z =limit.z;
					else mdis.z =-limit.z;
				}
			}
			if(absdis.y>boundsize.y * 0.5f)
			{
				if(dir==Vector3.right||dir==Vector3.forward){
					if(mdis.y>0) mdis.y=limit.y;
					else mdis.y =-limit.y;
				}
			}
			
			return mdis+boundpos-cp;
		}
		public void IsCollided(Vector3 pos)
		{
			bpos=pos;
			istriggered=true;
		}
		
		public void GetBound()
		{
			boxsize=transform.GetComponent<Collider>().bounds.size;
			if(dir==Vector3.up)
			{
				encircle.boxsides=encircle.BoundBoxInit(transform.gameObject, 1);
				Bound bo=encircle.GetBound();
				boundpos=bo.boundpos;
				// x and z are shrunk by 0.235 so the box ends inside the enclosing frame. Other
				// dir values keep the previous bound.
				boundsize=bo.boundsize-new Vector3(0.235f,0,0.235f);
			}
		}
		public override void ChangeObjParam<T>(T t)
		{
		}
		public override void ChangeObjParam<U, V>(U u, V v)
		{
			// The round-trip cast through object only works when U and V are Vector3; any other
			// type throws InvalidCastException.
			boundpos=(Vector3)(object)u;
			boundsize=(Vector3)(object)v;
		}
		/// <summary>
		/// Draws the line.
		/// </summary>
		internal void DrawLine()
		{
			// The DrawBoundBox component is added once and then reused. Only the first two sides
			// are drawn, so GetBound must have filled boxsides first.
			if(db==null)db=transform.gameObject.AddComponent<DrawBoundBox>();
			db.DrawLine(vxy(encircle.boxsides[0].vertex1),vxy(encircle.boxsides[0].vertex2));
			db.DrawLine(vxy(encircle.boxsides[1].vertex1),vxy(encircle.boxsides[1].vertex2));
		}
		private Vector3 vxy(Vector3 v)
		{
			// Maps a 2D (x, y) vertex to 3D (x, h, y), where h is the collider height plus 0.1.
			return new Vector3(v.x,transform.GetComponent<Collider>().bounds.size.y+0.1f,v.y);
		}
	}
}
