/*
 * Base Unity component on a placed decoration's game object, holding its DecorateItem, room and
 * goods ids, the current undo/redo command and the scale and size last applied. Subclasses
 * override ItemInit, SetParam and ExeBehaviour. A caller first passes a behaviour to SetParam,
 * which records curcommand, then calls ExeBehaviour(ObjBehaviour). That call dispatches to Remove,
 * Replace, the furniture copy routine or the parameterless ExeBehaviour, and then resets
 * CommandManager.undoredo. Texture helpers offset and rotate the item's material and keep the
 * offset and angle in decitem.itempos.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using WELDAREX.Extand;
public class BaseItemComponent : MonoBehaviour
{
    public DecorateItem decitem;
    Vector3 scale;
    Vector3 size;

    public string roomid;
    public string goodid;
    /// <summary>
    /// Value captured before an edit; subclasses hand it to the command they build, for undo.
    /// </summary>
    public object undoparam;
    /// <summary>
    /// Value reached after an edit, handed to the command for redo.
    /// </summary>
    public object redoparam;
    /// <summary>
    /// Command built by the latest SetParam call; GetCommand returns it whatever behaviour is asked
    /// for.
    /// </summary>
    public ICommand curcommand;
    /// <summary>
    /// Five slots filled by ItemInit overrides: behaviour target, angle or position, scale, size,
    /// and for lights the lighting data.
    /// </summary>
    object[] obparam = new object[5];
    /// <summary>
    /// When true, the next edit captures its undo value; subclasses set it back to false once they
    /// have read it.
    /// </summary>
    internal bool isnewcommand=false;

    public object[] Obparam
    {
        get { return obparam; }
        set { obparam = value; }
    }

    public Vector3 Scale
    {
        get
        {
            return scale;
        }

        set
        {
            scale = value;
        }
    }

    public Vector3 Size
    {
        get
        {
            return size;
        }
        set
        {
            size = value;
        }
    }

    void Start()
    {

    }
    void Update()
    {

    }

    public virtual void ItemInit()
    {

    }
   
    public virtual void ExeBehaviour() { }
    /// <summary>
    /// The Copy branch casts this to FurnitureItem, so any other subclass reaching it throws
    /// InvalidCastException.
    /// </summary>
    public virtual void ExeBehaviour(ObjBehaviour obetype)
    {
        switch(obetype)
        {
            case ObjBehaviour.None:
                break;
            case ObjBehaviour.Remove:
                Remove();
                break;
            case ObjBehaviour.Rotate:
            case ObjBehaviour.Mirror:
            case ObjBehaviour.Scale:
            case ObjBehaviour.Trans:
                ExeBehaviour();
                break;
            case ObjBehaviour.Copy:
                ((FurnitureItem)this).FurnitureCopy();
                break;
            case ObjBehaviour.Replace:
                Replace();
                break;
            default:
                break;
        }
        // Runs after every branch, including None and unlisted behaviours.
        CommandManager.undoredo = 0;
    }
    public virtual void PhyExeBehaviour()
    {

    }
    public virtual void Remove()
    {

    }
    public virtual void Replace()
    {

    }
    public virtual void SetParam<T>(ObjBehaviour objbehaviour, T result) { }
    public virtual void SetParam(Vector3 decoratesize, DecorateItem ditem)
    {
            // A null ditem leaves every field unchanged.
            if (ditem != null)
            {
                Size = decoratesize;
                decitem = ditem;
                goodid = ditem.itemgoodsid;
                Scale = ditem.itemscale;
            }
    }
    public virtual void OnDisable()
    {

    }
    public void SetParam<T>(object result)
    {
        // result must be a boxed Vector3; T plays no part.
        decitem.itemscale = (Vector3)result;
        Scale = decitem.itemscale;
    }
    public void SaveParam()
    {
        if (decitem != null)
        {
            decitem.SaveParam(); 
        }
    }
    public ICommand GetCommand(ObjBehaviour objbehaviour)
    {
        return curcommand;
    }
    public Vector3 GetAxis()
    {
        // Picks the world axis to rotate about by finding which local axis of the transform is
        // exactly parallel (zero cross product) to the item's forward; up is checked first and is
        // also the fallback when none matches.
        Vector3 axis = decitem.GetForward();
        Vector3 direction = Vector3.up;
        if (Vector3.Cross(transform.up, axis) == Vector3.zero)
        {
            direction = (Vector3.up);
        }
        else if (Vector3.Cross(transform.forward, axis) == Vector3.zero)
        {
            direction = (Vector3.forward);
        }
        else if (Vector3.Cross(transform.right, axis) == Vector3.zero)
        {
            direction = (Vector3.right);
        }
        return direction;
    }

    public float GetEulerAngles(Vector3 axis)
    {
        // With a unit axis mask this yields the single Euler angle about that axis, e.g. axis up
        // and angles (10, 90, 0) give 90.
        Vector3 angles = transform.localEulerAngles.Mul(axis);
        return angles.x + angles.y + angles.z;
    }
    public IEnumerator MaterialTrans(Vector2 offset)
    {
        // Waits one frame, then stores the offset in itempos and applies it to the material.
        yield return null;
        decitem.itempos = decitem.itempos.V2TV3(offset);
        decitem.itemmat.mainTextureOffset = offset;
    }
    public void TextureRotate(float angle)
    {
        // itempos.z holds the accumulated texture angle; once past 360 it resets to 0 before being
        // copied to relativepos.
        if (decitem.itempos.z > 360)
        {
            decitem.itempos.z = 0;
        }
        decitem.relativepos = decitem.itempos;
        Common.RotateUV(decitem.itemgameobj, angle);
    }
}
