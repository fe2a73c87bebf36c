/*
 * Has no members; the component's presence on a GameObject is all it adds.
 */
using UnityEngine;

public class PlayerAlly : MonoBehaviour {
}
