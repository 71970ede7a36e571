/*
 * Handles click selection of scene objects with the left mouse button, except in the layout and
 * goods camera views. On mouse-down it raycasts and remembers what was hit; if that is the object
 * already selected, it pauses camera behaviour. On mouse-up, unless the press was a drag or landed
 * on UI, it selects, swaps or releases the selection. Selecting an object with a BaseItemComponent
 * adds a GameobjectManager to it, and Release destroys that component and reloads the menu bar.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GoodsPicker : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so Instance returns whichever picker awoke last.
    /// </summary>
    static GoodsPicker instance;
    public static GoodsPicker Instance { get { return GoodsPicker.instance; } }

    GameObject target; //选中目标
    GameObject hitTarget; //点击区域
    MonoBehaviour gameobjectManager;

    // Use this for initialization
    void Awake()
    {
        instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        if (CameraControl.Instance.CurrentView == CameraView.LayoutView || 
            CameraControl.Instance.CurrentView == CameraView.GoodsView)
            return;

        if (Input.GetMouseButtonDown(0) &&
            !EventSystem.current.IsPointerOverGameObject())
        {
            RaycastHit hit;
            if (Camera.main && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100, Camera.main.cullingMask))
            {
                hitTarget = hit.transform.gameObject;
                // Pressing the object already selected turns camera behaviour off for the press,
                // except on the DM layer, and enables its manager. Pressing elsewhere or on empty
                // space disables the manager until mouse-up.
                if (target && target == hitTarget)
                {
                    if (hitTarget.layer != LayerMask.NameToLayer("DM"))
                        CameraControl.Instance.EnableBehaviour = false;
                    if(gameobjectManager)
                        gameobjectManager.enabled = true;
                }
                else if (gameobjectManager)
                {
                    gameobjectManager.enabled = false;
                }
            }
            else if (gameobjectManager)
            {
                gameobjectManager.enabled = false;
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            if (!MJInput.HasDrag && !MJInput.AlreadyHitUI)
            {
                if (target)
                {
                    if (target != hitTarget)
                    {
                        // Release clears hitTarget, so the new hit is held aside and restored
                        // before it is picked. DM-layer hits release the old selection but are not
                        // picked.
                        GameObject newTarget = hitTarget;
                        Release();
                        hitTarget = newTarget;
                        if (hitTarget && hitTarget.layer != LayerMask.NameToLayer("DM"))
                            PickUp(hitTarget);
                    }
                    else
                    {
                        // Clicking the selected object again deselects it.
                        Release();
                    }
                }
                else if (hitTarget)
                {
                    PickUp(hitTarget);
                }
            }
            // Mouse-up restores camera behaviour and clears the hit, which ends the press begun on
            // mouse-down.
            if (hitTarget)
            {
                CameraControl.Instance.EnableBehaviour = true;
                hitTarget = null;
            }
            if(gameobjectManager)
            {
                gameobjectManager.enabled = true;
            }
        }
    }

    public void PickUp(GameObject pickTarget)
    {
        this.target = pickTarget;
        // Reads hitTarget rather than pickTarget, so callers set hitTarget to the same object
        // beforehand.
        if(hitTarget.GetComponentInChildren<BaseItemComponent>())
        {
            gameobjectManager = target.AddComponent<GameobjectManager>();
        }
    }

    public void Release()
    {
        GUIManager.Load("UI/Prefabs/Control/MenuBar", BehaviourTarget.None);
        Destroy(gameobjectManager);
        hitTarget = null;
        target = null;
    }
}
