using UnityEngine;

/// <summary>
/// One collider of the player's bike; thisBike is the bike it belongs to (its parent's when not
/// set).
/// </summary>
public class BikeCollisionPart : MonoBehaviour
{
    public BikeMovement thisBike;

    void Awake()
    {
        if (thisBike == null)
        {
            thisBike = GetComponentInParent<BikeMovement>();
        }
    }
}
