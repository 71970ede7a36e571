/*
 * Three list-item presenters for house plans. NewSingleDesignView and SingleDesignView show one
 * plan's thumbnail, name, place, area and dates, and turn button clicks into MyDesignModel calls
 * such as open, edit, decorate, export, copy and delete. NewSingleImageView shows a thumbnail
 * tile; clicking it opens a detail row, built from an InitImageDesign clone, inside the
 * surrounding grid. Thumbnails come from RawImageManager and labels from ConfigHelper lookups.
 * Copy and delete also edit PersonalModel.designList and animate the item's LayoutElement height
 * with DOTween, so the list grows or shrinks smoothly. The new card pushes the resulting list
 * through the static DeleteDesign and StickUp callbacks, and pinning moves a plan to the front of
 * designList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using DG.Tweening;
using Lanvafen.MelvoVio.Models;




/// <summary>
/// Card for one plan in the new design list. Most handlers do nothing until FillData has set info,
/// and the static placeholder texture and callbacks are shared by every card.
/// </summary>
public class NewSingleDesignView : ViewPresenter
{
    public RawImageView pic;
    public TextView planName;
    public TextView zone;
    public TextView area;
    public TextView houseStyle;
    public TextView houseLayout;
    public TextView keepSecret;
    public TextView time;
    public RawImageView twoDCode;
    public ImageView bordeColor;
    public HousePlanInfo info;
    public ImageView startDesign;
    public ImageView know;
    public ImageView more;
    public ImageView moreIcon;
    public ImageView moreClose;
    public ImageView form;
    public ImageView export;
    public ImageView copy;
    public ImageView delete;
    public TextView stick;
    public TextView cancel;
    public UnityEngine.UI.Image openImage;
    public UnityEngine.UI.Image closeImage;
    /// <summary>
    /// Placeholder shown when a plan has no thumbnail. It is captured once from the first filled
    /// card's initial texture and shared by all cards.
    /// </summary>
    static Texture noPic;
    /// <summary>
    /// Receives the refreshed list from PersonalModel.UpdateDesignList after a copy or delete; when
    /// it is null, that refresh is skipped.
    /// </summary>
    public static System.Action<List<HousePlanInfo>> DeleteDesign;
    /// <summary>
    /// Invoked directly with designList after a pin or unpin, so a listener must be attached before
    /// those buttons are clicked.
    /// </summary>
    public static System.Action<List<HousePlanInfo>> StickUp;
    public NewSingleDesignView() { }
    void Start()
    {
        startDesign.AddClickListener(OpenPlan);
        pic.AddClickListener(OpenPic);
        know.AddClickListener(EditPlan);

        // The more button only opens the pop-up menu. moreClose, Update and each menu action are
        // what close it.
        more.AddClickListener(go => {
            if (moreIcon.gameObject.activeSelf == false)
            {
                moreIcon.gameObject.SetActive(true);
            }
        });

        moreClose.AddClickListener(go => {
            if (moreIcon.gameObject.activeSelf == true)
            {
                moreIcon.gameObject.SetActive(false);
            }
        });

        form.AddClickListener(OnDecorationListButtonClick);
        export.AddClickListener(ExportPlan);
        copy.AddClickListener(CopyPlan);
        delete.AddClickListener(DeletePlan);
        stick.AddClickListener(StickEvent);
        cancel.AddClickListener(CancelEvent);

        // Shows only one of stick and cancel, to match the pin state. FillData repeats this
        // whenever data arrives, because a card may be refilled with another plan.
        if(info != null)
        {
            if(info.Topped == 1)
            {
                stick.gameObject.SetActive(false);
            } else
            {
                cancel.gameObject.SetActive(false);
            }
        }
    }

    void OnDestroy()
    {
        startDesign.RemoveClickListener(OpenPlan);
        pic.RemoveClickListener(OpenPic);
        know.RemoveClickListener(EditPlan);
        more.RemoveClickListener(go => {
            if (moreIcon.gameObject.activeSelf == false)
            {
                moreIcon.gameObject.SetActive(true);
            }
        });

        moreClose.RemoveClickListener(go => {
            if (moreIcon.gameObject.activeSelf == true)
            {
                moreIcon.gameObject.SetActive(false);
            }
        });
        form.RemoveClickListener(OnDecorationListButtonClick);
        export.RemoveClickListener(ExportPlan);
        copy.RemoveClickListener(CopyPlan);
        delete.RemoveClickListener(DeletePlan);
        stick.RemoveClickListener(StickEvent);
        cancel.RemoveClickListener(CancelEvent);
    }

    void Update()
    {
        // While the left button is held and the menu is open, UIUtility.IsHitUI is given this
        // card's transform and a callback that hides the menu.
        if (Input.GetMouseButton(0) && moreIcon.gameObject.activeSelf)
        {
            UIUtility.IsHitUI(transform, null, ()=> {
                moreIcon.gameObject.SetActive(false);
            });
        }
    }

    /// <summary>
    /// Refills from the stored plan when the card is re-enabled.
    /// </summary>
    void OnEnable()
    {
        if(info != null)
        {
            FillData(info);
        }
    }

    public void UpdateThumb()
    {
        // Once a thumbnail has loaded, the image is passed to UIUtility.ImageResize; with no
        // thumbnail, the shared placeholder is restored.
        if (!string.IsNullOrEmpty(info.Thumb))
        {
            Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, info.Thumb, pic.rawImage, false, () => {
                UIUtility.ImageResize(pic.rawImage);
            });
        } else
        {
            pic.rawImage.texture = noPic;
        }
    }

    public void FillData(HousePlanInfo info)
    {
        // The first FillData call on any card records the prefab's default texture as the shared
        // placeholder, before any thumbnail replaces it.
        if (noPic == null)
        {
            noPic = pic.rawImage.texture;
        }
        this.info = info;
        name = info.Id;

        if (info.Topped == 1)
        {
            if (stick.gameObject.activeSelf)
            {
                stick.gameObject.SetActive(false);
            }
            if (!cancel.gameObject.activeSelf)
            {
                cancel.gameObject.SetActive(true);
            }
        } else
        {
            if (!stick.gameObject.activeSelf)
            {
                stick.gameObject.SetActive(true);
            }
            if (cancel.gameObject.activeSelf)
            {
                cancel.gameObject.SetActive(false);
            }
        }

        if (!string.IsNullOrEmpty(info.Thumb))
        {
            Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, info.Thumb, pic.rawImage, false);
        } else if(noPic != null)
        {
            pic.rawImage.texture = noPic;
        }

        planName.TextContent = this.info.Name;
        // Each non-matching style writes "无" until a match overwrites it and breaks. So the label
        // ends as "无" only when no style id matches, and with an empty style list it keeps its
        // previous text.
        foreach (Style h in ConfigHelper.Category.Styles)
        {
            if (h.Id == info.StyleId)
            {
                houseStyle.TextContent = h.Name;
                break;
            }
            else
            {
                houseStyle.TextContent = "无";
            }
        }
        // Both lock icons are reset first. At most one is shown again below; for level 0, or a
        // level missing from PlanAccessLevels, neither is shown.
        openImage.gameObject.SetActive(false);
        closeImage.gameObject.SetActive(false);
        if (info.AccessLevel == 0)
        {
            keepSecret.TextContent = "方案保密";
        }
        else
        {
            foreach (Lanvafen.MelvoVio.Models.AccessLevel accessLevel in ConfigHelper.WebConfig.PlanAccessLevels)
            {
                if (accessLevel.Id == info.AccessLevel)
                {
                    keepSecret.TextContent = accessLevel.Name;
                    // Only a level whose name equals "方案公开" gets the open icon; any other matched
                    // level gets the closed one.
                    if(accessLevel.Name == "方案公开")
                    {
                        openImage.gameObject.SetActive(true);
                    }
                    else
                    {
                        closeImage.gameObject.SetActive(true);
                    }
                }
            }
        }

        // Builds city-estate-layout, skipping any part that is missing or empty.
        string text = string.Empty;
        City city = ConfigHelper.Citys.Find((City c) => c.Id == info.CityId);
        if (city != null)
        {
            text += city.Name;
        }
        if (!string.IsNullOrEmpty(this.info.EstateName))
        {
            text = text + "-" + this.info.EstateName;
        }
        if (!string.IsNullOrEmpty(this.info.HouseLayoutName))
        {
            text = text + "-" + this.info.HouseLayoutName;
        }
        // Without a city, the text starts with a dash, which is dropped here. For example, estate
        // "A" and layout "B" give "-A-B", which becomes "A-B".
        if (city == null && text.Length > 0)
        {
            string str = text.Substring(1, text.Length - 1);
            text = str;
        }

        zone.TextContent = text;
        // Area is shown with two decimals: 85.5 becomes "85.50 ㎡".
        area.TextContent = this.info.InnerArea.ToString("F2") + " ㎡";
        houseLayout.TextContent = this.info.HouseLayout;
        time.TextContent = info.ModifyTime;
    }

    void EditPlan(GameObject go)
    {
        if (info != null)
        {
            Singleton<MyDesignModel>.Instance.NewEditPlan(info);
        }
    }

    void OpenPlan(GameObject go)
    {
        if (info != null)
        {
            Singleton<MyDesignModel>.Instance.OpenPlan(info);
        }
    }

    void OpenPic(GameObject go)
    {
        if (info != null)
        {
            Singleton<MyDesignModel>.Instance.OpenPic(info);
        }
    }

    void OnDecorationListButtonClick(GameObject go)
    {
        if (moreIcon.gameObject.activeSelf)
        {
            moreIcon.gameObject.SetActive(false);
        }
        if (info != null)
        {
            Singleton<MyDesignModel>.Instance.DecorationPlan(info);
        }
    }

    void ExportPlan(GameObject go)
    {
        if (moreIcon.gameObject.activeSelf)
        {
            moreIcon.gameObject.SetActive(false);
        }

        if (info != null)
        {
            // The controller is fetched before the browser is shown, and its Callback is set
            // afterwards. The directory the user picks is passed, with this plan, to
            // MyDesignModel.ExportPlan.
            FileBrowserController controller = Singleton<UIManager>.Instance.GetController(UIType.FileBrowserView) as FileBrowserController;
            Singleton<UIManager>.Instance.ShowUI(UIType.FileBrowserView, null, FileBrowserModel.FileBrowserType.Directory, string.Empty);
            controller.Callback = delegate (string s)
            {
                Singleton<MyDesignModel>.Instance.ExportPlan(info, s, string.Empty);
            };
        }
    }

    void CopyPlan(GameObject go)
    {
        if (moreIcon.gameObject.activeSelf)
        {
            moreIcon.gameObject.SetActive(false);
        }

        if (info != null)
        {
            // When MyDesignModel returns the copy, the parent's first child is cloned as a
            // template and added to the same parent. Then designList and the sibling order are
            // both updated.
            Singleton<MyDesignModel>.Instance.CopyPlan(info, (HousePlanInfo copyInfo) => {
                Transform modeTrans = transform.parent;
                Transform itemComponentInstance = GameObject.Instantiate(modeTrans.GetChild(0).gameObject).transform;
                UnityEngine.UI.LayoutElement layout = itemComponentInstance.GetComponent<UnityEngine.UI.LayoutElement>();
                itemComponentInstance.SetParent(modeTrans, false);

                // 找到除了置顶的第一个 ，看复制的方案是什么状态
                if (info.Topped == 1)
                {
                    // A copy of a pinned plan goes to the front of both the list and the
                    // container.
                    Singleton<PersonalModel>.Instance.designList.Insert(0, copyInfo);
                    itemComponentInstance.SetAsFirstSibling();
                } else
                {
                    // 非置顶方案
                    int index = Singleton<PersonalModel>.Instance.designList.FindIndex(x => x.Topped == 0);
                    // A copy of an unpinned plan is inserted before the first unpinned entry,
                    // which places it right after the pinned ones.
                    Singleton<PersonalModel>.Instance.designList.Insert(index, copyInfo);
                    // Pinned entries flagged Removed are subtracted from the list index to get the
                    // sibling index. For example, list index 3 with one such entry places the
                    // clone at sibling 2.
                    int removedNum = 0;
                    for(int i = 0; i < Singleton<PersonalModel>.Instance.designList.Count; i++)
                    {
                        if(Singleton<PersonalModel>.Instance.designList[i].Removed == true && Singleton<PersonalModel>.Instance.designList[i].Topped == 1)
                        {
                            removedNum++;
                        }
                    }
                    if (removedNum > 0)
                    {
                        index -= removedNum;
                    }
                    itemComponentInstance.SetSiblingIndex(index);
                }
                // The clone grows from 0 to 369 in height over 0.5 s. It is filled with the copy's
                // data only after the animation ends, and shows the source's name with "副本" added.
                DOTween.To(x => layout.preferredHeight = x, 0f, 369f, 0.5f).OnComplete(delegate
                {
                    itemComponentInstance.GetComponent<NewSingleDesignView>().FillData(copyInfo);
                    itemComponentInstance.GetComponent<NewSingleDesignView>().planName.TextContent = info.Name + "副本";
                }).Play();
                // Until the animation ends, the clone still holds the template card's data. It
                // gets a closed menu and the source's thumbnail meanwhile.
                itemComponentInstance.GetComponent<NewSingleDesignView>().moreIcon.gameObject.SetActive(false);
                itemComponentInstance.GetComponent<NewSingleDesignView>().pic.rawImage.texture = this.pic.rawImage.texture;
                // After the copy, PersonalModel refreshes the list and hands it to DeleteDesign,
                // if a listener is attached.
                if(DeleteDesign != null)
                {
                    Singleton<PersonalModel>.Instance.UpdateDesignList(delegate (List<HousePlanInfo> list)
                    {
                        DeleteDesign(list);
                    });
                }
            });
        }
    }

    void DeletePlan(GameObject go)
    {
        if (moreIcon.gameObject.activeSelf)
        {
            moreIcon.gameObject.SetActive(false);
        }

        if (info != null)
        {
            // Once MyDesignModel confirms the deletion, the children are hidden and the row's
            // preferred height shrinks to 0 over 0.5 s. Only then is the plan removed from
            // designList, the card destroyed and the refreshed list sent to DeleteDesign.
            Singleton<MyDesignModel>.Instance.DeletePlan(info, () => {
                foreach (Transform tran in transform)
                {
                    tran.gameObject.SetActive(false);
                }
                UnityEngine.UI.LayoutElement layout = GetComponent<UnityEngine.UI.LayoutElement>();
                DOTween.To(x => layout.preferredHeight = x, layout.preferredHeight, 0f, 0.5f).OnComplete(delegate {
                    if (Singleton<PersonalModel>.Instance.designList.Remove(info))
                    {
                        Debug.Log(info.Id);
                    }
                    DestroyImmediate(this.gameObject);
                    if(DeleteDesign != null)
                    {
                        Singleton<PersonalModel>.Instance.UpdateDesignList(delegate (List<HousePlanInfo> list)
                        {
                            DeleteDesign(list);
                        });
                    }      
                }).Play();

            });
        }
    }

    void StickEvent(GameObject go)
    {
        // MyDesignModel.Top is called without a callback, and the local list is changed straight
        // away without waiting for it.
        Singleton<MyDesignModel>.Instance.Top(info, null);
        Transform modeTrans = transform.parent;
        int temp = 0;
        // The loop keeps the last index whose id matches this plan.
        for (int i = 0; i < Singleton<PersonalModel>.Instance.designList.Count; i++)
        {
            if (info.Id == Singleton<PersonalModel>.Instance.designList[i].Id)
            {
                temp = i;
            }
        }
        info.Topped = 1;
        // The plan is moved to the front, so the most recently pinned plan is listed first.
        Singleton<PersonalModel>.Instance.designList.RemoveAt(temp);
        Singleton<PersonalModel>.Instance.designList.Insert(0, info);
        StickUp(Singleton<PersonalModel>.Instance.designList);
    }

    void CancelEvent(GameObject go)
    {
        Singleton<MyDesignModel>.Instance.Canceltop(info, null);
        // index is the first unpinned entry, or Count when every plan is pinned.
        int index = Singleton<PersonalModel>.Instance.designList.FindIndex(x => x.Topped == 0);
        if (index < 0)
        {
            index = Singleton<PersonalModel>.Instance.designList.Count;
        }
        int temp = Singleton<PersonalModel>.Instance.designList.FindIndex(x => x.Id == info.Id);
        Singleton<PersonalModel>.Instance.designList[temp].Topped = 0;
        // The entries from index to the end of the list are gathered with this plan. They are
        // sorted newest CreateTime first, then put back at the end of the list.
        List<HousePlanInfo> list = Singleton<PersonalModel>.Instance.designList.GetRange(index, (Singleton<PersonalModel>.Instance.designList.Count - index));
        list.Add(Singleton<PersonalModel>.Instance.designList[temp]);
        list.Sort((x, y) => y.CreateTime.CompareTo(x.CreateTime));
        // Removing the tail first leaves temp pointing at this plan, which relies on pinned plans
        // sitting before index. For example, unpinning T1 in [T1,T2,U1,U2] gives index 2 and temp
        // 0; after RemoveRange and RemoveAt the list is [T2], and the sorted [U1,U2,T1] is
        // appended.
        Singleton<PersonalModel>.Instance.designList.RemoveRange(index, (Singleton<PersonalModel>.Instance.designList.Count - index));
        Singleton<PersonalModel>.Instance.designList.RemoveAt(temp);
        Singleton<PersonalModel>.Instance.designList.AddRange(list);
        StickUp(Singleton<PersonalModel>.Instance.designList);
    }
}

/// <summary>
/// Thumbnail tile in a four-column grid. Clicking it inserts four placeholder cells after the
/// tile's row, the first holding a NewSingleDesignView detail card for this plan; clicking the same
/// tile again removes them.
/// </summary>
public class NewSingleImageView : ViewPresenter
{
    public ImageView backGroud;
    public RawImageView showImage;
    public TextView text;
    public ImageView image;
    public Transform imageList;
    /// <summary>
    /// Name of the tile whose detail is open, or null when none is. It is shared by all tiles, so
    /// only one tile is selected at a time.
    /// </summary>
    static string imageId;
    /// <summary>
    /// Sibling position where the current detail row was inserted; it is -1 before any row has been
    /// shown.
    /// </summary>
    static int index = -1;
    public Transform initDesign;
    public GameObject initEmpth;
    public int siblingIndex = 0;
    /// <summary>
    /// The detail card in the open row, reused when another tile in the same row is clicked.
    /// </summary>
    static Transform init;
    HousePlanInfo info;
    public static Texture noPic;

    public NewSingleImageView() { }

    protected override void WhenAwake()
    {
        backGroud.AddClickListener(rawImageClick);
        // The grid and its templates are taken from the NewMyDesignView clone found by its full
        // hierarchy path, so that view must exist when a tile wakes.
        GameObject gameobj = GameObject.Find("UIRoot/UIForward/NewMyDesignView(Clone)");
        imageList = gameobj.transform.Find("ImageList");
        initDesign = gameobj.transform.Find("InitImageDesign");
        initEmpth = gameobj.transform.Find("InitEmpty").gameObject;

        base.WhenAwake();
    }

    public void UpdateThumb()
    {
        if (!string.IsNullOrEmpty(info.Thumb))
        {
            Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, info.Thumb, showImage.rawImage, false, () => {
                UIUtility.ImageResize(showImage.rawImage);
            });
        }
    }

    public void FillData(HousePlanInfo info)
    {
        if (noPic == null)
        {
            noPic = showImage.RawImageTexture;
        }
        // Filling any tile clears the shared selection.
        if (imageId != null)
        {
            imageId = null;
        }

        this.info = info;
        name = info.Id;

        if (!string.IsNullOrEmpty(info.Thumb))
        {
            Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, info.Thumb, showImage.rawImage, false);
        }
        else if (noPic != null)
        {
            showImage.rawImage.texture = noPic;
        }
        text.TextContent = info.Name;
        // siblingIndex is captured on the first fill only. Because 0 counts as unset, a tile at
        // position 0 reads its index again on every fill.
        if(siblingIndex == 0)
        {
            siblingIndex = transform.GetSiblingIndex();
        }
    }

    public void rawImageClick(GameObject go)
    {
        // Rounds to the position after the tile's row of four: siblingIndex 3 gives 4, while 4, 5
        // and 7 give 8.
        var number = siblingIndex < 4 ? 4 : (siblingIndex / 4 + 1) * 4;
        if (imageId == null)
        {
            image.gameObject.SetActive(true);
            imageId = transform.name;
            StartCoroutine(ShowDesign(number));            
        }
        else if (imageId.Equals(transform.name))
        {
            DestroyShow();
            image.gameObject.SetActive(false);
            imageId = null;
        }
        else if (!imageId.Equals(transform.name))
        {
            // A tile in the same row as the open detail just refills the existing card. A tile in
            // another row removes the old row and builds a new one after its own row. Either way,
            // the previous tile's highlight, found by name under ImageGrid, is hidden.
            if(index == number)
            {
                if (init)
                {
                    init.GetComponent<NewSingleDesignView>().FillData(info);
                    init.GetComponent<NewSingleDesignView>().pic.RawImageTexture = showImage.RawImageTexture; 
                    init.GetComponent<NewSingleDesignView>().bordeColor.gameObject.SetActive(true);
                }
            } else
            {
                DestroyShow();
                StartCoroutine(ShowDesign(number));
            }
            imageList.Find("ImageGrid/" + imageId + "/Image").gameObject.SetActive(false);
            imageId = transform.name;
            image.gameObject.SetActive(true);
        }
    }

    IEnumerator ShowDesign(int number)
    {
        // After one fixed-update wait, four InitEmpty clones are added to ImageGrid at positions
        // number to number+3. Only the first gets the detail card, which takes this tile's
        // thumbnail texture directly.
        yield return new WaitForFixedUpdate();
        for (int i = 0; i < 4; i++)
        {
            GameObject go = GameObject.Instantiate(initEmpth);
            go.transform.SetParent(imageList.Find("ImageGrid").transform, false);
            go.SetActive(true);
            if (i == 0)
            {
                init = GameObject.Instantiate(initDesign);
                init.SetParent(go.transform, false);
                init.transform.localPosition = Vector3.zero;
                init.gameObject.SetActive(true);
                init.GetComponent<NewSingleDesignView>().bordeColor.gameObject.SetActive(true);
                init.GetComponent<NewSingleDesignView>().FillData(info);
                init.GetComponent<NewSingleDesignView>().pic.RawImageTexture = showImage.RawImageTexture;
            }
            go.transform.SetSiblingIndex(number+ i);
        }
        // Recorded so that a later click in the same row reuses this row instead of rebuilding it.
        index = number;
    }

    public void DestroyShow()
    {
        Transform gridlayou = imageList.Find("ImageGrid");        
        foreach (Transform tran in gridlayou)
        {
            // Unity appends "(Clone)" to an instantiated object's name, so this matches the cells
            // added by ShowDesign.
            if (tran.name.Equals("InitEmpty(Clone)"))
            {
                Destroy(tran.gameObject);
            }
        }
    }

    void OnDestroy()
    {
        backGroud.RemoveClickListener(rawImageClick);
    }
}

/// <summary>
/// Older card layout for one plan. Its date is split into separate time, day, month and year
/// fields.
/// </summary>
public class SingleDesignView : ViewPresenter
{
    public TextView time;
    public TextView day;
    public TextView month;
    public TextView year;
    public RawImageView pic;
    public ImageView bigEditor;
    public ImageView editor;

    public TextView planName;
    public TextView content;
    public TextView zone;
    public TextView explainText;

    HousePlanInfo info;
    public ImageView open;
    public ImageView share;
    public ImageView copy;
    public ImageView delete;
    public ImageView export;
    static Texture noPic;

    public SingleDesignView() { }

    void Start()
    {
        // Each Start overwrites the shared placeholder with this card's initial texture.
        noPic = pic.rawImage.texture;
        if (info != null)
            Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, info.Thumb, pic.rawImage, false, () =>
            {
                UIUtility.ImageResize(pic.rawImage);
            });
        pic.AddClickListener(OpenPic);
        bigEditor.AddClickListener(EditPlan);
        editor.AddClickListener(EditPlan);
        open.AddClickListener(OpenPlan);
        share.AddClickListener(OnDecorationListButtonClick);
        copy.AddClickListener(CopyPlan);
        delete.AddClickListener(DeletePlan);
        export.AddClickListener(ExportPlan);
    }

    void OnEnable()
    {
        if (info != null)
        {
            FillData(info);
        }
    }

    void OnDestroy()
    {
        bigEditor.RemoveClickListener(EditPlan);
        pic.RemoveClickListener(OpenPic);
        editor.RemoveClickListener(EditPlan);
        open.RemoveClickListener(OpenPlan);
        share.RemoveClickListener(OnDecorationListButtonClick);
        copy.RemoveClickListener(CopyPlan);
        delete.RemoveClickListener(DeletePlan);
        export.RemoveClickListener(ExportPlan);
    }

    public void UpdateThumb()
    {
        if (!string.IsNullOrEmpty(info.Thumb))
        {
            Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, info.Thumb, pic.rawImage, false, () => {
                UIUtility.ImageResize(pic.rawImage);
            });
        } else
        {
            pic.rawImage.texture = noPic;
        }
    }

    public void FillData(HousePlanInfo info)
    {
        this.info = info;
        name = info.Id;

        if (!string.IsNullOrEmpty(info.Thumb))
        {
            Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, info.Thumb, pic.rawImage, false);
        }

        planName.TextContent = this.info.Name;
        // Layout and area are joined by three spaces; for example, layout L and area 90 give "L
        // 90.00 ㎡".
        content.TextContent = this.info.HouseLayout + "   " + (this.info.InnerArea.ToString("F2") + " ㎡");
        City city = ConfigHelper.Citys.Find((City c) => c.Id == info.CityId);

        string cityName = string.Empty;
        if(city != null)
        {
            cityName = city.Name;
        }
        // Each estate or layout name that is present gets a dash in front, and an unknown city
        // becomes an empty string.
        zone.TextContent = string.Format("{0}{1}{2}"
            , cityName
             , string.IsNullOrEmpty(this.info.EstateName) ? string.Empty : "-" + this.info.EstateName
             , string.IsNullOrEmpty(this.info.HouseLayoutName) ? string.Empty : "-" + this.info.HouseLayoutName);

        explainText.TextContent = this.info.Description;

        DateTime time;

        // The date fields are updated only when ModifyTime parses; otherwise they keep their
        // previous text.
        if (DateTime.TryParse(info.ModifyTime, out time))
        {
            this.time.TextContent = time.TimeOfDay.ToString();
            day.TextContent = time.Day.ToString();
            this.month.TextContent = time.Month.ToString() + "月";
            year.TextContent = time.Year.ToString();
        }
    }
    void OpenPic(GameObject go)
    {
        if (info != null)
            Singleton<MyDesignModel>.Instance.OpenPic(info);
    }

    void EditPlan(GameObject go)
    {
        if (info != null)
            Singleton<MyDesignModel>.Instance.EditPlan(info);
    }

    void OpenPlan(GameObject go)
    {
        if (info != null)
            Singleton<MyDesignModel>.Instance.OpenPlan(info);
    }

    void OnDecorationListButtonClick(GameObject go)
    {
        if (info != null)
            Singleton<MyDesignModel>.Instance.DecorationPlan(info);
    }

    void CopyPlan(GameObject go)
    {
        if (info != null)
            Singleton<MyDesignModel>.Instance.CopyPlan(info, (HousePlanInfo copyInfo) => {
                Singleton<PersonalModel>.Instance.designList.Insert(0, copyInfo);

                Transform modeTrans = transform.parent;
                Transform itemComponentInstance = GameObject.Instantiate(modeTrans.GetChild(0).gameObject).transform;
                itemComponentInstance.name = copyInfo.Id;
                UnityEngine.UI.LayoutElement layout = itemComponentInstance.GetComponent<UnityEngine.UI.LayoutElement>();
                layout.preferredHeight = 0f;
                itemComponentInstance.SetParent(modeTrans, false);
                itemComponentInstance.SetAsFirstSibling();
                DOTween.To(x => layout.preferredHeight = x, 0f, 434f, 0.5f).OnComplete(delegate
                {
                    itemComponentInstance.GetComponent<SingleDesignView>().FillData(copyInfo);
                }).Play();
            });

    }

    void DeletePlan(GameObject go)
    {
        if (info != null)
            Singleton<MyDesignModel>.Instance.DeletePlan(info, () => {
                foreach (Transform tran in transform)
                {
                    tran.gameObject.SetActive(false);
                }
                UnityEngine.UI.LayoutElement layout = GetComponent<UnityEngine.UI.LayoutElement>();
                DOTween.To(x => layout.preferredHeight = x, layout.preferredHeight, 0f, 0.5f).OnComplete(delegate {
                    Singleton<PersonalModel>.Instance.designList.Remove(info);
                    DestroyImmediate(this.gameObject);
                }).Play();

            });
    }

    void ExportPlan(GameObject go)
    {
        if (info != null)
        {
            FileBrowserController controller = Singleton<UIManager>.Instance.GetController(UIType.FileBrowserView) as FileBrowserController;
            Singleton<UIManager>.Instance.ShowUI(UIType.FileBrowserView, null, FileBrowserModel.FileBrowserType.Directory, string.Empty);
            controller.Callback = delegate (string s)
            {
                Singleton<MyDesignModel>.Instance.ExportPlan(info, s, string.Empty);
            };
        }
    }
}
