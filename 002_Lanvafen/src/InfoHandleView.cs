/*
 * Drives a Unity form that creates (operatingType -1) or edits (operatingType 1) a product: name,
 * brand, categories, style, tone, three sizes, tags, a picture and a model file. WhenAwake builds
 * the style and tone toggles from ConfigHelper.Category and starts caching the user's brands. The
 * controller then sets operatingType and oldGoodID and calls ShowGoodInfo, which resets the form
 * and, when editing, fills it from GetOwnGoodsDetail. Pickers built on demand feed
 * selectedCategorys and addTagList, a picked model is uploaded at once to get modelLink, and
 * OnSubmitClick validates and sends everything through APIHelper.AddGoods.
 */
using DG.Tweening;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using Lanvafen.Http;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds per-opening form state in private fields, many of which ShowGoodInfo resets before each
/// fill; the public fields are scene references.
/// </summary>
public class InfoHandleView : PersonalNextView
{
    public GameObject submitButton;
    public GridLayoutGroup styleGrid;
    public GridLayoutGroup toneGrid;
    public GridLayoutGroup classifyGrid;
    public GameObject authorityBar;
    public InputField nameInputField;
    public InputField brandInputField;
    public InputField lengthInputField;
    public InputField widthInputField;
    public InputField heightInputField;
    public GameObject viewContent;
    public ScrollRect viewScrollRect;
    public GameObject selectImageButton;
    public GameObject selectFileButton;
    public RawImage rawImage;
    public GameObject searchList;
    public GameObject createButton;
    public Text viewTitle;
    public GameObject notUploadPictureBg;
    public GameObject notUploadModelBg;
    public GameObject uploadedModelBg;
    public GameObject uploadSlider;
    public GameObject tagGrid;
    string[] tagArr;
    /// <summary>
    /// -1 creates a product, 1 edits the one with oldGoodID, and 0 makes submit send nothing.
    /// ShowGoodInfo reads it, so it must be set before that call.
    /// </summary>
    public int operatingType;
    /// <summary>
    /// Product id fetched for the edit form and sent as the first argument of AddGoods in edit
    /// mode.
    /// </summary>
    public int oldGoodID;
    /// <summary>
    /// Names of all the user's tags, filled asynchronously by CacheMyTags and listed in the tag
    /// picker.
    /// </summary>
    private List<string> myTags = new List<string>();
    /// <summary>
    /// Maximum length of a new tag's text; longer input shows a message and is not sent.
    /// </summary>
    private int tagCharLimit = 6;
    /// <summary>
    /// Tags toggled on in the picker; submit joins them with "_", so [a, b] is sent as "a_b".
    /// </summary>
    private List<string> addTagList = new List<string>();
    private string currentSelectedSecondCategory = string.Empty;
    /// <summary>
    /// Second-level category ids in pick order; GetCategorysID joins them for submit.
    /// </summary>
    private List<int> selectedCategorys = new List<int>();
    private ToggleButton[] styleTBS;
    private ToggleButton[] toneTBS;
    private ToggleButton[] authorityTBS;
    /// <summary>
    /// Ids from the last style and tone toggles pressed; 0 when none is picked.
    /// </summary>
    private int selectedStyleID;
    private int selectedColorID;
    private float viewContentHeight = 1294;
    /// <summary>
    /// Maps each filled classify entry to its second-level id so that removing the entry can find
    /// the id to drop.
    /// </summary>
    private Dictionary<GameObject, int> categorysDic = new Dictionary<GameObject, int>();
    private string currentSelectedFirstCategory;
    /// <summary>
    /// Picture bytes read from disk and sent with AddGoods; the picture has no separate upload.
    /// </summary>
    private byte[] imageFileByte;
    private byte[] modelFileByte;
    /// <summary>
    /// Maps the picture button to 0 and the model button to 1; SelectFile stores the value in
    /// fileBrowserType, which TakePhotoFinished reads.
    /// </summary>
    private Dictionary<GameObject, int> fileBrowserDic;
    /// <summary>
    /// ImageSuffix keeps its dot, as in ".png", while modelSuffix drops it, as in "fbx".
    /// </summary>
    private string ImageSuffix = string.Empty;
    private string modelSuffix = string.Empty;
    private int fileBrowserType = -1;
    private List<string> suggests;
    /// <summary>
    /// Brand name to id; names repeated by the server keep their first id. Submit sends -1 when the
    /// typed brand text is not a key.
    /// </summary>
    private Dictionary<string, int> ownBrandDic = new Dictionary<string, int>();
    private List<string> ownBrandList = new List<string>();
    private Text[] labels;
    /// <summary>
    /// The old* fields copy the loaded product when editing and are written only in the detail
    /// callback.
    /// </summary>
    private string oldName;
    private string oldCategory;
    private int oldStyleID;
    private int oldColorID;
    private int oldLength;
    private int oldWidth;
    private int oldHeight;
    private string oldTags;
    private bool isModelChanged;
    private bool isPictureChanged;
    private int oldBrandID;
    /// <summary>
    /// Server picture path, sent back in edit mode when no new picture was picked.
    /// </summary>
    private string imageLink;
    private string modelLink;
    /// <summary>
    /// Written by the upload progress callback and polled in Update, which moves the slider and
    /// ends the upload display.
    /// </summary>
    private float uploadProgress = 0;
    private bool isUploadingModel;
    protected override void WhenAwake()
    {
        base.WhenAwake();
        fileBrowserDic = new Dictionary<GameObject, int>();
        fileBrowserDic.Add(selectImageButton, 0);
        fileBrowserDic.Add(selectFileButton, 1);
        // Only starts the request; ownBrandDic stays empty until the response arrives.
        CacheMyBrands();
        // The items must exist before the toggle arrays are gathered, and their order follows the
        // config lists, which ShowOldGoodInfo indexes by position.
        ShowStyleAndToneClassify();
        styleTBS = styleGrid.transform.GetComponentsInChildren<ToggleButton>();
        toneTBS = toneGrid.transform.GetComponentsInChildren<ToggleButton>();
        new MyToggleGroup(styleTBS);
        new MyToggleGroup(toneTBS);
        // Inactive labels are included, so hidden suggestion rows are wired too.
        labels = searchList.GetComponentsInChildren<Text>(true);
        for (int i = 0; i < labels.Length; i++)
        {
            UIClickListener.Get(labels[i].gameObject).ClickHandler += OnResultItemClick;
        }
        searchList.gameObject.SetActive(false);
        (brandInputField as InputFieldFocus).OnFocus = OnPointFocus;
        brandInputField.onValueChanged.AddListener(OnBrandInputChanged);
        for (int i = 0; i < authorityBar.transform.childCount; i++)
        {
            authorityTBS = authorityBar.GetComponentsInChildren<ToggleButton>();
            new MyToggleGroup(authorityTBS);
        }
        // Both buttons share SelectFile, which tells them apart through fileBrowserDic.
        UIClickListener.Get(selectImageButton).ClickHandler = SelectFile;
        UIClickListener.Get(selectFileButton).ClickHandler = SelectFile;
        UIClickListener.Get(submitButton).ClickHandler = OnSubmitClick;
        // Shows the create-brand view and hides this view in its callback.
        UIClickListener.Get(createButton).ClickHandler += (g) => 
        {
            UIManager.Instance.ShowUI(UIType.CreateBrandView, () => { UIManager.Instance.HideUI(UIType.InfoHandleView); });
        };
    }

