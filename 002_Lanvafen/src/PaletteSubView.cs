/*
 * Runs a color picker panel whose controls all stay in step with one HSBColor field: a
 * hue-saturation plane with a draggable marker, a brightness slider, a hex input, a swatch and an
 * RGB label. Pointer presses and drags on the plane's proxy set hue and saturation, the slider
 * sets brightness, and a focused hex input replaces the whole color. Each path updates the other
 * controls and then calls ColorChanged, which refreshes the shared readouts and raises
 * OnValueChange. Start must run before InitByColor or any input, because it looks up every child
 * control by a fixed path and attaches the listeners.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

public class PaletteSubView : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    /// <summary>
    /// Working color. Hue uses a 0 to 359 scale and saturation and brightness a 0 to 1 scale,
    /// matching the two palette graphics.
    /// </summary>
    public HSBColor color = Color.white;
    /// <summary>
    /// Rect under the pointer at press time; a drag changes the color only when this is the plane's
    /// proxy.
    /// </summary>
    private RectTransform lastPress;
    private Image colorValue;
    private Slider brightnessSlider;
    private Graphic hueSaturationGraphic;
    private Graphic brightnessGraphic;
    private RectTransform colorPlaneProxy;
    private RectTransform colorPicker;
    private float width, height;
    private Image handleImage;
    /// <summary>
    /// 点放置的图片
    /// </summary>
    private Image pickerImage;
    private InputField hexColor;
    private Text colorLabel;
    public event Action<Color> OnValueChange;
    /// <summary>
    /// Set while a typed hex value is being applied, so ColorChanged leaves the input's text alone
    /// once and then clears the flag.
    /// </summary>
    private bool hexColorChange = false;


    void Start()
    {
        colorValue = transform.Find("ColorValue").GetComponent<Image>() as Image;
        colorPlaneProxy = transform.Find("HueSaturation/Proxy") as RectTransform;
        colorPicker = transform.Find("HueSaturation/Picker") as RectTransform;
        pickerImage = colorPicker.GetComponent<Image>() as Image;
        hueSaturationGraphic = transform.Find("HueSaturation").GetComponent<Graphic>() as Graphic;
        brightnessGraphic = transform.Find("Brightness").GetComponent<Graphic>() as Graphic;
        brightnessSlider = transform.Find("Brightness/Slider").GetComponent<Slider>() as Slider;
        handleImage = brightnessSlider.handleRect.GetComponent<Image>() as Image;
        // The plane receives the full color but draws only its brightness. The slider listener
        // below re-tints it on every brightness change, and setting a Graphic's color marks its
        // mesh for rebuild.
        hueSaturationGraphic.color = color;
        brightnessSlider.value = color.Brightness;
        brightnessSlider.onValueChanged.AddListener(value =>
        {
            color.Brightness = value;
            hueSaturationGraphic.color = color;
            ColorChanged();
        });
        RectTransform colorPlane = hueSaturationGraphic.GetComponent<RectTransform>() as RectTransform;
        width = colorPlane.sizeDelta.x;
        height = colorPlane.sizeDelta.y;
        // Marker position from the color: x = hue/359 * width and y = saturation * height. For
        // example, hue 179.5 on a 200-wide plane gives x 100. The plane's sizeDelta is taken as
        // its size.
        colorPicker.anchoredPosition = new Vector2(color.Hue / 359 * width, color.Saturation * height);
        hexColor = transform.Find("HexColorValue").GetComponent<InputField>() as InputField;
        hexColor.text = ColorUtility.ToHtmlStringRGB(color);
        hexColor.onValueChanged.AddListener(result =>
        {
            Color resultColor;
            // Only typed input counts: text set by code while the field is unfocused is ignored.
            // '#' is prepended because the field holds bare hex digits, in the form
            // ToHtmlStringRGB produces.
            if (hexColor.isFocused && ColorUtility.TryParseHtmlString("#" + result, out resultColor))
            {
                hexColorChange = true;
                color = resultColor;
                colorPicker.anchoredPosition = new Vector2(color.Hue / 359 * width, color.Saturation * height);
                // If brightness changed, the slider fires its listener, which runs ColorChanged
                // and clears hexColorChange, so the check below skips a second call. If brightness
                // is the same, the slider fires nothing, and the check below makes the only
                // ColorChanged call.
                brightnessSlider.value = color.Brightness;
                if (hexColorChange)
                {
                    hueSaturationGraphic.color = color;
                    ColorChanged();
                }
                brightnessGraphic.color = color;
            }
        });
        colorLabel = transform.Find("ColorLabel").GetComponent<Text>() as Text;
        Color32 tempColor = color;//如果直接写color.r，那么打印出来是0-1的值，所以增加了一个临时Color32变量，用来打印0-255范围的值
        colorLabel.text = string.Format("R:{0} G:{1} B:{2}", tempColor.r, tempColor.g, tempColor.b);
        colorValue.color = color;


    }
    public void OnDrag(PointerEventData eventData)
    {
        // !! uses UnityEngine.Object's bool conversion, which is true only for a live object; the
        // press must also have started on the plane proxy.
        if (!!eventData.pointerEnter && !!lastPress && lastPress == colorPlaneProxy)
        {
            Vector2 localPoint = new Vector2();
            // The point comes from Input.mousePosition converted into the proxy's local space. It
            // is then clamped to 0..width and 0..height so the marker stays on the plane.
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(colorPlaneProxy, Input.mousePosition, eventData.enterEventCamera, out localPoint))
            {
                localPoint.x = Mathf.Clamp(localPoint.x, 0, width);
                localPoint.y = Mathf.Clamp(localPoint.y, 0, height);
                ColorPickerChanged(localPoint);

            }
        }
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        if (!!eventData.pointerEnter)
        {
            // Remembered for OnDrag; only a press on the proxy moves the marker straight away.
            lastPress = eventData.pointerEnter.GetComponent<RectTransform>() as RectTransform;
            if (lastPress == colorPlaneProxy)
            {
                Vector2 localPoint = new Vector2();
                if (RectTransformUtility.ScreenPointToLocalPointInRectangle(colorPlaneProxy, Input.mousePosition, eventData.enterEventCamera, out localPoint))
                {
                    ColorPickerChanged(localPoint);
                }
            }
        }
    }
    void ColorPickerChanged(Vector2 localPoint)
    {
        colorPicker.anchoredPosition = localPoint;
        // Inverse of the mapping in Start. For example, on a 200 by 100 plane, point (50, 25)
        // gives hue 89.75 and saturation 0.25; brightness is kept.
        color.Saturation = localPoint.y / height;
        color.Hue = localPoint.x / width * 359;
        // The brightness strip is re-tinted because its hue and saturation come from this color.
        brightnessGraphic.color = color;
        ColorChanged();
    }
    void ColorChanged()
    {
        // The marker and slider handle turn white on dark colors (brightness below 0.5) and black
        // otherwise, so they stay visible.
        if (color.Brightness < 0.5f)
        {
            pickerImage.color = Color.white;
            handleImage.color = Color.white;
        }
        else
        {
            pickerImage.color = Color.black;
            handleImage.color = Color.black;
        }
        colorValue.color = color;
        // hexColorChange is consumed here: a typed value keeps the user's text once, then the flag
        // resets for later changes.
        if (!hexColorChange)
        {
            hexColor.text = ColorUtility.ToHtmlStringRGB(color); ;
        }
        else
        {
            hexColorChange = false;
        }
        Color32 tempColor = color;
        colorLabel.text = string.Format("R:{0} G:{1} B:{2}", tempColor.r, tempColor.g, tempColor.b);
        if (OnValueChange != null)
        {
            OnValueChange(color);
        }
    }
    private Slider _brightnessSlider;
    /// <summary>
    /// Looks the slider up on the first get and caches it; assigning does nothing. The properties
    /// below follow the same pattern.
    /// </summary>
    private Slider _BrightnessSlider
    {
        get
        {
            if (_brightnessSlider == null)
            {
                _brightnessSlider = transform.Find("Brightness/Slider").GetComponent<Slider>() as Slider;
            }
            return _brightnessSlider;
        }
        set
        {

        }
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        // Clearing lastPress stops any drag that did not start with a press on the plane.
        lastPress = null;
    }
    /// <summary>
    /// Needs Start to have run first. It assigns color; a changed slider value also runs the slider
    /// listener, which re-tints the plane and raises OnValueChange.
    /// </summary>
    public void InitByColor(Color _color)
    {

        HSBColor c = _color;
        color = c;
        brightnessGraphic.color = color;
        brightnessSlider.value = c.Brightness;
        colorValue.color = color;
        colorPicker.anchoredPosition = new Vector2(c.Hue / 359 * width, c.Saturation * height);
        // Setting text fires the hex listener, which ignores the change unless the field has
        // focus.
        hexColor.text = ColorUtility.ToHtmlStringRGB(c);
        Color32 tempColor = _color;
        colorLabel.text = string.Format("R:{0} G:{1} B:{2}", tempColor.r, tempColor.g, tempColor.b);
    }

    private RectTransform _colorPicker;
    private RectTransform _ColorPicker
    {
        get
        {
            if (_colorPicker == null)
            {
                _colorPicker = transform.Find("HueSaturation/Picker") as RectTransform;
            }
            return _colorPicker;
        }
        set
        {

        }
    }
    private InputField _hexColor;
    private InputField _HexColor
    {
        get
        {
            if (_hexColor == null)
            {
                _hexColor = transform.Find("HexColorValue").GetComponent<InputField>() as InputField;
            }
            return _hexColor;
        }
        set
        {

        }
    }
    private Text _colorLabel;
    private Text _ColorLabel
    {
        get
        {
            if (_colorLabel == null)
            {
                _colorLabel = transform.Find("ColorLabel").GetComponent<Text>() as Text;
            }
            return _colorLabel;
        }
        set
        {

        }
    }
}
