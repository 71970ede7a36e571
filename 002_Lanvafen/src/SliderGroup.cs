/*
 * Binds a slider, an input field and optional Plus and Minus buttons to one value, keeping the
 * slider and the text in step. The float variant shows two decimals and steps by 0.01; the int
 * variant uses whole numbers and steps by 1. Both report user changes through the callback passed
 * at construction. InitValue sets a value silently through the reInit flag, while SetValue raises
 * the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SliderGroup
{
    private Slider slider;
    private InputField input;

    private Button plus;
    private Button minus;

    /// <summary>
    /// True only inside InitValue, where it stops the slider listener from rewriting the text and
    /// calling back.
    /// </summary>
    private bool reInit;

    /// <summary>
    /// The range is set before the value so the initial value is clamped against the new limits.
    /// The slider listener is attached only afterwards, so construction does not call back.
    /// </summary>
    public SliderGroup(Transform target, float initValue, float minValue, float maxValue, Action<float> onValueChanged)
    {
        slider = target.GetComponentInChildren<Slider>();
        input = target.GetComponentInChildren<InputField>();
        slider.wholeNumbers = false;
        input.contentType = InputField.ContentType.DecimalNumber;

        var plus = target.Find("Plus");
        var minus = target.Find("Minus");

        if (plus)
        {
            this.plus = plus.GetComponent<Button>();
            this.plus.onClick.AddListener(() =>
            {
                // The slider clamps to its range, and its own listener already rewrites the text
                // and calls back; the text is written again here in the same format.
                slider.value += 0.01f;
                input.text = slider.value.ToString("0.00");
            });
        }

        if (minus)
        {
            this.minus = minus.GetComponent<Button>();
            this.minus.onClick.AddListener(() =>
            {
                slider.value -= 0.01f;
                input.text = slider.value.ToString("0.00");
            });
        }

        slider.minValue = minValue;
        slider.maxValue = maxValue;
        slider.value = initValue;
        input.text = slider.value.ToString("0.00");

        slider.onValueChanged.AddListener(value =>
        {
            if(!reInit)
            {
                input.text = slider.value.ToString("0.00");
                onValueChanged(slider.value);
            }
        });

        input.onEndEdit.AddListener(value =>
        {
            float result;
            // Text that does not parse leaves result at 0 before clamping, so with a range of 1 to
            // 5, typing "abc" sets 1.
            float.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result);
            result = Mathf.Clamp(result, slider.minValue, slider.maxValue);
            // When the clamped value equals the current one the slider raises no change, so the
            // text is reformatted here instead. With max 1 at value 1, typing "1.5" shows "1.00".
            if (Mathf.Approximately(slider.value, result))
                input.text = slider.value.ToString("0.00");

            slider.value = result;
        });
    }

    /// <summary>
    /// Follows the same setup order as the float constructor, with a whole-number slider and
    /// integer text. The text uses the default format, so 5 shows as "5".
    /// </summary>
    public SliderGroup(Transform target, int initValue, int minValue, int maxValue, Action<int> onValueChanged)
    {
        // The panel may still be hidden: Rotate builds GoodsControlView's groups before More shows it.
        slider = target.GetComponentInChildren<Slider>(true);
        input = target.GetComponentInChildren<InputField>(true);
        slider.wholeNumbers = true;
        input.contentType = InputField.ContentType.IntegerNumber;

        var plus = target.Find("Plus");
        var minus = target.Find("Minus");

        if (plus)
        {
            this.plus = plus.GetComponent<Button>();
            this.plus.onClick.AddListener(() =>
            {
                slider.value += 1;
                input.text = slider.value.ToString();
            });
        }

        if (minus)
        {
            this.minus = minus.GetComponent<Button>();
            this.minus.onClick.AddListener(() =>
            {
                slider.value -= 1;
                input.text = slider.value.ToString();
            });
        }

        slider.minValue = minValue;
        slider.maxValue = maxValue;
        slider.value = initValue;
        input.text = slider.value.ToString();

        slider.onValueChanged.AddListener(value =>
        {
            if (!reInit)
            {
                input.text = slider.value.ToString();
                onValueChanged((int)slider.value);
            }
        });

        input.onEndEdit.AddListener(value =>
        {
            int result;
            // int.TryParse uses the current culture and gives 0 on failure, which is then clamped
            // to the range.
            int.TryParse(value, out result);
            result = Mathf.Clamp(result, (int)slider.minValue, (int)slider.maxValue);
            if (Mathf.Approximately(slider.value, result))
                input.text = slider.value.ToString();

            slider.value = result;
        });
    }

    /// <summary>
    /// Sets the value without calling back. The flag is cleared afterwards so later user changes
    /// report again.
    /// </summary>
    public void InitValue(float value)
    {
        reInit = true;
        slider.value = value;
        input.text = slider.value.ToString("0.00");
        reInit = false;
    }

    public float Value { get { return slider.value; } }

    /// <summary>
    /// Unlike InitValue, this goes through the slider listener, so the callback fires if the value
    /// changes.
    /// </summary>
    public void SetValue(float value)
    {
        slider.value = value;
        input.text = slider.value.ToString("0.00");
    }

    /// <summary>
    /// Only moves the limits. The slider clamps its current value into them, and the text is not
    /// rewritten here.
    /// </summary>
    public void SetRanges(float minValue, float maxValue)
    {
        slider.minValue = minValue;
        slider.maxValue = maxValue;
    }

    /// <summary>
    /// Integer counterpart of InitValue; the text uses the default format instead of two decimals.
    /// </summary>
    public void InitValue(int value)
    {
        reInit = true;
        slider.value = value;
        input.text = slider.value.ToString();
        reInit = false;
    }
    public void SetValue(int value)
    {
        slider.value = value;
        input.text = slider.value.ToString();
    }
}