    protected override void WhenStart()
    {
        base.WhenStart();
        // The slider appears only once Update sees an upload in progress.
        uploadSlider.SetActive(false);
    }

    /// <summary>
    /// Fills the fields for operatingType and oldGoodID on each opening call (the controller's
    /// PassValue), after clearing those of the item shown before: empty to create, the product's
    /// own to edit.
    /// </summary>
    public void ShowGoodInfo()
    {
        // Children are destroyed last to first and immediately, so the grids are empty before this
        // call adds new entries.
        for (int i = classifyGrid.transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(classifyGrid.transform.GetChild(i).gameObject);
        }
        for (int i = tagGrid.transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(tagGrid.transform.GetChild(i).gameObject);
        }
        for (int i = 0; i < styleTBS.Length; i++)
        {
            styleTBS[i].IsOn(false);
        }
        for (int i = 0; i < toneTBS.Length; i++)
        {
            toneTBS[i].IsOn(false);
        }
        nameInputField.text = brandInputField.text = lengthInputField.text = widthInputField.text = heightInputField.text = string.Empty;
        selectedCategorys.Clear();
        categorysDic.Clear();
        addTagList.Clear();
        myTags.Clear();
        // 0 stands for no style or tone picked.
        selectedStyleID = selectedColorID = 0;
        oldTags = modelLink = imageLink = null;
        imageFileByte = null;
        isPictureChanged = isModelChanged = false;
        // Creating starts with one classify entry in its add state and shows no picture or model.
        if (operatingType == -1)
        {
            rawImage.gameObject.SetActive(false);
            notUploadPictureBg.SetActive(true);
            notUploadModelBg.SetActive(true);
            uploadedModelBg.SetActive(false);
            var go = Instantiate(Resources.Load("UI/Prefabs/InfoViewClassfySingleItem")) as GameObject;
            go.transform.SetParent(classifyGrid.transform, false);
            ShowAddButtonOfTag(go.transform);
        }
        else if (operatingType == 1)
        {
            // Editing shows the picture and model as present; ShowOldGoodInfo fills in the rest
            // when its request returns.
            rawImage.gameObject.SetActive(true);
            notUploadPictureBg.SetActive(false);
            notUploadModelBg.SetActive(false);
            uploadedModelBg.SetActive(true);
            ShowOldGoodInfo();
        }
        // oldTags, cleared above, is only set inside the asynchronous detail callback, so the tag
        // grid gets only its "add" slot here.
        ShowGoodTag(oldTags);
        // myTags was cleared above and is refilled from the server.
        CacheMyTags();
    }

    private void Update()
    {
        // isUploadingModel is set by the progress callback of the model upload in
        // TakePhotoFinished.
        if (isUploadingModel)
        {
            uploadSlider.SetActive(true);
            uploadSlider.GetComponent<Slider>().value = uploadProgress;
            // The upload display ends only when the reported progress equals exactly 1.
            if (uploadProgress == 1)
            {
                uploadSlider.SetActive(false);
                notUploadModelBg.SetActive(false);
                uploadedModelBg.SetActive(true);
                isUploadingModel = false;
            }
        }
        // While the suggestion list is open, a press outside the brand field goes to
        // UIUtility.IsHitUI with a callback that hides the list.
        if (searchList.activeSelf == true)
        {
            if (Input.GetMouseButton(0) == true)
            {
                if (UIUtility.IsHitUI(brandInputField.transform) == false)
                {
                    if (UIUtility.IsHitUI(searchList.transform, null, () => { searchList.SetActive(false); }) == true) return;
                }
            }

        }
    }

