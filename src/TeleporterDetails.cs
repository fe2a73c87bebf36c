using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// A teleport pad (tagged Teleporter). PlayerReactions records where the player touched it and, for
/// the local player while canTeleport holds, asks the network to send him to destinationGameObject.
/// Performing the teleport keeps the arrival pad from sending him straight back until he steps off it.
/// </summary>
public class TeleporterDetails : NetworkBehaviour
{
	public GameObject destinationGameObject;
	public bool canTeleport = true;

	[HideInInspector]
	public Vector3 bouncePoint;

	public void setBouncePoint(Vector3 point)
	{
		bouncePoint = point;
	}

	public virtual void SetPerformTeleport()
	{
		CmdPerformTeleport();
	}

	[Command]
	void CmdPerformTeleport()
	{
		RpcPerformTeleport(destinationGameObject.GetComponent<NetworkIdentity>().netId);
	}

	[ClientRpc]
	void RpcPerformTeleport(NetworkInstanceId destinationId)
	{
		GameObject destination = ClientScene.FindLocalObject(destinationId);
		TeleporterDetails arrivalPad = destination == null ? null : destination.GetComponent<TeleporterDetails>();
		if (arrivalPad != null)
		{
			arrivalPad.canTeleport = false;
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (PlayerMovement.current != null && other.gameObject == PlayerMovement.current.gameObject)
		{
			canTeleport = true;
		}
	}
}
