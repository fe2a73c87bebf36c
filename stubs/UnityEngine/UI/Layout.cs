// Stand-in for the Unity engine's layout groups: components only; nothing is laid out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
}