    public void OnSubmitClick(GameObject gameObject)
    {
        // Checks run in order and stop at the first failure, reported through
        // HTTPEvents.ErrorHandle with code -1.
        if (string.IsNullOrEmpty(nameInputField.text) == true)
        {
            HTTPEvents.ErrorHandle(-1, "名称不能为空！");
            return;
        }
        // At least one category must be picked, since GetCategorysID is empty otherwise.
        if (string.IsNullOrEmpty(GetCategorysID()) == true)
        {
            HTTPEvents.ErrorHandle(-1, "请选择分类！");
            return;
        }
        var length = 0;
        var width = 0;
        var height = 0;
        // All three sizes must parse as integers above 0: "12", "0", "5" fails on the width.
        if (int.TryParse(lengthInputField.text, out length) == false || int.TryParse(widthInputField.text, out width) == false || int.TryParse(heightInputField.text, out height) == false || length <= 0 || width <= 0 || height <= 0)
        {
            HTTPEvents.ErrorHandle(-1, "请填写有效尺寸！");
            return;
        }
        // modelLink comes from the server in edit mode, and from the upload once a model is
        // picked.
        if (string.IsNullOrEmpty(modelLink) == true)
        {
            HTTPEvents.ErrorHandle(-1, "模型文件未上传！");
            return;
        }
        // Creating passes operatingType itself, -1, where editing passes oldGoodID.
        if (operatingType == -1)
        {
            APIHelper.DoWaiting();
            // The brand id is -1 when the typed text is not one of the cached brand names.
            APIHelper.AddGoods(operatingType, nameInputField.text, GetCategorysID(), selectedStyleID, selectedColorID, length, width, height, modelLink, null, string.Empty, string.Empty, imageFileByte, ImageSuffix, 0, ownBrandDic.ContainsKey(brandInputField.text) ? ownBrandDic[brandInputField.text] : -1, string.Join("_", addTagList.ToArray()), 1, (result, status) =>
            {
                // On failure the form stays open with its values.
                if (status == HTTPStatus.OK)
                {
                    UIManager.Instance.BackUI();
                }
            });
        }
        else if (operatingType == 1 && isOldGoodInfoChanged() == true)
        {
            // isOldGoodInfoChanged returns true, so every edit-mode submit sends the request.
            APIHelper.DoWaiting();
            // With a new picture, an empty link plus the new bytes and suffix are sent; otherwise
            // the old link is sent with no bytes.
            APIHelper.AddGoods(oldGoodID, nameInputField.text, GetCategorysID(), selectedStyleID, selectedColorID, length, width, height, modelLink, null, string.Empty, isPictureChanged == true ? string.Empty : imageLink, isPictureChanged == true ? imageFileByte : null, isPictureChanged == true ? ImageSuffix : string.Empty, 0, ownBrandDic.ContainsKey(brandInputField.text) ? ownBrandDic[brandInputField.text] : -1, string.Join("_", addTagList.ToArray()), 1, (result, status) =>
            {
                if (status == HTTPStatus.OK)
                {
                    UIManager.Instance.BackUI();
                }
            });
        }
        else if (operatingType == 0)
        {
            // operatingType 0 sends nothing.
            return;
        }
    }

    public void OnCloseBrandButtonClick(GameObject go)
    {
        // go is the picker's close button; the whole BrandSelectView around it is destroyed.
        Destroy(go.GetComponentInParent<BrandSelectView>().gameObject);
    }

    public void OnAddClassifyButtonClick(GameObject go)
    {
        currentSelectedSecondCategory = string.Empty;
        var panel = Instantiate(Resources.Load("UI/Prefabs/BrandSelectView")) as GameObject;
        UIClickListener.Get(panel.transform.Find("Close").gameObject).ClickHandler = OnCloseBrandButtonClick;
        // The panel is parented to this view's own GameObject, not to the clicked button.
        panel.transform.SetParent(gameObject.transform, false);
        // One row per first-level category, its second-level buttons laid out left to right.
        for (int i = 0; i < ConfigHelper.Category.Categorys.Count; i++)
        {
            // xPos restarts at 199.5 for each row.
            float xPos = 199.5f;
            var item = Instantiate(Resources.Load("UI/Prefabs/BrandSelectSingleItem")) as GameObject;
            item.transform.SetParent(panel.transform.Find("BrandSelectView/Grid"), false);
            item.transform.Find("FirstLevelButton/Text").GetComponent<Text>().text = ConfigHelper.Category.Categorys[i].Name;
            for (int j = 0; j < ConfigHelper.Category.Categorys[i].SecondLevels.Count; j++)
            {
                var obj = Instantiate(Resources.Load("UI/Prefabs/SecondLevelButton")) as GameObject;
                obj.GetComponentInChildren<Text>().text = ConfigHelper.Category.Categorys[i].SecondLevels[j].Name;
                obj.transform.SetParent(item.transform, false);
                int currentCount = ConfigHelper.Category.Categorys[i].SecondLevels[j].Name.Length;
                // Buttons are 58 plus 31 per character wide; halfWidth uses integer division, so 3
                // characters give a width of 151 and a halfWidth of 75.
                float halfWidth = (58 + currentCount * 31) / 2;
                // Each center sits 26 past the previous button's right side plus half its own
                // width: from 199.5, a 3-character button is centered at 300.5 and xPos ends at
                // 375.5.
                xPos += 26 + halfWidth;
                obj.GetComponent<RectTransform>().anchoredPosition = new Vector2(xPos, 0);
                xPos += halfWidth;
                obj.GetComponent<RectTransform>().sizeDelta = new Vector2(58 + currentCount * 31, 58);
                obj.GetComponent<ToggleButton>().ClickAction = OnTagButtonClick;
            }
        }
        // All second-level buttons of the panel share one toggle group.
        ToggleButton[] tbs = panel.GetComponentsInChildren<ToggleButton>();
        new MyToggleGroup(tbs);
    }

