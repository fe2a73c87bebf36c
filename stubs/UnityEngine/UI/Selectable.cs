// Stand-in for the Unity engine's Selectable and Navigation: interactability (with the canvas
// groups above), selecting through the EventSystem, and moving the selection on a move event.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct Navigation
    {
        [Flags] public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }

        [SerializeField] Mode m_Mode;
        [SerializeField] Selectable m_SelectOnUp, m_SelectOnDown, m_SelectOnLeft, m_SelectOnRight;

        /// <summary>
        /// These properties can only be read here, whereas Unity's Navigation lets the mode and
        /// each explicit target be set.
        /// </summary>
        public Mode mode { get { return m_Mode; } }
        public Selectable selectOnUp { get { return m_SelectOnUp; } }
        public Selectable selectOnDown { get { return m_SelectOnDown; } }
        public Selectable selectOnLeft { get { return m_SelectOnLeft; } }
        public Selectable selectOnRight { get { return m_SelectOnRight; } }
        public static Navigation defaultNavigation { get { return new Navigation { m_Mode = Mode.Automatic }; } }
    }

    public class Selectable : UIBehaviour, IMoveHandler, ISelectHandler, IDeselectHandler
    {
        static readonly List<Selectable> s_active = new List<Selectable>();

        [SerializeField] Navigation m_Navigation = Navigation.defaultNavigation;
        [SerializeField] bool m_Interactable = true;

        protected enum SelectionState { Normal, Highlighted, Pressed, Disabled }
        /// <summary>The look the selectable last transitioned to (state only: nothing is drawn).</summary>
        protected SelectionState currentSelectionState { get; private set; }
        protected virtual void DoStateTransition(SelectionState state, bool instant) { currentSelectionState = state; }

        public Navigation navigation { get { return m_Navigation; } }
        /// <summary>
        /// The setter only stores the flag, whereas Unity's also updates the selectable's look and
        /// deselects it when it becomes non-interactable while selected.
        /// </summary>
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        protected override void OnEnable() { base.OnEnable(); s_active.Add(this); }
        protected override void OnDisable() { s_active.Remove(this); base.OnDisable(); }

        /// <summary>Interactable, and no CanvasGroup above says otherwise.</summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            // Every CanvasGroup up to the root is checked here, while Unity stops climbing at a
            // group whose ignoreParentGroups is set.
            for (Transform t = transform; t != null; t = t.parent)
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>()) if (!g.interactable) return false;
            return true;
        }

        /// <summary>
        /// Both handlers do nothing here, whereas Unity's record the selection change and move the
        /// selectable to its selected or normal look.
        /// </summary>
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }

        public virtual void OnMove(AxisEventData eventData)
        {
            Selectable next = null;
            switch (eventData.moveDir)
            {
                case MoveDirection.Right: next = FindSelectableOnRight(); break;
                case MoveDirection.Up: next = FindSelectableOnUp(); break;
                case MoveDirection.Left: next = FindSelectableOnLeft(); break;
                case MoveDirection.Down: next = FindSelectableOnDown(); break;
            }
            if (next != null && next.IsActive()) eventData.selectedObject = next.gameObject;
        }

        public virtual Selectable FindSelectableOnLeft() { return Find(Navigation.Mode.Horizontal, m_Navigation.selectOnLeft, Vector3.left); }
        public virtual Selectable FindSelectableOnRight() { return Find(Navigation.Mode.Horizontal, m_Navigation.selectOnRight, Vector3.right); }
        public virtual Selectable FindSelectableOnUp() { return Find(Navigation.Mode.Vertical, m_Navigation.selectOnUp, Vector3.up); }
        public virtual Selectable FindSelectableOnDown() { return Find(Navigation.Mode.Vertical, m_Navigation.selectOnDown, Vector3.down); }

        Selectable Find(Navigation.Mode axis, Selectable explicitTarget, Vector3 localDir)
        {
            if (m_Navigation.mode == Navigation.Mode.Explicit) return explicitTarget;
            return (m_Navigation.mode & axis) != 0 ? FindSelectable(transform.rotation * localDir) : null;
        }

        /// <summary>The active, interactable selectable that lies most nearly ahead in the direction,
        /// nearness counting more than angle (by world position).</summary>
        public Selectable FindSelectable(Vector3 dir)
        {
            dir = dir.normalized;
            Vector3 from = transform.position;
            Selectable best = null;
            float bestScore = float.NegativeInfinity;
            foreach (Selectable s in s_active)
            {
                if (s == this || !s.IsInteractable() || s.navigation.mode == Navigation.Mode.None) continue;
                Vector3 v = s.transform.position - from;
                float dot = Vector3.Dot(dir, v);
                if (dot <= 0f) continue;
                float score = dot / v.sqrMagnitude;
                if (score > bestScore) { bestScore = score; best = s; }
            }
            return best;
        }
    }
}
