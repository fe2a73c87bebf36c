// Stand-in for the Unity engine's ScrollRect: the scroll position, kept between 0 and 1; nothing
// is laid out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IScrollHandler
    {
        Vector2 m_NormalizedPosition = new Vector2(0f, 1f);

        public float verticalNormalizedPosition
        {
            get { return m_NormalizedPosition.y; }
            set { m_NormalizedPosition.y = Mathf.Clamp01(value); }
        }

        /// <summary>Nothing is laid out, so the wheel moves nothing.</summary>
        public virtual void OnScroll(PointerEventData data) { }
    }
}
