/*
 * Drives a floating edit widget for a selected object. It fans out the action buttons and can open
 * a "plane" that holds a circular rotate handle, a linear scale slider and per-axis size readouts.
 * Callers push the current state in through PassValue. The pointer down, drag and up handlers
 * share lastPress to know which control is being worked. Each change goes out as a Behaviour:
 * float values through OnObjectBehaviour and the scale vector through OnScaleBehaviour.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ObjectControlView : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler, IGUIControl
{
    private const string scalePointName = "scalepoint";
    private const string rotatePointName = "rotatepoint";

    private RectTransform rectTransform;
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
    /// Per-axis multiplier applied to sizeValue in the readouts; only its x component places the
    /// scale handle.
    /// </summary>
    private Vector3 scaleValue = Vector3.one;
    /// <summary>
    /// Base size per axis, shown with a cm suffix after it is multiplied by scaleValue.
    /// </summary>
    private Vector3 sizeValue = Vector3.one;
    /// <summary>
    /// Each component is 1 when that axis follows the scale handle and 0 when it is locked; the up
    /// handler flips them.
    /// </summary>
    private Vector3 scaleEnable = Vector3.one;

    /// <summary>
    /// Set in Awake for the texture control clone; while true, the height fields stay null and
    /// every height update is skipped.
    /// </summary>
    private bool disableHeight;

    public event ObjectBehaviour<float> OnObjectBehaviour;
    public event ObjectBehaviour<Vector3> OnScaleBehaviour;

    /// <summary>
    /// Optional child that holds the rotate and scale controls; when it is absent, PassValue stops
    /// after positioning.
    /// </summary>
    private Transform plane;

    /// <summary>
    /// Starts children 0, 1, 3 and 4 of "button" at (0, 40) and tweens them over half a second to
    /// their fanned positions, leaving child 2 alone. It then hides the plane and caches its
    /// controls.
    /// </summary>
    private void Awake()
    {
        rectTransform = transform as RectTransform;
        var buttonsTrans = GetComponent<Transform>().Find("button");

        var removeTrans = buttonsTrans.GetChild(0).GetComponent<RectTransform>();
        removeTrans.anchoredPosition = new Vector2(0f, 40);
        removeTrans.DOAnchorPos(new Vector2(-225f, -40f), 0.5f).Play();

        var faceTrans = buttonsTrans.GetChild(1).GetComponent<RectTransform>();
        faceTrans.anchoredPosition = new Vector2(0f, 40);
        faceTrans.DOAnchorPos(new Vector2(-115f, 25f), 0.5f).Play();

        var mmoreTrans = buttonsTrans.GetChild(3).GetComponent<RectTransform>();
        mmoreTrans.anchoredPosition = new Vector2(0f, 40);
        mmoreTrans.DOAnchorPos(new Vector2(115f, 25f), 0.5f).Play();

        var switchTrans = buttonsTrans.GetChild(4).GetComponent<RectTransform>();
        switchTrans.anchoredPosition = new Vector2(0f, 40);
        switchTrans.DOAnchorPos(new Vector2(225f, -40f), 0.5f).Play();

        plane = GetComponent<Transform>().Find("plane");
        if (plane)
        {
            // Alpha has to start at exactly 0 because the "more" toggle opens the plane only from
            // 0.
            plane.GetComponent<CanvasGroup>().gameObject.SetActive(false);
            plane.GetComponent<CanvasGroup>().alpha = 0;

            var rotatePoint = plane.Find(rotatePointName);
            if (rotatePoint)
            {
                rotateTrans = rotatePoint.GetComponent<RectTransform>();
                rotateChild = rotateTrans.Find(rotatePointName);
                rotateText = rotateTrans.Find("text").GetComponent<Text>();
            }

            scaleTrans = plane.Find(scalePointName).GetComponent<RectTransform>();
            scaleText = scaleTrans.Find(scalePointName).GetComponent<Text>();

            valueTips = plane.Find("valuetips");
            valueTipsText = valueTips.Find("text").GetComponent<Text>();

            lengthImage = plane.Find("scale/length").GetComponent<Image>();
            lengthValue = plane.Find("scale/length/value").GetComponent<Text>();
            lengthText = plane.Find("scale/length/text").GetComponent<Text>();

            widthImage = plane.Find("scale/width").GetComponent<Image>();
            widthValue = plane.Find("scale/width/value").GetComponent<Text>();
            widthText = plane.Find("scale/width/text").GetComponent<Text>();

            // For the texture control clone the height lookups are skipped, and disableHeight
            // guards each later use of them.
            if (this.gameObject.name == "TextureControl(Clone)") disableHeight = true;
            else
            {
                heightImage = plane.Find("scale/height").GetComponent<Image>();
                heightValue = plane.Find("scale/height/value").GetComponent<Text>();
                heightText = plane.Find("scale/height/text").GetComponent<Text>();
            }
        }
    }

    /// <summary>
    /// Expects obj[0] as the screen position, obj[1] as the angle in degrees, obj[2] as the scale
    /// and obj[3] as the base size, cast without checks. The position is applied before the plane
    /// check so the widget moves even without a plane.
    /// </summary>
    public void PassValue(params object[] obj)
    {
        Position = (Vector3)obj[0];
        if (plane == null) return;

        SetAngelValue((float)obj[1]);

        scaleValue = (Vector3)obj[2];
        // Inverse of ChangeScale's mapping: scale 0.5 puts the handle at -180 and 2.0 puts it at
        // 180, which is 240 units per whole step.
        scaleTrans.anchoredPosition = new Vector2((scaleValue.x - 0.5f) * 240f - 180f, 0f);
        scaleText.text = scaleValue.x.ToString("f1");

        sizeValue = (Vector3)obj[3];
        // The "0cm" format rounds to a whole number and appends cm, so size 120 at scale 1.5 shows
        // "180cm".
        lengthValue.text = (sizeValue.x * scaleValue.x).ToString("0cm");
        widthValue.text = (sizeValue.y * scaleValue.y).ToString("0cm");

        if (!disableHeight)
            heightValue.text = (sizeValue.z * scaleValue.z).ToString("0cm");
    }

    public Vector2 Position
    {
        set
        {
            // Maps screen pixels onto a 2048 by 1536 layout centred on zero, then clamps. On a
            // 1024-wide screen, x = 512 gives 0; y is held between -480 and 245.
            rectTransform.anchoredPosition = new Vector2(Mathf.Clamp(value.x / Screen.width * 2048f - 1024f, -735f, 735f), Mathf.Clamp(value.y / Screen.height * 1536f - 768f, -480f, 245f));
        }
    }

    /// <summary>
    /// Records the pressed element for the drag and up handlers. A press that hits the rotate
    /// collider also turns the dial toward the pointer and leaves the rotate handle active.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.pointerEnter)
        {
            lastPress = eventData.pointerEnter.GetComponent<RectTransform>();
            if (lastPress.name == scalePointName || lastPress.name == rotatePointName)
            {
                // Each handle has an inner child with the same name, so stepping to the parent
                // makes lastPress the handle itself.
                lastPress = lastPress.parent as RectTransform;
                var cg = valueTips.GetComponent<CanvasGroup>();
                cg.DOFade(1f, 0.5f).Play();
                // Pressing the scale handle applies its current position at once, so the tip shows
                // a value before any drag.
                if (lastPress.name == scalePointName)
                    ChangeScale();
            }

            RaycastHit hit;
            // The raycast is limited to the UI layer and counts only when it hits an object named
            // "collider".
            if (Physics.Raycast(eventData.pressEventCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("UI")) && hit.transform.name == "collider")
            {
                float angle;
                // Marks named "0", "90", "180" and "270" snap to that angle; any other hit uses
                // the pointer's direction from the widget centre.
                if (lastPress.name == "0")
                    angle = 0;
                else if (lastPress.name == "90")
                    angle = 90;
                else if (lastPress.name == "180")
                    angle = 180;
                else if (lastPress.name == "270")
                    angle = 270;
                else
                {
                    var pos = eventData.pressEventCamera.WorldToScreenPoint(transform.position);
                    angle = Vector2.Angle(Vector2.right, Input.mousePosition - pos);
                    // Vector2.Angle is unsigned, so the sign comes from whether the pointer is
                    // above the centre, and +360 with %360 gives [0, 360). A pointer straight
                    // below gives 90, then -90, then 270.
                    angle = ((Input.mousePosition.y > pos.y ? angle : -angle) + 360f) % 360f;
                }
                
                // Shifts the target by a full turn so the tween takes the short way. From 10
                // toward 350 the difference is 340, so the target becomes -10.
                if (angle - rotateChild.eulerAngles.z > 180)
                    angle -= 360f;
                else if (angle - rotateChild.eulerAngles.z < -180)
                    angle += 360f;
                // Pressing the handle itself applies the angle at once; a jump to a mark or the
                // ring eases over a quarter second.
                if (lastPress.name == rotatePointName)
                    ChangeAngle(angle);
                else
                    DOTween.To(() => rotateChild.eulerAngles.z, myValue => ChangeAngle(myValue), angle, 0.25f).Play();
                // Keeps the rotate handle active so a drag that follows this press goes on
                // rotating.
                lastPress = rotateTrans;
            }
        }
    }

    /// <summary>
    /// While rotating, the pointer angle is recomputed each frame without the short-way shift.
    /// While scaling, the handle moves to the pointer projected onto its own rectangle, and
    /// ChangeScale clamps it back to the track.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        if (lastPress)
        {
            if (lastPress.name == rotatePointName)
            {
                var pos = eventData.pressEventCamera.WorldToScreenPoint(transform.position);
                var angle = Vector2.Angle(Vector2.right, Input.mousePosition - pos);
                angle = ((Input.mousePosition.y > pos.y ? angle : -angle) + 360f) % 360f;
                ChangeAngle(angle);

            }
            else if (lastPress.name == scalePointName)
            {
                Vector3 world;
                // Skipped when the pointer is over no UI object or the projection fails, so the
                // handle stays where it is.
                if (eventData.pointerEnter && RectTransformUtility.ScreenPointToWorldPointInRectangle(scaleTrans, Input.mousePosition, eventData.enterEventCamera, out world))
                {
                    scaleTrans.position = world;
                    ChangeScale();
                }
            }
        }
    }

    /// <summary>
    /// Acts only if the pointer is still over a UI object on release. Named buttons raise their
    /// Behaviour with -1 as the value, and the axis labels lock or unlock that axis.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        if (lastPress && eventData.pointerEnter)
        {
            if (lastPress.name == scalePointName || lastPress.name == rotatePointName)
            {
                var cg = valueTips.GetComponent<CanvasGroup>();
                cg.DOFade(0f, 0.5f).Play();
            }
            else if (lastPress.name == "remove")
            {
                BehaviourHandle(Behaviour.Remove, -1);
            }
            else if (lastPress.name == "rotate" && rotateChild)
            {
                // Steps to the next multiple of 90 above the current local angle. 135 gives 225 /
                // 90 = 2, so 180; exactly 90 gives 180.
                DOTween.To(() => rotateChild.eulerAngles.z, myValue => ChangeAngle(myValue), (int)(rotateChild.localEulerAngles.z + 90) / 90 * 90, 0.25f).Play();
            }
            else if (lastPress.name == "face")
            {
                BehaviourHandle(Behaviour.Face, -1);
            }
            else if (lastPress.name == "replace")
            {
                BehaviourHandle(Behaviour.Replace, -1);
            }
            else if (lastPress.name == "720")
            {
                BehaviourHandle(Behaviour.Panoramic, -1);
            }
            else if (lastPress.name == "buy")
            {
                BehaviourHandle(Behaviour.Buy, -1);
            }
            else if (lastPress.name == "switch")
            {
                BehaviourHandle(Behaviour.Switch, -1);
            }
            else if (lastPress.name == "more")
            {
                var group = transform.Find("plane").GetComponent<CanvasGroup>();
                // Alpha is compared exactly, so a press during a running fade matches neither
                // branch.
                if (group.alpha == 0)
                {
                    group.gameObject.SetActive(true);
                    group.DOFade(1, 0.5f).Play();
                }
                else if (group.alpha == 1)
                {
                    // The plane is deactivated only when the fade-out completes, so it stays
                    // visible while fading.
                    group.DOFade(0, 0.5f).OnComplete(() => group.gameObject.SetActive(false)).Play();
                }
            }
            else if (lastPress.parent.name == "length")
            {
                // (x + 1) % 2 flips between 1 and 0; the new state is used from the next scale
                // change on.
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

    /// <summary>
    /// Enabled axes are drawn in opaque cyan with a black label; locked ones are yellow at half
    /// alpha.
    /// </summary>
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

    /// <summary>
    /// Runs on a scale press and on every scale drag step. It turns the handle position into a
    /// multiplier, writes it into the unlocked axes, refreshes the readouts and raises Scale with
    /// the whole vector.
    /// </summary>
    private void ChangeScale()
    {
        // Keeps the handle on its horizontal track between -180 and 180.
        scaleTrans.anchoredPosition = new Vector2(Mathf.Clamp(scaleTrans.anchoredPosition.x, -180f, 180f), 0f);

        // Maps the track to multipliers from 0.5 to 2.0: x = 0 gives 0.5 + 0.5 * 1.5 = 1.25.
        float percent = 0.5f + (scaleTrans.anchoredPosition.x + 180f) / 360f * 1.5f;
        // Truncates to one decimal instead of rounding, so 1.25 becomes 1.2, and the value used
        // matches the text shown.
        percent = (int)(percent * 10f) / 10f;
        scaleText.text = percent.ToString("f1");

        // With every axis locked, the tip shows a fixed notice instead of a multiplier.
        if(scaleEnable == Vector3.zero)
            valueTipsText.text = "无效";
        else
            valueTipsText.text = scaleText.text + "倍";

        // Locked axes keep their earlier multiplier, so the axes can end up with different values.
        scaleValue.x = (scaleEnable.x == 0) ? scaleValue.x : percent;
        scaleValue.y = (scaleEnable.y == 0) ? scaleValue.y : percent;

        lengthValue.text = (sizeValue.x * scaleValue.x).ToString("0cm");
        widthValue.text = (sizeValue.y * scaleValue.y).ToString("0cm");

        if (!disableHeight)
        {
            scaleValue.z = (scaleEnable.z == 0) ? scaleValue.z : percent;
            heightValue.text = (sizeValue.z * scaleValue.z).ToString("0cm");
        }

        BehaviourHandle(Behaviour.Scale, scaleValue);
    }

    /// <summary>
    /// The tip uses rotateText, which SetAngelValue has just refreshed. The event, though, carries
    /// the raw angle, which can be negative or above 360 during a short-way tween.
    /// </summary>
    private void ChangeAngle(float angle)
    {
        SetAngelValue(angle);
        valueTipsText.text = rotateText.text + "°";
        BehaviourHandle(Behaviour.Rotate, angle);
    }

    private void SetAngelValue(float angle)
    {
        if (rotateChild)
        {
            rotateChild.localEulerAngles = new Vector3(0f, 0f, angle);
            // Places the handle on a circle of radius 235 at the given angle in degrees.
            rotateTrans.anchoredPosition = new Vector2(235 * Mathf.Cos(angle * 3.14f / 180), 235 * Mathf.Sin(angle * 3.14f / 180));
            // Reads the angle back from localEulerAngles, which Unity reports in [0, 360), so -10
            // shows as 350.
            rotateText.text = rotateChild.localEulerAngles.z.ToString("f0");
        }
    }

    /// <summary>
    /// Float results go to OnObjectBehaviour and Vector3 results to the overload below; nothing is
    /// raised without a listener.
    /// </summary>
    private void BehaviourHandle(Behaviour behaviour, float result)
    {
        if (OnObjectBehaviour != null)
            OnObjectBehaviour(behaviour, result);
    }

    private void BehaviourHandle(Behaviour behaviour, Vector3 result)
    {
        if (OnScaleBehaviour != null)
            OnScaleBehaviour(behaviour, result);
    }
}
