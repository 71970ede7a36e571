/*
 * Lets the user drag a UI element by pressing on a designated zone. On pointer down over the zone,
 * it stores the event camera and the offset between the target's position and the pointer's world
 * point on the target's plane. While the left button is held, Update moves the target to the
 * pointer point plus that offset, so the grabbed spot stays under the cursor. Pointer up clears
 * the press, which stops the movement. Start falls back to this object's RectTransform as the
 * target and its child "Bg" as the zone.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AcceptDrag : MonoBehaviour,
                                    IPointerDownHandler,
                                    IPointerUpHandler
                          
{
   
    RectTransform lastPress;
    public RectTransform dragZone;
    public RectTransform dragTarget;
   

    Vector3 offset;
    /// <summary>
    /// Kept from OnPointerDown because Update has no event data to take the camera from.
    /// </summary>
    Camera eventCamera = null;

    void Start()
    {
      
        if (!dragTarget)
        {
            dragTarget = transform as RectTransform;
        }
        if (!dragZone)
        {
            dragZone = transform.Find("Bg")as RectTransform;
        }
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.pointerEnter)
        {
            eventCamera = eventData.enterEventCamera;
            lastPress = eventData.pointerEnter.GetComponent<RectTransform>();
            // Only the exact object under the pointer counts; pressing a child of the zone leaves
            // lastPress unequal, so no drag starts.
            if (lastPress == dragZone)
            {
                Vector3 ScreenWorldPos;
                RectTransformUtility.ScreenPointToWorldPointInRectangle(dragTarget, Input.mousePosition, eventData.enterEventCamera, out ScreenWorldPos);
                offset = dragTarget.position - ScreenWorldPos;
                
            }
                
        }
    }
   
    void Update()
    {
        if (Input.GetMouseButton(0))//左键被按下
        {
            if (lastPress == dragZone)//ui拾取物，
            {
                Vector3 ScreenWorldPos;
                RectTransformUtility.ScreenPointToWorldPointInRectangle(dragTarget, Input.mousePosition, eventCamera, out ScreenWorldPos);
                dragTarget.position = offset + ScreenWorldPos;
            }

        }
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        lastPress = null;
    }
}