    public void OnTagButtonClick(GameObject go)
    {
        currentSelectedSecondCategory = go.GetComponentInChildren<Text>().text;
        // The first-level name comes from the row's FirstLevelButton, a sibling of the pressed
        // button.
        currentSelectedFirstCategory = go.transform.parent.Find("FirstLevelButton").GetComponentInChildren<Text>().text;
        var panel = go.GetComponentInParent<BrandSelectView>().transform;
        // The panel stops taking clicks at once and is destroyed after a 0.3 s fade, whether or
        // not the pick is kept.
        panel.GetComponent<CanvasGroup>().blocksRaycasts = false;
        panel.GetComponent<CanvasGroup>().DOFade(0, 0.3f).OnComplete(() => { Destroy(go.GetComponentInParent<BrandSelectView>().gameObject); }).Play();
        if (currentSelectedSecondCategory != string.Empty)
        {
            // Entries are found by name, so a pick maps to the first matching first- and
            // second-level entries in the config.
            var first = ConfigHelper.Category.Categorys.Find(m => m.Name == currentSelectedFirstCategory);
            var second = first.SecondLevels.Find(m => m.Name == currentSelectedSecondCategory);
            // A category already picked is ignored.
            if (selectedCategorys.Contains(second.Id) == true) return;
            selectedCategorys.Add(second.Id);
            // The grid's last child is the add slot; it becomes the filled entry and a new add
            // slot is appended after it.
            var current = classifyGrid.transform.GetChild(classifyGrid.transform.childCount - 1).gameObject;
            ShowRemoveButtonOfTag(current.transform);
            current.GetComponentInChildren<Text>().text = currentSelectedFirstCategory + "-" + currentSelectedSecondCategory;
            var go2 = Instantiate(Resources.Load("UI/Prefabs/InfoViewClassfySingleItem")) as GameObject;
            go2.transform.SetParent(classifyGrid.transform, false);
            ShowAddButtonOfTag(go2.transform);
            // After the append, the filled entry is second to last.
            categorysDic.Add(classifyGrid.transform.GetChild(classifyGrid.transform.childCount - 2).gameObject, second.Id);
            // Relayout: classify grid height, then tag block position below it, then scroll
            // content height.
            AdjustClassifyView();
            AdjustTagPosition();
            AdjustContentView();
        }

    }

    public void OnRemoveButtonClick(GameObject go)
    {
        // go is the entry's Remove button, so its parent is the entry keyed in categorysDic.
        selectedCategorys.Remove(categorysDic[go.transform.parent.gameObject]);
        // DestroyImmediate lets the layout calls below see the reduced child count; Destroy only
        // takes effect at the end of the frame.
        DestroyImmediate(go.transform.parent.gameObject);
        AdjustClassifyView();
        AdjustTagPosition();
        AdjustContentView();
    }

    private void OnResultItemClick(GameObject go)
    {
        // "无" is the label shown when nothing matches; picking it clears the brand field.
        brandInputField.text = go.GetComponent<Text>().text == "无" ? string.Empty : go.GetComponent<Text>().text;
        searchList.SetActive(false);
    }

    private void OnBrandInputChanged(string key)
    {
        // Case-sensitive substring match on the cached names; an empty key matches every brand.
        suggests = ownBrandList.FindAll(m => m.Contains(key));
        // At most 10 suggestions are shown, and labels past the last one are hidden.
        int max = suggests.Count > 10 ? 10 : suggests.Count;
        Text[] resultLabels = searchList.GetComponentsInChildren<Text>(true);
        // With no match only the first label stays, reading "无".
        if (max == 0)
        {
            resultLabels[0].gameObject.SetActive(true);
            resultLabels[0].text = "无";
            for (int i = 1; i < resultLabels.Length; i++)
            {
                resultLabels[i].gameObject.SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < max; i++)
            {
                resultLabels[i].gameObject.SetActive(true);
                resultLabels[i].text = suggests[i];
            }
            for (int i = max; i < resultLabels.Length; i++)
            {
                resultLabels[i].gameObject.SetActive(false);
            }
        }
    }

    private void OnPointFocus()
    {
        searchList.SetActive(true);
        // On focus the first 10 cached brands are listed unfiltered.
        int max = ownBrandList.Count > 10 ? 10 : ownBrandList.Count;
        Text[] resultLabels = searchList.GetComponentsInChildren<Text>(true);
        // With no cached brands the first label is shown with whatever text it already had.
        if (max == 0)
        {
            resultLabels[0].gameObject.SetActive(true);
            for (int i = 1; i < resultLabels.Length; i++)
            {
                resultLabels[i].gameObject.SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < max; i++)
            {
                resultLabels[i].gameObject.SetActive(true);
                resultLabels[i].text = ownBrandList[i];
            }
            for (int i = max; i < resultLabels.Length; i++)
            {
                resultLabels[i].gameObject.SetActive(false);
            }
        }
    }

    public void OnStyleButtonClick(GameObject go)
    {
        // Ids come from InfoViewStyleSingleItem, set when ShowStyleAndToneClassify built the
        // items.
        selectedStyleID = go.GetComponent<InfoViewStyleSingleItem>().styleID;
    }

    public void OnToneButtonClick(GameObject go)
    {
        selectedColorID = go.GetComponent<InfoViewStyleSingleItem>().toneID;
    }

