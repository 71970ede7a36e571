/*
 * Drives a panel that edits a selected item's rotation angle and its length, width and height, and
 * reports each edit through two events. PassValue stores the angle, scale and base size. On its
 * first call it runs Init, which builds the slider groups and wires the toggles and buttons; the
 * slider callbacks read those stored fields whenever they fire. Each size slider shows an absolute
 * size, base size times scale, and turns it back into a scale by dividing by the base size. Three
 * per-axis toggles decide which axes move together, and UpdateConstraintState keeps a three-state
 * constraint button in line with them.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GoodsControlView : MonoBehaviour, IGUIControl
{
    Tweener tweener;

    SliderGroup angle, length, width, height;
    Toggle lengthToggle;
    Toggle widthToggle;
    Toggle heightToggle;
    /// <summary>
    /// sizeValue is the item's base size on each axis and scaleValue its current scale, so the size
    /// sliders work in units of sizeValue × scaleValue.
    /// </summary>
    Vector3 scaleValue, sizeValue;
    float angleValue;
    bool initialized = false;
    Button constraint; //约束比例开关
    /// <summary>
    /// Check means all three toggles are on, UnCheck means none are on, and NotAll means a mix; the
    /// constraint button reads this to decide whether to clear or set every toggle.
    /// </summary>
    ConstraintState constraintState = ConstraintState.Check;

    /// <summary>
    /// 角度 or 缩放变化回调
    /// </summary>
    public event ObjectBehaviour<float> OnObjectBehaviour;
    /// <summary>
    /// Both events are invoked without a null check, so a handler must be attached before any
    /// slider or toggle is changed.
    /// </summary>
    public event ObjectBehaviour<Vector3> OnScaleBehaviour;

    /// <summary>
    /// 初始化 - 根据值获取控件，控件变化推送更新值
    /// </summary>
    void Init()
    {
        // The angle slider spans 0 to 360 and starts at the angle passed in.
        angle = new SliderGroup(transform.Find("Properties/Angle"), (int)angleValue, 0, 360, value =>
        {
            OnObjectBehaviour(Behaviour.Rotate, value);
        });

        //开关动作
        lengthToggle = transform.Find("Properties/Length/Check").GetComponent<Toggle>();
        lengthToggle.onValueChanged.AddListener(isOn =>
        {
            UpdateConstraintState();
        });

        // The range runs from a quarter to three times the base length; for example, base 100 and
        // scale 1.2 give a start of 120, a minimum of 25 and a maximum of 300.
        length = new SliderGroup(transform.Find("Properties/Length"), (int)(sizeValue.x * scaleValue.x), (int)(sizeValue.x * 0.25f), (int)(sizeValue.x * 3f), value =>
        {
            // Each axis of the emitted scale is that slider's size divided by its base size. With
            // length and width checked, base length 100, base width 50 and length moved to 150,
            // data.x is 1.5, data.y is also forced to 1.5, and the width slider is set to 75 so
            // the proportions hold.
            Vector3 data = new Vector3(value / sizeValue.x, width.Value / sizeValue.y, height.Value / sizeValue.z);
            if (lengthToggle.isOn)
            {
                if (widthToggle.isOn)
                {
                    data.y = value / sizeValue.x;
                    width.InitValue((int)(sizeValue.y * data.y));
                }
                if (heightToggle.isOn)
                {
                    data.z = value / sizeValue.x;
                    height.InitValue((int)(sizeValue.z * data.z));
                }
            }
            OnScaleBehaviour(Behaviour.Scale, data);
        });

        //开关动作
        widthToggle = transform.Find("Properties/Width/Check").GetComponent<Toggle>();
        widthToggle.onValueChanged.AddListener(isOn =>
        {
            UpdateConstraintState();
        });

        width = new SliderGroup(transform.Find("Properties/Width"), (int)(sizeValue.y * scaleValue.y), (int)(sizeValue.y * 0.25f), (int)(sizeValue.y * 3f), value =>
        {
            // Same scheme as the length slider, with width as the driving axis.
            Vector3 data = new Vector3(length.Value / sizeValue.x, value / sizeValue.y, height.Value / sizeValue.z);
            if (widthToggle.isOn)
            {
                if (lengthToggle.isOn)
                {
                    data.x = value / sizeValue.y;
                    length.InitValue((int)(sizeValue.x * data.x));
                }
                if (heightToggle.isOn)
                {
                    data.z = value / sizeValue.y;
                    height.InitValue((int)(sizeValue.z * data.z));
                }
            }
            OnScaleBehaviour(Behaviour.Scale, data);
        });

        //开关动作
        heightToggle = transform.Find("Properties/Height/Check").GetComponent<Toggle>();
        heightToggle.onValueChanged.AddListener(isOn =>
        {
            UpdateConstraintState();
        });

        height = new SliderGroup(transform.Find("Properties/Height"), (int)(sizeValue.z * scaleValue.z), (int)(sizeValue.z * 0.25f), (int)(sizeValue.z * 3f), value =>
        {
            // Same scheme again, with height as the driving axis.
            Vector3 data = new Vector3(length.Value / sizeValue.x, width.Value / sizeValue.y, value / sizeValue.z);
            if (heightToggle.isOn)
            {
                if (lengthToggle.isOn)
                {
                    data.x = value / sizeValue.z;
                    length.InitValue((int)(sizeValue.x * data.x));
                }
                if (widthToggle.isOn)
                {
                    data.y = value / sizeValue.z;
                    width.InitValue((int)(sizeValue.y * data.y));
                }
            }
            OnScaleBehaviour(Behaviour.Scale, data);
        });

        //RESET按钮   
        Button reset = transform.Find("Properties/Reset").GetComponent<Button>();
        // Reset puts the angle to 0 and every size back to its base size, which gives a scale of 1
        // on each axis.
        reset.onClick.AddListener(delegate
        {
            angle.SetValue(0);
            length.SetValue((int)sizeValue.x);
            width.SetValue((int)sizeValue.y);
            height.SetValue((int)sizeValue.z);
        });

        //CANCEL
        Button close = transform.Find("Close").GetComponent<Button>();
        close.onClick.AddListener(() =>
        {
            Visible(false);
        });

        //约束比例按钮
        constraint = transform.Find("Properties/Constraint").GetComponent<Button>();
        // From Check, every toggle is cleared; from UnCheck or NotAll, every toggle is set. Each
        // toggle change re-runs UpdateConstraintState, which moves the button to its new state.
        constraint.onClick.AddListener(delegate
        {
            if (constraintState == ConstraintState.Check)
            {
                lengthToggle.isOn = false;
                widthToggle.isOn = false;
                heightToggle.isOn = false;
            }
            else
            {
                lengthToggle.isOn = true;
                widthToggle.isOn = true;
                heightToggle.isOn = true;
            }
        });
    }

    /// <summary>
    /// 切换开关更新约束比例for图片变化
    /// </summary>
    void UpdateConstraintState()
    {
        bool allOn = lengthToggle.isOn && widthToggle.isOn && heightToggle.isOn;
        // This is true when any toggle is on, so !allOff below means that none are on.
        bool allOff = lengthToggle.isOn || widthToggle.isOn || heightToggle.isOn;
        GameObject check = constraint.transform.Find("Background/Checkmark").gameObject;
        GameObject halfCheck = constraint.transform.Find("Background/HalfCheckmark").gameObject;
        if (allOn)
        {
            constraintState = ConstraintState.Check;
            check.SetActive(true);
            halfCheck.SetActive(false);
        }
        else if (!allOff)
        {
            constraintState = ConstraintState.UnCheck;
            check.SetActive(false);
            halfCheck.SetActive(false);
        }
        else
        {
            constraintState = ConstraintState.NotAll;
            check.SetActive(false);
            halfCheck.SetActive(true);
        }
    }

    /// <summary>
    /// Expects obj[1] to be a float angle, obj[2] the scale and obj[3] the base size. Init runs
    /// only once, so later calls refresh the fields that the callbacks read, while the slider
    /// ranges and start values stay as the first call set them.
    /// </summary>
    public void PassValue(params object[] obj)
    {
        angleValue = (float)obj[1];
        scaleValue = (Vector3)obj[2];
        sizeValue = (Vector3)obj[3];
        if (!initialized)
        {
            Init();
            initialized = true;
        }
    }

    /// <summary>
    /// 旋转90度，UI事件
    /// </summary>
    public void ChangeAngle()
    {
        // Steps to the next multiple of 90 and wraps at 360: 45 gives 135/90 = 1, so 90; 270 gives
        // 360/90 = 4, and 360 % 360 = 0.
        angle.SetValue((((int)(angle.Value + 90) / 90)) * 90 % 360);
    }

    /// <summary>
    /// 伸缩面板显示
    /// </summary>
    public void Visible(bool show)
    {
        // Completing the previous fade first lets its end state, including a pending deactivation,
        // apply before the new fade starts.
        if (tweener != null)
            tweener.Kill(true);
        CanvasGroup group = GetComponent<CanvasGroup>();
        if (show)
        {
            gameObject.SetActive(true);
            tweener = group.DOFade(1, 0.5f).Play();
        }
        else
        {
            // The fade-out takes 0.5 s and only then deactivates the object, so the panel stays
            // active while it fades.
            tweener = group.DOFade(0, 0.5f).OnComplete(() =>
            {
                gameObject.SetActive(false);
            }).Play();
        }
    }
}
