/*
 * Drives a menu bar that shows only the buttons allowed for the current kind of selection and
 * turns button clicks into typed events. PassValue is called with a BehaviourTarget first and
 * optional further data. It picks a flag set, swaps between the Plan and Object button rows with a
 * slide tween, hides buttons whose names are absent from the flag text, and resizes the bar. A
 * click is recorded in OnPointerDown and handled in OnPointerClick, which parses the button or
 * sub-item name back into an enum value and raises OnObjectBehaviour or OnPlanBehaviour. The
 * texture, object and lighting panels forward their own events through the same private handlers.
 */
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MenuBar : MonoBehaviour, IPointerDownHandler, IGUIControl, IPointerClickHandler
{
    public event ObjectBehaviour<float> OnObjectBehaviour;
    public event PlanBehaviour<float> OnPlanBehaviour;
    public event ObjectBehaviour<Lighting> OnLightingBehaviour;
    public event ObjectBehaviour<Vector3> OnScaleBehaviour;

    private BehaviourTarget behaviourTarget;
    /// <summary>
    /// Index in menus of the last visible button, whose "line" child is hidden. It is -1 when no
    /// button is visible, and it is undone at the start of the next PassValue.
    /// </summary>
    private int lastLineIndex = -1;

    private Transform currentTarget;

    private Behaviour objectBehaviour;
    private PlanBehaviour planBehaviour;

    /// <summary>
    /// Lower-cased text of the active flag value. Buttons are matched by checking whether their
    /// name occurs as a substring of it.
    /// </summary>
    private string behaviours;

    private Transform menus;
    private Transform submenus;
    private Transform leftarrow;
    private Transform rightarrow;

    /// <summary>
    /// Set on pointer down and consumed, then cleared, by the following click.
    /// </summary>
    private RectTransform lastPress;
    private ScrollRect scrollRect;
    private RectTransform canvas;

    /// <summary>
    /// Horizontal offset last given through Position. Each PassValue reapplies it so the bar is
    /// resized for the new button set.
    /// </summary>
    private float position;

    private MenuBarSub texturePlane;
    private MenuBarSub objectPlane;
    private LightingControlUI lightingPlane;

    /// <summary>
    /// Kept from PassValue and handed to a panel each time it is opened.
    /// </summary>
    private object[] args;

    private void Awake()
    {
        texturePlane = transform.Find("textureplane").GetComponent<MenuBarSub>();
        texturePlane.OnObjectBehaviour += ObjectBehaviourHandle;
        texturePlane.OnScaleBehaviour += ObjectBehaviourHandle;

        objectPlane = transform.Find("objectplane").GetComponent<MenuBarSub>();
        objectPlane.OnObjectBehaviour += ObjectBehaviourHandle;
        objectPlane.OnScaleBehaviour += ObjectBehaviourHandle;

        lightingPlane = transform.Find("lightingplane").GetComponent<LightingControlUI>();
        lightingPlane.OnLightingBehaviour += ObjectBehaviourHandle;
    }

    public void PassValue(params object[] args)
    {
        // A null first argument leaves every field unchanged.
        if (args[0] == null)
            return;

        this.args = args;

        // args[0] must be a boxed BehaviourTarget, or the cast throws.
        behaviourTarget = (BehaviourTarget)args[0];

        // For a target not listed here, such as None, the flag fields keep whatever values an
        // earlier call left in them.
        if (behaviourTarget == BehaviourTarget.DoorWindow)
        {
            objectBehaviour = Behaviour.Remove | Behaviour.Face | Behaviour.Mirroring
                        | Behaviour.Replace | Behaviour.Switch
                        | Behaviour.Panoramic | Behaviour.Buy;
        }
        else if (behaviourTarget == BehaviourTarget.Texture)
        {
            objectBehaviour = Behaviour.Remove
                        | Behaviour.Replace
                        | Behaviour.Panoramic | Behaviour.Buy | Behaviour.More;
        }
        else if (behaviourTarget == BehaviourTarget.Object)
        {
            objectBehaviour = Behaviour.Remove | Behaviour.Rotate | Behaviour.Mirroring
                        | Behaviour.Replace | Behaviour.Copy
                        | Behaviour.Panoramic | Behaviour.Buy | Behaviour.More;
        }
        else if (behaviourTarget == BehaviourTarget.Light)
        {
            objectBehaviour = Behaviour.Remove | Behaviour.Rotate | Behaviour.Mirroring
                        | Behaviour.Replace | Behaviour.Copy
                        | Behaviour.Panoramic | Behaviour.Buy | Behaviour.More
                        | Behaviour.Light;
        }
        else if (behaviourTarget == BehaviourTarget.DrawHouse)
        {
            planBehaviour = PlanBehaviour.Save | PlanBehaviour.Undo | PlanBehaviour.Redo | PlanBehaviour.Drawfrom | PlanBehaviour.Clear;
        }
        else if (behaviourTarget == BehaviourTarget.Decerate)
        {
            planBehaviour = PlanBehaviour.Save | PlanBehaviour.Undo | PlanBehaviour.Redo;
        }

        Transform target;
        // None also selects the Plan row. This is the same split that BehaviourHandle uses to
        // choose between the two parse paths.
        if (behaviourTarget == BehaviourTarget.DrawHouse || behaviourTarget == BehaviourTarget.Decerate || behaviourTarget == BehaviourTarget.None)
        {
            target = GetComponent<Transform>().Find("Plan");

            behaviours = planBehaviour.ToString().ToLower();
        }
        else
        {
            target = GetComponent<Transform>().Find("Object");

            behaviours = objectBehaviour.ToString().ToLower();
        }

        // Restores the line hidden on the previous call before visibility is recomputed.
        if (menus && lastLineIndex >= 0)
        {
            menus.GetChild(lastLineIndex).Find("line").gameObject.SetActive(true);
        }

        // Only when the row changes: menus, the arrows and scrollRect are rebound to the new row.
        // The old row tweens to y = -60 and the new one to y = 60, each over 0.75 s.
        if (currentTarget != target)
        {
            menus = target.Find("mask/menus");
            leftarrow = target.Find("leftarrow");
            rightarrow = target.Find("rightarrow");

            scrollRect = target.GetComponentInChildren<ScrollRect>();

            if (currentTarget != null)
            {
                RectTransform currentTargetRect = currentTarget as RectTransform;

                DOTween.To(() => currentTargetRect.anchoredPosition.y, (myValue) =>
                {
                    currentTargetRect.anchoredPosition = new Vector2(currentTargetRect.anchoredPosition.x, myValue);
                }, -60, 0.75f).Play();
            }

            RectTransform targetRect = target as RectTransform;
            DOTween.To(() => targetRect.anchoredPosition.y, (myValue) =>
            {
                targetRect.anchoredPosition = new Vector2(targetRect.anchoredPosition.x, myValue);
            }, 60, 0.75f).Play();
        }
        currentTarget = target;

        int lineIndex = -1;
        // Each child is shown only if its name appears in behaviours. lineIndex ends on the last
        // child shown.
        for (int i = 0; i < menus.childCount; i++)
        {
            if (behaviours.Contains(menus.GetChild(i).name))
            {
                menus.GetChild(i).gameObject.SetActive(true);

                lineIndex = i;
            }
            else
            {
                menus.GetChild(i).gameObject.SetActive(false);
            }
        }

        if (lineIndex >= 0)
        {
            menus.GetChild(lineIndex).Find("line").gameObject.SetActive(false);
        }

        lastLineIndex = lineIndex;

        // Reassigning the same value is enough to start the resize coroutine for the changed set
        // of buttons.
        Position = position;

        // Sub-panels close on every PassValue. The lighting panel opens only for Light and
        // receives the same args.
        texturePlane.Visible(false);
        objectPlane.Visible(false);

        if (behaviourTarget == BehaviourTarget.Light)
        {
            lightingPlane.Visible(true);
            lightingPlane.PassValue(this.args);
        }
        else
        {
            lightingPlane.Visible(false);
        }
    }

    private void Start()
    {
        canvas = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
    }

    public float Position
    {
        get { return position; }
        set
        {
            position = value;
            // Coroutines cannot start on an inactive GameObject, so in that case the value is only
            // stored until a later PassValue reapplies it.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(YieldPosition(value));
            }
        }
    }

    IEnumerator YieldPosition(float posX)
    {
        // Waits one frame so the rects are read after the buttons toggled in PassValue.
        yield return null;

        // For example, a 1920-wide canvas with posX 200 leaves 1920 - 320 - 200 = 1400. Buttons
        // 900 wide need 900 + 120 = 1020, which is less than 1400. The bar then shrinks to 1020
        // and both arrows hide. Otherwise it stays 1400 wide and the arrows show for scrolling.
        float width = canvas.rect.width - 320 - posX;

        Rect rect = (currentTarget as RectTransform).rect;
        rect.width = width;
        Rect menusRect = (menus as RectTransform).rect;
        if (menusRect.width + /*left arrow width*/60 + /*right arrow width*/60 < rect.width)
        {
            rect.width = menusRect.width + 60 + 60;

            leftarrow.gameObject.SetActive(false);
            rightarrow.gameObject.SetActive(false);
        }
        else
        {
            leftarrow.gameObject.SetActive(true);
            rightarrow.gameObject.SetActive(true);
        }

        RectTransform targetRect = currentTarget as RectTransform;
        targetRect.sizeDelta = rect.size;
        // Centres the bar at (posX - 320) / 2. For example, posX 200 gives x = -60.
        targetRect.anchoredPosition = new Vector2((posX - 320) * 0.5f, targetRect.anchoredPosition.y);
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // A press anywhere outside UI closes an open submenu.
            if (submenus && !EventSystem.current.IsPointerOverGameObject())
            {
                submenus.gameObject.SetActive(false);
                submenus = null;
            }
        }
        if (behaviourTarget == BehaviourTarget.DoorWindow)
        {
            // For doors and windows the Space key raises Switch with -1, the same as clicking its
            // button.
            if (Input.GetKeyUp(KeyCode.Space))
            {
                BehaviourHandle("switch", -1);
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.pointerEnter)
        {
            lastPress = eventData.pointerEnter.GetComponent<RectTransform>();
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (lastPress)
        {
            // A sub-item takes its behaviour from its grandparent button's name and its value from
            // its own name. float.Parse throws if that name is not numeric.
            if (submenus && lastPress.parent && lastPress.parent.name == "sub")
            {
                BehaviourHandle(lastPress.parent.parent.name, float.Parse(lastPress.name));
            }
            else if (behaviours.Contains(lastPress.name))
            {
                Image image = lastPress.GetComponent<Image>();
                // Brief fade to 0.75 and back, over 0.3 s in total, as press feedback.
                image.DOFade(0.75f, 0.15f).OnComplete(() =>
                {
                    image.DOFade(1, 0.15f);
                }).Play();

                // The "more", "rotate" and "light" buttons act locally. Every other button raises
                // an event through BehaviourHandle with -1 as the value.
                if (lastPress.name == "more")
                {
                    // "more" toggles the texture panel for Texture and the object panel for Object
                    // or Light. Data is passed only when a panel opens.
                    if (behaviourTarget == BehaviourTarget.Texture)
                    {
                        texturePlane.Visible(!texturePlane.gameObject.activeSelf);
                        if (texturePlane.gameObject.activeSelf)
                        {
                            texturePlane.PassValue(args);
                        }
                    }
                    else if (behaviourTarget == BehaviourTarget.Object
                        || behaviourTarget == BehaviourTarget.Light)
                    {
                        objectPlane.Visible(!objectPlane.gameObject.activeSelf);
                        if (objectPlane.gameObject.activeSelf)
                        {
                            objectPlane.PassValue(args);
                        }
                    }
                }
                else if (lastPress.name == "rotate")
                {
                    objectPlane.ChangeAngle();
                }
                else if (lastPress.name == "light")
                {
                    lightingPlane.Visible(!lightingPlane.gameObject.activeSelf);
                    if (lightingPlane.gameObject.activeSelf)
                    {
                        lightingPlane.PassValue(args);
                    }
                }
                else
                {
                    BehaviourHandle(lastPress.name, -1);
                }
            }
            else if (lastPress.parent == leftarrow)
            {
                // The arrows scroll the row fully to its start or its end over 0.25 s.
                DOTween.To(() => scrollRect.horizontalNormalizedPosition, (myValue) =>
                {
                    scrollRect.horizontalNormalizedPosition = myValue;
                }, 0, 0.25f).Play();
            }
            else if (lastPress.parent == rightarrow)
            {
                DOTween.To(() => scrollRect.horizontalNormalizedPosition, (myValue) =>
                {
                    scrollRect.horizontalNormalizedPosition = myValue;
                }, 1, 0.25f).Play();
            }

            Transform newSubmenus = lastPress.Find("sub");

            // Pressing the button that owns the open submenu closes it. Pressing another button
            // with a submenu swaps to that one. Pressing one without a submenu closes any that is
            // open.
            if (submenus && !newSubmenus)
            {
                submenus.gameObject.SetActive(false);
                submenus = null;
            }
            else if (submenus && newSubmenus)
            {
                if (submenus != newSubmenus)
                {
                    submenus.gameObject.SetActive(false);

                    submenus = newSubmenus;
                    submenus.gameObject.SetActive(true);
                }
                else
                {
                    submenus.gameObject.SetActive(false);

                    submenus = null;
                }
            }
            else if (newSubmenus)
            {
                submenus = newSubmenus;

                submenus.gameObject.SetActive(true);
            }

            // Cleared so that a click with no preceding press on this bar does nothing.
            lastPress = null;
        }
    }

    private void BehaviourHandle(string behaviour, float result)
    {
        // UpperFirst turns a name such as "switch" into "Switch" for Enum.Parse. A name that
        // matches no enum member throws.
        if (behaviourTarget == BehaviourTarget.DrawHouse || behaviourTarget == BehaviourTarget.Decerate || behaviourTarget == BehaviourTarget.None)
        {
            PlanBehaviourHandle((PlanBehaviour)System.Enum.Parse(typeof(PlanBehaviour), UpperFirst(behaviour)), result);
        }
        else
        {
            ObjectBehaviourHandle((Behaviour)System.Enum.Parse(typeof(Behaviour), UpperFirst(behaviour)), result);
        }
    }

    /// <summary>
    /// The three overloads are chosen by the argument type of the panel event they are subscribed
    /// to. Each one forwards to the matching public event only when it has subscribers.
    /// </summary>
    private void ObjectBehaviourHandle(Behaviour behaviour, Vector3 result)
    {
        if (OnScaleBehaviour != null)
            OnScaleBehaviour(behaviour, result);
    }

    private void ObjectBehaviourHandle(Behaviour behaviour, float result)
    {
        if (OnObjectBehaviour != null)
            OnObjectBehaviour(behaviour, result);
    }

    private void ObjectBehaviourHandle(Behaviour behaviour, Lighting lighting)
    {
        if (OnLightingBehaviour != null)
            OnLightingBehaviour(behaviour, lighting);
    }

    public void PlanBehaviourHandle(PlanBehaviour behaviour, float result)
    {
        if (OnPlanBehaviour != null)
            OnPlanBehaviour(behaviour, result);
    }

    private string UpperFirst(string str)
    {
        // Needs a non-empty string, because str[0] throws on an empty one.
        return char.ToUpper(str[0]) + str.Substring(1);
    }
}
