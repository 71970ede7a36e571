/*
 * Handles mouse clicks on scene objects that act as buttons, choosing the action by the clicked
 * object's name. Clicks over an EventSystem UI element are ignored. Otherwise OnMouseDown finds an
 * owning ancestor (mparent) by layer and dispatches: it toggles a sibling, instantiates a
 * decoration list prefab, rotates the plan through PlansManager, or passes a menu index to the
 * owner's GameobjectManager. OnMouseDrag and OnMouseUp recompute mparent from one level lower in
 * the hierarchy. The field keeps its last value between calls.
 */
using UnityEngine;
using UnityEngine.EventSystems;
/// <summary>
/// 物体上的事件
/// </summary>
[AddComponentMenu("Gameobject-Control/GameobjectTrigger")]
public class GameobjectTrigger : MonoBehaviour
{
	Transform mparent;
	// Use this for initialization
	void Start()
	{
		
	}

	// Update is called once per frame
	void Update()
	{


	}
	public void OnMouseDown()
	{
		if(EventSystem.current!=null&&EventSystem.current.IsPointerOverGameObject())
		{
			return;
		}
		// mparent is only reassigned when both the grandparent and great-grandparent exist;
		// otherwise it keeps the value from an earlier call, and the menu cases below read that
		// value.
		if(transform.parent.parent!=null&&transform.parent.parent.parent!=null)
		{
			// If the great-grandparent is on layer 8, 12 or 14 it is the owner; otherwise the
			// owner is one level higher. For example, button → panel → menu → item (layer 12)
			// gives the item.
			if(transform.parent.parent.parent.gameObject.layer==8
			   ||transform.parent.parent.parent.gameObject.layer==12
			   ||transform.parent.parent.parent.gameObject.layer==14)
			{
			mparent=transform.parent.parent.parent;
			}
			else
			{
			mparent=transform.parent.parent.parent.parent;
			}
		}
		switch (name) {
		case "Add":
			// "Add" flips the active state of the parent's second child (index 1), so repeated
			// clicks show and hide it in turn.
			if (!transform.parent.GetChild(1).gameObject.activeSelf) {
				transform.parent.GetChild(1).gameObject.SetActive(true);
			} else {
				transform.parent.GetChild(1).gameObject.SetActive(false);
			}
			break;
		case "housemenu1":
			// The prefab path is relative to a Resources folder, and each click instantiates a new
			// copy.
			Instantiate(Resources.Load(Global.DecerateListUIName));
			break;
		case "housemenu2":
			OneKeyDecorate();
			break;
		case "housemenu3":
			ISingleton<PlansManager>.Instance.OnRotatePlan();
			break;
		case "menu1":
			// menu1 and menu2 pass their own index to the owner, and "Info" falls through to share
			// index 3 with menu3.
			mparent.GetComponent<GameobjectManager>().MouseDownMenu(1);
			break;
		case "menu2":
			mparent.GetComponent<GameobjectManager>().MouseDownMenu(2);
			break;
		case "menu3":
		case "Info":
			mparent.GetComponent<GameobjectManager>().MouseDownMenu(3);
			break;
		default:
			break;
		}
	}
	public void OnMouseDrag()
	{
		if(transform.parent.parent!=null&&transform.parent.parent.parent!=null)
		{
			// Unlike OnMouseDown, this tests the grandparent's layer and falls back to the
			// great-grandparent.
			if(transform.parent.parent.gameObject.layer==8
			   ||transform.parent.parent.gameObject.layer==12
			    ||transform.parent.parent.gameObject.layer==14)
			{
				mparent=transform.parent.parent;
			}
			else
			{
				mparent=transform.parent.parent.parent;
			}
		}
		if(EventSystem.current!=null&&EventSystem.current.IsPointerOverGameObject())
		{
			
			return;
		}
	}
	public void OnMouseUp()
	{
		if(EventSystem.current!=null&&EventSystem.current.IsPointerOverGameObject())
		{
			
			return;
		}
		if(transform.parent.parent!=null&&transform.parent.parent.parent!=null)
		{
			if(transform.parent.parent.gameObject.layer==8
			   ||transform.parent.parent.gameObject.layer==12
			    ||transform.parent.parent.gameObject.layer==14)
			{
				mparent=transform.parent.parent;
			}
			else
			{
				mparent=transform.parent.parent.parent;
			}
		}
	}
	private void OneKeyDecorate()
	{
	}
}
