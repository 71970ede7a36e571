// The host's pointer on the UI (no Unity type): the Player and tests act as the user through it, as the input module would.
using System;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public static class HostPointer
    {
        static bool s_OverUI;

        // True while the host's pointer is on a UI object: set by the host, and during each action below.
        public static bool OverUI { get { return s_OverUI || target != null; } set { s_OverUI = value; } }

        // The object an action is on while it runs.
        internal static GameObject target { get; private set; }

        // Pointer down, up and click at the middle of target, each delivered up the hierarchy as Unity's
        // input module does. As in Unity a click on the UI is also the left button pressed and let go, which
        // every script's Update sees through Input: frame runs the frame in which the button goes down and the
        // one in which it goes up, the events coming after the scripts' Update as the event system's does.
        // False when target is inactive or under a canvas group that blocks no raycasts (interactable only turns off Selectables).
        public static bool Click(GameObject target, Action frame)
        {
            if (!Reachable(target)) return false;
            InputField.EndFocusedEdit(target);
            PointerEventData data = Press(target, Middle(target));
            Act(target, () =>
            {
                Input.SetMouseButton(0, true);
                frame();
                GameObject press = Down(target, data);
                Input.SetMouseButton(0, false);
                frame();
                Release(target, press, data);
            });
            return true;
        }

        // Focuses the field, puts text in it (onValueChanged) and ends the edit (onEndEdit).
        public static bool Type(GameObject inputField, string text)
        {
            InputField field = inputField != null ? inputField.GetComponent<InputField>() : null;
            if (field == null || !Reachable(inputField) || !field.IsInteractable()) return false;
            Act(inputField, () =>
            {
                field.ActivateInputField();
                field.text = text;
                field.EndEdit();
            });
            return true;
        }

        // Pointer down at from, begin drag and steps drag events to to, then pointer up (and click when
        // the pressed object took no part in the drag) and end drag.
        public static bool Drag(GameObject target, Vector2 from, Vector2 to, int steps)
        {
            if (!Reachable(target)) return false;
            InputField.EndFocusedEdit(target);
            PointerEventData data = Press(target, from);
            Act(target, () =>
            {
                GameObject press = Down(target, data);
                GameObject dragged = ExecuteEvents.GetEventHandler<IDragHandler>(target);
                Vector2 last = from;
                for (int i = 1; i <= Math.Max(1, steps) && dragged != null; i++)
                {
                    Move(data, from + (to - from) * (i / (float)Math.Max(1, steps)), ref last);
                    if (i == 1) ExecuteEvents.Execute(dragged, data, ExecuteEvents.beginDragHandler);
                    if (press != dragged && press != null)
                    {
                        ExecuteEvents.Execute(press, data, ExecuteEvents.pointerUpHandler);
                        press = null;
                    }
                    ExecuteEvents.Execute(dragged, data, ExecuteEvents.dragHandler);
                }
                if (dragged == null) Move(data, to, ref last);
                data.delta = Vector2.zero;
                // Dropped where no UI graphic lies, the pointer is off the UI for the drag's end.
                var under = new System.Collections.Generic.List<RaycastResult>();
                HostPointer.target = null;
                EventSystem.current.RaycastAll(data, under);
                if (under.Count > 0) HostPointer.target = target;
                // As in Unity, the click comes only when let go over the pressed object.
                Release(under.Count > 0 ? under[0].gameObject : null, press, data);
                if (dragged != null) ExecuteEvents.Execute(dragged, data, ExecuteEvents.endDragHandler);
            });
            return true;
        }

        // The same from the middle of target.
        public static bool Drag(GameObject target, Vector2 to, int steps)
        {
            return Reachable(target) && Drag(target, Middle(target), to, steps);
        }

        // A wheel turn over target (positive is away from the user), delivered to the first scroll handler up its parents
        // and to Input's wheel for this frame.
        public static bool Scroll(GameObject target, float delta)
        {
            if (!Reachable(target)) return false;
            PointerEventData data = Press(target, Middle(target));
            data.scrollDelta = new Vector2(0f, delta);
            Input.SetScroll(delta);
            Act(target, () => ExecuteEvents.ExecuteHierarchy(ExecuteEvents.GetEventHandler<IScrollHandler>(target), data, ExecuteEvents.scrollHandler));
            return true;
        }

        static bool Reachable(GameObject go)
        {
            return go != null && go.activeInHierarchy && CanvasGroup.Allows(go.transform, false, true);
        }

        static void Act(GameObject go, Action action)
        {
            target = go;
            try { action(); }
            // A script's exception in an input field's events is logged and the app goes on, as Unity's event system does.
            catch (Exception e) { Debug.Uncaught(e); }
            finally { target = null; }
        }

        static PointerEventData Press(GameObject go, Vector2 position)
        {
            Camera cam = Canvas.Prepare(go.transform);
            Input.SetMousePosition(position);
            return new PointerEventData(EventSystem.current) { position = position, pointerEnter = go, pressEventCamera = cam, enterEventCamera = cam };
        }

        static void Move(PointerEventData data, Vector2 position, ref Vector2 last)
        {
            data.position = position;
            data.delta = position - last;
            last = position;
            Input.SetMousePosition(position);
        }

        // The object that took the press: the first with a down handler, else the click handler.
        static GameObject Down(GameObject go, PointerEventData data)
        {
            return ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler)
                ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
        }

        static void Release(GameObject go, GameObject press, PointerEventData data)
        {
            if (press == null) return;
            ExecuteEvents.Execute(press, data, ExecuteEvents.pointerUpHandler);
            if (press == ExecuteEvents.GetEventHandler<IPointerClickHandler>(go))
                ExecuteEvents.Execute(press, data, ExecuteEvents.pointerClickHandler);
        }

        // The screen point at the middle of go's rect.
        static Vector2 Middle(GameObject go)
        {
            Camera cam = Canvas.Prepare(go.transform);
            var rt = go.transform as RectTransform;
            Vector3 world = rt != null ? rt.TransformPoint(rt.rect.center) : go.transform.position;
            return cam != null ? (Vector2)cam.WorldToScreenPoint(world) : (Vector2)world;
        }
    }
}
