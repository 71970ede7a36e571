/*
 * Stops an item from passing through the floor, the ceiling or other items by moving it onto the
 * nearest surface in the direction dir. Init reads the item's DecorateItem, records a starting
 * height for wall décor and ceiling items, and sets forbit, which makes ExecuteBehavious do
 * nothing until it is cleared. Each ExecuteBehavious rebuilds the candidate objects, keeps those
 * whose footprint overlaps the item's in x and z, and picks one bound. GetInsidepos then changes
 * only y against that bound. opos holds the last accepted position between calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace WELDAREX.Extand
{
	//相互不越位,并在平面上
	public class GameobjectKeepoutBehavious:GameobjectBehavious
	{
		internal bool forbit;
		internal Vector3 dir;
		private Transform transform;
		//建筑参数和家具
		private List<Bound> bounds=new List<Bound>();
		List<GameObject> gobjs=new List<GameObject>();
		private Bound bound;
		private Bound itembound;
		Vector3 temv;
		Vector3 opos=Vector3.zero;
		internal bool isctrl;
		DecorateItem deitem;
		
		public GameobjectKeepoutBehavious()
		{
			
		}
		
		public GameobjectKeepoutBehavious(Transform _trans)
		{
			transform=_trans;
			// Init runs inside the constructor before isctrl can be set, so the first collection
			// holds only the floor and ceiling.
			Init();
		}
		private void Init()
		{
			forbit=true;
			deitem=transform.GetComponent<BaseItemComponent>().decitem;
			opos=Vector3.zero;
			if(deitem.itemtype==ItemType.im_walldecor)
			{
				opos=new Vector3(0,transform.position.y,0);
			}
			else if(deitem.itemtype==ItemType.im_ceiling)
			{
				opos=new Vector3(0,transform.position.y,0);
			}
			
			GetRoomJiaJu();
			
			if(gobjs.Count>0)GetBound();
		}
		private void GetRoomJiaJu()
		{
			gobjs.Clear();
			DecoratePlan plan=deitem.decorateplan;
				// When isctrl is set, the other furniture, ceiling and wall-décor items of the
				// same plan are added, but never the item itself.
				if(isctrl)
				{
					foreach(DecorateItem item in plan.decorateitems)
					{
						if(item.itemtype==ItemType.im_jiaju||item.itemtype==ItemType.im_ceiling||item.itemtype==ItemType.im_walldecor)
						{
							if(item!=deitem)gobjs.Add(item.itemgameobj);
						}
					}
				}
				gobjs.Add(plan.room.mfloor.mfloor);
				gobjs.Add(plan.room.mceiling.mceiling);
		}
		
		public override void ExecuteBehavious()
		{
			if(forbit)return;
			GetBound();
			transform.position=GetInsidepos();
		}
		private Vector3 GetInsidepos()
		{
			// With no overlapping bound, the current position is accepted and stored as opos.
			if(bound==null)
			{
				opos=transform.position;
				return opos;
			}
			Vector3 boundpos=transform.position+temv-bound.boundpos;
			Vector3 limit=(bound.boundsize+itembound.boundsize)*0.5f;
			if(dir.y>0)//y up
			{
				if(transform.position.y<opos.y)
				{
					return opos;
				}
				// Moving up, the item is held below the bound so its top touches the bound's
				// underside. If the item fell below opos, it is reverted to opos.
				if(boundpos.y>-limit.y)
				{
					boundpos.y=-limit.y;
				}
			}
			else if(dir.y<0)//y down
			{
				if(transform.position.y>opos.y)
				{
					return opos;
				}
				// Example: floor centre y -0.05 and height 0.1, item height 1, position y -0.3.
				// The offset is 0.25 and limit is 0.55, so it clamps to 0.55 and the position
				// becomes y 0, resting on the floor.
				if(boundpos.y<limit.y)
				{
					boundpos.y=limit.y;
				}
			}
			else if(dir.x!=0||dir.z!=0)//xz
			{
				if(isctrl)
				{
					// Moving sideways under control, the item rides on top of the highest
					// overlapping surface.
					boundpos.y=limit.y;
				}
			}
			opos=boundpos-temv+bound.boundpos;
			return opos;
		}
		
		private void GetBound()
		{
			GetRoomJiaJu();
			itembound=GetBound1(transform.gameObject);
			// temv moves the test point from the pivot to the item's centre height: half the
			// height up, zero for wall décor, or half down for ceiling items.
			temv=new Vector3(0,itembound.boundsize.y*0.5f,0);//gameobject
			if(deitem.itemtype==ItemType.im_walldecor)
			{
				temv=new Vector3(0,0,0);
			}
			else if(deitem.itemtype==ItemType.im_ceiling)
			{
				temv=temv*-1;
			}
			bounds.Clear();
			foreach(GameObject gob in gobjs)
			{
				// When moving up, furniture and floor tiles are skipped. Otherwise ceilings and
				// hung ceilings are skipped. Every candidate needs a BaseItemComponent.
				if(dir.y>0)
				{
					if(gob.GetComponent<BaseItemComponent>().decitem.itemtype==ItemType.im_jiaju||
					  gob.GetComponent<BaseItemComponent>().decitem.itemtype==ItemType.it_floortile)continue;
				}
				if(dir.y<0||dir.x!=0||dir.z!=0)
				{
					if(gob.GetComponent<BaseItemComponent>().decitem.itemtype==ItemType.im_ceiling||
					  gob.GetComponent<BaseItemComponent>().decitem.itemtype==ItemType.it_hungceiling)continue;
				}
				bound=GetBound1(gob);
				if(IsProjectionOverlap(bound,itembound,transform.position+temv))
				{
					bounds.Add(bound);
				}
			}
			if(bounds.Count==0)
			{
				bound=null;
				return;
			}
			// Sorts by top face (centre y plus half height), lowest first. Moving up takes the
			// lowest; down or sideways takes the highest, so with a floor top at 0 and a table top
			// at 0.8 a falling item lands on the table.
			bounds.Sort((Bound a,Bound b)=>{
				float v1=a.boundpos.y+a.boundsize.y*0.5f;
				float v2=b.boundpos.y+b.boundsize.y*0.5f;
				return v1.CompareTo(v2);
			}
			        );//small
			if(dir.y>0)
			{
				bound=bounds[0];
			}
			else if(dir.y<0||dir.x!=0||dir.z!=0)
			{
				bound=bounds[bounds.Count-1];
			}
		}
		private bool IsProjectionOverlap(Bound bound,Bound itembound,Vector3 pos)
		{
			Vector3 absdis=pos-bound.boundpos;
			absdis=ExVector.Abs(absdis);
			Vector3 limit=(bound.boundsize+itembound.boundsize)*0.5f;
			// The test is strict, so touching edges do not overlap. Example: bound x size 2, item
			// size 1, limit 1.5; an offset of 1.4 overlaps and 1.6 does not.
			if(absdis.x<limit.x&&absdis.z<limit.z)
			{
				return true;
			}
			else 
				return false;
		}
		private Bound GetBound1(GameObject gameObject)
		{
			Bound bo=new Bound(){boundpos=gameObject.GetComponent<Collider>().bounds.center,
				boundsize=gameObject.GetComponent<Collider>().bounds.size};
			return bo;
		}
	}
}
