/*
 * Lays out a dropdown's item list as a two-column grid of 80-unit rows, with columns 380 units
 * apart and a divider at each row boundary, and sizes the containers to fit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.MelvoVio.Models;

public class GoodDropdown : BaseDropdown
{
	RectTransform lineGroup;
	RectTransform initType;
	RectTransform initLine;
	RectTransform v_line;

	//宽度变化时修改此值
	const float width=760;

	protected override void Init ()
	{
		lineGroup =selectGrid.Find("LineGroup") as RectTransform;
		v_line=selectGrid.Find("V_Line") as RectTransform;
		initType=m_Transform.parent.Find("InitType") as RectTransform;
		initLine=m_Transform.parent.Find("InitLine") as RectTransform;
	}

	public override void FillTypeGroup (List<ThirdLevel> types)
	{
		int count=Mathf.CeilToInt(types.Count*(1f/2f));
		// The visible height is capped at 1210.6 while the grid keeps its full height. For
		// example, 5 types give ceil(2.5) = 3 rows and a height of 240, with items at (0,0),
		// (380,0), (0,-80), (380,-80) and (0,-160).
		float height=count*80>1210.6f?1210.6f:count*80;

		selectGrid.parent.GetComponent<RectTransform> ().sizeDelta=new Vector2(width,height);
		selectGrid.sizeDelta=new Vector2(width,count*80);
		typeGroup.sizeDelta = new Vector2(width,count*80);
		lineGroup.sizeDelta = new Vector2(width,count*80);
		v_line.sizeDelta = new Vector2(v_line.rect.width,lineGroup.sizeDelta.y);		

		UIUtility.CheckItem (types.Count, initType.gameObject, typeGroup,ItemClick);

		for (int i = 0, n = types.Count; i < n; i++) {
			RectTransform item = typeGroup.GetChild (i) as RectTransform;
			item.anchoredPosition=new Vector2(380*(i%2),-80*(i/2));
			item.name=types[i].Id.ToString();
			item.GetComponent<Text>().text=types[i].Name;
			item.GetComponent<Text>().color=Singleton<DecorateMenuModel>.Instance.normalColor;
			item.gameObject.SetActive (true);
			UIClickListener.Get (item.gameObject).ClickHandler=ItemClick;
		}
		// There are count - 1 dividers, one between each pair of rows, so 3 rows give 2 dividers
		// at y -80 and -160.
		UIUtility.CheckItem (count-1, initLine.gameObject, lineGroup, null);
		for (int i = 0; i < count - 1; i++) {
			RectTransform item = lineGroup.GetChild (i) as RectTransform;
			item.anchoredPosition=new Vector2(380,-80*(i+1));
			item.gameObject.SetActive (true);
		}
		SelectItemGroup (true);
	}
}
