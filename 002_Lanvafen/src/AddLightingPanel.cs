/*
 * Edits point and spot lights attached to the uploaded model through a panel of type toggles, a
 * colour palette, and slider/input-field pairs for intensity, range and spot angle. Start wires
 * every control. Each change is applied to selectedLight when one is set. Through the Set helpers
 * it is written to the Light component, mirrored back into the slider and input field, and cached
 * in dicLightInfo. The create button spawns a lamp above the model, using the toggled type and the
 * current control values. SetType needs the light to be registered in dicLightInfo, so only lights
 * created by this panel can change type.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Lanvafen.Http;

public class AddLightingPanel : MonoBehaviour {
    GameObject pointLightBtn;
    GameObject spotLightBtn;
    GameObject switchBtn;

    PaletteSubView paletteSubView;

    Slider intensitySlider;
    InputField intensityInputField;

    Slider rangeSlider;
    InputField rangeInputField;

    Slider spotAngleSlider;
    InputField spotAngleInputField;
    float maxSpotAngle = 179;

    GameObject createLightBtn;
    GameObject model;

    /// <summary>
    /// Target of all control edits. This class never assigns it, and every edit handler skips the
    /// light when it is null, so the controls then only update each other.
    /// </summary>
    public GameObject selectedLight;

    /// <summary>
    /// Cached settings for each light created by this panel, used by SetType to restore colour,
    /// intensity, range and angle when switching type. Lights missing from it are still changed by
    /// SetColor and the other setters, but nothing is cached for them.
    /// </summary>
    Dictionary<GameObject, LightInfo> dicLightInfo = new Dictionary<GameObject, LightInfo>();

    private void Start()
    {
        // The model must already exist when the panel starts, because new lights are parented to
        // it and positioned from it.
        model = UploadModelManager.Instance.model;

        Transform bg = transform.Find("Bg");
        pointLightBtn = bg.Find("Type/PointLight").gameObject;
        spotLightBtn = bg.Find("Type/SpotLight").gameObject;
        switchBtn = bg.Find("Switch").gameObject;

        paletteSubView = bg.GetComponentInChildren<PaletteSubView>();
        paletteSubView.OnValueChange += OnColorChanged;

        intensitySlider = bg.Find("Brightness").GetComponentInChildren<Slider>();
        intensityInputField = bg.Find("Brightness").GetComponentInChildren<InputField>();

        rangeSlider = bg.Find("Range").GetComponentInChildren<Slider>();
        rangeInputField = bg.Find("Range").GetComponentInChildren<InputField>();

        spotAngleSlider = bg.Find("Angle").GetComponentInChildren<Slider>();
        spotAngleInputField = bg.Find("Angle").GetComponentInChildren<InputField>();

        createLightBtn = transform.Find("CreateLight").gameObject;

        // Both type buttons are placed in one MyToggleGroup. GetCreatingLightType later reads
        // their isActive state.
        ToggleButton[] buttons = new ToggleButton[2];
        buttons[0] = bg.Find("Type/PointLight").GetComponentInChildren<ToggleButton>();
        buttons[1] = bg.Find("Type/SpotLight").GetComponentInChildren<ToggleButton>();

        MyToggleGroup toggleGroup = new MyToggleGroup(buttons);

        AddIntensitySliderListener();
        AddRangeSliderListener();
        AddSpotAngleSliderListener();

        intensityInputField.onEndEdit.AddListener(IntensityInputFieldEndEdit);
        rangeInputField.onEndEdit.AddListener(RangeInputFieldEndEdit);
        spotAngleInputField.onEndEdit.AddListener(AngleInputFieldEndEdit);

        UIClickListener.Get(pointLightBtn).ClickHandler += OnPointLightBtnClick;
        UIClickListener.Get(spotLightBtn).ClickHandler += OnSpotLightBtnClick;
        UIClickListener.Get(createLightBtn).ClickHandler += OnCreateLightClick;

        EditModelManager.instance.OnLightViewOpen();
    }

    private void Update()
    {
        // A left-button release whose ray from the main camera hits no collider deselects the
        // current light. A hit changes nothing here.
        if (Input.GetMouseButtonUp(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (!Physics.Raycast(ray, out hit))
            {
                EditModelManager.instance.SelectedLight = null;
            }
        }
    }

    /// <summary>
    /// Unity calls OnEnable before Start, so on the first activation OnLightViewOpen runs twice:
    /// once here and once at the end of Start.
    /// </summary>
    void OnEnable()
    {
        EditModelManager.instance.OnLightViewOpen();
    }

    /// <summary>
    /// Per-light cache. type starts as Directional, which neither create path uses, so the first
    /// SetType to Point or Spot never returns early. The numeric fields start at 0 and are filled
    /// only by the setter calls that follow creation.
    /// </summary>
    class LightInfo
    {
        public bool isOn;
        public LightType type = LightType.Directional;
        public Color color = Color.white;
        public float intensity;
        public float range;
        public float spotAngle;
    }

    private void OnCreateLightClick(GameObject go)
    {
        LightType lightType = GetCreatingLightType();
        // Directional is what GetCreatingLightType returns when neither toggle is active, so
        // creation is refused and an error with code -1 is reported.
        if (lightType != LightType.Point && lightType != LightType.Spot)
        {
            HTTPEvents.ErrorHandle(-1, "请选择灯光类型");
            return;
        }
        GameObject lightObject = Instantiate(EditModelManager.instance.lamp);
        // Parenting keeps the world position. The lamp is then moved to the model's origin and
        // lifted by the model's height; for example, a size.y of 2 puts it 2 units above the
        // model's position.
        lightObject.transform.SetParent(model.transform,true);
        lightObject.transform.position = model.transform.position;
        Vector3 size = EditModelManager.instance.GetSize(model);//计算当前模型的大小
        lightObject.transform.position += new Vector3(0, size.y, 0);
        EditModelManager.instance.SetAsGoodLayer(lightObject);
        EditModelManager.instance.lightsList.Add(lightObject);
        LightInfo info = new LightInfo();
        // The entry must exist before SetType runs, because SetType dereferences it.
        dicLightInfo.Add(lightObject, info);
        // SetType copies the fresh info (white, intensity 0, range 0) onto the light, so colour,
        // intensity and range are applied after it.
        if (lightType == LightType.Point)
        {
            SetType(lightObject, LightType.Point);
            HideSpotAngleBar();
        }
        if(lightType == LightType.Spot)
        {
            // The slider's angle is read first, because SetType copies the zero spotAngle from
            // the fresh LightInfo onto the light and the slider; it is applied after SetType.
            float spotAngle = spotAngleSlider.value;
            SetType(lightObject, LightType.Spot);
            ShowSpotAngleBar();
            SetAngle(lightObject, spotAngle);
        }
        // These lines overwrite the zero values SetType left on the light and fill the cache from
        // the current palette and sliders. The new light is not made selectedLight.
        SetColor(lightObject, paletteSubView.color);
        SetIntensity(lightObject, intensitySlider.value);
        SetRange(lightObject, rangeSlider.value);
    }

    /// <summary>
    /// The type toggles both choose the type for the next creation and, when a light is selected,
    /// convert that light. SetType ignores a click on the type the light already has.
    /// </summary>
    private void OnPointLightBtnClick(GameObject go)
    {
        if (selectedLight != null)
        {
            SetType(selectedLight, LightType.Point);
        }
    }

    private void OnSpotLightBtnClick(GameObject go)
    {
        if (selectedLight != null)
        {
            SetType(selectedLight, LightType.Spot);
        }
    }

    private void OnColorChanged(Color color)
    {
        if (selectedLight != null)
        {
            SetColor(selectedLight, color);
        }
    }

    private void OnIntensitySliderChanged(float value)
    {
        if (selectedLight != null)
        {
            SetIntensity(selectedLight, value);
        }
        // Keeps the field in step while the slider is dragged. With a selected light, SetIntensity
        // has already written the same text.
        intensityInputField.text = value.ToString();
    }

    private void OnRangeSliderChanged(float value)
    {
        if (selectedLight != null)
        {
            SetRange(selectedLight, value);
        }
        rangeInputField.text = value.ToString();
    }

    /// <summary>
    /// Unlike the other sliders, the angle field is updated only through SetAngle, so with no
    /// selected light it keeps its old text.
    /// </summary>
    private void OnSpotAngleSliderChanged(float value)
    {
        if (selectedLight != null)
        {
            SetAngle(selectedLight, value);
        }
    }

    /// <summary>
    /// Text that does not parse as a float is ignored and stays in the field. A parsed value goes
    /// through SetIntensity, whose slider assignment can clamp the value and re-enter
    /// OnIntensitySliderChanged. The field is then reset to the exact typed text.
    /// </summary>
    private void IntensityInputFieldEndEdit(string value)
    {
        float _value = 0;
        if (float.TryParse(value, out _value))
        {
            if (selectedLight != null)
            {
                SetIntensity(selectedLight, _value);
            }
            intensityInputField.text = value;
        }
    }

    /// <summary>
    /// Same flow as IntensityInputFieldEndEdit, applied to range.
    /// </summary>
    private void RangeInputFieldEndEdit(string value)
    {
        float _value = 0;
        if (float.TryParse(value, out _value))
        {
            if (selectedLight != null)
            {
                SetRange(selectedLight, _value);
            }
            rangeInputField.text = value;
        }
    }

    /// <summary>
    /// Same flow as IntensityInputFieldEndEdit, applied to spot angle.
    /// </summary>
    private void AngleInputFieldEndEdit(string value)
    {
        float _value = 0;
        if (float.TryParse(value, out _value))
        {
            if (selectedLight != null)
            {
                SetAngle(selectedLight, _value);
            }
            spotAngleInputField.text = value;
        }
    }

    private void AddIntensitySliderListener()
    {
        intensitySlider.onValueChanged.AddListener(OnIntensitySliderChanged);
    }

    /// <summary>
    /// Detaching lets intensitySlider.value be assigned without the change reaching selectedLight.
    /// </summary>
    private void RemoveIntensitySliderListener()
    {
        intensitySlider.onValueChanged.RemoveListener(OnIntensitySliderChanged);
    }

    private void AddRangeSliderListener()
    {
        rangeSlider.onValueChanged.AddListener(OnRangeSliderChanged);
    }

    private void RemoveRangeSliderListener()
    {
        rangeSlider.onValueChanged.RemoveListener(OnRangeSliderChanged);
    }

    private void AddSpotAngleSliderListener()
    {
        spotAngleSlider.onValueChanged.AddListener(OnSpotAngleSliderChanged);
    }

    private void RemoveSpotAngleSliderListener()
    {
        spotAngleSlider.onValueChanged.RemoveListener(OnSpotAngleSliderChanged);
    }

    /// <summary>
    /// Point lights have no cone, so both angle controls are hidden together.
    /// </summary>
    private void HideSpotAngleBar()
    {
        spotAngleInputField.gameObject.SetActive(false);
        spotAngleSlider.gameObject.SetActive(false);
    }

    private void ShowSpotAngleBar()
    {
        spotAngleInputField.gameObject.SetActive(true);
        spotAngleSlider.gameObject.SetActive(true);
    }

    /// <summary>
    /// Applies a full set of values to a Light and to the intensity and range sliders. For a spot
    /// it pushes the angle to the slider and the light; otherwise it hides the angle controls. It
    /// never shows them and never touches dicLightInfo.
    /// </summary>
    private void SetLight(Light light, LightType type, Color color, float intensity, float range, float spotAngle)
    {
        light.type = type;
        light.color = color;
        light.intensity = intensity;
        light.range = range;
        intensitySlider.value = intensity;
        rangeSlider.value = range;
        if (type == LightType.Spot)
        {
            spotAngleSlider.value = spotAngle;
            light.spotAngle = spotAngle;
        }
        else
        {
            HideSpotAngleBar();
        }
    }

    private void SetType(GameObject lightObject, LightType type)
    {
        // lightObject must be a key of dicLightInfo. Otherwise info stays null and the type check
        // throws a NullReferenceException.
        LightInfo info = null;
        if (dicLightInfo.ContainsKey(lightObject))
        {
            info = dicLightInfo[lightObject];
        }
        // Returning early on an unchanged type keeps repeated clicks from resetting the light to
        // its cached values.
        if (info.type == type)
        {
            return;
        }
        info.type = type;
        Light light = lightObject.GetComponentInChildren<Light>();
        light.type = type;
        light.color = info.color;
        light.intensity = info.intensity;
        light.range = info.range;
        if (type == LightType.Point)
        {
            HideSpotAngleBar();
        }else
        {
            ShowSpotAngleBar();
            light.spotAngle = info.spotAngle;
            // Switching to spot restores the cached angle, which is 0 for a light that has never
            // had SetAngle applied.
            spotAngleInputField.text = info.spotAngle.ToString();
            spotAngleSlider.value = info.spotAngle;
        }
    }

    /// <summary>
    /// Enables or disables the Light component and records the state in the cache. No handler in
    /// this class calls it.
    /// </summary>
    private void SetSwitch(GameObject lightObject, bool isOn)
    {
        Light light = lightObject.GetComponentInChildren<Light>();
        light.enabled = isOn;
        if (dicLightInfo.ContainsKey(lightObject))
        {
            dicLightInfo[lightObject].isOn = isOn;
        }
    }

    private void SetColor(GameObject lightObject, Color color)
    {
        // GetComponentInChildren returns the first Light found on the lamp or its children.
        Light light = lightObject.GetComponentInChildren<Light>();
        light.color = color;
        if (dicLightInfo.ContainsKey(lightObject))
        {
            dicLightInfo[lightObject].color = color;
        }
    }

    /// <summary>
    /// Writes the light first, then the slider (which raises onValueChanged if its clamped value
    /// changes) and the field. The value as passed is cached when the light is registered.
    /// </summary>
    private void SetIntensity(GameObject lightObject, float intensity)
    {
        Light light = lightObject.GetComponentInChildren<Light>();
        light.intensity = intensity;
        intensitySlider.value = intensity;
        intensityInputField.text = intensity.ToString();
        if (dicLightInfo.ContainsKey(lightObject))
        {
            dicLightInfo[lightObject].intensity = intensity;
        }
    }

    private void SetRange(GameObject lightObject, float range)
    {
        Light light = lightObject.GetComponentInChildren<Light>();
        light.range = range;
        rangeSlider.value = range;
        rangeInputField.text = range.ToString();
        if (dicLightInfo.ContainsKey(lightObject))
        {
            dicLightInfo[lightObject].range = range;
        }
    }

    private void SetAngle(GameObject lightObject, float spotAngle)
    {
        Light light = lightObject.GetComponentInChildren<Light>();
        light.spotAngle = spotAngle;
        spotAngleSlider.value = spotAngle;
        spotAngleInputField.text = spotAngle.ToString();
        if (dicLightInfo.ContainsKey(lightObject))
        {
            dicLightInfo[lightObject].spotAngle = spotAngle;
        }
    }

    private LightType GetCreatingLightType()
    {
        // Point is checked first, so it wins if both toggles report active. If neither is active,
        // the result is Directional.
        if (pointLightBtn.GetComponentInChildren<ToggleButton>().isActive)
        {
            return LightType.Point;
        }else if (spotLightBtn.GetComponentInChildren<ToggleButton>().isActive)
        {
            return LightType.Spot;
        }
        return LightType.Directional;
    }
}