    private void OnSelectTagButtonClick(GameObject go)
    {
        // The picker sits over the scroll view: one toggle per cached tag, then an add entry.
        GameObject tagSelectView = Instantiate(Resources.Load("UI/Prefabs/TagSelectView")) as GameObject;
        tagSelectView.transform.SetParent(viewScrollRect.transform, false);
        UIClickListener.Get(tagSelectView.transform.Find("CancelButton").gameObject).ClickHandler = OnCancelButtonClickOfTagView;
        UIClickListener.Get(tagSelectView.transform.Find("ConfirmButton").gameObject).ClickHandler = OnConfirmButtonClickOfTagView;
        for (int i = 0; i < myTags.Count; i++)
        {
            var tagOfTagSelectView = Instantiate(Resources.Load("UI/Prefabs/TagOfTagSelectView")) as GameObject;
            tagOfTagSelectView.transform.SetParent(tagSelectView.transform.Find("ScrollView/Grid"), false);
            tagOfTagSelectView.transform.Find("Content").GetComponent<Text>().text = myTags[i];
            tagOfTagSelectView.GetComponent<ToggleButton>().ClickAction += OnTagClickOfSelectTagView;
        }
        // The add entry is a TagItem with its delete button hidden and its background made fully
        // transparent.
        var tagOfAddButton = Instantiate(Resources.Load("UI/Prefabs/TagItem")) as GameObject;
        tagOfAddButton.transform.SetParent(tagSelectView.transform.Find("ScrollView/Grid"), false);
        tagOfAddButton.transform.Find("DeleteTagButton").gameObject.SetActive(false);
        Color tempC = tagOfAddButton.GetComponent<Image>().color;
        tagOfAddButton.GetComponent<Image>().color = new Color(tempC.r, tempC.g, tempC.b, 0f);
        tagOfAddButton.transform.Find("AddTagButton").gameObject.SetActive(true);
        UIClickListener.Get(tagOfAddButton.transform.Find("AddTagButton").gameObject).ClickHandler = OnAddTagOfSelectTagView;
        // Sizes the picker grid for three entries per row.
        AdjustTagSelectView(tagSelectView.transform.Find("ScrollView/Grid").gameObject);
    }

    private void OnConfirmButtonClickOfTagView(GameObject go)
    {
        // Only picked tags not yet in the grid get a slot; with none, the grid stays as it is.
        Text[] shown = tagGrid.GetComponentsInChildren<Text>();
        List<string> newTags = addTagList.FindAll(t => Array.Find(shown, x => x.text == t) == null);
        if (newTags.Count == 0)
        {
            return;
        }
        // The loop runs one step past the end of newTags to add a new trailing "add" slot. Step
        // 0 fills the current "add" slot.
        for (int i = 0; i < newTags.Count + 1; i++)
        {
            if (i == 0)
            {
                var current = tagGrid.transform.GetChild(tagGrid.transform.childCount - 1);
                current.Find("Add").gameObject.SetActive(false);
                current.Find("Remove").gameObject.SetActive(true);
                current.Find("SelectText").GetComponent<Text>().text = newTags[i];
                UIClickListener.Get(current.Find("Remove").gameObject).ClickHandler = OnRemoveTagButtonClick;
            }
            else
            {
                var go2 = Instantiate(Resources.Load("UI/Prefabs/TagItemOfInfoHandleView")) as GameObject;
                go2.transform.SetParent(tagGrid.transform, false);
                // The last step appends an add slot like the one ShowGoodTag builds. With newTags
                // [A, B], step 0 fills the old slot with A, step 1 adds B and step 2 adds the
                // slot.
                if (i == newTags.Count)
                {
                    go2.transform.Find("Add").gameObject.SetActive(true);
                    go2.transform.Find("Remove").gameObject.SetActive(false);
                    go2.transform.Find("SelectText").GetComponent<Text>().text = "选择";
                    UIClickListener.Get(go2.transform.Find("Add").gameObject).ClickHandler = OnSelectTagButtonClick;
                }
                else
                {
                    go2.transform.Find("Add").gameObject.SetActive(false);
                    go2.transform.Find("Remove").gameObject.SetActive(true);
                    go2.transform.Find("SelectText").GetComponent<Text>().text = newTags[i];
                    UIClickListener.Get(go2.transform.Find("Remove").gameObject).ClickHandler = OnRemoveTagButtonClick;
                }
            }
        }
        AdjustHomeTagView();
        AdjustContentView();
    }

    private void OnCancelButtonClickOfTagView(GameObject go)
    {
        // Closing the picker keeps addTagList as toggled, since each toggle updates it on click.
        Destroy(go.transform.parent.gameObject);
    }

    private void OnAddTagOfSelectTagView(GameObject go)
    {
        // go is AddTagButton; its parent is the add entry holding the InputField, and that entry's
        // parent is the picker grid.
        go.gameObject.SetActive(false);
        var currentInputField = go.transform.parent.GetComponent<InputField>();
        currentInputField.interactable = true;
        currentInputField.ActivateInputField();
        // The add button shows again after each new tag; the previous press's handlers are
        // removed so that one end of edit sends one request.
        currentInputField.onValueChanged.RemoveAllListeners();
        currentInputField.onEndEdit.RemoveAllListeners();
        currentInputField.onValueChanged.AddListener((currentStr) =>
        {
            // Overlong input is not cut; the message box is given a callback that refocuses the
            // field.
            if (currentInputField.text.Length > tagCharLimit)
            {
                MessageBoxView.DisplayWithContent("提示", "标签字数限:" + tagCharLimit + "个以内！", "确定", null, null, () => { currentInputField.ActivateInputField(); });
                return;
            }
        });
        currentInputField.onEndEdit.AddListener((s) => 
        {
            //调用网络接口==>传输输入框输入的文字==>如果成功（在标签列表添加标签==>修改输入框的状态为不可交互）==>
            if (currentInputField.text == string.Empty)
            {
                // Empty input brings the add button back without a request.
                go.gameObject.SetActive(true);
                return;
            }
            if (currentInputField.text.Length > tagCharLimit)
            {
                MessageBoxView.DisplayWithContent("提示", "标签字数限:" + tagCharLimit + "个以内！", "确定", null, null, () => { currentInputField.ActivateInputField(); });
                return;
            }
            APIHelper.DoWaiting();
            // The tag is created on the server first, and only on OK is it shown in the picker.
            APIHelper.AddTag(currentInputField.text, (result, status) =>
            {
                if (status == HTTPStatus.OK)
                {
                    currentInputField.interactable = false;
                    var tagItemObj = Instantiate(Resources.Load("UI/Prefabs/TagOfTagSelectView")) as GameObject;
                    tagItemObj.transform.SetParent(go.transform.parent.parent, false);
                    // Places the new tag just before the last child, the picker's add slot.
                    tagItemObj.transform.SetSiblingIndex(go.transform.parent.parent.childCount - 2);
                    tagItemObj.GetComponent<ToggleButton>().ClickAction += OnTagClickOfSelectTagView;
                    tagItemObj.transform.Find("Content").GetComponent<Text>().text = currentInputField.text;
                    currentInputField.text = string.Empty;
                    currentInputField.interactable = false;
                    // The add button returns for the next new tag.
                    currentInputField.gameObject.transform.Find("AddTagButton").gameObject.SetActive(true);
                    AdjustTagSelectView(go.transform.parent.parent.gameObject);
                }
            });
        });
        // Layout is refreshed now and again once a tag is added.
        AdjustTagSelectView(go.transform.parent.parent.gameObject);
    }

