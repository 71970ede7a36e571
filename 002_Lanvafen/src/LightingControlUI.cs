/*
 * Runs a draggable lighting editor window that writes light type, colour, intensity, range, spot
 * angle and power into one Lighting object. PassValue copies a Lighting from args[4] into the
 * controls. Start then wires the listeners, creating a default Lighting if none was passed, so
 * control changes that PassValue makes before Start fire no listeners. Colour is held as HSB,
 * drawn as a hue strip and a saturation/brightness plane of coloured quads, and kept in step with
 * the RGB fields. Each edit ends in BehaviourHandle, which raises OnLightingBehaviour with the
 * whole Lighting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using Lanvafen.MelvoVio.Models;

/// <summary>
/// 灯光绘制
/// 
///     灯光参数包括颜色，光强，范围
/// </summary>

public class LightingControlUI : MonoBehaviour, IPointerDownHandler, IPointerClickHandler, IDragHandler, IGUIControl, IPointerUpHandler
{
    /// <summary>
    /// Invoked by BehaviourHandle without a null check, so a subscriber must be attached before any
    /// control is changed.
    /// </summary>
    public event ObjectBehaviour<Lighting> OnLightingBehaviour;

    //Color Area
    CanvasRenderer colorPlaneCanvas;
    /// <summary>
    /// lastPress is the rect under the pointer when it was pressed; it chooses between plane
    /// editing and window dragging, and is cleared on pointer up.
    /// </summary>
    RectTransform lastPress, colorPlaneProxy, colorPicker;
    CanvasGroup angleGroup;
    /// <summary>
    /// The working colour in HSB form; assignments through Color32 convert it in both directions.
    /// </summary>
    HSBColor color = (HSBColor)Color.white;
    Image colorValue;

    //Input
    Lighting lighting;
    public Toggle pointToggle, spotToggle;
    public Slider hubSlider;
    public InputField rInput, gInput, bInput;
    public Slider intensitySlider;
    public InputField intensityValue;
    public Slider rangeSlider;
    public InputField rangeValue;
    public Slider angleSlider;
    public InputField angleValue;
    public RectTransform switchToggle, bgTransform;

    //Window Move
    RectTransform rectTransform;
    Vector3 offset;
    Camera eventCamera;
    CanvasRenderer hubCanvas;
    Material colorPlaneMaterial, hubMaterial;
    /// <summary>
    /// colorEditor stops the RGB fields from being rewritten while a typed RGB value refreshes the
    /// plane; inputFieldEditor marks a slider change as coming from its input field.
    /// </summary>
    bool colorEditor, inputFieldEditor;

    void Awake()
    {
        rectTransform = transform as RectTransform;
        colorPlaneProxy = transform.FindChild("color/colorplane/proxy") as RectTransform;
        colorPicker = transform.FindChild("color/colorplane/picker") as RectTransform;
        angleGroup = transform.FindChild("angle").GetComponent<CanvasGroup>();
        colorValue = transform.FindChild("color/colorvalue").GetComponent<Image>();

        // Each canvas renderer gets its own material, which OnEnable reapplies.
        colorPlaneMaterial = new Material(Shader.Find("Sprites/Default"));
        hubMaterial = new Material(Shader.Find("Sprites/Default"));
        colorPlaneCanvas = transform.FindChild("color/colorplane").GetComponent<CanvasRenderer>();
        colorPlaneCanvas.SetMaterial(colorPlaneMaterial, null);
        hubCanvas = transform.FindChild("color/colorhub").GetComponent<CanvasRenderer>();
        hubCanvas.SetMaterial(hubMaterial, null);
    }

    public void PassValue(params object[] args)
    {
        lighting = (Lighting)args[4];
        // A null Lighting or colour returns before any control is touched.
        if (lighting == null || lighting.Color == null) return;

        InitHub();

        //灯光设置
        if (lighting.Type == 0) //点光源
        {
            pointToggle.isOn = true;
            spotToggle.isOn = false;
            angleGroup.alpha = 0.3f;
            angleGroup.interactable = false;
        }
        else //聚光灯
        {
            pointToggle.isOn = false;
            spotToggle.isOn = true;
            angleGroup.alpha = 1f;
            angleGroup.interactable = true;
        }
        color = (HSBColor)(Color)lighting.Color;
        InitColorPlane(color.Hue);
        // A Slider fires onValueChanged only on a real change, so the assignment is skipped when
        // the hue already matches.
        if (hubSlider.value != color.Hue)
        {
            hubSlider.value = color.Hue;
        }
        // Picker position maps saturation to 0–330 and brightness to 0–246; saturation 0.5 and
        // brightness 1 give (165, 246).
        colorPicker.anchoredPosition = new Vector2(color.Saturation * 330, color.Brightness * 246);
        intensitySlider.value = lighting.Intensity;
        intensityValue.text = lighting.Intensity.ToString("0.0");
        rangeSlider.value = lighting.Range;
        rangeValue.text = lighting.Range.ToString("0.0");
        angleSlider.value = lighting.Angle;
        angleValue.text = lighting.Angle.ToString("0.0");
        ((RectTransform)switchToggle.parent).GetComponent<RectTransform>().anchoredPosition = new Vector2(lighting.Power ? -10 : 10, 0);
    }

    void Start()
    {
        // Padded with four nulls because PassValue reads index 4.
        if(lighting == null)
            PassValue(null, null, null, null, new Lighting());
        //灯光类型
        pointToggle.onValueChanged.AddListener(delegate (bool isOn) {
            if(isOn)
            {
                angleGroup.DOFade(0.3f, 0.5f).Play();
                angleGroup.interactable = false;
                lighting.Type = 0;
                BehaviourHandle();
            }
        });
        spotToggle.onValueChanged.AddListener(delegate (bool isOn) {
            if (isOn)
            {
                angleGroup.DOFade(1, 0.5f).Play();
                angleGroup.interactable = true;
                lighting.Type = 1;
                BehaviourHandle();
            }
        });

        //色轮
        hubSlider.onValueChanged.AddListener(delegate (float value) {
            HubChanged(value);
        });

        //颜色
        InitColorInput(rInput, (result) => {
            // Each RGB field replaces one channel: the HSB colour is converted to Color32,
            // changed, and converted back.
            Color32 color = this.color;
            color.r = result;
            this.color = color;
        });
        InitColorInput(gInput, (result) => {
            Color32 color = this.color;
            color.g = result;
            this.color = color;
        });
        InitColorInput(bInput, (result) => {
            Color32 color = this.color;
            color.b = result;
            this.color = color;
        });

        //滑动条初始化
        InitSlider(intensitySlider, intensityValue, result => {
            lighting.Intensity = result;
        });
        InitSlider(rangeSlider, rangeValue, result => {
            lighting.Range = result;
        });
        InitSlider(angleSlider, angleValue, result => {
            lighting.Angle = result;
        });
    }

    void Update()
    {
        // 窗口拖动
        if (Input.GetMouseButton(0) && lastPress == bgTransform)
        {
            Vector3 globalMousePos;
            RectTransformUtility.ScreenPointToWorldPointInRectangle(rectTransform, Input.mousePosition, eventCamera, out globalMousePos);
            rectTransform.position = offset + globalMousePos;
        }
    }

    Tweener tweener;
    public void Visible(bool show)
    {
        if (tweener != null)
        {
            // Completing the previous fade first lets its end state apply before the new fade
            // begins.
            tweener.Kill(true);
        }

        CanvasGroup group = GetComponent<CanvasGroup>();
        if (show)
        {
            gameObject.SetActive(true);
            tweener = group.DOFade(1, 0.5f).Play();
        }
        else
        {
            tweener = group.DOFade(0, 0.5f).OnComplete(delegate {
                gameObject.SetActive(false);
            }).Play();
        }
    }

    void OnEnable()
    {
        // Materials are reapplied on enable and the renderers are cleared on disable.
        colorPlaneCanvas.SetMaterial(colorPlaneMaterial, null);
        hubCanvas.SetMaterial(hubMaterial, null);
    }

    void OnDisable()
    {
        colorPlaneCanvas.Clear();
        hubCanvas.Clear();
    }


    /// <summary>
    /// 颜色RGB数据输入
    /// </summary>
    void InitColorInput(InputField inputField, System.Action<byte> callback)
    {
        inputField.onValueChanged.AddListener(delegate (string value) {
            int result;
            // Text that does not parse gives 0, and values outside 0–255 are clamped, so "300"
            // sets the channel to 255.
            int.TryParse(value, out result);
            result = Mathf.Clamp(result, 0, 255);
            callback(((byte)result));

            //色轮同步
            if (lastPress != colorPlaneProxy)
            {
                colorEditor = true; //不要重复刷一次颜色
                // If the hue is unchanged the slider would not fire, so HubChanged is called
                // directly to redraw the plane.
                if (hubSlider.value != color.Hue)
                    hubSlider.value = color.Hue;
                else
                    HubChanged(color.Hue);
                colorEditor = false;
            }
            colorPicker.anchoredPosition = new Vector2(color.Saturation * 330, color.Brightness * 246);
        });
        inputField.onEndEdit.AddListener(delegate (string value) {
            float result;
            float.TryParse(value, out result);
            result = Mathf.Clamp(result, 0, 255);
            // When editing ends, the text is normalised to the clamped number, so "abc" becomes
            // "0".
            inputField.text = result.ToString();
        });
    }

    /// <summary>
    /// 输入滑动条/输入框同步
    /// </summary>
    void InitSlider(Slider slider, InputField inputField, System.Action<float> callback)
    {
        slider.onValueChanged.AddListener(delegate (float value) {
            // A change that came from typing keeps the typed text; only slider drags rewrite it
            // with one decimal.
            if (inputFieldEditor)
                inputFieldEditor = false;
            else
                inputField.text = slider.value.ToString("0.0");
            callback(value);
            BehaviourHandle();
        });
        inputField.onValueChanged.AddListener(delegate (string value) {
            inputFieldEditor = true;
            float result;
            float.TryParse(value, out result);
            slider.value = result;
        });
        inputField.onEndEdit.AddListener(delegate (string value) {
            float result;
            float.TryParse(value, out result);
            result = Mathf.Clamp(result, slider.minValue, slider.maxValue);
            // The text is rewritten from the slider's own value, which the Slider keeps within its
            // minimum and maximum.
            inputField.text = slider.value.ToString("0.0");
        });
    }
    

    void InitHub()
    {
        // Six quads of four vertices form a strip 42 wide and 246 high. Quad i spans hues i×60 to
        // (i+1)×60, so i = 2 runs from hue 120 at y = 82 to hue 180 at y = 123, and the top edge
        // wraps to hue 0.
        UIVertex[] vertices = new UIVertex[24];
        UIVertex vertex = new UIVertex();
        vertex.uv0 = new Vector2(0, 0);
        for (int i = 0; i < 6; i++)
        {
            vertex.color = new HSBColor(i * 60, 1, 1); vertex.position = new Vector3(0, i / 6f * 246f); vertices[i * 4] = vertex;
            vertex.color = new HSBColor((i + 1) * 60 % 360, 1, 1); vertex.position = new Vector3(0, (i + 1) / 6f * 246f); vertices[i * 4 + 1] = vertex;
            vertex.color = new HSBColor((i + 1) * 60 % 360, 1, 1); vertex.position = new Vector3(42, (i + 1) / 6f * 246f); vertices[i * 4 + 2] = vertex;
            vertex.color = new HSBColor(i * 60, 1, 1); vertex.position = new Vector3(42, i / 6f * 246f); vertices[i * 4 + 3] = vertex;
        }
        hubCanvas.SetVertices(new List<UIVertex>(vertices));
    }

    void InitColorPlane(float hubValue)
    {
        UIVertex vertex = new UIVertex();
        vertex.uv0 = new Vector2(0, 0);
        float width = 330;
        float height = 246;
        // A 10×10 grid of quads (400 vertices) spans 330×246. Column i covers saturation i/10 to
        // (i+1)/10 and row j covers brightness j/10 to (j+1)/10, with colours blended inside each
        // quad; for example, i = 3, j = 7 covers x 99–132 and y 172.2–196.8.
        int count = 10;
        float inv = count * 1f;
        UIVertex[] vertices = new UIVertex[count * count * 4];
        for (int i = 0; i < count; i++)
        {
            for (int j = 0; j < count; j++)
            {
                vertex.color = new HSBColor(hubValue, i / inv, j / inv); vertex.position = new Vector3(i / inv * width, j / inv * height); vertices[(i * count + j) * 4] = vertex;
                vertex.color = new HSBColor(hubValue, i / inv, (j + 1) / inv); vertex.position = new Vector3(i / inv * width, (j + 1) / inv * height); vertices[(i * count + j) * 4 + 1] = vertex;
                vertex.color = new HSBColor(hubValue, (i + 1) / inv, (j + 1) / inv); vertex.position = new Vector3((i + 1) / inv * width, (j + 1) / inv * height); vertices[(i * count + j) * 4 + 2] = vertex;
                vertex.color = new HSBColor(hubValue, (i + 1) / inv, j / inv); vertex.position = new Vector3((i + 1) / inv * width, j / inv * height); vertices[(i * count + j) * 4 + 3] = vertex;
            }
        }
        colorPlaneCanvas.SetVertices(new List<UIVertex>(vertices));

        // Redrawing the plane also commits the hue to the working colour, the swatch and
        // lighting.Color.
        color.Hue = hubValue;
        Color32 c = color;
        colorValue.color = c;
        lighting.Color = colorValue.color;

        // The fields are left alone while an RGB field is being typed into, so its text is not
        // replaced.
        if (!colorEditor)
        {
            rInput.text = c.r.ToString();
            gInput.text = c.g.ToString();
            bInput.text = c.b.ToString();
        }
    }

    public void HubChanged(float hubValue)
    {
        InitColorPlane(hubValue);
        BehaviourHandle();
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (eventData.pointerEnter
            && lastPress
            && lastPress == colorPlaneProxy)
        {
            Vector2 localPoint;
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(colorPlaneProxy, Input.mousePosition, eventData.enterEventCamera, out localPoint))
            {
                // Dragging is clamped to the plane, which keeps saturation and brightness within
                // 0–1.
                localPoint.x = Mathf.Clamp(localPoint.x, 0, 330);
                localPoint.y = Mathf.Clamp(localPoint.y, 0, 246);
                ColorChanged(localPoint);
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.pointerEnter)
        {
            lastPress = eventData.pointerEnter.GetComponent<RectTransform>();
            if (lastPress == colorPlaneProxy)
            {
                Vector2 localPoint;
                if (RectTransformUtility.ScreenPointToLocalPointInRectangle(colorPlaneProxy, Input.mousePosition, eventData.enterEventCamera, out localPoint))
                {
                    ColorChanged(localPoint);
                }
            }
            else if (lastPress == bgTransform)
            {
                this.eventCamera = eventData.enterEventCamera;
                Vector3 globalMousePos;
                RectTransformUtility.ScreenPointToWorldPointInRectangle(rectTransform, Input.mousePosition, eventData.enterEventCamera, out globalMousePos);
                // The offset from pointer to window position stays constant while Update moves the
                // window.
                offset = rectTransform.position - globalMousePos;
            }
        }
    }

    void ColorChanged(Vector2 localPoint)
    {
        colorPicker.anchoredPosition = localPoint;
        // The inverse of the mapping in PassValue: y over 246 gives brightness and x over 330
        // gives saturation.
        this.color.Brightness = localPoint.y / 246;
        this.color.Saturation = localPoint.x / 330;
        Color32 color = this.color;
        colorValue.color = color;
        lighting.Color = colorValue.color;
        // Writing these texts fires the RGB input handlers, which skip the hue sync because
        // lastPress is the plane.
        rInput.text = color.r.ToString();
        gInput.text = color.g.ToString();
        bInput.text = color.b.ToString();
        BehaviourHandle();
    }

    void BehaviourHandle()
    {
        OnLightingBehaviour(Behaviour.Light, lighting);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.pointerEnter == switchToggle.gameObject)
            LightSwitch();
    }

    public void LightSwitch()
    {
        // The switch's parent is then placed at x = -10 when power is on and at x = 10 when it is
        // off.
        lighting.Power = !lighting.Power;
        ((RectTransform)switchToggle.parent).GetComponent<RectTransform>().anchoredPosition = new Vector2(lighting.Power ? -10 : 10, 0);
        BehaviourHandle();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Ends both plane editing and window dragging.
        lastPress = null;
    }
}
