// Stand-in for the Unity engine's input modules: BaseInputModule, PointerInputModule and
// StandaloneInputModule, reading the mouse from Input and the object under it from
// EventSystem.pointerTarget, and sending pointer, move, submit and select events.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    [RequireComponent(typeof(EventSystem))]
    public abstract class BaseInputModule : UIBehaviour
    {
        EventSystem m_eventSystem;

        protected EventSystem eventSystem { get { return m_eventSystem != null ? m_eventSystem : (m_eventSystem = GetComponent<EventSystem>()); } }

        public abstract void Process();
        public virtual bool IsModuleSupported() { return true; }
        public virtual bool ShouldActivateModule() { return enabled && gameObject.activeInHierarchy; }
        public virtual void ActivateModule() { }
        /// <summary>
        /// Empty here, and StandaloneInputModule does not override it, so switching a module off
        /// leaves hover state and selection as they were; Unity's StandaloneInputModule overrides
        /// it to clear the selection and send exit events.
        /// </summary>
        public virtual void DeactivateModule() { }

        protected virtual BaseEventData GetBaseEventData() { return new BaseEventData(eventSystem); }
        protected virtual AxisEventData GetAxisEventData(float x, float y, float moveDeadZone)
        {
            var data = new AxisEventData(eventSystem);
            data.moveVector = new Vector2(x, y);
            data.moveDir = DetermineMoveDirection(x, y, moveDeadZone);
            return data;
        }

        /// <summary>None within the dead zone (and for no movement); else the larger axis decides.</summary>
        protected static MoveDirection DetermineMoveDirection(float x, float y, float deadZone)
        {
            // A vector exactly at the dead-zone length gives None here; Unity tests with a strict
            // less-than, so there zero input with a zero dead zone falls through to Down, while
            // this stub returns None.
            if (new Vector2(x, y).sqrMagnitude <= deadZone * deadZone) return MoveDirection.None;
            if (Mathf.Abs(x) > Mathf.Abs(y)) return x > 0 ? MoveDirection.Right : MoveDirection.Left;
            return y > 0 ? MoveDirection.Up : MoveDirection.Down;
        }

        /// <summary>Sends exit to the objects left and enter to the objects entered, up to the
        /// parent the old and new targets share; a null target exits everything hovered.</summary>
        protected void HandlePointerExitAndEnter(PointerEventData currentPointerData, GameObject newEnterTarget)
        {
            PointerEventData data = currentPointerData;
            if (newEnterTarget == null || data.pointerEnter == null)
            {
                foreach (GameObject h in data.hovered.ToArray()) ExecuteEvents.Execute(h, data, ExecuteEvents.pointerExitHandler);
                data.hovered.Clear();
                if (newEnterTarget == null) { data.pointerEnter = null; return; }
            }
            if (data.pointerEnter == newEnterTarget) return;
            Transform common = null;
            if (data.pointerEnter != null)
            {
                for (Transform t = newEnterTarget.transform; t != null && common == null; t = t.parent)
                    if (data.pointerEnter.transform.IsChildOf(t)) common = t;
                for (Transform t = data.pointerEnter.transform; t != null && t != common; t = t.parent)
                {
                    ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerExitHandler);
                    data.hovered.Remove(t.gameObject);
                }
            }
            data.pointerEnter = newEnterTarget;
            for (Transform t = newEnterTarget.transform; t != null && t != common; t = t.parent)
            {
                ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
                data.hovered.Add(t.gameObject);
            }
        }
    }

    public abstract class PointerInputModule : BaseInputModule
    {
        public class ButtonState
        {
            public PointerEventData.InputButton button;
            public MouseButtonEventData eventData;
        }

        public class MouseState
        {
            readonly List<ButtonState> m_states = new List<ButtonState>();
            public ButtonState GetButtonState(PointerEventData.InputButton button)
            {
                ButtonState state = m_states.Find(s => s.button == button);
                if (state == null)
                {
                    state = new ButtonState { button = button, eventData = new MouseButtonEventData() };
                    m_states.Add(state);
                }
                return state;
            }
            public void SetButtonState(PointerEventData.InputButton button, PointerEventData.FramePressState stateForMouseButton, PointerEventData data)
            {
                ButtonState state = GetButtonState(button);
                state.eventData.buttonState = stateForMouseButton;
                state.eventData.buttonData = data;
            }
        }

        public class MouseButtonEventData
        {
            public PointerEventData.FramePressState buttonState;
            public PointerEventData buttonData;
            public bool PressedThisFrame() { return buttonState == PointerEventData.FramePressState.Pressed || buttonState == PointerEventData.FramePressState.PressedAndReleased; }
            public bool ReleasedThisFrame() { return buttonState == PointerEventData.FramePressState.Released || buttonState == PointerEventData.FramePressState.PressedAndReleased; }
        }

        readonly Dictionary<PointerEventData.InputButton, PointerEventData> m_pointerData = new Dictionary<PointerEventData.InputButton, PointerEventData>();
        readonly MouseState m_mouseState = new MouseState();

        /// <summary>This frame's mouse: position, movement, wheel (on the left button's data), the
        /// object under the pointer and each button's press state.</summary>
        protected virtual MouseState GetMousePointerEventData()
        {
            Vector2 pos = Input.mousePosition;
            // Unity ray-casts the scene at the mouse position here; this stub copies
            // EventSystem.pointerTarget instead, which has no setter and stays null, so the hit is
            // empty and press, click and enter events reach no object.
            var hit = new RaycastResult { gameObject = eventSystem.pointerTarget };
            for (int i = 0; i < 3; i++)
            {
                var button = (PointerEventData.InputButton)i;
                PointerEventData data;
                if (!m_pointerData.TryGetValue(button, out data))
                {
                    data = new PointerEventData(eventSystem) { button = button, position = pos };
                    m_pointerData[button] = data;
                }
                data.Reset();
                data.delta = pos - data.position;
                data.position = pos;
                data.scrollDelta = button == PointerEventData.InputButton.Left ? new Vector2(0f, Input.GetAxisRaw("Mouse ScrollWheel")) : Vector2.zero;
                data.pointerCurrentRaycast = hit;
                m_mouseState.SetButtonState(button, StateForMouseButton(i), data);
            }
            return m_mouseState;
        }

        static PointerEventData.FramePressState StateForMouseButton(int buttonId)
        {
            bool pressed = Input.GetMouseButtonDown(buttonId), released = Input.GetMouseButtonUp(buttonId);
            if (pressed && released) return PointerEventData.FramePressState.PressedAndReleased;
            if (pressed) return PointerEventData.FramePressState.Pressed;
            if (released) return PointerEventData.FramePressState.Released;
            return PointerEventData.FramePressState.NotChanged;
        }

        protected virtual void ProcessMove(PointerEventData pointerEvent)
        {
            HandlePointerExitAndEnter(pointerEvent, pointerEvent.pointerCurrentRaycast.gameObject);
        }

        /// <summary>Nothing is dragged: no component of the game handles drags.</summary>
        protected virtual void ProcessDrag(PointerEventData pointerEvent) { }

        protected void DeselectIfSelectionChanged(GameObject currentOverGo, BaseEventData pointerEvent)
        {
            if (ExecuteEvents.GetEventHandler<ISelectHandler>(currentOverGo) != eventSystem.currentSelectedGameObject)
                eventSystem.SetSelectedGameObject(null, pointerEvent);
        }
    }

    public class StandaloneInputModule : PointerInputModule
    {
        protected StandaloneInputModule() { }

        /// <summary>Selects what was selected, else the system's first selected object.</summary>
        public override void ActivateModule()
        {
            base.ActivateModule();
            GameObject toSelect = eventSystem.currentSelectedGameObject;
            if (toSelect == null) toSelect = eventSystem.firstSelectedGameObject;
            eventSystem.SetSelectedGameObject(toSelect, GetBaseEventData());
        }

        public override void Process()
        {
            // Unity goes on to the mouse even after a used update event, and sends move, submit
            // and cancel to the selection when navigation events are on; this stub sends none of
            // those, nor scroll or right- and middle-button events, and with nothing able to set
            // used it never returns here.
            if (SendUpdateEventToSelectedObject()) return;
            MouseButtonEventData left = GetMousePointerEventData().GetButtonState(PointerEventData.InputButton.Left).eventData;
            ProcessMousePress(left);
            ProcessMove(left.buttonData);
        }

        /// <summary>Returns whether the selected object used the update event.</summary>
        protected bool SendUpdateEventToSelectedObject()
        {
            if (eventSystem.currentSelectedGameObject == null) return false;
            BaseEventData data = GetBaseEventData();
            ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.updateSelectedHandler);
            return data.used;
        }

        /// <summary>A press sends pointer-down up the hierarchy (dropping a selection elsewhere); a
        /// release sends pointer-up, and a click when released over the object pressed.</summary>
        protected void ProcessMousePress(MouseButtonEventData data)
        {
            PointerEventData pointer = data.buttonData;
            GameObject over = pointer.pointerCurrentRaycast.gameObject;
            if (data.PressedThisFrame())
            {
                pointer.eligibleForClick = true;
                pointer.pointerPressRaycast = pointer.pointerCurrentRaycast;
                DeselectIfSelectionChanged(over, pointer);
                GameObject press = ExecuteEvents.ExecuteHierarchy(over, pointer, ExecuteEvents.pointerDownHandler);
                if (press == null) press = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
                pointer.pointerPress = press;
            }
            if (data.ReleasedThisFrame())
            {
                ExecuteEvents.Execute(pointer.pointerPress, pointer, ExecuteEvents.pointerUpHandler);
                GameObject click = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
                if (pointer.pointerPress != null && pointer.pointerPress == click && pointer.eligibleForClick)
                    ExecuteEvents.Execute(pointer.pointerPress, pointer, ExecuteEvents.pointerClickHandler);
                pointer.eligibleForClick = false;
                pointer.pointerPress = null;
                if (over != pointer.pointerEnter) { HandlePointerExitAndEnter(pointer, null); HandlePointerExitAndEnter(pointer, over); }
            }
        }
    }
}