    private void OnTagClickOfSelectTagView(GameObject go)
    {
        // Adds the tag text to addTagList when the toggle is active and removes it otherwise,
        // never holding a name twice.
        if (go.GetComponent<ToggleButton>().isActive)
        {
            Debug.Log("true");
            if (addTagList.Contains(go.transform.Find("Content").GetComponent<Text>().text) == false)
            {
                addTagList.Add(go.transform.Find("Content").GetComponent<Text>().text);
            }
        }
        else
        {
            Debug.Log("false");
            if (addTagList.Contains(go.transform.Find("Content").GetComponent<Text>().text) == true)
            {
                addTagList.Remove(go.transform.Find("Content").GetComponent<Text>().text);
            }
        }
    }

    private void ShowStyleAndToneClassify()
    {
        // One item per configured style, then one per color, in config order; ShowOldGoodInfo
        // finds a toggle by that index.
        for (var i = 0; i < ConfigHelper.Category.Styles.Count; i++)
        {
            var obj = Instantiate(Resources.Load("UI/Prefabs/InfoViewStyleSingleItem")) as GameObject;
            obj.transform.SetParent(styleGrid.transform, false);
            obj.transform.Find("Text").GetComponent<Text>().text = ConfigHelper.Category.Styles[i].Name;
            obj.GetComponent<InfoViewStyleSingleItem>().styleID = ConfigHelper.Category.Styles[i].Id;
            obj.GetComponent<ToggleButton>().ClickAction += OnStyleButtonClick;
        }
        for (var i = 0; i < ConfigHelper.Category.Colors.Count; i++)
        {
            var obj = Instantiate(Resources.Load("UI/Prefabs/InfoViewStyleSingleItem")) as GameObject;
            obj.transform.SetParent(toneGrid.transform, false);
            obj.transform.Find("Text").GetComponent<Text>().text = ConfigHelper.Category.Colors[i].Name;
            obj.GetComponent<InfoViewStyleSingleItem>().toneID = ConfigHelper.Category.Colors[i].Id;
            obj.GetComponent<ToggleButton>().ClickAction += OnToneButtonClick;
        }
    }

    /// <summary>
    /// Puts a classify entry in its filled state: text and remove button shown, add button hidden.
    /// </summary>
    public void ShowRemoveButtonOfTag(Transform trs)
    {
        trs.Find("Text").gameObject.SetActive(true);
        trs.Find("Remove").gameObject.SetActive(true);
        trs.Find("Add").gameObject.SetActive(false);
        UIClickListener.Get(trs.Find("Remove").gameObject).ClickHandler = OnRemoveButtonClick;
    }

    /// <summary>
    /// Puts an entry in its add state, whose button opens the category picker.
    /// </summary>
    public void ShowAddButtonOfTag(Transform trs)
    {
        trs.Find("Text").gameObject.SetActive(false);
        trs.Find("Remove").gameObject.SetActive(false);
        trs.Find("Add").gameObject.SetActive(true);
        UIClickListener.Get(trs.Find("Add").gameObject).ClickHandler = OnAddClassifyButtonClick;
    }

