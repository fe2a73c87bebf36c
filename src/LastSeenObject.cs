using UnityEngine;

/// <summary>A trigger volume where the player was last seen; PlayerReactions keeps the one it is inside.</summary>
public class LastSeenObject : MonoBehaviour
{
}
