/*
 * Controls the drawing side panel. It wires the view's toggle buttons to set the line-draw mode
 * and the draggable shape and widget icons to a horizontal DragPanel. An icon dropped outside the
 * panel is turned into a numeric prefab code and dispatched with the mouse position, and clicking
 * an icon asks the DragPanel to create an image of it. While the model has no plan, both toggles
 * and drops only show a tip.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using Lanvafen.Http;
public class DrawController : UIController{
	private DragPanel dragPanel;

    #region 构造
    public DrawController() : base(UIType.DrawView, UILayer.Back, UIDepth.Forward)
	{
        resident = true;
	}
	#endregion
	#region View设置
	protected override void SetView(){
		if(view != null){
			// Every toggle in the group shares DrawClick; the toggle's index then selects the
			// mode.
			ToggleButton[] buttons = ((DrawView)view).toggleGroup.childrens;
			for (int i = 0; i < buttons.Length; i++)
			{
				buttons[i].ClickAction += DrawClick; 
			}
			((DrawView)view).dragPanel = new DragPanel(view.MyTransform,Direction.Honrizontal, true);
			dragPanel = ((DrawView)view).dragPanel;
			dragPanel.panel = ((DrawView)view).MyTransform;
			dragPanel.OnOutPanel += OutPanelAction;
			Image[] imgs = ((DrawView)view).dragabled;
			UIDragListener dragListener = null;
			// Each icon's begin, drag and end events go straight to the DragPanel, and a click
			// goes to IconClick.
			for (int i = 0; i < imgs.Length; i++)
			{
				dragListener = UIDragListener.Get(imgs[i].gameObject);
				dragListener.BeginDragHandler = dragPanel.BeginDrag;
				dragListener.DragHandler = dragPanel.Drag;
				dragListener.EndDragHandler = dragPanel.EndDrag;
				UIClickListener.Get(imgs[i].gameObject).ClickHandler = IconClick;
			}
		}
	}

    #endregion
    /// <summary>
    /// 重设Toggle状态
    /// </summary>
    public void ResetDrawState() {
        ((DrawView)view).toggleGroup.ResetButton();
    }

    #region 画线（面）按钮
    private void DrawClick(GameObject go){
		
		// With no plan loaded, drawing is refused and the toggles are reset so none stays
		// highlighted.
		if (MainModel.Instance.planInfos.Count == 0) {
			HTTPEvents.InfoTipsHandle(InfoStr.Empty_Draw);
			((DrawController)Singleton<UIManager>.Instance.GetController(UIType.DrawView)).ResetDrawState();
			return;
		}
		ToggleButton toggle = go.GetComponent<ToggleButton>();
		// Turning a toggle off regenerates the data, clears helper lines and leaves no drawing
		// mode active.
		if (!(toggle.isActive))
		{
			DataGenerator.Instance.Generate();
			GlobalValue._2DParent.GetComponent<LineDraw>().ResetHelperLine(true);
			LineDraw.State = DrawState.none;
			return;
		}
		else
		{
			GlobalValue._2DParent.GetComponent<LineDraw>().ResetHelperLine(true);
			// Indices 0 and 1 both draw lines and differ only in isCrossDraw; index 2 draws
			// rectangles. Other indices only clear helper lines.
			if (toggle.index == 0)
			{
				LineDraw.State = DrawState.drawline;
				LineDraw.isCrossDraw = true;
			}
			else if (toggle.index == 1)
			{
				LineDraw.State = DrawState.drawline;
				LineDraw.isCrossDraw = false;
			}
			else if (toggle.index == 2)
			{
				LineDraw.State = DrawState.drawrect;
			}
		}
	}
	#endregion
	#region 选择窗格
	void OutPanelAction(GameObject go){
		if (MainModel.Instance.planInfos.Count == 0)
		{
			HTTPEvents.InfoTipsHandle(InfoStr.Empty_Draw); 
			return;
		}
		string name = go.name;
		int index = 0;
		// An unknown object name leaves index at 0, and that 0 is still dispatched below.
		switch (name)
		{
			case "Rect":
				index = 101;
				break;
			case "Top":
				index = 102;
				break;
			case "Left":
				index = 103;
				break;
			case "Down":
				index = 104;
				break;
			case "Right":
				index = 105;
				break;
			case "Door":
				index = 201;
				break;
			case "Window":
				index = 202;
				break;
			case "Empty":
				index = 203;
				break;
			case "Girder":
				index = 204;
				break;
			case "Pillar":
				index = 205;
				break;
			default:
				break;
		}
		ViewHelper.Close();
		// The prefab request carries the current mouse position, so the prefab is placed where the
		// drop happened.
		EventDispatcher.TriggerEvent<int, Vector3>(MyEventType.GetPrefabHouse, index, Input.mousePosition);
		DataGenerator.Instance.DrawDone();
	}
	#endregion
	#region 左侧图标点击
	private void IconClick(GameObject go){
		Image img = go.GetComponent<Image>();
		if(dragPanel!=null){
			dragPanel.CreateImage(img.rectTransform,img.sprite);
		}
	}
	#endregion
}
