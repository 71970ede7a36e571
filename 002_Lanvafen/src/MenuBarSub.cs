/*
 * Drives an in-scene edit panel with a rotation handle on a circle and a scale slider, and reports
 * changes through the two events. A press picks a handle (or a preset angle target), a drag moves
 * it, and a click toggles whether length, width or height follow the slider. The angle and the
 * scale are recomputed from handle positions and written into the labels and the value tooltip.
 * PassValue seeds all of this once from outside values, and the panel fades out when the mouse is
 * pressed anywhere off the UI.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MenuBarSub : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerClickHandler, IGUIControl
{
    private const string scalePointName = "scalepoint";
    private const string rotatePointName = "rotatepoint";

    private Vector3 scaleValue = Vector3.one;
    private Vector3 sizeValue = Vector3.one;

    /// <summary>
    /// The handle the pointer went down on; OnDrag and OnPointerClick branch on its name, and a
    /// child hit is replaced by its parent handle.
    /// </summary>
    private RectTransform lastPress;

    private RectTransform rotateTrans;
    private Transform rotateChild;
    private Text rotateText;

    private RectTransform scaleTrans;
    private Text scaleText;

    private Transform valueTips;
    private Text valueTipsText;

    private Image lengthImage;
    private Text lengthValue;
    private Text lengthText;
    private Image widthImage;
    private Text widthValue;
    private Text widthText;
    private Image heightImage;
    private Text heightValue;
    private Text heightText;

    /// <summary>
    /// Per-axis flags, each 1 (follows the slider) or 0 (keeps its value); OnPointerClick flips
    /// them with (v + 1) % 2.
    /// </summary>
    private Vector3 scaleEnable = Vector3.one;

    private bool disableHeight;

    private bool initialized;

    public event ObjectBehaviour<float> OnObjectBehaviour;
    public event ObjectBehaviour<Vector3> OnScaleBehaviour;

    /// <summary>
    /// The rotate handle is optional, so the rotation fields may stay null. A panel named
    /// "textureplane" has no height row, and disableHeight makes later code skip it.
    /// </summary>
    private void Awake()
    {
        Transform rotatePoint = transform.Find(rotatePointName);
        if (rotatePoint)
        {
            rotateTrans = rotatePoint.GetComponent<RectTransform>();
            rotateChild = rotateTrans.Find(rotatePointName);
            rotateText = rotateTrans.Find("text").GetComponent<Text>();
        }

        scaleTrans = transform.Find(scalePointName).GetComponent<RectTransform>();
        scaleText = scaleTrans.Find(scalePointName).GetComponent<Text>();

        valueTips = transform.Find("valuetips");
        valueTipsText = valueTips.Find("text").GetComponent<Text>();

        lengthImage = transform.Find("scale/length").GetComponent<Image>();
        lengthValue = transform.Find("scale/length/value").GetComponent<Text>();
        lengthText = transform.Find("scale/length/text").GetComponent<Text>();
        widthImage = transform.Find("scale/width").GetComponent<Image>();
        widthValue = transform.Find("scale/width/value").GetComponent<Text>();
        widthText = transform.Find("scale/width/text").GetComponent<Text>();

        if (gameObject.name == "textureplane")
            disableHeight = true;
        else
        {
            heightImage = transform.Find("scale/height").GetComponent<Image>();
            heightValue = transform.Find("scale/height/value").GetComponent<Text>();
            heightText = transform.Find("scale/height/text").GetComponent<Text>();
        }
    }

    public void Visible(bool show)
    {
        CanvasGroup group = GetComponent<CanvasGroup>();

        if (show)
        {
            // Kill any running fade first, so the OnComplete of an earlier fade-out can't
            // deactivate the panel after it has been shown again.
            group.DOKill();
            gameObject.SetActive(true);
            group.DOFade(1, 0.5f).Play();
        }
        else
        {
            group.DOFade(0, 0.5f).OnComplete(() => { gameObject.SetActive(false); }).Play();
        }
    }

    public void PassValue(params object[] obj)
    {
        // Only the first call applies. obj[1] is the angle, obj[2] the scale and obj[3] the base
        // size, and later calls are ignored.
        if (initialized)
            return;
        initialized = true;

        SetAngelValue((float)obj[1]);

        scaleValue = (Vector3)obj[2];
        // Inverse of ChangeScale's mapping, 240 being 360 / 1.5: scale 1.25 gives (0.75 * 240) -
        // 180 = 0, the slider centre.
        scaleTrans.anchoredPosition = new Vector2((scaleValue.x - 0.5f) * 240 - 180, 0);
        scaleText.text = scaleValue.x.ToString("f2");

        sizeValue = (Vector3)obj[3];
        lengthValue.text = (sizeValue.x * scaleValue.x).ToString("0cm");
        widthValue.text = (sizeValue.y * scaleValue.y).ToString("0cm");

        if (gameObject.name != "textureplane")
            heightValue.text = (sizeValue.z * scaleValue.z).ToString("0cm");
    }

    private void Update()
    {
        // A left press that lands on no UI element hides the panel.
        if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject())
            Visible(false);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!eventData.pointerEnter)
            return;

        lastPress = eventData.pointerEnter.GetComponent<RectTransform>();

        if (lastPress.name == scalePointName || lastPress.name == rotatePointName)
        {
            lastPress = lastPress.parent as RectTransform;

            CanvasGroup group = valueTips.GetComponent<CanvasGroup>();
            group.DOFade(1, 0.5f).Play();

            if (lastPress.name == scalePointName)
                ChangeScale();
        }

        // A hit on the "collider" object on the UI layer means a rotation; children named "0",
        // "90", "180" or "270" jump to that preset angle.
        if (Physics.Raycast(eventData.pressEventCamera.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("UI")) && hit.transform.name == "collider")
        {
            float angle;

            if (lastPress.name == "0") angle = 0;
            else if (lastPress.name == "90") angle = 90;
            else if (lastPress.name == "180") angle = 180;
            else if (lastPress.name == "270") angle = 270;
            else
            {
                Vector3 compareH = eventData.pressEventCamera.WorldToScreenPoint(transform.position);
                // Vector2.Angle is unsigned (0..180), so a pointer below the centre maps to 360 -
                // angle. For example, 90 below becomes 270, and 0 below becomes 360 % 360 = 0.
                angle = Vector2.Angle(Vector2.right, Input.mousePosition - compareH);
                angle = (Input.mousePosition.y > compareH.y ? angle : -angle + 360) % 360;
            }

            // Shift the target by 360 so the tween takes the short way: with the current angle 10
            // and a target of 350, the difference is 340, so the target becomes -10.
            if (angle - rotateChild.eulerAngles.z > 180)
                angle -= 360;
            else if (angle - rotateChild.eulerAngles.z < -180)
                angle += 360;

            OnObjectBehaviour(Behaviour.Rotate, angle);

            // Dragging the handle itself follows the pointer at once, while a preset or ring hit
            // animates over 0.25 s.
            if (lastPress.name == rotatePointName)
                ChangeAngle(angle);
            else
            {
                DOTween.To(() => rotateChild.eulerAngles.z, (myValue) => { ChangeAngle(myValue); }, angle, 0.25f).Play();
            }

            // Later drags then move the rotate handle, whatever was pressed.
            lastPress = rotateTrans;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (lastPress)
        {
            if (lastPress.name == rotatePointName)
            {
                Vector3 compareH = eventData.pressEventCamera.WorldToScreenPoint(transform.position);
                float angle = Vector2.Angle(Vector2.right, Input.mousePosition - compareH);
                angle = (Input.mousePosition.y > compareH.y ? angle : -angle + 360) % 360;

                OnObjectBehaviour(Behaviour.Rotate, angle);
                ChangeAngle(angle);
            }
            else if (lastPress.name == scalePointName)
            {
                if (eventData.pointerEnter && RectTransformUtility.ScreenPointToWorldPointInRectangle(scaleTrans, Input.mousePosition, eventData.enterEventCamera, out Vector3 global))
                {
                    scaleTrans.position = global;
                    ChangeScale();
                }
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (lastPress && eventData.pointerEnter)
        {
            if (lastPress.name == scalePointName || lastPress.name == rotatePointName)
            {
                CanvasGroup group = valueTips.GetComponent<CanvasGroup>();
                group.DOFade(0, 0.5f).Play();
            }
            else if (lastPress.parent.name == "length")
            {
                // Toggles the axis between 1 and 0 and recolours its row: cyan when it follows the
                // slider, and translucent yellow when it doesn't.
                scaleEnable.x = (scaleEnable.x + 1) % 2;
                EnableScale(scaleEnable.x == 1, lengthImage, lengthValue, lengthText);
            }
            else if (lastPress.parent.name == "width")
            {
                scaleEnable.y = (scaleEnable.y + 1) % 2;
                EnableScale(scaleEnable.y == 1, widthImage, widthValue, widthText);
            }
            else if (lastPress.parent.name == "height")
            {
                scaleEnable.z = (scaleEnable.z + 1) % 2;
                EnableScale(scaleEnable.z == 1, heightImage, heightValue, heightText);
            }
        }
    }

    private void EnableScale(bool enable, Image image, Text value, Text text)
    {
        if (enable)
        {
            image.color = new Color32(0, 255, 255, 255);
            value.color = new Color32(0, 255, 255, 255);
            text.color = new Color32(0, 0, 0, 255);
        }
        else
        {
            image.color = new Color32(255, 255, 0, 128);
            value.color = new Color32(255, 255, 0, 128);
            text.color = new Color32(0, 0, 0, 128);
        }
    }

    private void ChangeScale()
    {
        // Map the clamped slider x from -180..180 linearly to a scale of 0.5..2.0. For example, x
        // = 0 gives 0.5 + 0.5 * 1.5 = 1.25.
        scaleTrans.anchoredPosition = new Vector2(Mathf.Clamp(scaleTrans.anchoredPosition.x, -180f, 180f), 0);

        float x = 0.5f + (scaleTrans.anchoredPosition.x + 180f) / 360f * (2 - 0.5f);
        // Truncates rather than rounds to two decimals, so 1.2549 shows as 1.25.
        scaleText.text = ((int)(x * 100) / 100f).ToString("f2");

        // With every axis toggled off, the tooltip shows a fixed label in place of the factor.
        if (scaleEnable == Vector3.zero)
            valueTipsText.text = "无效";
        else
            valueTipsText.text = scaleText.text + "倍";

        // Disabled axes keep their last scale, and the lengths shown are base size times scale, in
        // whole centimetres.
        scaleValue.x = scaleEnable.x == 0 ? scaleValue.x : x;
        scaleValue.y = scaleEnable.y == 0 ? scaleValue.y : x;

        lengthValue.text = (sizeValue.x * scaleValue.x).ToString("0cm");
        widthValue.text = (sizeValue.y * scaleValue.y).ToString("0cm");

        if (!disableHeight)
        {
            scaleValue.z = scaleEnable.z == 0 ? scaleValue.z : x;
            heightValue.text = (sizeValue.z * scaleValue.z).ToString("0cm");
        }

        // Fires with the whole vector, including axes that weren't changed.
        OnScaleBehaviour(Behaviour.Scale, scaleValue);
    }

    /// <summary>
    /// Snaps the rotation to the next multiple of 90 through integer division: 45 gives (int)135 /
    /// 90 * 90 = 90, and 90 gives 180. It runs Awake first if the fields are still unset.
    /// </summary>
    public void ChangeAngle()
    {
        if (!rotateChild)
            Awake();

        if (rotateChild)
        {
            float angle = (int)(rotateChild.localEulerAngles.z + 90) / 90 * 90;

            OnObjectBehaviour(Behaviour.Rotate, angle);

            DOTween.To(() => rotateChild.eulerAngles.z, (myValue) => { ChangeAngle(myValue); }, angle, 0.25f).Play();
        }
    }

    private void ChangeAngle(float angle)
    {
        SetAngelValue(angle);
        valueTipsText.text = rotateText.text + "°";
    }

    private void SetAngelValue(float angle)
    {
        if (rotateChild)
        {
            rotateChild.localEulerAngles = new Vector3(0, 0, angle);
            // Places the handle on a circle of radius 235 around the panel; at 90 degrees it sits
            // at about (0, 235).
            rotateTrans.anchoredPosition = new Vector2(235 * Mathf.Cos(angle * 3.14f / 180), 235 * Mathf.Sin(angle * 3.14f / 180));
            // The label is read back from localEulerAngles, so an angle of -10 is shown as 350.
            rotateText.text = rotateChild.localEulerAngles.z.ToString("f0");
        }
    }
}
