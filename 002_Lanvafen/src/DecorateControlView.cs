/*
 * Shows the action bar for a selected scene item and turns clicks on its buttons into Behaviour
 * events. PassValue reads the item kind from a nested argument array and picks a set of allowed
 * actions. It shows only the child buttons whose names appear in that set, resizes the bar, and,
 * outside VR view, opens a lighting panel for lights. A click acts on the object recorded at
 * pointer-down: More, Rotate and Light open or toggle sub-panels, and other names are parsed into
 * Behaviour values and raised one frame later. Sub-panel events are relayed through the matching
 * public events, and OnDestroy closes any sub-panel that was opened.
 */
using Lanvafen.MelvoVio.Models;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DecorateControlView : MonoBehaviour, IPointerDownHandler, IPointerClickHandler, IGUIControl
{
    public event ObjectBehaviour<float> OnObjectBehaviour;
    public event ObjectBehaviour<Lighting> OnLightingBehaviour;
    public event ObjectBehaviour<Vector3> OnScaleBehaviour;
    public event ObjectBehaviour<Vector2> OnTransBehaviour;
    string behaviours;
    Behaviour objectBehaviour;
    BehaviourTarget behaviourTarget;
    RectTransform lastPress;

    GoodsControlView objectPlane;
    TextureControlView texturePlane;
    LightingControlUI lightingPlane;
    object[] args;
    float angleValue;

    public void PassValue(params object[] _args)
    {
        // The caller's third argument is itself an object array. Element 0 is the BehaviourTarget
        // and element 1 is a Vector3 rotation read only for textures. This same array is later
        // handed to every sub-panel.
        args = (object[])_args[2];
        behaviourTarget = (BehaviourTarget)args[0];
        // A target outside these five leaves objectBehaviour at its previous value.
        if (behaviourTarget == BehaviourTarget.DoorWindow)//门 窗
            objectBehaviour = Behaviour.Remove | Behaviour.Face | Behaviour.Mirroring | Behaviour.Replace | Behaviour.Copy | Behaviour.Switch | Behaviour.Panoramic | Behaviour.Buy;
        else if (behaviourTarget == BehaviourTarget.Texture)
            objectBehaviour = Behaviour.Remove | Behaviour.Rotate | Behaviour.Replace | Behaviour.Copy | Behaviour.Panoramic | Behaviour.Buy | Behaviour.More;
        else if (behaviourTarget == BehaviourTarget.Object)
            objectBehaviour = Behaviour.Remove | Behaviour.Rotate | Behaviour.Mirroring | Behaviour.Replace | Behaviour.Copy | Behaviour.Panoramic | Behaviour.Buy | Behaviour.More;
        else if (behaviourTarget == BehaviourTarget.Light)
            objectBehaviour = Behaviour.Remove | Behaviour.Rotate | Behaviour.Mirroring | Behaviour.Replace | Behaviour.Copy | Behaviour.Panoramic | Behaviour.Buy | Behaviour.More | Behaviour.Light;
        else if (behaviourTarget == BehaviourTarget.Skirting)
            objectBehaviour = Behaviour.Remove | Behaviour.Replace | Behaviour.Copy | Behaviour.Panoramic | Behaviour.Buy;
        // The combined action value is turned into text, and each child whose name occurs in that
        // text is shown. The match is a substring test, not an exact name comparison.
        behaviours = objectBehaviour.ToString();
        // index counts the shown buttons to size the bar: rows of five, 100 units per row, plus
        // 20. For example, 7 buttons give 7/5 + 1 = 2 rows and a height of 220, and 10 buttons
        // give exactly 2 rows, also 220.
        int index = 0;
        for (int i = 0; i < transform.childCount; ++i)
        {
            if (behaviours.Contains(transform.GetChild(i).name))
            {
                index++;
                transform.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }

        (transform as RectTransform).sizeDelta = new Vector2(450, 20 + 100 * (index % 5 == 0 ? index / 5 : index / 5 + 1));

        if (behaviourTarget == BehaviourTarget.Texture)
        {
            // Its z angle seeds the 45-degree steps that Rotate takes for textures.
            Vector3 angle = (Vector3)args[1];
            angleValue = angle.z;
        }

        // In VR view the bar is hidden through its CanvasGroup but stays active, so Update and
        // BehaviourAction still run. No lighting panel is created in that case.
        if (CameraControl.Instance.CurrentView == CameraView.VRView)
        {
            CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
            canvasGroup.alpha = 0;
            canvasGroup.interactable = false;
        }
        else
        {
            if (behaviourTarget == BehaviourTarget.Light)
            {
                lightingPlane = GUIManager.Load("UI/Prefabs/Control/LightingControlView", args) as LightingControlUI;
                lightingPlane.OnLightingBehaviour += ObjectBehaviourHandle;
                lightingPlane.Visible(true);
            }
        }
    }
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Space))
        {
            // For doors and windows, Space raises Switch as if the Switch button had been clicked.
            if (behaviourTarget == BehaviourTarget.DoorWindow)
            {
                StartCoroutine(BehaviourHandle("switch", -1));
            }
            else if (behaviourTarget == BehaviourTarget.Light && lightingPlane)
            {
                // lightingPlane exists only when the panel opened outside VR view, so the switch
                // runs only for a non-VR light selection.
                lightingPlane.LightSwitch();
            }
        }
    }
    void TransBehaviourHandle(Behaviour behaviour, Vector2 result)
    {
        if (OnTransBehaviour != null)
        {
            OnTransBehaviour(behaviour, result);
        }
    }
    /// <summary>
    /// Each relay raises its public event only when something is subscribed. The overloads differ
    /// only by payload type.
    /// </summary>
    void ObjectBehaviourHandle(Behaviour behaviour, Vector3 result)
    {
        if (OnScaleBehaviour != null)
        {
            OnScaleBehaviour(behaviour, result);
        }
    }
    void ObjectBehaviourHandle(Behaviour behaviour, float result)
    {
        if (OnObjectBehaviour != null)
        {
            OnObjectBehaviour(behaviour, result);
        }
    }
    void ObjectBehaviourHandle(Behaviour behaviour, Lighting lighting)
    {
        if (OnLightingBehaviour != null)
        {
            OnLightingBehaviour(behaviour, lighting);
        }
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.pointerEnter)
        {
            // The click handler acts on this object, not on the release position, and clears it
            // after each click.
            lastPress = eventData.pointerEnter.GetComponent<RectTransform>();
        }
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        if (lastPress)
        {
            if (lastPress.name == "More")
            {
                if (behaviourTarget == BehaviourTarget.Texture)
                {
                    // Sub-panels are loaded once and then reused. Each later click toggles
                    // visibility and sends args again, even when the click hides the panel.
                    if (!texturePlane)
                    {
                        texturePlane = GUIManager.Load("UI/Prefabs/Control/TextureControlView", args) as TextureControlView;
                        texturePlane.OnScaleBehaviour += ObjectBehaviourHandle;
                        texturePlane.OnTransBehaviour += TransBehaviourHandle;
                    }
                    texturePlane.Visible(!texturePlane.gameObject.activeSelf);
                    texturePlane.PassValue(args);
                }
                else if (behaviourTarget == BehaviourTarget.Object || behaviourTarget == BehaviourTarget.Light)
                {
                    if (!objectPlane)
                    {
                        objectPlane = GUIManager.Load("UI/Prefabs/Control/GoodsControlView", args) as GoodsControlView;
                        objectPlane.OnObjectBehaviour += ObjectBehaviourHandle;
                        objectPlane.OnScaleBehaviour += ObjectBehaviourHandle;
                    }
                    objectPlane.Visible(!objectPlane.gameObject.activeSelf);
                    objectPlane.PassValue(args);
                }
                // Any click on More hides an open lighting panel.
                if (lightingPlane && lightingPlane.gameObject.activeSelf)
                {
                    lightingPlane.Visible(false);
                }
            }
            else if (lastPress.name == "Rotate")
            {
                Rotate();
            }
            else if (lastPress.name == "Light" && lightingPlane)
            {
                lightingPlane.Visible(!lightingPlane.gameObject.activeSelf);
                if (lightingPlane.gameObject.activeSelf)
                {
                    lightingPlane.PassValue(args);
                }
                // Toggling the lighting panel likewise hides an open goods panel; the texture
                // panel is left as it is.
                if (objectPlane && objectPlane.gameObject.activeSelf)
                {
                    objectPlane.Visible(false);
                }
            }
            else
            {
                // A click on the bar's own background is ignored; any other name is treated as an
                // action name.
                if (lastPress.name != transform.name)
                {
                    StartCoroutine(BehaviourHandle(lastPress.name, -1));
                }
            }
            lastPress = null;
        }
    }

    /// <summary>
    /// Waits one frame before raising the event. The name is capitalised and parsed into a
    /// Behaviour, so a name with no matching member makes Enum.Parse throw. The float payload is
    /// always -1 for these actions.
    /// </summary>
    IEnumerator BehaviourHandle(string behaviour, float result)
    {
        yield return null;
        Behaviour haviour = (Behaviour)System.Enum.Parse(typeof(Behaviour), UpperFirst(behaviour));
        if (OnObjectBehaviour != null)
        {
            OnObjectBehaviour(haviour, result);
        }
    }
    /// <summary>
    /// Triggers an action from outside the bar. Rotate on a door or window becomes Face, other
    /// targets rotate through Rotate, and every other action goes through BehaviourHandle.
    /// </summary>
    public void BehaviourAction(Behaviour behaviour)
    {
        if (behaviour == Behaviour.Rotate)
        {
            if (behaviourTarget == BehaviourTarget.DoorWindow)
                StartCoroutine(BehaviourHandle(Behaviour.Face.ToString(), -1));
            else
                Rotate();
        }
        else
            StartCoroutine(BehaviourHandle(behaviour.ToString(), -1));
    }
    void Rotate()
    {
        if (behaviourTarget == BehaviourTarget.Texture)
        {
            // Snaps to the next multiple of 45 and wraps at 360. For example, 30 gives
            // (int)75/45*45 = 45, 45 gives 90, and 315 gives 360 % 360 = 0.
            angleValue = (int)(angleValue + 45) / 45 * 45 % 360;
            ObjectBehaviourHandle(Behaviour.Rotate, angleValue);
        }
        else
        {
            // For objects and lights, rotation goes through the goods panel. If it does not exist
            // yet, it is loaded and given args here without a call to Visible.
            if (!objectPlane)
            {
                objectPlane = GUIManager.Load("UI/Prefabs/Control/GoodsControlView", args) as GoodsControlView;
                objectPlane.OnObjectBehaviour += ObjectBehaviourHandle;
                objectPlane.OnScaleBehaviour += ObjectBehaviourHandle;
                objectPlane.PassValue(args);
            }
            objectPlane.ChangeAngle();
        }
    }
    string UpperFirst(string str)
    {
        // Throws on an empty string. Callers pass child object names or enum text.
        return char.ToUpper(str[0]) + str.Substring(1);
    }

    void OnDestroy()
    {
        // Sub-panels are closed by prefab path through GUIManager rather than destroyed directly.
        if (lightingPlane)
        {
            GUIManager.Close("UI/Prefabs/Control/LightingControlView");
        }
        if (objectPlane)
        {
            GUIManager.Close("UI/Prefabs/Control/GoodsControlView");
        }
        if (texturePlane)
        {
            GUIManager.Close("UI/Prefabs/Control/TextureControlView");
        }
    }
}
