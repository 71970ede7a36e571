/*
 * Lets a left click in the 3D scene select an object and open a view for editing the material on
 * its renderer. Update records the object under the cursor on mouse down and acts only on mouse
 * up, so each pick needs both a press and a release. PickUp looks up, or creates and stores, a
 * model for the material by name and opens the view; Release closes it. Return closes the view and
 * destroys the picker. Materials must be assigned before the first pick.
 */
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class MaterialsPicker : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the most recently awakened picker is the one Instance returns.
    /// </summary>
    private static MaterialsPicker instance;

    private GameObject target;
    private GameObject hitTarget;

    /// <summary>
    /// Filled by the mouse-down raycast and read again in PickUp, so the view opens at the point
    /// where the press landed.
    /// </summary>
    private RaycastHit hit;

    private List<IMaterial> materials;
    private bool returning;

    public static MaterialsPicker Instance
    {
        get { return instance; }
    }

    public List<IMaterial> Materials
    {
        get
        {
            return materials;
        }

        set
        {
            materials = value;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // A hit counts only when the pointer is not over UI, a main camera exists, and the ray
            // strikes within 100 units on a layer that camera renders.
            if (!EventSystem.current.IsPointerOverGameObject() && Camera.main && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100, Camera.main.cullingMask))
            {
                hitTarget = hit.transform.gameObject;
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            // Clicking the selected object again keeps it selected without reopening the view.
            // Clicking another object releases and then picks it. Clicking empty space with
            // something selected only releases.
            if (!MJInput.HasDrag && !MJInput.AlreadyHitUI)
            {
                if (target)
                {
                    if (target != hitTarget)
                    {
                        Release();

                        if (hitTarget)
                        {
                            PickUp(hitTarget);
                        }
                    }
                }
                else
                {
                    if (hitTarget)
                    {
                        PickUp(hitTarget);
                    }
                }
            }

            // Cleared on every release, so the next mouse up acts only on a fresh press.
            if (hitTarget)
                hitTarget = null;
        }
    }

    public void PickUp(GameObject pickTarget)
    {
        target = pickTarget;

        Material material = target.GetComponent<Renderer>().sharedMaterial;
        // Models are matched by material name. A name not yet in the list gets a new model, which
        // is appended so later picks reuse it.
        IMaterial model = materials.Find(m => m.Name == material.name);
        if (model == null)
        {
            model = MaterialControl.CreateMaterial(material);
            materials.Add(model);
        }
        MaterialControl handle = new MaterialControl(material, model);
        ViewHelper.Open(handle, new object[] { handle.Model, hit.point });
    }

    public void Release()
    {
        target = null;
        ViewHelper.Close();
    }

    public void Return()
    {
        // Leaving the goods view calls this again (MenuBarBehaviour) while the camera is still
        // switching; the camera is switched back once.
        if (returning)
        {
            return;
        }
        // Never reset, because the object is destroyed a few lines later.
        returning = true;
        GUIManager.Load("UI/Prefabs/Control/CameraControl", new object[] { CameraControl.Instance.LastView });
        ViewHelper.Close();

        Destroy(gameObject);
    }
}
