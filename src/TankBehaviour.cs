using UnityEngine;

/// <summary>The spider tank's current state; TankMovement follows its target only while tracking or engaging.</summary>
public class TankBehaviour : MonoBehaviour
{
	public TankBehaviourState currentBehaviour;
}
