using UnityEngine;

/// <summary>
/// Stays on followTarget's position (the objective compass on the player).
/// </summary>
public class FollowTarget : MonoBehaviour
{
    public GameObject followTarget;

    void LateUpdate()
    {
        if (followTarget != null)
        {
            transform.position = followTarget.transform.position;
        }
    }
}
