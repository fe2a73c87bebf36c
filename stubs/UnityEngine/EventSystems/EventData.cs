// Stand-in for the Unity engine's event data: BaseEventData, PointerEventData, AxisEventData,
// MoveDirection and RaycastResult.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public enum MoveDirection { Left = 0, Up = 1, Right = 2, Down = 3, None = 4 }

    public class BaseEventData
    {
        readonly EventSystem m_eventSystem;
        public BaseEventData(EventSystem eventSystem) { m_eventSystem = eventSystem; }

        /// <summary>
        /// Nothing can set used to true in this stub, since it has no Use method; Unity's
        /// BaseEventData has Use(), which marks the event as used.
        /// </summary>
        public bool used { get; private set; }
        public void Reset() { used = false; }
        public GameObject selectedObject
        {
            get { return m_eventSystem.currentSelectedGameObject; }
            set { m_eventSystem.SetSelectedGameObject(value, this); }
        }
    }

    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 moveVector { get; set; }
        public MoveDirection moveDir { get; set; }
    }

    /// <summary>What the pointer is over. With no rendering nothing is hit but what the host names
    /// (EventSystem.pointerTarget).</summary>
    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public enum FramePressState { Pressed, Released, PressedAndReleased, NotChanged }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public InputButton button { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 scrollDelta { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public bool eligibleForClick { get; set; }
        public List<GameObject> hovered = new List<GameObject>();
    }
}
