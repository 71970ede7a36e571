/*
 * Lets the user click a mesh in the scene and edit its shared material's Standard-shader
 * properties through inputs, sliders, colour buttons and texture upload buttons. When a click
 * outside the UI hits a new material, ShowMatInfo copies its values into the controls and
 * CacheMaterialInfo snapshots them for the reset button. Edits go back through small SetMat
 * helpers that write shader properties by name, and sliders only rewrite their input's text so the
 * input handler does the work. Colour and texture edits happen in two steps: a click records the
 * button in operatingBtn and its role in a dictionary, and later the palette event or the
 * file-load coroutine reads that role.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Start looks up children named MaterialPanel (with Advanced, Templates/Material and
/// CommonTextureScrollview/Grid beneath it) and PalettePanel by path. If one is renamed in the
/// hierarchy, Find returns null and Start throws on the next call.
/// </summary>
public class AddTypePanel : MonoBehaviour
{
    /// <summary>
    /// Tags each upload button in dicUploadBtnInfo so LoadTexture knows which material slot a
    /// loaded image goes to. None is the enum's default value, and the switch there has no case for
    /// it.
    /// </summary>
    private enum TextureType
    {
        None,
        MainTexture,
        MetallicityTexture,
        SpecularTexture,
        NormalTexture,
        AoTexture,
        EmissionTexture,
        DetailMainTexture,
        DetailNormalTexture
    }

    /// <summary>
    /// Tags each colour button in dicColorBtnInfo. OnPaletteValueChanged switches on it to choose
    /// between _Color, _SpecColor and _EmissionColor.
    /// </summary>
    private enum ColorType
    {
        None,
        MainColor,
        SpecularColor,
        EmissionColor,
    }

    /// <summary>
    /// Blend setup applied by SwitchRenderingMode and tracked in selectedRenderingMode. The panel
    /// picks Transparent whenever the base colour's alpha is below 1 and Opaque otherwise.
    /// </summary>
    private enum RenderingMode
    {
        None,
        Opaque,
        Transparent
    }

    #region 顶层节点控件
    //常用材质按钮
    private GameObject commonUsedTexture;
    // 滑动容器 顶层节点
    private Transform grid;
    //调色盘节点
    private GameObject palette;
    /// <summary>
    /// The PaletteSubView on the palette object, shared by the three colour buttons. Its
    /// OnValueChange event is what pushes picked colours into the material.
    /// </summary>
    private PaletteSubView paletteSubView;
    //高光检查按钮背景
    private GameObject specularCheckBg;
    //高光检查按钮 选中节点
    private GameObject specularCheck;
    //重置按钮
    private GameObject resetBtn;
    //材质输入框
    private InputField alphaInput;
    //材质滑动值
    private Slider alphaSlider;
    //平滑度输入框
    private InputField smoothInput;
    //平滑度滑动值
    private Slider smoothSlider;
    //基础色按钮
    private Image mainColorBtn;
    //基础色输入框
    private InputField mainColorInput;
    //基础色上传按钮
    private GameObject uploadMainTexture;
    //高光或金属度标题
    private Text specularOrMetallicity;
    //高光色按钮
    private Image specularColorBtn;
    //高光色输入框
    private InputField specularInput;
    //高光或金属度上传按钮
    private GameObject uploadSpecularOrMetallicityTexture;
    //金属度输入框
    private InputField metallicityInput;
    //金属度滑动值
    private Slider metallicitySlider;
    //展开隐藏按钮
    private GameObject foldBtn;
    #endregion

    #region 隐藏节点控件
    /*进阶参数*/
    //法线贴图输入框
    private InputField normalInput;
    //法线贴图上传按钮
    private GameObject uploadNormalTexture;
    //ao贴图输入框
    private InputField aoInput;
    //ao贴图上传按钮
    private GameObject uploadAOTexture;
    //自发光色按钮
    private Image selfLuminusColorBtn;
    //自发光色输入框
    private InputField selfLuminusInput;
    //自发光贴图上传按钮
    private GameObject uploadSelfLuminusTexture;
    //第二主贴图上传按钮
    private GameObject uploadDetailMainTexture;
    //细节法线贴图上传按钮
    private GameObject uploadDetailNormalTexture;
    //细节法线输入框
    private InputField detailNormalInput;
    //基础贴图横向平铺输入框
    private InputField mainXTillingInput;
    //基础贴图纵向平铺输入框
    private InputField mainYTillingInput;
    //基础贴图横向偏移输入框
    private InputField mainXOffsetInput;
    //基础贴图纵向偏移输入框
    private InputField mainYOffsetInput;
    //细节贴图横向平铺输入框
    private InputField detailXTillingInput;
    //细节贴图纵向平铺输入框
    private InputField detailYTillingInput;
    //细节贴图横向偏移输入框
    private InputField detailXOffsetInput;
    //细节贴图纵向偏移输入框
    private InputField detailYOffsetInput;
    #endregion



    /// <summary>
    /// Folder that uploaded images are copied into before loading. Start joins
    /// MJPath.TemporaryCacheFilePath and "ModelDirectory" with no separator between them, and
    /// SelectTextureCallback creates the folder on first use.
    /// </summary>
    private string directoryPath;

    /// <summary>
    /// Keyed by colour button object and filled lazily by CacheColorBtn on each click. This lets
    /// OnPaletteValueChanged find the image, hex input and ColorType that belong to operatingBtn.
    /// </summary>
    private Dictionary<GameObject, ColorBtnInfo> dicColorBtnInfo = new Dictionary<GameObject, ColorBtnInfo>();
    /// <summary>
    /// Keyed by upload button. CacheTextureInfo rewrites the type on every click, which matters for
    /// the shared specular/metallic button, whose slot depends on the shader at click time.
    /// </summary>
    private Dictionary<GameObject, UploadTextureInfo> dicUploadBtnInfo = new Dictionary<GameObject, UploadTextureInfo>();
    /// <summary>
    /// Presets keyed by the last '_'-separated part of each resource name. ShowCommonUsedMat fills
    /// it once and treats a non-empty dictionary as already built.
    /// </summary>
    private Dictionary<string, CommonUsedMaterialInfo> dicCommonUsedMat = new Dictionary<string, CommonUsedMaterialInfo>();

    //当前选中的模型材质球
    private Material selected;
    //当前选中的模型材质球的初始化信息
    private MatInfo selectedInitialInfo;
    //当前选中的模型材质球的“材质类型“
    private RenderingMode selectedRenderingMode;
    //当前正在操作的按钮（图片或输入框）
    private GameObject operatingBtn;

    /// <summary>
    /// Resolves every control by hierarchy path, wires the handlers, then tells EditModelManager
    /// the view opened. Numeric inputs listen on onValueChanged, so their handlers run on each
    /// keystroke and on each text write made from code. The three hex inputs listen on onEndEdit
    /// and run only once editing ends.
    /// </summary>
    void Start()
    {
        // Example: a cache path ending in a separator gives ".../ModelDirectory". Without a
        // trailing separator, the folder name is appended straight onto the last path segment.
        directoryPath = string.Format("{0}{1}", MJPath.TemporaryCacheFilePath, "ModelDirectory");

        // 主块 材料操作
        Transform materialPanel = transform.Find("MaterialPanel");
        commonUsedTexture = materialPanel.Find("Templates/Material").gameObject;
        grid = materialPanel.Find("CommonTextureScrollview/Grid");

        Transform advancedPanel = materialPanel.Find("Advanced");
        palette = transform.Find("PalettePanel").gameObject;

        paletteSubView = palette.GetComponent<PaletteSubView>();
        specularCheckBg = materialPanel.Find("SpecularCheck").gameObject;
        specularCheck = specularCheckBg.transform.Find("Check").gameObject;
        resetBtn = materialPanel.Find("ResetBtn").gameObject;
        alphaInput = materialPanel.Find("AlphaInput").GetComponent<InputField>();
        alphaSlider = materialPanel.Find("AlphaSlider").GetComponent<Slider>();
        smoothInput = materialPanel.Find("SmoothInput").GetComponent<InputField>();
        smoothSlider = materialPanel.Find("SmoothSlider").GetComponent<Slider>();
        mainColorBtn = materialPanel.Find("BaseColorBtn").GetComponent<Image>();
        mainColorInput = materialPanel.Find("BaseColorInput").GetComponent<InputField>();
        uploadMainTexture = materialPanel.Find("UploadBaseTexture").gameObject;
        specularOrMetallicity = materialPanel.Find("Title/SpecularColor").GetComponent<Text>();
        specularColorBtn = materialPanel.Find("SpecularColorBtn").GetComponent<Image>();
        specularInput = materialPanel.Find("SpecularColorInput").GetComponent<InputField>();
        uploadSpecularOrMetallicityTexture = materialPanel.Find("UploadSpecularOrMetallicityTexture").gameObject;
        metallicityInput = materialPanel.Find("MetallicInput").GetComponent<InputField>();
        metallicitySlider = materialPanel.Find("MetallicSlider").GetComponent<Slider>();
        foldBtn = materialPanel.Find("Fold").gameObject;

        normalInput = advancedPanel.Find("NormalInput").GetComponent<InputField>();
        uploadNormalTexture = advancedPanel.Find("UploadNormalTexture").gameObject;
        aoInput = advancedPanel.Find("AOInput").GetComponent<InputField>();
        uploadAOTexture = advancedPanel.Find("UploadAOTexture").gameObject;
        selfLuminusColorBtn = advancedPanel.Find("SelfLuminusColorBtn").GetComponent<Image>();
        selfLuminusInput = advancedPanel.Find("SelfLuminusInput").GetComponent<InputField>();
        uploadSelfLuminusTexture = advancedPanel.Find("UploadSelfLuminusTexture").gameObject;
        uploadDetailMainTexture = advancedPanel.Find("UploadSecondaryBaseTexture").gameObject;
        uploadDetailNormalTexture = advancedPanel.Find("UploadSecondaryNormalTexture").gameObject;
        detailNormalInput = advancedPanel.Find("SecondaryNormalInput").GetComponent<InputField>();
        mainXTillingInput = advancedPanel.Find("BaseTilling/X/XInput").GetComponent<InputField>();
        mainYTillingInput = advancedPanel.Find("BaseTilling/Y/YInput").GetComponent<InputField>();
        mainXOffsetInput = advancedPanel.Find("BaseDisplacement/X/XInput").GetComponent<InputField>();
        mainYOffsetInput = advancedPanel.Find("BaseDisplacement/Y/YInput").GetComponent<InputField>();
        detailXTillingInput = advancedPanel.Find("SecondaryTilling/X/XInput").GetComponent<InputField>();
        detailYTillingInput = advancedPanel.Find("SecondaryTilling/Y/YInput").GetComponent<InputField>();
        detailXOffsetInput = advancedPanel.Find("SecondaryDisplacement/X/XInput").GetComponent<InputField>();
        detailYOffsetInput = advancedPanel.Find("SecondaryDisplacement/Y/YInput").GetComponent<InputField>();

        //Bind Listener
        UIClickListener.Get(specularCheckBg).ClickHandler += OnSpecularCheckClick;
        UIClickListener.Get(resetBtn).ClickHandler += OnResetBtnClick;

        // These assign ClickHandler with '=', replacing any handler already on the listener. The
        // check and reset buttons above add theirs with '+=' instead.
        UIClickListener.Get(uploadMainTexture).ClickHandler = OnUploadMainTextureBtnClick;
        UIClickListener.Get(uploadSpecularOrMetallicityTexture).ClickHandler = OnUploadSpecularTextureBtnClick;
        UIClickListener.Get(uploadNormalTexture).ClickHandler = OnUploadNormalTextureBtnClick;
        UIClickListener.Get(uploadAOTexture).ClickHandler = OnUploadAOTextureBtnClick;
        UIClickListener.Get(uploadSelfLuminusTexture).ClickHandler = OnUploadEmissionTextureBtnClick;
        UIClickListener.Get(uploadDetailMainTexture).ClickHandler = OnUploadDetailMainTextureBtnClick;
        UIClickListener.Get(uploadDetailNormalTexture).ClickHandler = OnUploadDetailNormalTextureBtnClick;
        UIClickListener.Get(mainColorBtn.gameObject).ClickHandler = OnMainColorImageClick;
        UIClickListener.Get(specularColorBtn.gameObject).ClickHandler = OnSpecularColorImageClick;
        UIClickListener.Get(selfLuminusColorBtn.gameObject).ClickHandler = OnEmissionColorImageClick;

        // Registered through AddInputListener because each of these handlers removes and re-adds
        // itself with the same helpers around its own text writes. That pairing must stay
        // symmetric, or a field ends up with no listener or with two.
        AddInputListener(alphaInput, OnAlphaInputChanged);
        AddInputListener(smoothInput, OnSmoothInputChanged);
        AddInputListener(metallicityInput, OnMetallicityInputChanged);
        AddInputListener(normalInput, OnNormalInputChanged);
        AddInputListener(aoInput, OnAOInputChanged);
        AddInputListener(detailNormalInput, OnDetailNormalInputChanged);
        AddInputListener(mainXTillingInput, OnMainTillingXInputChanged);
        AddInputListener(mainYTillingInput, OnMainTillingYInputChanged);
        AddInputListener(mainXOffsetInput, OnMainOffsetXInputChanged);
        AddInputListener(mainYOffsetInput, OnMainOffsetYInputChanged);
        AddInputListener(detailXTillingInput, OnDetailTillingXInputChanged);
        AddInputListener(detailYTillingInput, OnDetailTillingYInputChanged);
        AddInputListener(detailXOffsetInput, OnDetailOffsetXInputChanged);
        AddInputListener(detailYOffsetInput, OnDetailOffsetYInputChanged);
        // Slider handlers only copy the value into the matching input's text. That text change
        // fires the input handler, which clamps the value, applies it to the material and sets the
        // slider back.
        alphaSlider.onValueChanged.AddListener(OnAlphaSliderChanged);
        smoothSlider.onValueChanged.AddListener(OnSmoothSliderChanged);
        metallicitySlider.onValueChanged.AddListener(OnMetallicitySliderChanged);
        // Subscribed once here. The colour-button handlers unsubscribe and resubscribe around
        // palette initialisation, and removing a delegate that isn't subscribed is a no-op, so
        // exactly one subscription remains.
        paletteSubView.OnValueChange += OnPaletteValueChanged;
        mainColorInput.onEndEdit.AddListener(OnMainColorInputEndEdit);
        specularInput.onEndEdit.AddListener(OnSpecularColorInputEndEdit);
        selfLuminusInput.onEndEdit.AddListener(OnEmissionColorInputEndEdit);

        EditModelManager.instance.OnTypeViewOpen();
    }

    /// <summary>
    /// Runs on every activation. On the first activation Unity calls OnEnable before Start, so
    /// OnTypeViewOpen is called twice then and once on each later reopen.
    /// </summary>
    private void OnEnable()
    {
        EditModelManager.instance.OnTypeViewOpen();
    }

    void Update()
    {
        // Selection only happens on a left-button press that isn't over a UI element, so clicks on
        // the panel itself never change the selected material.
        if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject())
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hitData;
            // The returned hit flag is ignored. On a miss hitData stays default and its collider
            // is null, which the next check handles.
            Physics.Raycast(ray, out hitData);
            if (hitData.collider != null)
            {
                // Assumes the hit collider's object carries a MeshRenderer. sharedMaterial is the
                // material asset itself, so edits show on every renderer sharing it rather than on
                // a per-object copy.
                Material tempSelectedMat = hitData.collider.gameObject.GetComponent<MeshRenderer>().sharedMaterial;
                if (tempSelectedMat == null)
                    return;
                // Clicking the same material again does nothing, which keeps the snapshot from its
                // first selection. Selecting another material and coming back takes a new
                // snapshot. ShowMatInfo runs first and already writes blend state and values
                // through the controls' handlers, and the snapshot is taken after that.
                if (selected == null || selected != tempSelectedMat)
                {
                    selected = tempSelectedMat;
                    ShowMatInfo(selected);
                    CacheMaterialInfo(selected);
                }
            }
        }
    }

    /// <summary>
    /// Builds the preset strip once. It adds one item per texture under
    /// Resources/CommonUsedTexture, then reads smoothness and either specular colour or metallic
    /// value from the material under Resources/CommonUsedMat whose name ends in the same '_'
    /// suffix. Example: texture "a_wood" and material "m_wood" both map to key "wood", while a name
    /// without '_' uses the whole name. A material suffix with no matching texture throws
    /// KeyNotFoundException, and two textures sharing a suffix make Add throw.
    /// </summary>
    private void ShowCommonUsedMat()
    {
        if (dicCommonUsedMat.Count > 0)
            return;
        object[] textures = Resources.LoadAll("CommonUsedTexture", typeof(Texture));
        object[] mats = Resources.LoadAll("CommonUsedMat", typeof(Material));
        int itemNum = 0;
        foreach (object temp in textures)
        {
            Texture tex = temp as Texture;
            GameObject item = Instantiate(commonUsedTexture);
            item.transform.Find("RawImage").GetComponent<RawImage>().texture = tex;
            item.transform.SetParent(grid, false);
            string[] childNames = tex.name.Split('_');
            int childNameLenth = childNames.Length;
            // The last Split segment serves as the label, the dictionary key and the item's object
            // name. OnCommonUseMatClick looks the preset up by that object name.
            item.transform.Find("Name").GetComponent<Text>().text = childNames[childNameLenth - 1];
            dicCommonUsedMat.Add(childNames[childNameLenth - 1], new CommonUsedMaterialInfo());
            Debug.Log(childNameLenth);
            item.name = childNames[childNameLenth - 1];
            UIClickListener.Get(item).ClickHandler = OnCommonUseMatClick;
            itemNum++;
        }
        foreach (object temp in mats)
        {
            Material mat = temp as Material;
            string[] childNames = mat.name.Split('_');
            int childNameLenth = childNames.Length;
            string key = childNames[childNameLenth - 1];
            // CommonUsedMaterialInfo is a class, so changing value here updates the entry stored
            // in the dictionary without writing it back.
            CommonUsedMaterialInfo value = dicCommonUsedMat[key];
            // isSpecular is set before the values are read, because both property getters branch
            // on it.
            value.isSpecular = mat.shader.name == "Standard (Specular setup)";
            if (value.isSpecular)
            {
                value.SpecularColor = GetMatSpecularColor(mat);
            }
            else
            {
                value.Metallcity = GetMatMetallicity(mat);
            }
            value.smooth = GetMatSmooth(mat);
        }
        // Width grows by 80 units per texture item at a fixed height of 94, e.g. 5 items give 400
        // × 94. It counts textures, not materials.
        grid.GetComponent<RectTransform>().sizeDelta = new Vector2(itemNum * 80, 94);
    }

    /// <summary>
    /// Applies a preset's smoothness and its specular colour or metallic value to the selected
    /// material. The shader is switched only when the preset's workflow differs from the current
    /// one. Base colour, alpha and textures are left as they are.
    /// </summary>
    private void OnCommonUseMatClick(GameObject go)
    {
        CommonUsedMaterialInfo info = dicCommonUsedMat[go.name];
        // Writing the text fires OnSmoothInputChanged, which also moves the slider and clamps at
        // 1. The explicit SetMatSmooth makes sure the value lands even when that handler leaves it
        // unapplied.
        smoothInput.text = info.smooth.ToString();
        SetMatSmooth(selected, info.smooth);
        if (info.isSpecular)
        {
            if (!IsSpecular(selected))
            {
                // ShowSpecularOrMetallicity also sets the check mark, so the toggle in
                // OnSpecularCheckClick sees the new workflow.
                ShowSpecularOrMetallicity("高光色");
                selected.shader = Shader.Find("Standard (Specular setup)");
            }
            specularColorBtn.color = info.SpecularColor;
            specularInput.text = "#" + ColorUtility.ToHtmlStringRGBA(info.SpecularColor);
            SetMatSpecular(selected, info.SpecularColor);
        }
        else
        {
            if (IsSpecular(selected))
            {
                ShowSpecularOrMetallicity("金属度");
                selected.shader = Shader.Find("Standard");
            }
            metallicityInput.text = info.Metallcity.ToString();
            metallicitySlider.value = info.Metallcity;
            SetMatMetallicity(selected, info.Metallcity);
        }
    }

    /// <summary>
    /// Copies every editable property of selectedMat into the controls. Each numeric text write
    /// here also runs its onValueChanged handler, which writes the same value back to the material.
    /// The alpha field uses a 0–255 scale, so alpha 0.5 shows as 127.5.
    /// </summary>
    private void ShowMatInfo(Material selectedMat)
    {
        specularCheck.SetActive(IsSpecular(selectedMat));
        float alpha = GetMatAlpha(selectedMat);
        // Rendering mode follows alpha: below 1 gives Transparent, 1 gives Opaque. This writes the
        // blend properties onto the material and updates selectedRenderingMode, which
        // OnAlphaInputChanged compares against.
        if (alpha < 1)
        {
            SwitchRenderingMode(selectedMat, RenderingMode.Transparent);
        }
        else
        {
            SwitchRenderingMode(selectedMat, RenderingMode.Opaque);
        }

        Color baseColor = GetMatMainColor(selectedMat);
        alphaInput.text = (alpha * 255).ToString();
        alphaSlider.value = alpha * 255;
        mainColorBtn.color = baseColor;
        mainColorInput.text = "#" + ColorUtility.ToHtmlStringRGBA(baseColor);
        SetBtnTexture(uploadMainTexture, GetMatMainTexture(selectedMat));

        float smoothValue = GetMatSmooth(selectedMat);
        smoothInput.text = smoothValue.ToString();
        smoothSlider.value = smoothValue;

        // Only the two exact Standard shader names are handled. Any other shader leaves the
        // specular/metallic section showing whatever the previous material set.
        Shader shader = selectedMat.shader;
        if (shader.name == "Standard (Specular setup)")
        {
            ShowSpecularOrMetallicity("高光色");
            ShowSpecularInfo(selectedMat);
        }
        else if (shader.name == "Standard")
        {
            ShowSpecularOrMetallicity("金属度");
            ShowMetalicityInfo(selectedMat);
        }

        // Called here so the preset strip is built on the first selection; later calls return at
        // once.
        ShowCommonUsedMat();

        normalInput.text = GetMatNormalValue(selectedMat).ToString();
        SetBtnTexture(uploadNormalTexture, GetMatNormalTexture(selectedMat));

        aoInput.text = GetMatAO(selectedMat).ToString();
        SetBtnTexture(uploadAOTexture, GetMatAOTexture(selectedMat));

        Color emittionColor = GetMatEmissionColor(selectedMat);
        selfLuminusColorBtn.color = emittionColor;
        selfLuminusInput.text = "#" + ColorUtility.ToHtmlStringRGBA(emittionColor);
        SetBtnTexture(uploadSelfLuminusTexture, GetMatEmissionTexture(selectedMat));

        SetBtnTexture(uploadDetailMainTexture, GetDetailMainTexture(selectedMat));

        SetBtnTexture(uploadDetailNormalTexture, GetDetailNormalTexture(selectedMat));
        detailNormalInput.text = GetDetailNormalValue(selectedMat).ToString();
        mainXTillingInput.text = GetMainTilling(selectedMat).x.ToString();
        mainYTillingInput.text = GetMainTilling(selectedMat).y.ToString();
        mainXOffsetInput.text = GetMainOffset(selectedMat).x.ToString();
        mainYOffsetInput.text = GetMainOffset(selectedMat).y.ToString();
        detailXTillingInput.text = GetDetailTilling(selectedMat).x.ToString();
        detailYTillingInput.text = GetDetailTilling(selectedMat).y.ToString();
        detailXOffsetInput.text = GetDetailOffset(selectedMat).x.ToString();
        detailYOffsetInput.text = GetDetailOffset(selectedMat).y.ToString();
    }

    /// <summary>
    /// The title string doubles as the mode flag. Only the exact specular title shows the colour
    /// button and hex field and sets the check mark; any other title shows the metallic input and
    /// slider instead.
    /// </summary>
    private void ShowSpecularOrMetallicity(string title)
    {
        bool isSpecular = title == "高光色";
        specularOrMetallicity.text = title;
        specularColorBtn.gameObject.SetActive(isSpecular);
        specularInput.gameObject.SetActive(isSpecular);
        specularCheck.SetActive(isSpecular);
        metallicityInput.gameObject.SetActive(!isSpecular);
        metallicitySlider.gameObject.SetActive(!isSpecular);
    }

    /// <summary>
    /// Shows the specular colour as a button tint and as "#RRGGBBAA" text, e.g. opaque red as
    /// "#FF0000FF". It also puts the specular map thumbnail on the shared upload button.
    /// </summary>
    private void ShowSpecularInfo(Material mat)
    {
        Color specularColor = GetMatSpecularColor(mat);
        specularColorBtn.color = specularColor;
        specularInput.text = "#" + ColorUtility.ToHtmlStringRGBA(specularColor);
        SetBtnTexture(uploadSpecularOrMetallicityTexture, GetMatSpecularTexture(selected));
    }

    /// <summary>
    /// Metallic counterpart of ShowSpecularInfo. Writing metallicityInput.text runs
    /// OnMetallicityInputChanged, which writes the same value back to _Metallic.
    /// </summary>
    private void ShowMetalicityInfo(Material mat)
    {
        float metallicity = GetMatMetallicity(mat);
        metallicityInput.text = metallicity.ToString();
        metallicitySlider.value = metallicity;
        SetBtnTexture(uploadSpecularOrMetallicityTexture, GetMatMetallicityTexture(selected));
    }

    /// <summary>
    /// Each upload handler follows the same order: remember the button in operatingBtn, record
    /// which slot it feeds, then open the file browser. LoadTexture reads both of these later, when
    /// the chosen file has loaded.
    /// </summary>
    private void OnUploadMainTextureBtnClick(GameObject go)
    {
        operatingBtn = go;
        CacheTextureInfo(go, TextureType.MainTexture);
        OnSelectTexture();
    }

    /// <summary>
    /// The same button feeds _SpecGlossMap or _MetallicGlossMap. The slot is fixed at click time
    /// from the shader, so switching workflow afterwards doesn't change where a pending load goes.
    /// </summary>
    private void OnUploadSpecularTextureBtnClick(GameObject go)
    {
        operatingBtn = go;
        if (IsSpecular(selected))
        {
            CacheTextureInfo(go, TextureType.SpecularTexture);
        }
        else
        {
            CacheTextureInfo(go, TextureType.MetallicityTexture);
        }
        OnSelectTexture();
    }

    private void OnUploadNormalTextureBtnClick(GameObject go)
    {
        operatingBtn = go;
        CacheTextureInfo(go, TextureType.NormalTexture);
        OnSelectTexture();
    }

    private void OnUploadAOTextureBtnClick(GameObject go)
    {
        operatingBtn = go;
        CacheTextureInfo(go, TextureType.AoTexture);
        OnSelectTexture();
    }

    private void OnUploadEmissionTextureBtnClick(GameObject go)
    {
        operatingBtn = go;
        CacheTextureInfo(go, TextureType.EmissionTexture);
        OnSelectTexture();
    }

    private void OnUploadDetailMainTextureBtnClick(GameObject go)
    {
        operatingBtn = go;
        CacheTextureInfo(go, TextureType.DetailMainTexture);
        OnSelectTexture();
    }

    private void OnUploadDetailNormalTextureBtnClick(GameObject go)
    {
        operatingBtn = go;
        CacheTextureInfo(go, TextureType.DetailNormalTexture);
        OnSelectTexture();
    }

    /// <summary>
    /// Fetches the file browser controller, shows the browser, and then sets its Callback. That
    /// replaces any earlier callback, so only this panel's latest request receives the chosen path.
    /// The cast uses 'as', so the controller registered for FileBrowserView must be a
    /// FileBrowserController.
    /// </summary>
    private void OnSelectTexture()
    {
        FileBrowserController controller = Singleton<UIManager>.Instance.GetController(UIType.FileBrowserView) as FileBrowserController;
        Singleton<UIManager>.Instance.ShowUI(UIType.FileBrowserView, null, FileBrowserModel.FileBrowserType.File, string.Empty);
        controller.Callback = SelectTextureCallback;
    }

    /// <summary>
    /// Copies the chosen file into directoryPath under a fresh GUID name with the original
    /// extension, e.g. "pics/wood.png" becomes "&lt;directoryPath&gt;/&lt;guid&gt;.png". The copy
    /// is loaded rather than the picked file. If the copy throws, no load starts.
    /// </summary>
    private void SelectTextureCallback(string path)
    {
        if (!Directory.Exists(directoryPath))
        {
            Directory.CreateDirectory(directoryPath);
        }
        string targetPath = directoryPath + "/" + System.Guid.NewGuid().ToString() + Path.GetExtension(path);
        File.Copy(path, targetPath, true);
        StartCoroutine(LoadTexture(targetPath));
    }

    IEnumerator LoadTexture(string path)
    {
        WWW www = new WWW("file:///" + path);
        while (!www.isDone)
        {
            yield return null;
        }
        if (www.error != null)
        {
            yield break;
        }
        Texture texture = www.texture;
        // The thumbnail is updated before the material. The switch then sends the texture to the
        // Standard shader slot recorded for that button.
        SetBtnTexture(operatingBtn, texture);
        TextureType type = dicUploadBtnInfo[operatingBtn].textureType;
        switch (type)
        {
            case TextureType.MainTexture:
                SetMatBase(selected, texture);
                break;
            case TextureType.MetallicityTexture:
                SetMatMetallicity(selected, texture);
                break;
            case TextureType.SpecularTexture:
                SetMatSpecular(selected, texture);
                break;
            case TextureType.NormalTexture:
                SetMatNormal(selected, texture);
                break;
            case TextureType.AoTexture:
                SetMatAO(selected, texture);
                break;
            case TextureType.EmissionTexture:
                SetMatEmissionTexture(selected, texture);
                break;
            case TextureType.DetailMainTexture:
                SetMatDetailMainTexture(selected, texture);
                break;
            case TextureType.DetailNormalTexture:
                SetMatDetailNormal(selected, texture);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The check mark's active state is the current workflow. If it is showing, the material moves
    /// to the metallic Standard shader; otherwise it moves to the specular one. The matching values
    /// are then read back from the material into the controls.
    /// </summary>
    private void OnSpecularCheckClick(GameObject go)
    {
        if (specularCheck.activeSelf)
        {
            ShowSpecularOrMetallicity("金属度");
            selected.shader = Shader.Find("Standard");
            ShowMetalicityInfo(selected);
        }
        else
        {
            ShowSpecularOrMetallicity("高光色");
            selected.shader = Shader.Find("Standard (Specular setup)");
            ShowSpecularInfo(selected);
        }
    }

    /// <summary>
    /// Alpha is typed on a 0–255 scale and stored as 0–1 in the base colour. The listener is
    /// removed first because this handler rewrites alphaInput.text and moves the slider, whose own
    /// handler writes the text again; without that, the field would re-enter this handler. Invalid
    /// text loses its last character, and empty text stays empty.
    /// </summary>
    private void OnAlphaInputChanged(string value)
    {
        RemoveInputListener(alphaInput);
        float newValue = 0;
        // When the text parses, it is rewritten from the parsed number, e.g. "051" becomes "51".
        if (IsProbablyFloat(value))
        {
            float.TryParse(value, out newValue);
            Color matColor = GetMainColor(selected);
            // 255 and above clamps to 255 and makes the material opaque with alpha 1. Anything
            // lower, e.g. 51, switches to transparent with alpha 51 / 255 = 0.2. The mode switch
            // only runs when selectedRenderingMode differs.
            if (newValue >= 255)
            {
                newValue = 255;
                if (selectedRenderingMode != RenderingMode.Opaque)
                {
                    SwitchRenderingMode(selected, RenderingMode.Opaque);
                }
                matColor.a = 1;
                SetMatBase(selected, matColor);
            }
            else
            {
                if (selectedRenderingMode != RenderingMode.Transparent)
                {
                    SwitchRenderingMode(selected, RenderingMode.Transparent);
                }
                matColor.a = newValue / 255;
                SetMatBase(selected, matColor);
            }
            alphaInput.text = newValue.ToString();
            alphaSlider.value = newValue;
        }
        else
        {
            alphaInput.text = DeleteEndChar(value);
        }
        AddInputListener(alphaInput, OnAlphaInputChanged);
    }

    /// <summary>
    /// Only writes the text. OnAlphaInputChanged then applies it to the material and sets the
    /// slider to the same value.
    /// </summary>
    private void OnAlphaSliderChanged(float value)
    {
        alphaInput.text = value.ToString();
    }

    /// <summary>
    /// Restores the snapshot taken when the material was selected, including the shader workflow it
    /// had then. A material must have been selected first, since this reads selectedInitialInfo and
    /// selected.
    /// </summary>
    private void OnResetBtnClick(GameObject go)
    {
        specularCheck.SetActive(selectedInitialInfo.isSpecular);
        ResetAlpha();
        ResetSmooth();
        if (selectedInitialInfo.isSpecular)
        {
            ResetSpecular();
        }
        else
        {
            ResetMetallicity();
        }
        ResetNormalTexture();
        ResetAoTexture();
        ResetEmissionTexture();
        ResetDetailNormalTexture();
        ResetDetailTexture();
        ResetTillingAndOffset();
    }

    /// <summary>
    /// Text ending in "." is accepted but not applied, so "0." can be typed on the way to "0.5"
    /// without being rewritten. Values of 1 or more clamp to 1, e.g. "3" becomes "1". Smaller
    /// values, negatives included, pass through unchanged.
    /// </summary>
    private void OnSmoothInputChanged(string value)
    {
        RemoveInputListener(smoothInput);
        if (IsProbablyFloat(value))
        {
            if (!value.EndsWith("."))
            {
                float newValue = ConvertStringToFloat(value);
                if (newValue >= 1)
                {
                    newValue = 1;
                    smoothInput.text = newValue.ToString();
                }
                SetMatSmooth(selected, newValue);
                smoothSlider.value = newValue;
            }
        }
        else
        {
            smoothInput.text = DeleteEndChar(value);
        }
        AddInputListener(smoothInput, OnSmoothInputChanged);
    }

    private void OnSmoothSliderChanged(float value)
    {
        smoothInput.text = value.ToString();
    }

    /// <summary>
    /// Same scheme as smoothness: a trailing "." waits, 1 or more clamps to 1, and the slider
    /// follows the applied value.
    /// </summary>
    private void OnMetallicityInputChanged(string value)
    {
        RemoveInputListener(metallicityInput);
        if (IsProbablyFloat(value))
        {
            if (!value.EndsWith("."))
            {
                float newValue = ConvertStringToFloat(value);
                if (newValue >= 1)
                {
                    newValue = 1;
                    metallicityInput.text = newValue.ToString();
                }
                SetMatMetallicity(selected, newValue);
                metallicitySlider.value = newValue;
            }
        }
        else
        {
            metallicityInput.text = DeleteEndChar(value);
        }
        AddInputListener(metallicityInput, OnMetallicityInputChanged);
    }

    private void OnMetallicitySliderChanged(float value)
    {
        metallicityInput.text = value.ToString();
    }

    /// <summary>
    /// Normal strength has no clamp; any parsed value goes straight into _BumpScale, and this field
    /// has no slider to update.
    /// </summary>
    private void OnNormalInputChanged(string value)
    {
        RemoveInputListener(normalInput);
        if (IsProbablyFloat(value))
        {
            if (!value.EndsWith("."))
            {
                float newValue = ConvertStringToFloat(value);
                selected.SetFloat("_BumpScale", newValue);
            }
        }
        else
        {
            normalInput.text = DeleteEndChar(value);
        }
        AddInputListener(normalInput, OnNormalInputChanged);
    }

    /// <summary>
    /// Same as the normal field but for _OcclusionStrength, and also unclamped.
    /// </summary>
    private void OnAOInputChanged(string value)
    {
        RemoveInputListener(aoInput);
        if (IsProbablyFloat(value))
        {
            if (!value.EndsWith("."))
            {
                float newValue = ConvertStringToFloat(value);
                selected.SetFloat("_OcclusionStrength", newValue);
            }
        }
        else
        {
            aoInput.text = DeleteEndChar(value);
        }
        AddInputListener(aoInput, OnAOInputChanged);
    }

    /// <summary>
    /// Writes _DetailNormalMapScale through SetMatDetailNormal, with no clamp.
    /// </summary>
    private void OnDetailNormalInputChanged(string value)
    {
        RemoveInputListener(detailNormalInput);
        if (IsProbablyFloat(value))
        {
            if (!value.EndsWith("."))
            {
                float newValue = ConvertStringToFloat(value);
                SetMatDetailNormal(selected, newValue);
            }
        }
        else
        {
            detailNormalInput.text = DeleteEndChar(value);
        }
        AddInputListener(detailNormalInput, OnDetailNormalInputChanged);
    }

    /// <summary>
    /// Unsubscribing before InitByColor keeps any change event raised while the palette is
    /// initialised from reaching the material. operatingBtn and the cached ColorBtnInfo must be in
    /// place before the event is reattached, since OnPaletteValueChanged reads both.
    /// </summary>
    private void OnMainColorImageClick(GameObject go)
    {
        paletteSubView.OnValueChange -= OnPaletteValueChanged;
        operatingBtn = go;
        CacheColorBtn(go, mainColorInput, ColorType.MainColor);
        palette.SetActive(true);
        palette.GetComponent<PaletteSubView>().InitByColor(go.GetComponent<Image>().color);
        paletteSubView.OnValueChange += OnPaletteValueChanged;
    }

    /// <summary>
    /// Same steps as the base colour button, routed to the specular hex field and _SpecColor.
    /// </summary>
    private void OnSpecularColorImageClick(GameObject go)
    {
        paletteSubView.OnValueChange -= OnPaletteValueChanged;
        operatingBtn = go;
        CacheColorBtn(go, specularInput, ColorType.SpecularColor);
        palette.SetActive(true);
        paletteSubView.InitByColor(go.GetComponent<Image>().color);
        paletteSubView.OnValueChange += OnPaletteValueChanged;
    }

    /// <summary>
    /// Same steps again, routed to the emission hex field and _EmissionColor.
    /// </summary>
    private void OnEmissionColorImageClick(GameObject go)
    {
        paletteSubView.OnValueChange -= OnPaletteValueChanged;
        operatingBtn = go;
        CacheColorBtn(go, selfLuminusInput, ColorType.EmissionColor);
        palette.SetActive(true);
        paletteSubView.InitByColor(go.GetComponent<Image>().color);
        paletteSubView.OnValueChange += OnPaletteValueChanged;
    }

    /// <summary>
    /// Relies on operatingBtn being a key of dicColorBtnInfo, which the colour-button clicks ensure
    /// before opening the palette. For the base colour, the material keeps its current alpha
    /// because the alpha field owns alpha. A palette colour with alpha 1 while the material's alpha
    /// is 0.5 is stored with 0.5, although the button and hex text show the palette's alpha.
    /// </summary>
    private void OnPaletteValueChanged(Color color)
    {
        dicColorBtnInfo[operatingBtn].colorImage.color = color;
        dicColorBtnInfo[operatingBtn].colorInput.text = "#" + ColorUtility.ToHtmlStringRGBA(color);
        ColorType type = dicColorBtnInfo[operatingBtn].colorType;
        switch (type)
        {
            case ColorType.MainColor:
                color.a = GetMatAlpha(selected);
                SetMatBase(selected, color);
                break;
            case ColorType.SpecularColor:
                SetMatSpecular(selected, color);
                break;
            case ColorType.EmissionColor:
                SetMatEmissionColor(selected, color);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Writes the Standard shader's blend state directly. Opaque uses One/Zero blending with depth
    /// writes and renderQueue -1, meaning the shader's own queue. Transparent uses premultiplied
    /// blending (One, OneMinusSrcAlpha) with _ALPHAPREMULTIPLY_ON, no depth writes and queue 3000.
    /// Either way the mode is recorded in selectedRenderingMode.
    /// </summary>
    private void SwitchRenderingMode(Material mat, RenderingMode mode)
    {
        switch (mode)
        {
            case RenderingMode.Opaque:
                selectedRenderingMode = RenderingMode.Opaque;
                mat.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                mat.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
                mat.SetInt("_ZWrite", 1);
                mat.DisableKeyword("_ALPHATEST_ON");
                mat.DisableKeyword("_ALPHABLEND_ON");
                mat.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                mat.renderQueue = -1;
                break;
            case RenderingMode.Transparent:
                selectedRenderingMode = RenderingMode.Transparent;
                mat.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                mat.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                mat.SetInt("_ZWrite", 0);
                mat.DisableKeyword("_ALPHATEST_ON");
                mat.DisableKeyword("_ALPHABLEND_ON");
                mat.EnableKeyword("_ALPHAPREMULTIPLY_ON");
                mat.renderQueue = 3000;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Snapshots the selected material for the reset button. Textures are stored as references, so
    /// reset reassigns the same Texture objects, while colours and vectors are value types and are
    /// copied. Only the current workflow is read: a specular material keeps metallicity 0 and no
    /// metallic map, and a metallic one keeps specular colour (0,0,0,0) and no specular map.
    /// </summary>
    private void CacheMaterialInfo(Material selectedMat)
    {
        MaterialTexture tex = new MaterialTexture();
        tex.mainTexture = GetMatMainTexture(selectedMat);
        tex.aoTexture = GetMatAOTexture(selectedMat);
        tex.emissionTexture = GetMatEmissionTexture(selectedMat);
        tex.normalTexture = GetMatNormalTexture(selectedMat);
        tex.detailMainTexture = GetDetailMainTexture(selectedMat);
        tex.detailNormalTexture = GetDetailNormalTexture(selectedMat);

        float metallicity = 0;
        Color specularColor;
        specularColor = new Color();
        if (IsSpecular(selectedMat))
        {
            specularColor = GetMatSpecularColor(selectedMat);
            tex.specularTexture = GetMatSpecularTexture(selectedMat);
            tex.metallicityTexture = null;
        }
        else
        {
            metallicity = GetMatMetallicity(selectedMat);
            tex.metallicityTexture = GetMatMetallicityTexture(selectedMat);
            tex.specularTexture = null;
        }
        // Recorded from alpha the same way ShowMatInfo chooses it, with below 1 meaning
        // Transparent.
        RenderingMode renderingMode = RenderingMode.None;
        if (GetMatAlpha(selectedMat) < 1)
        {
            renderingMode = RenderingMode.Transparent;
        }
        else
        {
            renderingMode = RenderingMode.Opaque;
        }
        selectedInitialInfo = new MatInfo(tex, IsSpecular(selectedMat), GetMatAlpha(selectedMat), GetMatSmooth(selectedMat),
            GetMatMainColor(selectedMat), specularColor, metallicity, GetMatNormalValue(selectedMat),
            GetMatAO(selectedMat), GetMatEmissionColor(selectedMat), renderingMode,
            GetMainTilling(selectedMat), GetMainOffset(selectedMat), GetDetailTilling(selectedMat), GetDetailOffset(selectedMat), GetDetailNormalValue(selectedMat));
    }

    /// <summary>
    /// The mode is chosen from the saved alpha, with 1 and above opaque, and the field shows it on
    /// the 0–255 scale. The text and slider writes fire OnAlphaInputChanged, which sets _Color from
    /// the material's current RGB. SetMatBase with the saved colour comes after them, so the
    /// material ends with exactly the snapshot colour, alpha included.
    /// </summary>
    private void ResetAlpha()
    {
        //重置材质参数
        float alpha = selectedInitialInfo.alphaValue;
        if (alpha >= 1)
        {
            SwitchRenderingMode(selected, RenderingMode.Opaque);
        }
        else
        {
            SwitchRenderingMode(selected, RenderingMode.Transparent);
        }
        alpha = alpha * 255;
        alphaInput.text = alpha.ToString();
        alphaSlider.value = alpha;
        Color baseColor = selectedInitialInfo.mainColor;
        mainColorBtn.color = baseColor;
        mainColorInput.text = "#" + ColorUtility.ToHtmlStringRGBA(baseColor);
        SetBtnTexture(uploadMainTexture, selectedInitialInfo.materialTexture.mainTexture);
        SetMatBase(selected, baseColor);
        SetMatBase(selected, selectedInitialInfo.materialTexture.mainTexture);
    }

    /// <summary>
    /// The text write already applies the value through OnSmoothInputChanged. The explicit
    /// SetMatSmooth still sets it if that handler leaves the value unapplied.
    /// </summary>
    private void ResetSmooth()
    {
        float smoothValue = selectedInitialInfo.smoothValue;
        smoothInput.text = smoothValue.ToString();
        smoothSlider.value = smoothValue;
        SetMatSmooth(selected, smoothValue);
    }

    /// <summary>
    /// Switches back to the metallic Standard shader before restoring values, so _Metallic and
    /// _MetallicGlossMap are written under the shader the snapshot came from. A null saved map
    /// clears the slot.
    /// </summary>
    private void ResetMetallicity()
    {
        ShowSpecularOrMetallicity("金属度");
        selected.shader = Shader.Find("Standard");
        float metallicity = selectedInitialInfo.metallicity;
        metallicityInput.text = metallicity.ToString();
        metallicitySlider.value = metallicity;
        SetBtnTexture(uploadSpecularOrMetallicityTexture, selectedInitialInfo.materialTexture.metallicityTexture);
        SetMatMetallicity(selected, metallicity);
        SetMatMetallicity(selected, selectedInitialInfo.materialTexture.metallicityTexture);
    }

    /// <summary>
    /// Specular counterpart: restores the specular shader first, then _SpecColor and _SpecGlossMap.
    /// </summary>
    private void ResetSpecular()
    {
        ShowSpecularOrMetallicity("高光色");
        selected.shader = Shader.Find("Standard (Specular setup)");
        Color specularColor = selectedInitialInfo.specularColor;
        specularColorBtn.color = specularColor;
        specularInput.text = "#" + ColorUtility.ToHtmlStringRGBA(specularColor);
        SetBtnTexture(uploadSpecularOrMetallicityTexture, selectedInitialInfo.materialTexture.specularTexture);
        SetMatSpecular(selected, specularColor);
        SetMatSpecular(selected, selectedInitialInfo.materialTexture.specularTexture);
    }

    /// <summary>
    /// Restores both the strength and the map. The strength text write also runs
    /// OnNormalInputChanged, which sets the same _BumpScale.
    /// </summary>
    private void ResetNormalTexture()
    {
        SetBtnTexture(uploadNormalTexture, selectedInitialInfo.materialTexture.normalTexture);
        normalInput.text = selectedInitialInfo.normal.ToString();
        SetMatNormal(selected, selectedInitialInfo.normal);
        SetMatNormal(selected, selectedInitialInfo.materialTexture.normalTexture);
    }

    /// <summary>
    /// Restores occlusion strength and map the same way as the normal slot.
    /// </summary>
    private void ResetAoTexture()
    {
        SetBtnTexture(uploadAOTexture, selectedInitialInfo.materialTexture.aoTexture);
        aoInput.text = selectedInitialInfo.ao.ToString();
        SetMatAO(selected, selectedInitialInfo.ao);
        SetMatAO(selected, selectedInitialInfo.materialTexture.aoTexture);
    }

    /// <summary>
    /// The emission hex field listens on onEndEdit, and a text write from code doesn't end an edit,
    /// so the colour is applied here directly.
    /// </summary>
    private void ResetEmissionTexture()
    {
        SetBtnTexture(uploadSelfLuminusTexture, selectedInitialInfo.materialTexture.emissionTexture);
        selfLuminusInput.text = "#" + ColorUtility.ToHtmlStringRGBA(selectedInitialInfo.emissionColor);
        selfLuminusColorBtn.color = selectedInitialInfo.emissionColor;
        SetMatEmissionTexture(selected, selectedInitialInfo.materialTexture.emissionTexture);
        SetMatEmissionColor(selected, selectedInitialInfo.emissionColor);
    }

    /// <summary>
    /// Only the detail albedo map is restored here; its tiling and offset are handled by
    /// ResetTillingAndOffset.
    /// </summary>
    private void ResetDetailTexture()
    {
        SetBtnTexture(uploadDetailMainTexture, selectedInitialInfo.materialTexture.detailMainTexture);
        SetMatDetailMainTexture(selected, selectedInitialInfo.materialTexture.detailMainTexture);
    }

    private void ResetDetailNormalTexture()
    {
        SetBtnTexture(uploadDetailNormalTexture, selectedInitialInfo.materialTexture.detailNormalTexture);
        detailNormalInput.text = selectedInitialInfo.detailNormal.ToString();
        SetMatDetailNormal(selected, selectedInitialInfo.detailNormal);
        SetMatDetailNormal(selected, selectedInitialInfo.materialTexture.detailNormalTexture);
    }

    /// <summary>
    /// Each text write fires a per-axis handler that combines the typed axis with the material's
    /// other current axis, so midway the material can hold a mix of old and restored axes. The four
    /// setter calls at the end then write both axes of every pair from the snapshot.
    /// </summary>
    private void ResetTillingAndOffset()
    {
        mainXTillingInput.text = selectedInitialInfo.mainTilling.x.ToString();
        mainYTillingInput.text = selectedInitialInfo.mainTilling.y.ToString();
        mainXOffsetInput.text = selectedInitialInfo.mainOffset.x.ToString();
        mainYOffsetInput.text = selectedInitialInfo.mainOffset.y.ToString();
        detailXTillingInput.text = selectedInitialInfo.detailTilling.x.ToString();
        detailYTillingInput.text = selectedInitialInfo.detailTilling.y.ToString();
        detailXOffsetInput.text = selectedInitialInfo.detaillOffset.x.ToString();
        detailYOffsetInput.text = selectedInitialInfo.detaillOffset.y.ToString();
        SetMatMainOffset(selected, selectedInitialInfo.mainOffset);
        SetMatMainTilling(selected, selectedInitialInfo.mainTilling);
        SetMatDetailOffset(selected, selectedInitialInfo.detaillOffset);
        SetMatDetailTilling(selected, selectedInitialInfo.detailTilling);
    }

    /// <summary>
    /// Workflow is decided purely by exact shader name. Any shader other than the specular Standard
    /// one counts as metallic here.
    /// </summary>
    private bool IsSpecular(Material mat)
    {
        return mat.shader.name == "Standard (Specular setup)";
    }

    /// <summary>
    /// Same read as GetMatMainColor.
    /// </summary>
    private Color GetMainColor(Material mat)
    {
        return mat.GetColor("_Color");
    }

    /// <summary>
    /// 移除InputField addlistener的所有事件
    /// </summary>
    /// <param name="inputField"></param>
    private void RemoveInputListener(InputField inputField)
    {
        // RemoveAllListeners drops every listener added at runtime on this field, not just the
        // calling handler, and only that handler is re-added afterwards.
        inputField.onValueChanged.RemoveAllListeners();
    }

    /// <summary>
    /// 添加InputField事件
    /// </summary>
    /// <param name="inputField"></param>
    /// <param name="action"></param>
    private void AddInputListener(InputField inputField, UnityEngine.Events.UnityAction<string> action)
    {
        inputField.onValueChanged.AddListener(action);
    }

    /// <summary>
    /// Accepts text with at most one dot whose remaining characters parse as an int. Examples:
    /// "12.5" checks "125" and passes; ".5" and "-0.5" pass; "." leaves "" and fails; "1.2.3"
    /// fails. Because the check goes through int, digit runs beyond int range, e.g. "99999999999",
    /// fail even though they would parse as a float.
    /// </summary>
    private bool IsProbablyFloat(string value)
    {
        int dotCount = 0;
        foreach (char temp in value)
        {
            if (temp == '.')
            {
                dotCount++;
            }
        }
        if (dotCount == 0)
        {
            return IsProbablyInt(value);
        }
        else if (dotCount == 1)
        {
            string tempValue = value.Replace(".", string.Empty);
            return IsProbablyInt(tempValue);
        }
        return false;
    }

    private bool IsProbablyInt(string value)
    {
        int result = 0;
        return int.TryParse(value, out result);
    }

    /// <summary>
    /// Returns 0 for null, empty or unparsable text, since float.TryParse sets its out value to 0
    /// on failure.
    /// </summary>
    private float ConvertStringToFloat(string value)
    {
        float result = 0;
        if (!string.IsNullOrEmpty(value))
        {
            float.TryParse(value, out result);
        }
        return result;
    }

    /// <summary>
    /// Drops the last character; callers use it to undo a keystroke typed at the end of the field.
    /// An empty string stays empty.
    /// </summary>
    private string DeleteEndChar(string old)
    {
        string result = string.Empty;
        int lenth = old.Length;
        if (lenth >= 1)
        {
            result = old.Substring(0, lenth - 1);
        }
        return result;
    }
    
    /// <summary>
    /// Insert-or-update: the first click on a button adds its entry and later clicks overwrite the
    /// type, so each button has one entry.
    /// </summary>
    private void CacheTextureInfo(GameObject uploadBtn, TextureType type)
    {
        if (!dicUploadBtnInfo.ContainsKey(uploadBtn))
        {
            UploadTextureInfo info = new UploadTextureInfo();
            info.textureType = type;
            dicUploadBtnInfo.Add(uploadBtn, info);
        }
        else
        {
            dicUploadBtnInfo[uploadBtn].textureType = type;
        }
    }

    /// <summary>
    /// Insert-or-update for colour buttons, refreshing image, type and hex input on every click.
    /// </summary>
    private void CacheColorBtn(GameObject colorImage, InputField input, ColorType colorType)
    {
        if (!dicColorBtnInfo.ContainsKey(colorImage))
        {
            ColorBtnInfo info = new ColorBtnInfo();
            info.colorImage = colorImage.GetComponent<Image>();
            info.colorType = colorType;
            info.colorInput = input;
            dicColorBtnInfo.Add(colorImage, info);
        }
        else
        {
            dicColorBtnInfo[colorImage].colorImage = colorImage.GetComponent<Image>();
            dicColorBtnInfo[colorImage].colorType = colorType;
            dicColorBtnInfo[colorImage].colorInput = input;
        }
    }

    /// <summary>
    /// Expects a child named "RawImage". A null texture hides that child so the button shows its
    /// empty state; otherwise the child shows the texture as a thumbnail.
    /// </summary>
    private void SetBtnTexture(GameObject btn, Texture texture)
    {
        GameObject rawImage = btn.transform.Find("RawImage").gameObject;
        rawImage.GetComponent<RawImage>().texture = texture;
        bool hasTexture = texture == null ? false : true;
        rawImage.SetActive(hasTexture);
    }

    /// <summary>
    /// The setters and getters below address Standard shader properties by name, and _Glossiness
    /// holds smoothness. Overloads taking a Texture write the map slot, and those taking a float or
    /// Color write the scalar or tint that goes with it.
    /// </summary>
    private void SetMatSmooth(Material mat, float value)
    {
        mat.SetFloat("_Glossiness", value);
    }

    private void SetMatBase(Material mat, Color color)
    {
        mat.SetColor("_Color", color);
    }

    private void SetMatBase(Material mat, Texture texture)
    {
        mat.SetTexture("_MainTex", texture);
    }

    private void SetMatSpecular(Material mat, Color color)
    {
        mat.SetColor("_SpecColor", color);
    }

    private void SetMatSpecular(Material mat, Texture texture)
    {
        mat.SetTexture("_SpecGlossMap", texture);
    }

    private void SetMatMetallicity(Material mat, float value)
    {
        mat.SetFloat("_Metallic", value);
    }

    private void SetMatMetallicity(Material mat, Texture texture)
    {
        mat.SetTexture("_MetallicGlossMap", texture);
    }

    private void SetMatNormal(Material mat, Texture texture)
    {
        mat.SetTexture("_BumpMap", texture);
    }

    private void SetMatNormal(Material mat, float value)
    {
        mat.SetFloat("_BumpScale", value);
    }

    private void SetMatAO(Material mat, Texture texture)
    {
        mat.SetTexture("_OcclusionMap", texture);
    }

    private void SetMatAO(Material mat, float value)
    {
        mat.SetFloat("_OcclusionStrength", value);
    }

    private void SetMatEmissionTexture(Material mat, Texture texture)
    {
        mat.SetTexture("_EmissionMap", texture);
    }

    private void SetMatEmissionColor(Material mat, Color color)
    {
        mat.SetColor("_EmissionColor", color);
    }

    private void SetMatDetailMainTexture(Material mat, Texture texture)
    {
        mat.SetTexture("_DetailAlbedoMap", texture);
    }

    private void SetMatDetailNormal(Material mat, Texture texture)
    {
        mat.SetTexture("_DetailNormalMap", texture);
    }

    private void SetMatDetailNormal(Material mat, float value)
    {
        mat.SetFloat("_DetailNormalMapScale", value);
    }

    /// <summary>
    /// Main tiling is the texture scale of _MainTex, and GetMainTilling reads it back through
    /// mainTextureScale.
    /// </summary>
    private void SetMatMainTilling(Material mat, Vector2 tilling)
    {
        mat.SetTextureScale("_MainTex", tilling);
    }

    private void SetMatMainOffset(Material mat, Vector2 offset)
    {
        mat.SetTextureOffset("_MainTex", offset);
    }

    /// <summary>
    /// Detail tiling and offset are stored on _DetailAlbedoMap.
    /// </summary>
    private void SetMatDetailTilling(Material mat, Vector2 tilling)
    {
        mat.SetTextureScale("_DetailAlbedoMap", tilling);
    }

    private void SetMatDetailOffset(Material mat, Vector2 offset)
    {
        mat.SetTextureOffset("_DetailAlbedoMap", offset);
    }

    /// <summary>
    /// Alpha lives in the a channel of _Color on a 0–1 scale; the alpha field multiplies it by 255
    /// for display.
    /// </summary>
    private float GetMatAlpha(Material mat)
    {
        return mat.GetColor("_Color").a;
    }

    private float GetMatSmooth(Material mat)
    {
        return mat.GetFloat("_Glossiness");
    }

    private Color GetMatMainColor(Material mat)
    {
        return mat.GetColor("_Color");
    }

    private Texture GetMatMainTexture(Material mat)
    {
        return mat.GetTexture("_MainTex");
    }

    private Color GetMatSpecularColor(Material mat)
    {
        return mat.GetColor("_SpecColor");
    }

    private Texture GetMatSpecularTexture(Material mat)
    {
        return mat.GetTexture("_SpecGlossMap");
    }

    private float GetMatMetallicity(Material mat)
    {
        return mat.GetFloat("_Metallic");
    }

    private Texture GetMatMetallicityTexture(Material mat)
    {
        return mat.GetTexture("_MetallicGlossMap");
    }

    private Texture GetMatNormalTexture(Material mat)
    {
        return mat.GetTexture("_BumpMap");
    }

    private float GetMatNormalValue(Material mat)
    {
        return mat.GetFloat("_BumpScale");
    }

    private Texture GetMatAOTexture(Material mat)
    {
        return mat.GetTexture("_OcclusionMap");
    }

    private float GetMatAO(Material mat)
    {
        return mat.GetFloat("_OcclusionStrength");
    }

    private Texture GetMatEmissionTexture(Material mat)
    {
        return mat.GetTexture("_EmissionMap");
    }

    private Color GetMatEmissionColor(Material mat)
    {
        return mat.GetColor("_EmissionColor");
    }

    private Texture GetDetailMainTexture(Material mat)
    {
        return mat.GetTexture("_DetailAlbedoMap");
    }

    private Texture GetDetailNormalTexture(Material mat)
    {
        return mat.GetTexture("_DetailNormalMap");
    }

    private float GetDetailNormalValue(Material mat)
    {
        return mat.GetFloat("_DetailNormalMapScale");
    }

    /// <summary>
    /// For the Standard shader, mainTextureOffset and mainTextureScale read the _MainTex transform,
    /// the same one SetMatMainOffset and SetMatMainTilling write.
    /// </summary>
    private Vector2 GetMainOffset(Material mat)
    {
        return mat.mainTextureOffset;
    }

    private Vector2 GetMainTilling(Material mat)
    {
        return mat.mainTextureScale;
    }

    private Vector2 GetDetailOffset(Material mat)
    {
        return mat.GetTextureOffset("_DetailAlbedoMap");
    }

    private Vector2 GetDetailTilling(Material mat)
    {
        return mat.GetTextureScale("_DetailAlbedoMap");
    }

    /// <summary>
    /// Reads the "#RRGGBBAA" text the colour fields show. Input that ColorUtility.TryParseHtmlString
    /// rejects returns opaque white.
    /// </summary>
    private Color HexToRGB(string hex)
    {
        Color color;
        if (ColorUtility.TryParseHtmlString(hex, out color))
        {
            return color;
        }
        return new Color(1, 1, 1, 1);
    }

    /// <summary>
    /// The button shows the parsed colour including its alpha, but the material keeps its own
    /// current alpha, since only the alpha field sets alpha. Unparsable text gives a white tint
    /// with the material's alpha.
    /// </summary>
    private void OnMainColorInputEndEdit(string value)
    {
        Color newColor = HexToRGB(value);
        mainColorBtn.GetComponent<Image>().color = newColor;
        newColor.a = GetMatAlpha(selected);
        SetMatBase(selected, newColor);
    }

    /// <summary>
    /// No alpha handling here: the parsed alpha goes straight into _SpecColor.
    /// </summary>
    private void OnSpecularColorInputEndEdit(string value)
    {
        Color newColor = HexToRGB(value);
        specularColorBtn.GetComponent<Image>().color = newColor;
        SetMatSpecular(selected, newColor);
    }

    /// <summary>
    /// Same as the specular field, writing _EmissionColor.
    /// </summary>
    private void OnEmissionColorInputEndEdit(string value)
    {
        Color newColor = HexToRGB(value);
        selfLuminusColorBtn.GetComponent<Image>().color = newColor;
        SetMatEmissionColor(selected, newColor);
    }

    /// <summary>
    /// Parses the field's own text (the same string as value here) and pairs it with the material's
    /// current Y, e.g. typing "2" when tiling is (1, 3) gives (2, 3). The remove/add, trailing-dot
    /// and trimming rules match the other numeric fields.
    /// </summary>
    private void OnMainTillingXInputChanged(string value)
    {
        Debug.Log(123);
        RemoveInputListener(mainXTillingInput);
        if (IsProbablyFloat(value))
        {
            if (!value.EndsWith("."))
            {
                float tillingX = ConvertStringToFloat(mainXTillingInput.text);
                SetMatMainTilling(selected, new Vector2(tillingX, GetMainTilling(selected).y));
            }
        }
        else
        {
            mainXTillingInput.text = DeleteEndChar(value);
        }
        AddInputListener(mainXTillingInput, OnMainTillingXInputChanged);
    }

    /// <summary>
    /// Y counterpart: keeps the current X tiling.
    /// </summary>
    private void OnMainTillingYInputChanged(string value)
    {
        RemoveInputListener(mainYTillingInput);
        Debug.Log(value);
        if (IsProbablyFloat(value))
        {
            if (!value.EndsWith("."))
            {
                float tillingY = ConvertStringToFloat(mainYTillingInput.text);
                SetMatMainTilling(selected, new Vector2(GetMainTilling(selected).x, tillingY));
            }
        }
        else
        {
            mainYTillingInput.text = DeleteEndChar(value);
        }
        AddInputListener(mainYTillingInput, OnMainTillingYInputChanged);
    }

    /// <summary>
    /// Main offset X, keeping the current Y offset.
    /// </summary>
    private void OnMainOffsetXInputChanged(string value)
    {
        RemoveInputListener(mainXOffsetInput);
        if (IsProbablyFloat(value))
        {
            if (!value.EndsWith("."))
            {
                float offsetX = ConvertStringToFloat(mainXOffsetInput.text);
                SetMatMainOffset(selected, new Vector2(offsetX, GetMainOffset(selected).y));
            }
        }
        else
        {
            mainXOffsetInput.text = DeleteEndChar(value);
        }
        AddInputListener(mainXOffsetInput, OnMainOffsetXInputChanged);
    }

    /// <summary>
    /// Main offset Y, keeping the current X offset.
    /// </summary>
    private void OnMainOffsetYInputChanged(string value)
    {
        RemoveInputListener(mainYOffsetInput);
        if (IsProbablyFloat(value))
        {
            if (!value.EndsWith("."))
            {
                float offsetY = ConvertStringToFloat(mainYOffsetInput.text);
                SetMatMainOffset(selected, new Vector2(GetMainOffset(selected).x, offsetY));
            }
        }
        else
        {
            mainYOffsetInput.text = DeleteEndChar(value);
        }
        AddInputListener(mainYOffsetInput, OnMainOffsetYInputChanged);
    }

    /// <summary>
    /// Detail tiling X on _DetailAlbedoMap, keeping the current Y.
    /// </summary>
    private void OnDetailTillingXInputChanged(string value)
    {
        RemoveInputListener(detailXTillingInput);
        if (IsProbablyFloat(value))
        {
            if (!value.EndsWith("."))
            {
                float tillingX = ConvertStringToFloat(detailXTillingInput.text);
                SetMatDetailTilling(selected, new Vector2(tillingX, GetDetailTilling(selected).y));
            }
        }
        else
        {
            detailXTillingInput.text = DeleteEndChar(value);
        }
        AddInputListener(detailXTillingInput, OnDetailTillingXInputChanged);
    }

    /// <summary>
    /// Detail tiling Y, keeping the current X.
    /// </summary>
    private void OnDetailTillingYInputChanged(string value)
    {
        RemoveInputListener(detailYTillingInput);
        if (IsProbablyFloat(value))
        {
            if (!value.EndsWith("."))
            {
                float tillingY = ConvertStringToFloat(detailYTillingInput.text);
                SetMatDetailTilling(selected, new Vector2(GetDetailTilling(selected).x, tillingY));
            }
        }
        else
        {
            detailYTillingInput.text = DeleteEndChar(value);
        }
        AddInputListener(detailYTillingInput, OnDetailTillingYInputChanged);
    }

    /// <summary>
    /// Detail offset X, keeping the current Y.
    /// </summary>
    private void OnDetailOffsetXInputChanged(string value)
    {
        RemoveInputListener(detailXOffsetInput);
        if (IsProbablyFloat(value))
        {
            if (!value.EndsWith("."))
            {
                float offsetX = ConvertStringToFloat(detailXOffsetInput.text);
                SetMatDetailOffset(selected, new Vector2(offsetX, GetDetailOffset(selected).y));
            }
        }
        else
        {
            detailXOffsetInput.text = DeleteEndChar(value);
        }
        AddInputListener(detailXOffsetInput, OnDetailOffsetXInputChanged);
    }

    /// <summary>
    /// Detail offset Y, keeping the current X.
    /// </summary>
    private void OnDetailOffsetYInputChanged(string value)
    {
        RemoveInputListener(detailYOffsetInput);
        if (IsProbablyFloat(value))
        {
            if (!value.EndsWith("."))
            {
                float offsetY = ConvertStringToFloat(detailYOffsetInput.text);
                SetMatDetailOffset(selected, new Vector2(GetDetailOffset(selected).x, offsetY));
            }
        }
        else
        {
            detailYOffsetInput.text = DeleteEndChar(value);
        }
        AddInputListener(detailYOffsetInput, OnDetailOffsetYInputChanged);
    }

    /// <summary>
    /// References to the eight texture slots at snapshot time. Only one of the specular and
    /// metallic maps is filled, depending on the workflow.
    /// </summary>
    private class MaterialTexture
    {
        public Texture mainTexture;
        public Texture metallicityTexture;
        public Texture specularTexture;
        public Texture normalTexture;
        public Texture aoTexture;
        public Texture emissionTexture;
        public Texture detailMainTexture;
        public Texture detailNormalTexture;
    }

    /// <summary>
    /// Reset snapshot built by CacheMaterialInfo, with alphaValue on the same 0–1 scale as _Color.
    /// Of specularColor and metallicity, only the one matching isSpecular was read from the
    /// material.
    /// </summary>
    private class MatInfo
    {
        public MaterialTexture materialTexture;
        public bool isSpecular;
        public float alphaValue;
        public float smoothValue;
        public Color mainColor;
        public Color specularColor;
        public float metallicity;
        public float normal;
        public float ao;
        public Color emissionColor;
        public RenderingMode renderingMode;
        public float detailNormal;
        public Vector2 mainTilling;
        public Vector2 mainOffset;
        public Vector2 detailTilling;
        public Vector2 detaillOffset;

        /// <summary>
        /// Copies each argument into its field. The last argument fills detailNormal and comes
        /// after the four tiling and offset vectors.
        /// </summary>
        public MatInfo(MaterialTexture matTex, bool isSpecular, float alphaValue, float smoothValue,
            Color baseColor, Color specularColor, float metallicityValue, float normalValue,
            float aoValue, Color selfLuminusColor, RenderingMode renderingMode, Vector2 firstlyTilling,
            Vector2 firstlyDisplacement, Vector2 secondaryTilling, Vector2 secondaryDisplacement, float secondaryNormalValue)
        {
            this.materialTexture = matTex;
            this.isSpecular = isSpecular;
            this.alphaValue = alphaValue;
            this.smoothValue = smoothValue;
            this.mainColor = baseColor;
            this.specularColor = specularColor;
            this.metallicity = metallicityValue;
            this.normal = normalValue;
            this.ao = aoValue;
            this.emissionColor = selfLuminusColor;
            this.renderingMode = renderingMode;
            this.mainTilling = firstlyTilling;
            this.mainOffset = firstlyDisplacement;
            this.detailTilling = secondaryTilling;
            this.detaillOffset = secondaryDisplacement;
            this.detailNormal = secondaryNormalValue;
        }
    }

    /// <summary>
    /// Kept as a class so CacheTextureInfo can change the type of a stored entry in place.
    /// </summary>
    private class UploadTextureInfo
    {
        public TextureType textureType;
    }

    /// <summary>
    /// Links a colour button to its tint image, hex input and target property; it is a class so
    /// entries can be updated in place.
    /// </summary>
    private class ColorBtnInfo
    {
        public Image colorImage;
        public ColorType colorType;
        public InputField colorInput;
    }

    /// <summary>
    /// Preset values read from a Resources material. The two properties hide the value of whichever
    /// workflow the preset doesn't use.
    /// </summary>
    private class CommonUsedMaterialInfo
    {
        public bool isSpecular;
        public float smooth;
        private float metallicity;
        private Color specularColor;

        /// <summary>
        /// Returns 0 for a specular preset, whatever was stored.
        /// </summary>
        public float Metallcity
        {
            get
            {
                if (isSpecular)
                {
                    return 0;
                }
                else
                {
                    return metallicity;
                }
            }
            set { metallicity = value; }
        }

        /// <summary>
        /// Returns opaque white for a metallic preset. OnCommonUseMatClick only reads it for
        /// specular presets.
        /// </summary>
        public Color SpecularColor
        {
            get
            {
                if (isSpecular)
                {
                    return specularColor;
                }
                else
                {
                    return new Color(1, 1, 1, 1);
                }
            }
            set { specularColor = value; }
        }
    }
}