    private void ShowOldGoodInfo()
    {
        // The list is refilled only inside the callback; the layout calls after the request run
        // before it returns and see the grids as ShowGoodInfo left them.
        selectedCategorys.Clear();
        APIHelper.GetOwnGoodsDetail(oldGoodID, (result, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                oldName = result.Name;
                oldCategory = result.Categorys;
                oldStyleID = result.StyleId;
                oldColorID = result.ColorType;
                oldLength = result.Length;
                oldWidth = result.Width;
                oldHeight = result.Height;
                oldBrandID = result.BrandId;
                oldTags = result.Tags;
                nameInputField.text = result.Name;
                brandInputField.text = result.BrandName;
                modelLink = result.Model;
                imageLink = result.Picture;
                for (int i = 0; i < ConfigHelper.Category.Styles.Count; i++)
                {
                    // The toggle at the same index as the matching config entry is selected, which
                    // needs styleTBS to follow config order.
                    if (ConfigHelper.Category.Styles[i].Id == result.StyleId)
                    {
                        styleTBS[i].OnClick();
                    }
                }
                for (int i = 0; i < ConfigHelper.Category.Colors.Count; i++)
                {
                    if (ConfigHelper.Category.Colors[i].Id == result.ColorType)
                    {
                        toneTBS[i].OnClick();
                    }
                }
                lengthInputField.text = result.Length.ToString();
                widthInputField.text = result.Width.ToString();
                heightInputField.text = result.Height.ToString();
                // Categorys is a "_"-joined id list as GetCategorysID builds, so "4_9" gives two
                // entries. Each id must match a configured second level, since both names are read
                // by index.
                var c = result.Categorys.Split('_');
                for (int i = 0; i < c.Length; i++)
                {
                    selectedCategorys.Add(int.Parse(c[i]));
                    var a = GetCategoryByID(c[i])[0];
                    var b = GetCategoryByID(c[i])[1];
                    var go1 = Instantiate(Resources.Load("UI/Prefabs/InfoViewClassfySingleItem")) as GameObject;
                    go1.transform.SetParent(classifyGrid.transform, false);
                    ShowRemoveButtonOfTag(go1.transform);
                    go1.transform.Find("Text").GetComponent<Text>().text = a + "-" + b;
                    categorysDic.Add(go1, int.Parse(c[i]));
                    UIClickListener.Get(go1.GetComponentInChildren<Button>().gameObject).ClickHandler = OnRemoveButtonClick;
                }
                // The add slot goes last, as OnTagButtonClick expects.
                var go2 = Instantiate(Resources.Load("UI/Prefabs/InfoViewClassfySingleItem")) as GameObject;
                go2.transform.SetParent(classifyGrid.transform, false);
                ShowAddButtonOfTag(go2.transform);
                UIClickListener.Get(go2.GetComponentInChildren<Button>().gameObject).ClickHandler = OnAddClassifyButtonClick;
                AdjustClassifyView();
                MJTextureLoader mJTextureLoader = new MJTextureLoader();
                // rawImage.texture is set from the indexer's return and again in its callback.
                rawImage.texture = mJTextureLoader[ConfigHelper.WebConfig.PicturePath + result.Picture, (t) => { rawImage.texture = t; }];
            }
        }
        );
        AdjustClassifyView();
        AdjustHomeTagView();
        AdjustContentView();
        AdjustTagPosition();
    }

    public void SelectFile(GameObject go)
    {
        // Only the two select buttons are keys in fileBrowserDic.
        fileBrowserType = fileBrowserDic[go];
        // The controller is fetched before ShowUI and its Callback set after; both kinds of pick
        // report back through TakePhotoFinished.
        FileBrowserController a = UIManager.Instance.GetController(UIType.FileBrowserView) as FileBrowserController;
        if (fileBrowserType == 0)
        {
            // Allowed extensions are passed as a "|"-separated filter.
            UIManager.Instance.ShowUI(UIType.FileBrowserView, null, FileBrowserModel.FileBrowserType.File, "png|jpg|jpeg|bmp|gif");
            a.Callback = TakePhotoFinished;
        }
        if (fileBrowserType == 1)
        {
            UIManager.Instance.ShowUI(UIType.FileBrowserView, null, FileBrowserModel.FileBrowserType.File, "fbx");
            a.Callback = TakePhotoFinished;
        }
    }

    private void ShowGoodTag(string tags)
    {
        // null gives no filled entries, only the add slot; "a_b" gives two filled entries before
        // it.
        var arr = new string[0];
        var count = 0;
        if (tags != null)
        {
            arr = tags.Split('_');
            count = arr.Length;
        }
        for (int i = 0; i < count; i++)
        {
            var go = Instantiate(Resources.Load("UI/Prefabs/TagItemOfInfoHandleView")) as GameObject;
            go.transform.SetParent(tagGrid.transform, false);
            var addbtn = go.transform.Find("Add").gameObject;
            var delbtn = go.transform.Find("Remove").gameObject;
            var selectTag = go.transform.Find("SelectText").GetComponent<Text>();
            addbtn.SetActive(false);
            delbtn.SetActive(true);
            selectTag.text = arr[i];
            UIClickListener.Get(delbtn).ClickHandler = OnRemoveTagButtonClick;
        }
        var go2 = Instantiate(Resources.Load("UI/Prefabs/TagItemOfInfoHandleView")) as GameObject;
        go2.transform.SetParent(tagGrid.transform, false);
        var addbtn2 = go2.transform.Find("Add").gameObject;
        var delbtn2 = go2.transform.Find("Remove").gameObject;
        var selectTag2 = go2.transform.Find("SelectText").GetComponent<Text>();
        addbtn2.SetActive(true);
        delbtn2.SetActive(false);
        selectTag2.text = "选择";
        // The add slot opens the tag picker.
        UIClickListener.Get(addbtn2).ClickHandler = OnSelectTagButtonClick;
        AdjustHomeTagView();
        AdjustContentView();
    }

    private void OnRemoveTagButtonClick(GameObject go)
    {
        // The entry is destroyed only when the message box runs its callback.
        MessageBoxView.DisplayWithContent("提示", "是否删除该标签？", "确定", null, "取消",()=> { Destroy(go.transform.parent.gameObject); AdjustHomeTagView(); } );
    }

    private void AdjustHomeTagView()
    {
        // One 104-high row per child, add slot included: 3 tags and the slot give 416.
        tagGrid.GetComponent<RectTransform>().sizeDelta = new Vector2(810, tagGrid.transform.childCount * 104);
    }

    private void AdjustTagSelectView(GameObject tagGrid)
    {
        // Ceiling of childCount / 3: 7 children give 3 rows, 321 high.
        int row = tagGrid.transform.childCount % 3 == 0 ? tagGrid.transform.childCount / 3 : tagGrid.transform.childCount / 3 + 1;
        tagGrid.GetComponent<RectTransform>().sizeDelta = new Vector2(691 , row  * 107);
    }

    private void AdjustClassifyView()
    {
        // 104 per child, add slot included.
        classifyGrid.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(803, 104 * classifyGrid.transform.childCount);
    }

    private void AdjustContentView()
    {
        // The -2 leaves out the two add slots: 3 classify and 2 tag children give (3+2-2)*104 =
        // 312, which is added to the content's current height.
        float fixedHeight = (classifyGrid.transform.childCount + tagGrid.transform.childCount - 2) * 104;
        viewContent.GetComponent<RectTransform>().sizeDelta += new Vector2(0, fixedHeight);

    }

    private void AdjustTagPosition()
    {
        // The tag block sits below the classify grid: with 3 children it moves 208 down, to y
        // -714.89.
        float fixedHeight = (classifyGrid.transform.childCount - 1) * 104;
        Vector2 vec = new Vector2(-159.34f, -506.89f - fixedHeight);
        tagGrid.transform.parent.GetComponent<RectTransform>().anchoredPosition = vec;
    }

    private void CacheMyTags()
    {
        // Names are appended with no status check; ShowGoodInfo clears myTags before calling this.
        APIHelper.GetTags((r, s) =>
        {
            for (int i = 0; i < r.Count; i++)
            {
                myTags.Add(r[i].Name);
            }
        });
    }

    private void CacheMyBrands()
    {
        ownBrandDic.Clear();
        ownBrandList.Clear();
        APIHelper.GetOwnBrands((result, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                for (int i = 0; i < result.Count; i++)
                {
                    // Duplicate names keep the first id and appear once in the suggestions.
                    if (!ownBrandDic.ContainsKey(result[i].Name))
                    {
                        ownBrandDic.Add(result[i].Name, result[i].BrandId);
                        ownBrandList.Add(result[i].Name);
                    }
                }
            }
        });
    }

    private bool isOldGoodInfoChanged()
    {
        return true;
    }

    public string GetCategorysID()
    {
        string result = string.Empty;
        for (int i = 0; i < selectedCategorys.Count; i++)
        {
            // Ids are joined with "_" and no trailing separator: [4, 9] gives "4_9", and none
            // gives an empty string.
            result = i == selectedCategorys.Count - 1 ? result + selectedCategorys[i].ToString() : result + selectedCategorys[i].ToString() + "_";
        }
        return result;
    }

    private List<string> GetCategoryByID(string id)
    {
        List<string> result = new List<string>();
        for (int i = 0; i < ConfigHelper.Category.Categorys.Count; i++)
        {
            // Compared as text against a split id; returns [first name, second name] for the first
            // match, or an empty list.
            var second = ConfigHelper.Category.Categorys[i].SecondLevels.Find(m => m.Id.ToString() == id);
            if (second != null)
            {
                result.Add(ConfigHelper.Category.Categorys[i].Name);
                result.Add(second.Name);
                break;
            }
        }
        return result;
    }

    private void TakePhotoFinished(string path)
    {
        if (string.IsNullOrEmpty(path) == true)//未选择任何文件
        {
            return;
        }
        else//图片或者模型
        {
            #region 选择图片
            // fileBrowserType, set by SelectFile, picks the branch, since one callback serves both
            // buttons.
            if (path != null && fileBrowserType == 0)
            {
                isPictureChanged = true;
                notUploadPictureBg.SetActive(false);
                rawImage.gameObject.SetActive(true);
                // LoadTexture reads this copy under the temporary cache, named by the current
                // ticks, and deletes it; the picked file itself is only read.
                var temp = string.Format("{0}{1}{2}", MJPath.TemporaryCacheFilePath, DateTime.Now.Ticks, Path.GetExtension(path));
                File.Copy(path, temp, true);
                // The bytes sent with AddGoods come from the original path.
                using (FileStream fs = new FileStream(path, FileMode.Open))
                {
                    imageFileByte = new byte[fs.Length];
                    fs.Read(imageFileByte, 0, imageFileByte.Length);
                }
                // Suffix with its dot: "photo.png" gives ".png".
                ImageSuffix = path.Substring(path.LastIndexOf("."));
                // Started on the MiniMonoBehaviour singleton, the coroutine does not depend on
                // this view's GameObject being active.
                MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(LoadTexture(temp));
            }
            #endregion

            #region 选择模型
            else if (path != null && fileBrowserType == 1)
            {
                isModelChanged = true;
                // Shows the not-uploaded state until Update sees progress reach 1.
                notUploadModelBg.SetActive(true);
                uploadedModelBg.SetActive(false);
                using (FileStream fs = new FileStream(path, FileMode.Open))
                {
                    modelFileByte = new byte[fs.Length];
                    fs.Read(modelFileByte, 0, modelFileByte.Length);
                }
                // Suffix without its dot: "chair.fbx" gives "fbx".
                modelSuffix = path.Substring(path.LastIndexOf(".") + 1);

                // The progress handler is registered before the upload starts.
                APIHelper.ProgressAction((up, down) =>
                {
                    uploadProgress = up;
                    isUploadingModel = true;
                });
                // The uploaded file's link is what submit sends as the model.
                APIHelper.UploadGoodsFile(ConfigHelper.Address, modelFileByte, modelSuffix, (url, status) =>
                {
                    // modelLink changes only on OK; until then submit keeps the previous link or
                    // reports the model as not uploaded.
                    if (status == HTTPStatus.OK)
                    {
                        modelLink = url.Link;
                    }
                });
            }
            #endregion
        }

    }

    private IEnumerator LoadTexture(string path)
    {
        WWW www = new WWW("file:///" + path);
        // Polls once per frame until the local file has loaded.
        while (!www.isDone)
        {
            yield return null;
        }
        // On error the texture is left unchanged and the copy is not deleted.
        if (www.error != null)
        {
            yield break;
        }
        rawImage.texture = www.texture;
        // Removes the temporary copy made by TakePhotoFinished.
        System.IO.File.Delete(path);
    }
}
