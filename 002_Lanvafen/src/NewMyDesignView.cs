/*
 * Holds the widgets of the newer design page. WhenAwake finds the list and image panels by path,
 * then the grids inside them, and the three templates at the root, before base.WhenAwake runs.
 */
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.MelvoVio.Models;

public class NewMyDesignView : PersonalNextView
{
    public RectTransform designList;
    public RectTransform imageList;
    public RectTransform grid;
    public RectTransform imageGrid;
    public Transform initDesign;
    public Transform initImage;
    public GameObject initEmpth;
    public ImageView imageShow;
    public ImageView horizontal;
    public TextView newDesign;
    public InputFieldView inputField;
    public NewSelect designStyle;
    public NewSelect timeSort;
    public NewSelect openHide;
    public TextView recycleBin;

    protected override void WhenAwake()
    {
        designList = transform.Find("DesignList") as RectTransform;
        imageList = transform.Find("ImageList") as RectTransform;
        // grid and imageGrid are searched under the panels, so designList and imageList must be
        // found first.
        grid = designList.Find("Grid") as RectTransform;
        imageGrid = imageList.Find("ImageGrid") as RectTransform;
        initDesign = transform.Find("InitDesign");
        initImage = transform.Find("InitImage");
        initEmpth = transform.Find("InitEmpty").gameObject;
        base.WhenAwake();
    }
}
