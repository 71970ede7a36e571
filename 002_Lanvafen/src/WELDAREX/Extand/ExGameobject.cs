/*
 * Behaviours that each wrap one Transform: a caller passes values through ChangeObjParam, and
 * ExecuteBehavious or PhyExecuteBehavious applies them. The translate behaviour turns mouse
 * positions into a target curpos, either freely, on a wall plane or along one axis, and writes it
 * to the transform only through the BB delegate. The rotate and scale behaviours store a pending
 * value and clear a lock flag, and the next ExecuteBehavious consumes that value once and relocks.
 * ExGameObject adds null-tolerant child and path lookups to GameObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WELDAREX.Extand;

namespace WELDAREX.Extand
{
    /// <summary>
    /// BB is the per-frame action a subclass may assign; the virtual ChangeObjParam overloads and
    /// PhyExecuteBehavious do nothing unless overridden.
    /// </summary>
    public abstract class GameobjectBehavious : IBehavious
    {
        public GameObject Obj
        {
            get;
            set;
        }

        public BehaviousBody BB;
        public delegate void BehaviousBody();

        public abstract void ExecuteBehavious();

        virtual public void PhyExecuteBehavious()
        {

        }

        virtual public void ChangeObjParam<T>(T t)
        {

        }

        virtual public void ChangeObjParam<U,V>(U u,V v)
        {

        }
    }

    class GameobjectTransBehavious : GameobjectBehavious
    {
        Transform transform;
        /// <summary>
        /// Holds the part of the ChangeObjParam string before '_'; the value "coords" makes wall
        /// decor take the axis path in Translate4.
        /// </summary>
        string transtype = string.Empty;
        public bool iscollided;
        public Vector3 curpos;

        float pspeed;
        InputBehavice inputdrag;
        /// <summary>
        /// temv is the offset from the cursor's world point to the object, captured in
        /// MousePosInit, so the object keeps its grab offset instead of moving its pivot to the
        /// cursor.
        /// </summary>
        Vector3 world,targetposition,mouseposition,mousestartpos,temv;
        public bool isnew;
        private DrawBoundBox db;

        public GameobjectTransBehavious(Transform _trans)
        {
            transform = _trans;
            // ExecuteBehavious only copies curpos to the transform; ChangeObjParam computes
            // curpos.
            BB = Translate3;
            Init();
        }

        void Init()
        {
            curpos = transform.position;
            pspeed = 0.35f;
            inputdrag = new InputDragBehavice();
        }

        public override void ExecuteBehavious()
        {
            // The pending curpos is applied when the pointer is off the UI, when
            // CommandManager.undoredo is nonzero, or when there is no InputManager; over the UI
            // with no undo or redo in progress, it is held back.
            if (InputManager.Instance && !InputManager.Instance.IsOverUI())
            {
                BB();
            }
            else if(CommandManager.undoredo !=0 || InputManager.Instance == null)
            {
                BB();
            }

            // Forgets the grab offset when the left button is released.
            if (Input.GetMouseButtonUp(0))
            {
                temv = Vector3.zero;
            }
        }

        public override void PhyExecuteBehavious()
        {
            if (InputManager.Instance && !InputManager.Instance.IsOverUI())
            {
                BB();
            }
            else if (InputManager.Instance == null)
            {
                BB();
            }
        }

        /// <summary>
        /// A string such as "coords_x" sets transtype to "coords" and drives Translate4 with axis
        /// "x"; a string without '_' throws at Split(...)[1]. Any other T is unboxed as bool into
        /// isnew, so a type that is neither string nor bool throws InvalidCastException. When
        /// GameobjectManager.IsVR is set, the VR position is taken once and the flag is cleared, so
        /// the next call goes back to mouse tracking.
        /// </summary>
        public override void ChangeObjParam<T>(T t)
        {
            if (t.GetType() == typeof(string))
            {
                string vs = (string)(object)t;
                transtype = vs.Split('_')[0];
                vs = vs.Split('_')[1];
                Translate4(vs);
            }
            else
            {
                isnew = (bool)(object)t;
                if (GameobjectManager.IsVR)
                {
                    curpos = GameobjectManager.vrpos;
                    GameobjectManager.IsVR = false;
                }
                else
                {
                    Translate2();
                }

            }
        }

        public void TransGameobject()
        {
            if (InputPag.Instance.InputMove(0))
            {
                TransGameobject(InputPag.Instance.InputGetAxis("Mouse X"), 0, InputPag.Instance.InputGetAxis("Mouse Y"));
            }
        }

        /// <summary>
        /// Wall decor moves at half of pspeed (0.175) in its own local space with x negated.
        /// Everything else moves relative to the first child of the main camera's parent, which
        /// must therefore exist.
        /// </summary>
        void TransGameobject(float x1, float y1, float z1)
        {
            if (transform.GetComponent<FurnitureItem>().decitem.itemtype == ItemType.im_walldecor)
            {
                float speedvalue = 0.5f * pspeed;
                transform.Translate(x1 * -speedvalue, y1 * speedvalue, z1 * speedvalue);
            }
            else
            {
                transform.Translate(x1 * pspeed, y1 * pspeed, z1 * pspeed, Camera.main.transform.parent.GetChild(0));
            }
            
        }

        void TransGameobject(Vector3 translate)
        {
            transform.Translate(translate * pspeed, Space.World);
        }

        void CaculateBound()
        {
           
        }

        void Translate()
        {
            // A press captures the grab offset. While the button is held, the object follows the
            // cursor at its current screen depth once the cursor is more than 2 pixels from the
            // press point.
            if (Input.GetMouseButtonDown(0))
            {
                GameobjectManager.newcommanded = true;
                MousePosInit();
                world = Vector3.zero;
            }
            if (Input.GetMouseButton(0))
            {
                if (GameobjectManager.ispicking)
                {

                    GameobjectManager.ispicking = false;
                    MousePosInit();
                    return;
                }
                // Dead zone: movement within 2 pixels of mousestartpos counts as a click, not a
                // drag.
                if (Vector3.Distance(mousestartpos, Input.mousePosition) <=2)
                {
                    return;
                }
                targetposition =Camera.main.WorldToScreenPoint(transform.position);
                mouseposition = Input.mousePosition;
                // Using the object's own screen depth makes ScreenToWorldPoint return a point at
                // the object's distance from the camera.
                mouseposition.z = targetposition.z;
                // Wall decor stays on its wall: z is held for a wall facing along z and x for one
                // facing along x, and the matching offset component is zeroed. Other items keep
                // their current height.
                if (transform.GetComponent<FurnitureItem>().decitem.itemtype == ItemType.im_walldecor)
                {
                    world = Camera.main.ScreenToWorldPoint(mouseposition);
                    var dir = transform.GetComponent<FurnitureItem>().decitem.itemdir;
                    if (dir == Vector3.back || dir == Vector3.forward)
                    {
                        world.z = transform.position.z;
                        temv.z = 0;
                    }
                    else if(dir == Vector3.right || dir == Vector3.left)
                    {
                        world.x = transform.position.x;
                        temv.x = 0;
                    }
                }
                else
                {
                    world = Camera.main.ScreenToWorldPoint(mouseposition);
                    world.y = transform.position.y;
                    temv.y = 0;
                }
                transform.position = world + temv;
            }
        }

        public void Translate1()
        {
            if (Input.GetMouseButtonUp(0))
            {
                iscollided = false;
            }
            if (Input.GetMouseButton(0))
            {
                if (Vector3.Distance(mousestartpos, Input.mousePosition) <=2)
                {
                    return;
                }
                targetposition = Camera.main.WorldToScreenPoint(transform.position);
                mouseposition = Input.mousePosition;
                mouseposition.z = targetposition.z;
                world = Camera.main.ScreenToWorldPoint(mouseposition);
                world.y = transform.position.y;
                // Moves by the difference between the cursor point and the object, so, unlike
                // Translate, it ignores the grab offset and puts the pivot under the cursor.
                temv = world - transform.position;
                transform.position = transform.position + temv;
            }
        }

        private void Translate2()
        {
            // The first call after a pick, or for a new object, only records the grab offset and
            // the current position; the projection after that matches Translate but sets curpos
            // instead of the transform.
            if (GameobjectManager.ispicking || isnew)
            {
                GameobjectManager.ispicking = false;
                MousePosInit();
                world = Vector3.zero; 
                isnew = false;
                curpos = transform.position;
                return;
            }
            if (Vector3.Distance(mousestartpos, Input.mousePosition) <= 2)
            {
                return;
            }
            targetposition = Camera.main.WorldToScreenPoint(transform.position);
            mouseposition = Input.mousePosition;
            mouseposition.z = targetposition.z;
            if (transform.GetComponent<FurnitureItem>().decitem.itemtype == ItemType.im_walldecor)
            {
                world = Camera.main.ScreenToWorldPoint(mouseposition);
                var dir = transform.GetComponent<FurnitureItem>().decitem.itemdir;
                if (dir == Vector3.back || dir == Vector3.forward)
                {
                    world.z = transform.position.z;
                    temv.z = 0;
                }
                else if (dir == Vector3.right || dir == Vector3.left)
                {
                    world.x = transform.position.x;
                    temv.x = 0;
                }
            }
            else
            {
                world = Camera.main.ScreenToWorldPoint(mouseposition);
                world.y = transform.position.y;
                temv.y = 0;
            }
            curpos = world + temv;
        }

        private void Translate3()
        {
            transform.position = curpos;
        }

        private void Translate4(string axis)
        {
            // A new object only gets its grab offset recorded on this call, and movement starts on
            // the next one.
            if (isnew)
            {
                MousePosInit();
                isnew = false;
                world = Vector3.zero;
                curpos = transform.position;
                return;
            }

            targetposition = Camera.main.WorldToScreenPoint(transform.position);
            mouseposition = Input.mousePosition;
            mouseposition.z = targetposition.z;
            if(transform.GetComponent<FurnitureItem>().decitem.itemtype == ItemType.im_walldecor && transtype != "coords")
            {
                world = Camera.main.ScreenToWorldPoint(mouseposition);
                var dir = transform.GetComponent<FurnitureItem>().decitem.itemdir;
                if (dir == Vector3.back || dir == Vector3.forward)
                {
                    world.z = transform.position.z;
                    temv.z = 0;
                }
                else if (dir == Vector3.right || dir == Vector3.left)
                {
                    world.x = transform.position.x;
                    temv.x = 0;
                }
            }
            else
            {
                world = Camera.main.ScreenToWorldPoint(mouseposition);
                // Only the named component comes from the cursor, plus its grab offset, and the
                // others stay at the transform's position. For example, position (1,2,3), cursor
                // point (5,9,9) and temv.x -0.5 give curpos (4.5,2,3) for axis "x". An axis other
                // than x, y or z leaves the raw cursor point.
                if (axis == "x")
                {
                    Vector3 v3 = transform.position;
                    v3.x = world.x + temv.x;
                    world = v3;
                }
                if (axis == "y")
                {
                    Vector3 v3 = transform.position;
                    v3.y = world.y + temv.y;
                    world = v3;
                }
                if (axis == "z")
                {
                    Vector3 v3 = transform.position;
                    v3.z = world.z + temv.z;
                    world = v3;
                }
            }
            curpos = world;
            
        }

        /// <summary>
        /// Records the press pixel for the dead zone and sets temv to the object minus the cursor
        /// point at the object's depth. For example, an object at (3,0,4) with the cursor at
        /// (2,0,4) gives temv (1,0,0), which keeps the object 1 unit to the right of the cursor.
        /// </summary>
        private void MousePosInit()
        {
            mousestartpos = Input.mousePosition;
            targetposition = Camera.main.WorldToScreenPoint(transform.position);
            mouseposition = Input.mousePosition;
            mouseposition.z = targetposition.z;
            mouseposition =  Camera.main.ScreenToWorldPoint(mouseposition);
            temv = transform.position - mouseposition;
        }

        private void DrawBox()
        {
            Bounds bound = transform.GetComponent<Collider>().bounds;
            Area area = new Area(new Vector3(bound.center.x, 0, bound.center.z), bound.size.x, bound.size.z, 0);
            db = CommonTest.DrawBox(transform.gameObject, area._center, area._size);
        }
    }

    /// <summary>
    /// Adds a DrawBoundBox at construction; each ExecuteBehavious refreshes it from the collider's
    /// current world bounds.
    /// </summary>
    class GameobjectDrawBoundBehavious : GameobjectBehavious
    {
        Transform transform;

        DrawBoundBox dbb;
        Bounds bounds;
        public GameobjectDrawBoundBehavious(Transform _trans)
        {
            transform = _trans;
            Init();
        }

        void Init()
        {
            dbb = transform.gameObject.AddComponent<DrawBoundBox>();
            dbb.InitBound(bounds.center, bounds.size);
        }

        public override void ExecuteBehavious()
        {
            bounds = transform.GetComponent<Collider>().bounds;
            dbb.InitBound(bounds.center, bounds.size);
        }
    }

    /// <summary>
    /// Construction makes sure the main camera has a HighlightingEffect before adding a
    /// HighlightableObject to the target.
    /// </summary>
    class GameobjectHighLightBehavious : GameobjectBehavious
    {
        Transform transform;
        HighlightableObject ho;
        public GameobjectHighLightBehavious(Transform _trans)
        {
            if (!Camera.main.GetComponent<HighlightingEffect>())
            {
                Camera.main.gameObject.AddComponent<HighlightingEffect>();
            }
            transform = _trans;
            Init();
        }
        void Init()
        {
            ho = transform.gameObject.AddComponent<HighlightableObject>();
        }

        public override void ExecuteBehavious()
        {
            // Flashes between the global highlight colour and that colour scaled by 0.9.
            ho.FlashingOn(Global.HighLightColor, Global.HighLightColor * 0.9f);
        }

        /// <summary>
        /// Destroys whatever HighlightableObject is on the transform when it is called, not the ho
        /// reference.
        /// </summary>
        public void Destroy()
        {
            UnityEngine.Object.Destroy(transform.GetComponent<HighlightableObject>());
        }

        public void HightLightOff()
        {
            ho.FlashingOff();
        }

        public void EnableHightLight()
        {
            ho.enabled = true;
        }

        public void UnableHightLight()
        {
            ho.enabled = false;
        }
    }

    class GameobjectRotateBehavious : GameobjectBehavious
    {
        Transform transform;
        public float curangle;
        public Vector3 cureulerangle;
        /// <summary>
        /// While forbit is true, ExecuteBehavious starts no rotation; ChangeObjParam clears it and
        /// ExecuteBehavious sets it again, so each change animates once.
        /// </summary>
        bool forbit;
        float ratatevalue;
        float totaltime = 0.15f;
        Vector3 startangles;
        private Vector3 axis;

        public Vector3 Axis
        {
            get
            {
                return axis;
            }

            set
            {
                axis = value;
            }
        }

        public GameobjectRotateBehavious(Transform _trans)
        {
            transform = _trans;
            Init();
        }

        void Init()
        {
            axis = Vector3.up;
            forbit = true;
            startangles = transform.localEulerAngles;
        }

        public override void ExecuteBehavious()
        {
            if(!forbit && transform)
            {
                Common.Coroutine(Rotate1(ratatevalue));
            } 
            forbit = true;
        }

        /// <summary>
        /// Snaps instantly by resetting to the angles saved at construction and turning by curangle
        /// about axis, whereas Rotate1 adds increments to the current rotation.
        /// </summary>
        public void Rotate()
        {
            transform.localEulerAngles = startangles;
            transform.Rotate(axis,curangle,Space.Self);
        }

        /// <summary>
        /// Spreads the turn over about totaltime (0.15 s) by rotating each frame by the lerp
        /// increment. The increments sum to exactly 1 after clamping, so the total turn equals
        /// angle. The null check lets the loop finish if the object is destroyed.
        /// </summary>
        IEnumerator Rotate1(float angle)
        {
            float lerp = 0.0f;
            var lastLerp = 0.0f;
            while (lerp < 1.0f)
            {
                yield return null;
                lerp += Time.smoothDeltaTime / totaltime;
                lerp = Mathf.Clamp01(lerp);
                if (transform)
                {
                    transform.Rotate(axis, angle * (lerp - lastLerp), Space.Self);
                }


                lastLerp = lerp;
            }
        }

        /// <summary>
        /// Takes an absolute angle in degrees and turns the short way: a target of 350 from
        /// curangle 10 gives a difference of 340 &gt; 180, so overvalue is -360 and ratatevalue is
        /// -20. curangle stores the target unwrapped, and T must be float.
        /// </summary>
        public override void ChangeObjParam<T>(T t)
        {
            forbit = false;
            float vs = (float)(object)t;
            float overvalue = 0;
            if (vs - curangle > 180)
            {
                overvalue = -360;
            }
            else if (vs - curangle < -180)
            {
                overvalue = 360;
            }
            ratatevalue = vs +overvalue - curangle;
            curangle = vs;
        }

        /// <summary>
        /// Rotates by u degrees relative to the current rotation without changing curangle; v is
        /// unused, and U must be float.
        /// </summary>
        public override void ChangeObjParam<U,V>(U u,V v)
        {
            forbit = false;
            ratatevalue =  (float)(object)u;
        }
    }

    class GameobjectScaleBehavious : GameobjectBehavious
    {
        Transform transform;
        public Vector3 scale;
        Vector3 firscale;
        bool forbit;

        public Vector3 mirrore;

        public GameobjectScaleBehavious(Transform _trans)
        {
            transform = _trans;
            Init();
        }

        void Init()
        {
            forbit = true;
            firscale = Vector3.one;
            mirrore = Vector3.one;
            scale = Vector3.one;
            if (firscale.x <0)
            {
                firscale.x *= -1;
                mirrore.x = -1;
            }
        }

        public override void ExecuteBehavious()
        {
            if (!forbit)
            {
                Scale();
            }
            forbit = true;
        }

        /// <summary>
        /// Combines firscale with the pending scale through Mul and writes the result to
        /// localScale.
        /// </summary>
        private void Scale()
        {
            transform.localScale = firscale.Mul(scale);
        }

        /// <summary>
        /// T must be Vector3; the new scale takes effect on the next ExecuteBehavious.
        /// </summary>
        public override void ChangeObjParam<T>(T t)
        {
            forbit = false;
            scale = (Vector3)(object)t;
        }
    }

    /// <summary>
    /// Scene lookups that answer null instead of throwing when nothing is found.
    /// </summary>
    public static class ExGameObject
    {
        /// <summary>
        /// The path may have several levels, e.g. "DoorwayBoxs/3/box".
        /// </summary>
        public static GameObject FindChild(this GameObject parent, string path)
        {
            if (parent == null)
            {
                return null;
            }
            Transform t = parent.transform.Find(path);
            return t == null ? null : t.gameObject;
        }

        /// <summary>
        /// Direct child only.
        /// </summary>
        public static GameObject Child(this GameObject parent, string name)
        {
            if (parent == null)
            {
                return null;
            }
            // Enumerating a Transform visits its direct children in order, so the first child with
            // a matching name is returned.
            foreach (Transform t in parent.transform)
            {
                if (t.name == name)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        /// <summary>
        /// Depth-first search of all descendants.
        /// </summary>
        public static GameObject FindInChildren(this GameObject parent, string name)
        {
            if (parent == null)
            {
                return null;
            }
            // Each child is tested before its own subtree, and a later sibling is reached only
            // after the whole earlier subtree has been searched.
            foreach (Transform t in parent.transform)
            {
                if (t.name == name)
                {
                    return t.gameObject;
                }
                GameObject found = t.gameObject.FindInChildren(name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Moves the object under the object at the scene path, keeping its world position; an
        /// unknown path leaves it where it is.
        /// </summary>
        public static void Parent(this GameObject go, string path)
        {
            // GameObject.Find returns only active objects, and a path beginning with '/' matches
            // only root objects.
            GameObject parent = GameObject.Find(path);
            if (parent != null)
            {
                go.transform.SetParent(parent.transform, true);
            }
        }
    }
}
