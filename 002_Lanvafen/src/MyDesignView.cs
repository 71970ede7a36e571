/*
 * View for the older design list; it finds the grid under DesignList and the initDesign template
 * by path, before base.WhenAwake runs.
 */
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.MelvoVio.Models;

public class MyDesignView : PersonalNextView
{
    public ButtonView goAhead;
    public RectTransform grid;
    public Transform initDesign;

    protected override void WhenAwake()
    {
        grid = transform.Find("DesignList/Grid") as RectTransform;
        initDesign = transform.Find("InitDesign");
        base.WhenAwake();
    }
}
