/*
 * Collects a good's basic info (name, size, brand, style, tone, access level, classification and
 * tags) and exposes it as read-only properties that are read at save time. Start finds each child
 * by path, wires the click handlers and popup confirm events, and builds the style and tone
 * options from ConfigHelper.Category. It then requests the user's brands and, when
 * EditModelManager.instance.modelID is not -1, the stored good, which fills the fields.
 * Classification and tags appear as options in OptionBar rows; the two popups' confirm callbacks
 * replace those options and set Categorys and Tags. Typing in the brand field filters a pooled
 * list of text rows, which Update opens on focus and closes on an outside click.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using Lanvafen.MelvoVio;

public class GoodBasicInfoPanel : MonoBehaviour
{

   /// <summary>
   /// These are set only in Start, so every property below throws a NullReferenceException until
   /// Start has run.
   /// </summary>
   private GameObject classifyBar;
    private GameObject tagBar;
    private Transform styleBar;
    private Transform toneBar;
    private Transform authorityBar;

    private InputField nameInputField;
    private InputField lengthInputField;
    private InputField widthInputField;
    private InputField heightInputField;
    private InputField brandInputField;

    private EditModelView editModelView;

    private GameObject templateTag;
    private GameObject templateOption;

    private OptionBar classifyOptionBar;
    private OptionBar tagOptionBar;

    private GameObject classifyPopup;
    private GameObject brandList;
    private string[] curClassifyArray;
    private GameObject addTag;
    private GameObject tagPopup;

    /// <summary>
    /// An option's preferred width is 87 plus 31 per character, so a two-character name gets 87 +
    /// 62 = 149.
    /// </summary>
    private float emptyOptionWidth = 87;//空隔文本
    private float wordWidth = 31;//文本宽度
    /// <summary>
    /// Replaced by the server list in InitBrandList. Both BrandId and the filter in
    /// OnBrandInputChanged search this list.
    /// </summary>
    private List<OwnBrand> myBrands = new List<OwnBrand>();

    //-----------保存时交给EditModelView的值-----------
    /// <summary>
    /// The second-level id of the picked category, kept on the classify popup's confirm.
    /// </summary>
    public string Categorys { get; private set; }
    /// <summary>
    /// The confirmed tags joined with '_'.
    /// </summary>
    public string Tags { get; private set; } = string.Empty;
    public string Name { get { return nameInputField.text; } }
    /// <summary>
    /// The picked index maps to Styles by position, because CreateStyles adds one option per style
    /// in list order. When nothing is picked the result is 0.
    /// </summary>
    public int StyleId { get { int i = PickedIndex(styleBar); return i == -1 ? 0 : ConfigHelper.Category.Styles[i].Id; } }
    public int ColorType { get { int i = PickedIndex(toneBar); return i == -1 ? 0 : ConfigHelper.Category.Colors[i].Id; } }
    // The picked AuthorityBar toggle's index + 1 (1 public, 2 private), public when none is picked.
    public int AccessLevel { get { int i = PickedIndex(authorityBar); return i == -1 ? 1 : i + 1; } }
    /// <summary>
    /// TryParse leaves v at 0 on empty or non-numeric text, so "12cm" reads as 0.
    /// </summary>
    public int Length { get { int v; int.TryParse(lengthInputField.text, out v); return v; } }
    public int Width { get { int v; int.TryParse(widthInputField.text, out v); return v; } }
    public int Height { get { int v; int.TryParse(heightInputField.text, out v); return v; } }
    /// <summary>
    /// Needs an exact name match with the field text, so a partly typed name gives -1.
    /// </summary>
    public int BrandId { get { OwnBrand brand = myBrands.Find(x => x.Name == brandInputField.text); return brand != null ? brand.BrandId : -1; } }
    //-----------Unity回调及生命周期-----------------
    private void Update()
    {
        // Reopens the list on every frame that the brand field has focus.
        if (brandInputField.isFocused)
        {
            if (!brandList.activeSelf)
            {
                brandList.SetActive(true);
            }
        }

        if (brandList.activeSelf)
        {
            // GetMouseButton is true on each frame the button is held. Any press outside both the
            // field and the list closes the list.
            if (Input.GetMouseButton(0) && !UIUtility.IsHitUI(brandInputField.transform) && !UIUtility.IsHitUI(brandList.transform))
            {
                brandList.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Order matters here. The style and tone options must exist before ToggleGroup collects their
    /// buttons and before ShowInfo clicks children by index.
    /// </summary>
    private void Start()
    {
        //------------------获取组件-------------
        classifyBar = transform.Find("ClassifyBar").gameObject;
        tagBar = transform.Find("TagBar").gameObject;
        styleBar = transform.Find("StyleBar");
        toneBar = transform.Find("ToneBar");
        authorityBar = transform.Find("AuthorityBar");
        nameInputField = transform.Find("NameInputField").GetComponent<InputField>();
        lengthInputField = transform.Find("LengthInputField").GetComponent<InputField>();
        widthInputField = transform.Find("WidthInputField").GetComponent<InputField>();
        heightInputField = transform.Find("HeighInputField").GetComponent<InputField>();
        brandInputField = transform.Find("BrandInputField").GetComponentInChildren<InputField>();
        editModelView = GetComponentInParent<EditModelView>();
        templateTag = transform.Find("Templates/Tag").gameObject;
        templateOption = transform.Find("Templates/Option").gameObject;
        classifyOptionBar = classifyBar.GetComponent<OptionBar>();
        tagOptionBar = tagBar.GetComponent<OptionBar>();
        classifyPopup = transform.Find("ClassifyPopup").gameObject;
        brandList = transform.Find("BrandList/Backgroud").gameObject;
        addTag = transform.Find("TagBar/Add").gameObject;
        tagPopup = transform.Find("TagPopup").gameObject;
        //-----------初始化---------------
        tagPopup.GetComponent<AddTagPanel>().onConfirmAction += TagPanelConfirmCallback;

        UIClickListener.Get(classifyBar.transform.Find("Modify").gameObject).ClickHandler = OnSelectClassify;
        UIClickListener.Get(addTag).ClickHandler = OnAddTagClick;
        classifyPopup.GetComponent<ClassifyPopup>().OnConfirmBtnAction += OnClassifyPopupConfirm;
        brandInputField.onValueChanged.AddListener(OnBrandInputChanged);
        CreateStyles();
        CreateTones();
        // The authority options are already in the scene rather than built from config, so the bar
        // is only grouped.
        ToggleGroup(authorityBar);
        
        //----------数据获取----------------

        
        InitBrandList();



        ShowInfo();
    }
    private void OnAddTagClick(GameObject go)
    {
        tagPopup.SetActive(true);
    }

    /// <summary>
    /// Moves the pool root and flag to the end, deletes each ToggleButton option found under the
    /// tag bar, and rebuilds the row from the confirmed list.
    /// </summary>
    private void TagPanelConfirmCallback(List<string> tags)
    {
        tagOptionBar.poolRoot.SetAsLastSibling();
        tagOptionBar.flag.SetAsLastSibling();
        var t = tagBar.GetComponentsInChildren<ToggleButton>();
        if (t.Length >= 1)
        {
            for (var i = 0; i < t.Length; i++)
            {
                tagOptionBar.DeleteOption(t[i].GetComponent<RectTransform>(), false);
            }
        }
        AddTag(tags);
        // For example, ["a","b"] is stored as "a_b".
        Tags = string.Join("_", tags.ToArray());
    }

    /// <summary>
    /// Nothing is loaded for a new good (modelID -1). Otherwise the request callback fills the
    /// fields. Style, tone and access are picked by simulating a click on the child at the matching
    /// index, so the group state matches what the properties read.
    /// </summary>
    private void ShowInfo()
    {
        if (EditModelManager.instance.modelID != -1)
        {
            APIHelper.GetOwnGoodsDetail(EditModelManager.instance.modelID, (r, s) =>
            {
                if (s == Lanvafen.Http.HTTPStatus.OK)
                {
                    nameInputField.text = r.Name;
                    lengthInputField.text = r.Length.ToString();
                    widthInputField.text = r.Width.ToString();
                    heightInputField.text = r.Height.ToString();
                    brandInputField.text = r.BrandName.ToString();
                    var id = ConfigHelper.Category.Styles.FindIndex(x => x.Id == r.StyleId);
                    if (id != -1)
                    {
                        UIClickListener.Get(styleBar.GetChild(id).gameObject).OnClick();
                    }
                    id = ConfigHelper.Category.Colors.FindIndex(x => x.Id == r.ColorType);
                    if (id != -1)
                    {
                        UIClickListener.Get(toneBar.GetChild(id).gameObject).OnClick();
                    }
                    // AccessLevel 1 selects child 0. An AccessLevel of 0 gives -1, and no option
                    // is clicked.
                    id = r.AccessLevel - 1;
                    if (id != -1)
                    {
                        UIClickListener.Get(authorityBar.GetChild(id).gameObject).OnClick();
                    }
                    var tags = new List<string>();
                    // "a_b" becomes two tags. An empty string splits into one empty tag, which
                    // still creates an option.
                    var tempArray = r.Tags.Split('_');
                    for (int i = 0; i < tempArray.Length; i++)
                    {
                        tags.Add(tempArray[i]);
                    }
                    AddTag(tags);
                    
                    // Once the pool root is the first child, the child at index 1 is the first
                    // option. That option is deleted before the loaded classification text is
                    // added.
                    classifyOptionBar.poolRoot.SetAsFirstSibling();
                    if (classifyOptionBar.transform.childCount >= 3)
                    {
                        classifyOptionBar.DeleteOption(classifyOptionBar.transform.GetChild(1).GetComponent<RectTransform>());
                    }
                    AddClassify(r.Categorys);
                }          
            });
        }

    }
    #region---------事件回调---------------

    /// <summary>
    /// The "无" row stands for no matches. Clicking it leaves the field unchanged, but the list
    /// still closes.
    /// </summary>
    private void OnBrandResultClick(GameObject go)
    {
        var s = go.GetComponent<Text>().text;
        if (s != "无")
        {
            brandInputField.text = go.GetComponent<Text>().text;
        }
        brandList.SetActive(false);
    }

    /// <summary>
    /// An empty key shows all brands. Otherwise string.Contains filters by case-sensitive
    /// substring, so "Li" matches "Lina" but not "lina".
    /// </summary>
    private void OnBrandInputChanged(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            RefreshBrands(myBrands);
        }
        else
        {
            var list = myBrands.FindAll(x => x.Name.Contains(key));
            RefreshBrands(list);
        }
    }

    /// <summary>
    /// Here the pool root and flag are moved last, so child 0 is the existing option, and it is
    /// removed when there are three or more children.
    /// </summary>
    private void OnClassifyPopupConfirm(int classifyId)
    {
        classifyOptionBar.poolRoot.SetAsLastSibling();
        classifyOptionBar.flag.SetAsLastSibling();

        if (classifyOptionBar.transform.childCount >= 3)
        {
            classifyOptionBar.DeleteOption(classifyOptionBar.transform.GetChild(0).GetComponent<RectTransform>());
        }

        FirstLevel firstLevel = null;
        SecondLevel secondLevel = null;
        ThirdLevel thirdLevel = null;

        for (int i = 0; i < ConfigHelper.Category.Categorys.Count; i++)
        {
            firstLevel = ConfigHelper.Category.Categorys[i];
            for (int j = 0; j < firstLevel.SecondLevels.Count; j++)
            {
                secondLevel = firstLevel.SecondLevels[j];
                for(int k = 0; k < secondLevel.ThirdLevels.Count; k++)
                {
                    if (secondLevel.ThirdLevels[k].Id == classifyId) thirdLevel = secondLevel.ThirdLevels[k];
                    if (thirdLevel != null) break;
                }
                if (thirdLevel != null) break;
            }
            if (thirdLevel != null) break;
        }

        // Names "A", "B" and "C" give the label "A-B-C". Categorys stores the second-level id, not
        // the picked id.
        var str = string.Format("{0}-{1}-{2}", firstLevel.Name, secondLevel.Name, thirdLevel.Name);
        AddClassify(str);
        Categorys = secondLevel.Id.ToString();
    }
    #endregion
    /// <summary>
    /// The option is shown as on. It is 50 + 28 per character wide and 71 tall, so "A-B-C" (5
    /// characters) is 190 wide.
    /// </summary>
    private void AddClassify(string content)
    {
        var item = classifyOptionBar.GetNewOption();
        item.GetComponent<ToggleButton>().IsOn(true);
        item.transform.SetParent(classifyBar.transform, false);

        int wl = content.Length;
        item.transform.Find("Content").GetComponent<RectTransform>().sizeDelta = new Vector2(50 + 28 * wl, 71);
        item.sizeDelta = new Vector2(50 + 28 * wl, 71);

        item.transform.Find("Content").GetComponent<Text>().text = content;
        classifyOptionBar.AddOptionToBar(item);
    }

    /// <summary>
    /// Each tag gets its own option, sized the same way as AddClassify.
    /// </summary>
    private void AddTag(List<string> tags)
    {
        for (var i = 0; i < tags.Count; i++)
        {
            var item = tagOptionBar.GetNewOption();
            item.GetComponent<ToggleButton>().IsOn(true);
            item.transform.SetParent(tagBar.transform, false);

            int wl = tags[i].Length;
            item.transform.Find("Content").GetComponent<RectTransform>().sizeDelta = new Vector2(50 + 28 * wl, 71);
            item.sizeDelta = new Vector2(50 + 28 * wl, 71);

            item.transform.Find("Content").GetComponent<Text>().text = tags[i];
            tagOptionBar.AddOptionToBar(item);
        }
    }

    /// <summary>
    /// Fades the popup's CanvasGroup alpha to 1 over 0.5 seconds after activating it.
    /// </summary>
    private void OnSelectClassify(GameObject go)
    {
        classifyPopup.SetActive(true);
        classifyPopup.GetComponent<CanvasGroup>().DOFade(1, 0.5f).Play();
    }

    /// <summary>
    /// On OK, this replaces myBrands, hooks OnBrandResultClick on every pooled row, and then shows
    /// the full list. On any other status, the rows stay as they were.
    /// </summary>
    private void InitBrandList()
    {
        APIHelper.GetOwnBrands((r, s) =>
        {
            if (s == Lanvafen.Http.HTTPStatus.OK)
            {
                myBrands = r;
                for (int i = 0; i < brandList.transform.childCount; i++)
                {
                    UIClickListener.Get(brandList.transform.GetChild(i).gameObject).ClickHandler = OnBrandResultClick;
                }
                RefreshBrands(r);
            }
        });
    }

    //-------------creator ---------
    private void CreateStyles()
    {
        for (int i = 0, max = ConfigHelper.Category.Styles.Count; i < max; i++)
        {
            CreateOption(ConfigHelper.Category.Styles[i].Name, styleBar);
        }
        ToggleGroup(styleBar);
    }
    private void CreateTones()
    {
        for (int i = 0, max = ConfigHelper.Category.Colors.Count; i < max; i++)
        {
            CreateOption(ConfigHelper.Category.Colors[i].Name, toneBar);
        }
        ToggleGroup(toneBar);
    }

    private void CreateOption(string text, Transform parent)
    {
        var go = Instantiate(templateOption);
        go.transform.SetParent(parent, false);
        go.GetComponentInChildren<Text>().text = text;
        go.GetComponent<LayoutElement>().preferredWidth = emptyOptionWidth + text.Length * wordWidth;
    }

    // The index of the option on in a bar of ToggleGroup, -1 when none is.
    private int PickedIndex(Transform bar)
    {
        // Reaches the group through the first child, so the bar needs at least one option.
        return bar.GetChild(0).GetComponent<ToggleButton>().group.GetIsOnIndex();
    }

    /// <summary>
    /// Builds one MyToggleGroup from every ToggleButton under the bar. The new object is not stored
    /// here; PickedIndex reads a group back through a button's group field.
    /// </summary>
    private void ToggleGroup(Transform group)
    {
        var toggles = group.GetComponentsInChildren<ToggleButton>();
        var gr = new MyToggleGroup(toggles);
    }

    /// <summary>
    /// Shows the first list.Count pooled rows and hides the rest. Brands beyond the size of the
    /// pool are not shown.
    /// </summary>
    private void RefreshBrands(List<OwnBrand> list)
    {
        // With 5 pooled rows, 8 matches show rows 0–4. Two matches show rows 0–1 and hide rows
        // 2–4. An empty or null list sets num to 1, hides rows 1–4 and puts "无" in row 0.
        var num = 0;
        //无数据
        if (IsEmptyList(list))
        {
            num = 1;
        }
        else
        {
            num = Mathf.Min(list.Count, brandList.transform.childCount);
        }
        for (var i = num; i < brandList.transform.childCount; i++)
        {
            brandList.transform.GetChild(i).gameObject.SetActive(false);            
        }

        if (IsEmptyList(list))
        {
            brandList.transform.GetChild(0).gameObject.SetActive(true);
            brandList.transform.GetChild(0).GetComponent<Text>().text = "无";
        }
        else
        {
            for (var i = 0; i < num; i++)
            {
                brandList.transform.GetChild(i).gameObject.SetActive(true);
                brandList.transform.GetChild(i).GetComponent<Text>().text = list[i].Name;
            }
        }
    }

    private bool IsEmptyList<T>(List<T> list)
    {
        return (list == null) || (list.Count == 0);
    }
}
