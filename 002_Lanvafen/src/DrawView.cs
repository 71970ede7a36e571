/*
 * Side drawing panel view. On awake it builds a toggle group from the "Draw" buttons and gathers
 * the "Sharp" and "Widget" images into one draggable array. Each frame it advances the DragPanel
 * that the controller assigns to it. Show and hide slide the panel horizontally and move the menu
 * bar along with it over the same 0.5 seconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
public class DrawView : ViewPresenter {
    public MyToggleGroup toggleGroup;
	[HideInInspector]
	public Image[] dragabled;
	public DragPanel dragPanel;
	protected override void WhenAwake(){
		// Passing true also collects inactive toggles, whereas the image searches below find only
		// active images.
		ToggleButton[] tbs = m_transform.Find ("Draw").GetComponentsInChildren<ToggleButton> (true);
		toggleGroup = new MyToggleGroup (tbs);
		Image[] imgs1 = m_transform.Find ("Sharp").GetComponentsInChildren<Image>();
		Image[] imgs2 = m_transform.Find ("Widget").GetComponentsInChildren<Image>();
		// Shape images come first in the combined array, then widget images.
		dragabled = new Image[imgs1.Length+imgs2.Length];
		imgs1.CopyTo (dragabled, 0);
		imgs2.CopyTo (dragabled,imgs1.Length);
	}

    void Update(){
		// dragPanel is null until the controller sets it, so nothing is updated before that.
		if(dragPanel!=null){
			dragPanel.Update();
		}
	}
    public override void Show(Action callback = null)
    {
        // Showing slides the panel to x 0 while the menu bar moves to 315. Hide reverses this with
        // -315.7 and 0.
        ShowTween = m_transform.DOAnchorPosX(0, 0.5f);
        base.Show(callback);
        var menuBar = GUIManager.Get("UI/Prefabs/Control/MenuBar") as MenuBar;
        DOTween.To((float x) =>
        {
            menuBar.Position = x;
        }, menuBar.Position, 315, 0.5f).Play();
    }

    public override void Hide(Action callback = null)
    {
        HideTween = m_transform.DOAnchorPosX(-315.7f, 0.5f);
        base.Hide(callback);
        var menuBar = GUIManager.Get("UI/Prefabs/Control/MenuBar") as MenuBar;
        DOTween.To((float x) =>
        {
            menuBar.Position = x;
        }, menuBar.Position, 0, 0.5f).Play();
    }
}
