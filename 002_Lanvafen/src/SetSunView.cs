/*
 * Draggable sun-direction handle. On awake it precomputes 360 unit directions, one per degree,
 * together with matching points on an ellipse sized from the UI root. Pressing shows a tip. Once
 * the pointer has moved more than one pixel while held, dragging starts: each frame the angle from
 * the screen centre picks an index, moves the handle to that ellipse point and stores the unit
 * direction in the plan's SunLight. Release fires UpdateSun. All input is ignored unless LineDraw
 * is in its Normal state.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Lanvafen.MelvoVio.Models;
using UnityEngine.EventSystems;

public class SetSunView : ViewPresenter, IPointerDownHandler
{
    //圆形限制坐标
    private RectTransform m_Transform;
    private CanvasGroup tipGroup;
    private Vector3 lastMouseDownPos;
    private bool down = false;
    private bool drag = false;
    private float w;
    private float h;
    private Vector2[] vec;
    private Vector2[] clamp;
    private int index;
    /// <summary>
    /// The number of table entries, one per whole degree. Indices therefore run from 0 to 359.
    /// </summary>
    private int angle = 360;
    private Vector2 midVec;

    protected override void WhenAwake()
    {
        m_Transform = transform as RectTransform;
        tipGroup = transform.Find("Tip").GetComponent<CanvasGroup>();
        tipGroup.alpha = 0;
        tipGroup.gameObject.SetActive(false);
        
        // Ellipse size in UI units. Example: a 1920×1080 root gives w = 1270 and h = 780, so the
        // half-axes are 635 and 390.
        w = Singleton<UIManager>.Instance.uiRoot.rect.width - 650;
        h = Singleton<UIManager>.Instance.uiRoot.rect.height - 300;
        vec = new Vector2[angle];
        clamp = new Vector2[angle];
        for (int i = 0; i < angle; i++)
        {
            clamp[i] = new Vector2(Mathf.Cos(i * Mathf.Deg2Rad), Mathf.Sin(i * Mathf.Deg2Rad));
            vec[i] = new Vector2(w * clamp[i].x * .5f, h * clamp[i].y * .5f);
        }
        // The drag centre is in screen pixels, which matches Input.mousePosition.
        midVec = new Vector2(Screen.width * .5f, Screen.height * .5f);
    }

    void OnEnable()
    {
        state = UIState.Show;
    }

    void OnDisable()
    {
        state = UIState.Hide;
    }

    void Update()
    {
        if (LineDraw.State != LineDraw.LineDrawState.Normal)
        {
            return;
        }
        // Moving more than one pixel from the press point turns the press into a drag. A release
        // before that only clears down.
        if (down && Vector3.Distance(Input.mousePosition, lastMouseDownPos) > 1f)
        {
            OnBeginDrag();
            down = false;
        }
        if (down && !Input.GetMouseButton(0))
        {
            down = false;
        }
        if (drag)
        {
            SetPostion(Input.mousePosition);
            lastMouseDownPos = Input.mousePosition;
            if (Input.GetMouseButtonUp(0)
               && LineDraw.State == LineDraw.LineDrawState.Normal)
            {
                drag = false;
                // The direction is published once per drag, on release, even though it is updated
                // every frame while dragging.
                EventDispatcher.TriggerEvent<Vector2>(MyEventType.UpdateSun, HousePlanHelper.Plan.SunLight.Position);             
            }
        }
    }
    
    public void SetPos(Vector2 clampPos)
    {
        if (clampPos == GlobalValue.initVec2)
        {
            m_Transform.anchoredPosition = clampPos;
        }
        // Unity's Vector2 equality tolerates tiny differences, so only a direction equal to a
        // table entry matches. If nothing matches, index keeps its previous value, which starts at
        // 0.
        for (int i = 0; i < clamp.Length; i++)
        {
            if (clamp[i] == clampPos)
            {
                index = i;
                break;
            }
        }
        // This runs after the initVec2 branch, so the handle always ends up at a table point.
        m_Transform.anchoredPosition = vec[index];
        if (HousePlanHelper.Plan == null)
        {
            return;
        }
        if(HousePlanHelper.Plan.SunLight == null)
        {
            HousePlanHelper.Plan.SunLight = new SunLight()
            {
                Time = 9
            };
        }
        HousePlanHelper.Plan.SunLight.Position = clamp[index];
        EventDispatcher.TriggerEvent<Vector2>(MyEventType.UpdateSun, HousePlanHelper.Plan.SunLight.Position);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (LineDraw.State != LineDraw.LineDrawState.Normal)
            return;
        tipGroup.gameObject.SetActive(true);
        tipGroup.DOFade(1, 0.2f).Play();
        lastMouseDownPos = Input.mousePosition;
        down = true;
        drag = false;
    }
    
    private void SetPostion(Vector2 mousePosition)
    {
        // The returned angle is truncated to a whole degree and used directly as the table index.
        // Example: 45.7 selects entry 45.
        index = (int)MyMathf.GetDegree_360(midVec, mousePosition, Vector2.right);
        m_Transform.anchoredPosition = vec[index];
        if (HousePlanHelper.Plan == null)
        {
            return;
        }
        if (HousePlanHelper.Plan.SunLight == null)
        {
            HousePlanHelper.Plan.SunLight = new SunLight()
            {
                Time = 9
            };
        }
        HousePlanHelper.Plan.SunLight.Position = clamp[index];
    }

    private void OnBeginDrag()
    {
        tipGroup.DOFade(0, 0.2f).Play().OnComplete(delegate()
        {
            tipGroup.gameObject.SetActive(false);
        });
        drag = true;
    }
}
