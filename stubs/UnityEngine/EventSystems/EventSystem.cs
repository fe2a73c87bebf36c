// Stand-in for the Unity engine's EventSystem: the current system (the first enabled one), the
// selected object with select and deselect events, and each frame the active input module's Process.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_systems = new List<EventSystem>();

        [SerializeField] GameObject m_FirstSelected;
        [SerializeField] bool m_sendNavigationEvents = true;
        GameObject m_selected;
        BaseInputModule m_module;
        bool m_selecting;

        public static EventSystem current
        {
            get { return s_systems.Count > 0 ? s_systems[0] : null; }
        }

        public GameObject firstSelectedGameObject { get { return m_FirstSelected; } set { m_FirstSelected = value; } }
        public bool sendNavigationEvents { get { return m_sendNavigationEvents; } }
        public GameObject currentSelectedGameObject { get { return m_selected; } }
        public BaseInputModule currentInputModule { get { return m_module; } }
        /// <summary>Host-only: the object under the pointer. Nothing is rendered to ray-cast against,
        /// so a host would name it; none does yet, so it has no setter and stays null.</summary>
        public GameObject pointerTarget { get; }

        protected override void OnEnable() { base.OnEnable(); s_systems.Add(this); }
        protected override void OnDisable()
        {
            if (m_module != null) { m_module.DeactivateModule(); m_module = null; }
            s_systems.Remove(this);
            base.OnDisable();
        }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_selecting) { Debug.LogError("Attempting to select " + selected + " while already selecting an object."); return; }
            if (selected == m_selected) return;
            m_selecting = true;
            ExecuteEvents.Execute(m_selected, pointer, ExecuteEvents.deselectHandler);
            m_selected = selected;
            ExecuteEvents.Execute(m_selected, pointer, ExecuteEvents.selectHandler);
            m_selecting = false;
        }

        /// <summary>Only the current system runs: it activates the first module that wants to be
        /// active (deactivating the one before) and lets it process input.</summary>
        protected virtual void Update()
        {
            if (current != this) return;
            BaseInputModule next = null;
            foreach (BaseInputModule m in GetComponents<BaseInputModule>())
                if (m.IsActive() && m.IsModuleSupported() && m.ShouldActivateModule()) { next = m; break; }
            if (next != m_module)
            {
                if (m_module != null) m_module.DeactivateModule();
                m_module = next;
                if (next != null) next.ActivateModule();
            }
            if (m_module != null) m_module.Process();
        }
    }
}
