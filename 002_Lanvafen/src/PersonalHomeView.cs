/*
 * Loads a designer's home page from the server and fills in the name, QR code, working years,
 * location, styles, introduction and concept. It then builds one card per recommended design, in
 * the order given by the underscore-separated DesignsOrder ids. The list of house plans is fetched
 * once and cached in PersonalModel; later opens reuse that cache. The recommended grid always
 * keeps the add button as its last child, so every count, layout size and saved order works on
 * childCount - 1 cards. Cards are added from a selection panel and removed with a delete tween. On
 * submit, the ids are joined back into the same underscore format.
 */
using DG.Tweening;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using Lanvafen.Http;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PersonalHomeView : PersonalNextView
{
    public InputField homeName;
    public RawImage qrCode;
    public InputField selfIntroduction;
    public InputField designConcept;
    public Transform recommendWorksGrid;
    public GameObject submitBtn;
    public GameObject qrCodeObject;
    public GameObject addRecommendWorkBtn;
    public GameObject viewContent;
    public GameObject workSelectPanel;
    public GameObject worksContent;
    public GameObject cancelSelectWorkBtn;
    public Transform workSelectGrid;
    public GameObject workSelectViewContent;
    public Text introductionWordCount;
    public Text conceptWordCount;
    public GameObject recommendWorkTemplate;
    public RawImage noneImageTemplate;
    public Image blueBg;
    public Image orangeBg;
    public Text designYear;
    public Text location;
    public Text expertStyle;
    public Image introductionInputMask;
    public Image conceptInputMask;
    public Image nameInputMask;
    /// <summary>
    /// Plans the user can recommend, either just fetched or taken from the PersonalModel cache.
    /// </summary>
    List<HousePlanInfo> myHousePlans;
    static Action<Empty, HTTPStatus> apl;
    /// <summary>
    /// Stays true until the selection panel's cards are first built in OnAddRecommendWorkBtnClick.
    /// Before that, dicAllWorks is empty.
    /// </summary>
    bool isFirstSelect = true;
    /// <summary>
    /// Maps each card in recommendWorksGrid to the id of its house plan. The add button has no
    /// entry.
    /// </summary>
    Dictionary<GameObject, string> dicRecommendWorks = new Dictionary<GameObject, string>();
    /// <summary>
    /// Maps each card in workSelectGrid to the id of its house plan. It is filled once, when the
    /// selection panel is first built.
    /// </summary>
    Dictionary<GameObject, string> dicAllWorks = new Dictionary<GameObject, string>();

    // Update is called once per frame
    void Update()
    {
        // Runs only while the selection panel is fully shown and a left click starts. The panel is
        // then faded out and deactivated through the callback passed to IsHitUI.
        if (workSelectPanel.GetComponent<CanvasGroup>().alpha == 1 && Input.GetMouseButtonDown(0))
        {
            UIUtility.IsHitUI(worksContent.transform, null, () =>
            {
                workSelectPanel.GetComponent<CanvasGroup>().DOFade(0f, 0.2f)
                .OnComplete(() =>
                {
                    workSelectPanel.gameObject.SetActive(false);
                });
            });
        }
    }
    protected override void WhenStart()
    {
        base.WhenStart();

        // Show sends its requests first; SetUIClickEvent then wires the buttons and input masks.
        Show();
        SetUIClickEvent();
    }

    void Show()
    {
        APIHelper.DoWaiting();

        APIHelper.GetDesignerHome((r, s) =>
        {
            if (s == HTTPStatus.OK)
            {
                if (!string.IsNullOrEmpty(r.Name))
                {
                    homeName.text = r.Name;
                }
                if(!string.IsNullOrEmpty(r.Link))
                {
                    // Encodes the link as a 256 by 256 QR texture, and reveals the QR object only
                    // when a link exists.
                    qrCode.texture = QrCode.Encoding(r.Link, 256, 256);
                    qrCodeObject.SetActive(true);
                }
                designYear.text = r.WorkingYears + "年 <color=#475561FF>(如需修改认证信息，请重新认证)</color>";
                location.text = string.IsNullOrEmpty(r.Location) ? "未知" : r.Location;
                // StyleIds is a list of ids joined by '_'. A segment that is not a number is
                // appended as raw text, and "、" separates entries after the first. For example,
                // "3_x" shows the name of style 3, then "、x".
                if (!string.IsNullOrEmpty(r.StyleIds))
                {
                    string[] styles = r.StyleIds.Split('_');
                    for (int i = 0; i < styles.Length; i++)
                    {
                        int styleId;
                        if (!int.TryParse(styles[i], out styleId))
                        {
                            // expertStyle.text is appended to, never cleared, so each name is
                            // added to whatever the label already holds.
                            expertStyle.text += (i == 0 ? styles[i] : ("、" + styles[i]));
                            continue;
                        }
                        // Find returns null for an id missing from the config, and such an id is
                        // skipped.
                        Style data = ConfigHelper.Category.Styles.Find(x => x.Id == int.Parse(styles[i]));
                        if (data == null) continue;
                        expertStyle.text += (i == 0 ? data.Name : ("、" + data.Name));
                    }
                }
                else
                {
                    expertStyle.text = "未知";
                }

                if (!string.IsNullOrEmpty(r.Profile))
                {
                    selfIntroduction.text = r.Profile;
                }
                if (!string.IsNullOrEmpty(r.Concept))
                {
                    designConcept.text = r.Concept;
                }

                // The plans are fetched only on the first request. That branch also clears the
                // flag, so later visits take the else branch and reuse designList.
                if (Singleton<PersonalModel>.Instance.isFirstRequestDesignList)
                {
                    APIHelper.GetHousePlans(1, (result, status) =>
                    {
                        if (status == HTTPStatus.OK)
                        {
                            List<HousePlanInfo> c = new List<HousePlanInfo>();
                            // Copies the result in reverse order before caching it.
                            for (int i = result.Count - 1; i >= 0; i--)
                            {
                                c.Add(result[i]);
                            }
                            myHousePlans = c;
                            Singleton<PersonalModel>.Instance.designList = c;
                            Singleton<PersonalModel>.Instance.isFirstRequestDesignList = false;

                            if (!string.IsNullOrEmpty(r.DesignsOrder))
                            {
                                // Each id in DesignsOrder becomes one card, in the same order.
                                // That order is what OnSubmitBtnClick later writes back.
                                string[] designArray = r.DesignsOrder.Split('_');
                                for (int i = 0; i < designArray.Length; i++)
                                {
                                    HousePlanInfo designInfo = myHousePlans.Find(x => x.Id == designArray[i]);
                                    // An id not found among the plans is skipped, and the later
                                    // ids are still shown.
                                    if (designInfo == null) continue;
                                    if (designInfo.Removed) continue;

                                    Transform template = InstantiateTemplate(recommendWorkTemplate, recommendWorksGrid);
                                    UIClickListener.Get(template.Find("Delete").gameObject).ClickHandler = OnDeleteRecommendWorkBtnClick;
                                    // The card's own Button is disabled here; its Delete child is
                                    // wired separately.
                                    template.GetComponent<Button>().enabled = false;
                                    template.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                                    dicRecommendWorks.Add(template.gameObject, designArray[i]);
                                    if (!string.IsNullOrEmpty(designInfo.Thumb))
                                    {
                                        RawImage rawImage = template.Find("RawImage").GetComponent<RawImage>();
                                        MJTextureLoader mjTexLoader = new MJTextureLoader();
                                        // The indexer's return value is assigned right away, and
                                        // the callback assigns the loaded texture again when it
                                        // arrives.
                                        rawImage.texture = mjTexLoader[ConfigHelper.WebConfig.PicturePath + designInfo.Thumb, (tex) => { rawImage.texture = tex; }];
                                    }
                                    if (ConfigHelper.WebConfig != null)
                                    {
                                        // An unknown CityId gives a null name, shown as the unknown
                                        // label; CityId of 0 or less shows the unknown label too.
                                        string city = designInfo.CityId > 0 ? ConfigHelper.Citys.Where(x => x.Id == designInfo.CityId).Select(x => x.Name).FirstOrDefault() : "未知";
                                        template.Find("Title").GetComponent<Text>().text = designInfo.Name;
                                        template.Find("Location").GetComponent<Text>().text = string.IsNullOrEmpty(city) ? "未知" : (city + designInfo.Name);
                                        template.Find("HouseType").GetComponent<Text>().text = designInfo.HouseLayoutName;
                                        template.Find("Area").GetComponent<Text>().text = designInfo.InnerArea.ToString() + "㎡";
                                        template.Find("DetailDescribe").GetComponent<Text>().text = designInfo.Description;
                                    }
                                }
                                // Keeps the add button after the newly created cards, so it stays
                                // last in the grid.
                                addRecommendWorkBtn.transform.SetAsLastSibling();
                            }
                            // These three calls resize the grid and the scroll content and move
                            // the save button, all from the grid's current child count.
                            SetRecommendedWorksGrid();
                            SetViewContent();
                            SetSaveBtnPos();
                        }
                    });
                }
                else
                {
                    // Same card building as the first-request branch, but from the cached plan
                    // list.
                    myHousePlans = Singleton<PersonalModel>.Instance.designList;
                    if (!string.IsNullOrEmpty(r.DesignsOrder))
                    {
                        string[] designArray = r.DesignsOrder.Split('_');
                        for (int i = 0; i < designArray.Length; i++)
                        {
                            HousePlanInfo designInfo = myHousePlans.Find(x => x.Id == designArray[i]);
                            if (designInfo == null) continue;
                            Transform template = InstantiateTemplate(recommendWorkTemplate, recommendWorksGrid);
                            UIClickListener.Get(template.Find("Delete").gameObject).ClickHandler = OnDeleteRecommendWorkBtnClick;
                            template.GetComponent<Button>().enabled = false;
                            template.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                            dicRecommendWorks.Add(template.gameObject, designArray[i]);
                            if (!string.IsNullOrEmpty(designInfo.Thumb))
                            {
                                RawImage rawImage = template.Find("RawImage").GetComponent<RawImage>();
                                MJTextureLoader mjTexLoader = new MJTextureLoader();
                                rawImage.texture =  mjTexLoader[ConfigHelper.WebConfig.PicturePath + designInfo.Thumb, (tex) => { rawImage.texture = tex; }];
                            }
                            if (ConfigHelper.WebConfig != null)
                            {
                                string city = designInfo.CityId > 0 ? ConfigHelper.Citys.Where(x => x.Id == designInfo.CityId).Select(x => x.Name).FirstOrDefault() : "未知";
                                template.Find("Title").GetComponent<Text>().text = designInfo.Name;
                                template.Find("Location").GetComponent<Text>().text = string.IsNullOrEmpty(city) ? "未知" : (city + designInfo.Name);
                                template.Find("HouseType").GetComponent<Text>().text = designInfo.HouseLayoutName;
                                template.Find("Area").GetComponent<Text>().text = designInfo.InnerArea.ToString() + "㎡";
                                template.Find("DetailDescribe").GetComponent<Text>().text = designInfo.Description;
                            }
                        }
                        addRecommendWorkBtn.transform.SetAsLastSibling();
                    }
                    SetRecommendedWorksGrid();
                    SetViewContent();
                    SetSaveBtnPos();
                }
            }
        });
    }

    void OnHomeNameMaskClick(GameObject go)
    {
        homeName.ActivateInputField();
    }

    void OnIntroductionMaskClick(GameObject go)
    {
        selfIntroduction.ActivateInputField();
    }

    void OnDesignConceptMaskClick(GameObject go)
    {
        designConcept.ActivateInputField();
    }

    void OnSubmitBtnClick(GameObject go)
    {
        string designsOrder = string.Empty;
        // Stops one short of childCount so the trailing add button is skipped. The result is plan
        // ids joined by '_', with no leading separator; for example, "a_b_c" for three cards.
        for (int i = 0; i < recommendWorksGrid.childCount - 1; i++)
        {
            designsOrder += (i == 0 ? dicRecommendWorks[recommendWorksGrid.GetChild(i).gameObject] : ("_" + dicRecommendWorks[recommendWorksGrid.GetChild(i).gameObject]));
        }
        APIHelper.DoWaiting();
        // The response callback is empty, so nothing on the page changes after saving.
        APIHelper.ModifyDesignerHome(homeName.text, selfIntroduction.text, designConcept.text, designsOrder, (r, s) => {}); 
    }

    void OnCancelSelectWorkBtnClick(GameObject go)
    {
        workSelectPanel.GetComponent<CanvasGroup>().DOFade(0f, 0.2f)
        .OnComplete(() =>
        {
            workSelectPanel.SetActive(false);
        });
    }

    void OnWorkClick(GameObject go)
    {
        // The clicked card from the selection panel is cloned into the recommended grid. SetParent
        // with false keeps the clone's local layout values.
        GameObject newCell = GameObject.Instantiate(go);
        newCell.transform.SetParent(recommendWorksGrid, false);

        #region tween
        CanvasGroup newCellCg = newCell.transform.GetComponent<CanvasGroup>();
        newCellCg.alpha = 0f;
        newCellCg.DOFade(1f, 1.5f);
        newCell.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
        newCell.GetComponent<Button>().enabled = false;
        GameObject deleteBtn = newCell.transform.Find("Delete").gameObject;
        deleteBtn.SetActive(true);
        UIClickListener.Get(deleteBtn).ClickHandler = OnDeleteRecommendWorkBtnClick;
        #endregion

        // The clone takes the plan id of its source card. This lets a later delete find the source
        // card again through GetWorkByID.
        dicRecommendWorks.Add(newCell, dicAllWorks[go]);
        // The source card is marked with the blue "recommended" flag, and its click handler is
        // cleared so the same plan cannot be added twice.
        GameObject maskObject = go.transform.Find("UnableSelectFlag").gameObject;
        maskObject.SetActive(true);
        maskObject.GetComponent<Image>().sprite = blueBg.sprite;
        maskObject.transform.Find("Text").GetComponent<Text>().text = "已推荐";
        UIClickListener.Get(go).ClickHandler = null;
        SetSelectViewContent();
        SetSelectViewGrid();
        SetRecommendedWorksGrid();
        SetViewContent();
        SetSaveBtnPos();
        // Moves the add button back to last place after the new card is parented, so submit and
        // the layout math still leave it out.
        addRecommendWorkBtn.transform.SetAsLastSibling();
        workSelectPanel.GetComponent<CanvasGroup>().DOFade(0f, 0.2f)
        .OnComplete(() =>
        {
            // The source card's Button is disabled only once the panel's fade-out completes.
            go.GetComponent<Button>().enabled = false;
            workSelectPanel.SetActive(false);
        });
    }

    void OnDeleteRecommendWorkBtnClick(GameObject go)
    {
        // The sibling index is read before the card is destroyed. The tween below starts from that
        // index.
        int goSibling = go.transform.parent.GetSiblingIndex();
        // The selection cards exist only after the panel has been built once, so before that there
        // is no source card to re-enable. Otherwise the source card's flag is hidden and its click
        // handler and Button are restored, making the plan selectable again.
        if(!isFirstSelect)
        {
            GameObject recommendWork = GetWorkByID(dicRecommendWorks[go.transform.parent.gameObject]);
            recommendWork.transform.Find("UnableSelectFlag").gameObject.SetActive(false);
            UIClickListener.Get(recommendWork).ClickHandler = OnWorkClick;
            recommendWork.GetComponent<Button>().enabled = true;
        }
        dicRecommendWorks.Remove(go.transform.parent.gameObject);
        // With at most one child, there is nothing to slide, so the grid is resized at once
        // without a tween.
        if(recommendWorksGrid.childCount <= 1)
        {
            DestroyImmediate(go.transform.parent.gameObject);
            SetViewContent();
            SetRecommendedWorksGrid();
        }
        else
        {

            #region tween
            // The layout group is disabled so it does not override the manual position tweens.
            recommendWorksGrid.GetComponent<GridLayoutGroup>().enabled = false;
            // DestroyImmediate removes the card at once, so childCount and GetChild in the loop
            // below already skip it.
            DestroyImmediate(go.transform.parent.gameObject);
            // Every sibling after the removed card, including the add button, slides up by one row
            // height of 333.34 over 0.5 s.
            for (int i = goSibling; i < recommendWorksGrid.childCount; i++)
            {
                // Only the last child's tween re-enables the layout group and resizes the view
                // when it finishes.
                if (i == recommendWorksGrid.childCount - 1)
                {
                    recommendWorksGrid.GetChild(i).GetComponent<RectTransform>()
                        .DOAnchorPosY(recommendWorksGrid.GetChild(i).GetComponent<RectTransform>().anchoredPosition.y + 333.34f, .5f)
                        .OnComplete(() => 
                        {
                            recommendWorksGrid.GetComponent<GridLayoutGroup>().enabled = true;
                            SetViewContent();
                            SetRecommendedWorksGrid();
                        });
                }
                else
                {
                    recommendWorksGrid.GetChild(i).GetComponent<RectTransform>()
                        .DOAnchorPosY(recommendWorksGrid.GetChild(i).GetComponent<RectTransform>().anchoredPosition.y + 333.34f, .5f);
                }
            }
            #endregion
        }
        RectTransform submitBtnRt = submitBtn.GetComponent<RectTransform>();
        // The save button moves up by one row as well, matching the row that was removed.
        submitBtnRt.DOAnchorPosY(submitBtnRt.anchoredPosition.y + 333.34f, .5f);
    }

    void OnAddRecommendWorkBtnClick(GameObject go)
    {
        // Stops with a message when there are no plans to choose from.
        if (myHousePlans == null || myHousePlans.Count < 1)
        {
            MessageBoxView.DisplayWithContent("提示", "暂无可以添加的设计作品", string.Empty, "确定");
            return;
        }
        // The grid holds the cards plus the add button, so six children means five cards, the
        // stated maximum.
        if(recommendWorksGrid.childCount >= 6)
        {
            MessageBoxView.DisplayWithContent("提示", "最多添加5个推荐作品", string.Empty, "确定");
            return;
        }
        workSelectPanel.SetActive(true);
        workSelectPanel.GetComponent<CanvasGroup>().DOFade(1, 0.2f);
        // The selection cards are built only on the first open. Later opens reuse them, with their
        // flags updated by OnWorkClick and OnDeleteRecommendWorkBtnClick.
        if (isFirstSelect)
        {
            for (int i = 0; i < myHousePlans.Count; i++)
            {
                Transform template = InstantiateTemplate(recommendWorkTemplate, workSelectGrid);
                // The handler is added with += on a fresh clone. The two flagged cases below
                // overwrite it with null.
                UIClickListener.Get(template.gameObject).ClickHandler += OnWorkClick;
                dicAllWorks.Add(template.gameObject, myHousePlans[i].Id);
                RawImage rawImage = template.Find("RawImage").GetComponent<RawImage>();
                if (!string.IsNullOrEmpty(myHousePlans[i].Thumb))
                {
                    MJTextureLoader mjTexLoader = new MJTextureLoader();
                    rawImage.texture = mjTexLoader[ConfigHelper.WebConfig.PicturePath + myHousePlans[i].Thumb, (tex) => { rawImage.texture = tex; }];
                }
                // A plan whose city is not found in the config gets an empty name, which is shown
                // as the unknown label.
                City city = ConfigHelper.Citys.Find(x => x.Id == myHousePlans[i].CityId);
                string cityName = string.Empty;
                if (city != null)
                {
                    cityName = city.Name;
                }
                template.Find("Title").GetComponent<Text>().text = myHousePlans[i].Name;
                template.Find("Location").GetComponent<Text>().text = cityName == string.Empty ? "未知" : cityName;
                template.Find("HouseType").GetComponent<Text>().text = myHousePlans[i].HouseLayoutName;
                template.Find("Area").GetComponent<Text>().text = myHousePlans[i].InnerArea.ToString() + "㎡";
                template.Find("DetailDescribe").GetComponent<Text>().text = myHousePlans[i].Description;
                template.Find("Delete").gameObject.SetActive(false);
                // An already recommended plan takes the blue flag. A plan with AccessLevel 1 that
                // is not recommended takes the orange "confidential" flag. Both kinds of card are
                // left unclickable.
                if (IsRecommendWork(myHousePlans[i].Id))
                {
                    template.Find("UnableSelectFlag").gameObject.SetActive(true);
                    template.Find("UnableSelectFlag").GetComponent<Image>().sprite = blueBg.sprite;
                    template.Find("UnableSelectFlag/Text").GetComponent<Text>().text = "已推荐";
                    UIClickListener.Get(template.gameObject).ClickHandler = null;
                    template.GetComponent<Button>().enabled = false;
                }
                else if(myHousePlans[i].AccessLevel == 1)
                {
                    template.Find("UnableSelectFlag").gameObject.SetActive(true);
                    template.Find("UnableSelectFlag").GetComponent<Image>().sprite = orangeBg.sprite;
                    template.Find("UnableSelectFlag/Text").GetComponent<Text>().text = "方案保密";
                    UIClickListener.Get(template.gameObject).ClickHandler = null;
                    template.GetComponent<Button>().enabled = false;
                }
            }
            SetSelectViewGrid();
            SetSelectViewContent();
            isFirstSelect = false;
        }
    }

    /// <summary>
    /// Returns the first selection card whose plan id matches, or null if none does; for example,
    /// before the panel has been built.
    /// </summary>
    GameObject GetWorkByID(string id)
    {
        GameObject go = null;
        foreach (KeyValuePair<GameObject, string> kv in dicAllWorks)
        {
            if(kv.Value == id)
            {
                go = kv.Key;
                break;
            }
        }
        return go;
    }

    /// <summary>
    /// Scans the ids of the current recommended cards; there is no index by id.
    /// </summary>
    bool IsRecommendWork(string id)
    {
        bool isRecommend = false;
        foreach (string v in dicRecommendWorks.Values)
        {
            if(v == id)
            {
                isRecommend = true;
                break;
            }
        }
        return isRecommend;
    }

    Transform InstantiateTemplate(GameObject template, Transform parent)
    {
        GameObject template_go = GameObject.Instantiate(template);
        template_go.transform.SetParent(parent, false);
        // The clone is activated whatever the state of the template, and it is returned as a
        // Transform so callers can Find its children directly.
        template_go.gameObject.SetActive(true);
        return template_go.transform;
    }

    void SetRecommendedWorksGrid()
    {
        // The grid height is one 333.34 row per child, including the add button. For example,
        // three cards plus the button give 4 × 333.34 = 1333.36.
        recommendWorksGrid.GetComponent<RectTransform>().sizeDelta = new Vector2(1577, recommendWorksGrid.childCount * 333.34f);
    }

    void SetViewContent()
    {
        // The content height is 2311.1 plus one row per card, leaving out the add button. For
        // example, four children give 3 × 333.34 + 2311.1 = 3311.12.
        viewContent.GetComponent<RectTransform>().sizeDelta = new Vector2(1868, (recommendWorksGrid.childCount - 1) * 333.34f + 2311.1f);
    }

    void SetSaveBtnPos()
    {
        // Places the save button one row lower for each card. For example, four children give y =
        // -1520 - 3 × 333.34 = -2520.02.
        submitBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(1.5f, -1000 - 520 - (recommendWorksGrid.childCount - 1) * 333.34f);
    }

    void SetSelectViewGrid()
    {
        // The selection grid height is one 329.91 row per selection card.
        workSelectGrid.GetComponent<RectTransform>().sizeDelta = new Vector2(1469, workSelectGrid.childCount * 329.91f);
    }

    void SetSelectViewContent()
    {
        // Up to three cards fit in the base height of 1048; each extra card adds a row. For
        // example, five cards give 1048 + 2 × 329.91 = 1707.82.
        workSelectViewContent.GetComponent<RectTransform>().sizeDelta = (workSelectGrid.childCount <= 3 ? new Vector2(1577, 1048) : new Vector2(1577, 1048 + (workSelectGrid.childCount - 3) * 329.91f));
    }

    void SetUIClickEvent()
    {
        UIClickListener.Get(addRecommendWorkBtn).ClickHandler = OnAddRecommendWorkBtnClick;
        UIClickListener.Get(cancelSelectWorkBtn).ClickHandler = OnCancelSelectWorkBtnClick;
        UIClickListener.Get(submitBtn).ClickHandler = OnSubmitBtnClick;
        // Each mask covers its input field until clicked. The click focuses the field and turns
        // off the mask's raycasts so the field gets the input, and onEndEdit turns the mask back
        // on.
        UIClickListener.Get(nameInputMask.gameObject).ClickHandler = delegate(GameObject go)
        {
            homeName.ActivateInputField();
            nameInputMask.raycastTarget = false;
        };
        homeName.onEndEdit.AddListener((s) => { nameInputMask.raycastTarget = true; });

        UIClickListener.Get(introductionInputMask.gameObject).ClickHandler = delegate (GameObject go)
        {
            selfIntroduction.ActivateInputField();
            introductionInputMask.raycastTarget = false;
        };
        selfIntroduction.onEndEdit.AddListener((s) => { introductionInputMask.raycastTarget = true; });

        UIClickListener.Get(conceptInputMask.gameObject).ClickHandler = delegate (GameObject go)
        {
            designConcept.ActivateInputField();
            conceptInputMask.raycastTarget = false;
        };
        designConcept.onEndEdit.AddListener((s) => { conceptInputMask.raycastTarget = true; });

        // The counters show the current character count against 300 and 100. They only update the
        // labels and do not limit the text.
        selfIntroduction.onValueChanged.AddListener((s) => { introductionWordCount.text = s.Length + "/300"; });
        designConcept.onValueChanged.AddListener((s) => { conceptWordCount.text = s.Length + "/100"; });
    }

}
