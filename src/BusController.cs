/*
 * Opens a bus's doors for all players, then closes them and sends the bus off. The client with
 * authority issues a command, the server relays it as an RPC, and each client animates the door
 * model and the nav-obstacle object. A coroutine on the caller closes the doors after five seconds
 * and fires the leave trigger two seconds later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class BusController : NetworkBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void openDoors() {
		if (hasAuthority) {
			triggerBusDoorsOverNetwork ();
		}
	}

	[Command]
	private void CmdTriggerDoorsOpen() {
		RpcTriggerDoorsOpen ();
	}

	[Command]
	private void CmdTriggerDoorsClose() {
		RpcTriggerDoorsClose ();
	}

	[ClientRpc]
	private void RpcTriggerDoorsOpen() {
		Animator obstacleAnim = GameObject.Find ("BusDoor_NavObstacles").GetComponent<Animator> ();
		obstacleAnim.SetBool ("busDoorsOpen", true);

		Animator busDoorAnim = transform.Find("BusDoors").GetComponent<Animator> ();
		busDoorAnim.SetTrigger ("actualBusDoorsOpen");
	}

	[ClientRpc]
	private void RpcTriggerDoorsClose() {
		Animator busDoorAnim = transform.Find ("BusDoors").GetComponent<Animator> ();
		busDoorAnim.SetTrigger ("actualBusDoorsClose");

		Animator obstacleAnim = GameObject.Find ("BusDoor_NavObstacles").GetComponent<Animator> ();
		obstacleAnim.SetBool ("busDoorsOpen", false);
	}

	IEnumerator waitBeforeClosingBusDoors() {
		yield return new WaitForSeconds (5.0f);
		CmdTriggerDoorsClose ();
		// The leave trigger is set here, on the Animator of the client running this coroutine, not
		// through an RPC.
		yield return new WaitForSeconds (2.0f);
		Animator busAnim = GetComponent<Animator> ();
		busAnim.SetTrigger ("busLeaving");
	}

	public void triggerBusDoorsOverNetwork() {
		CmdTriggerDoorsOpen ();
		StartCoroutine (waitBeforeClosingBusDoors ());
	}
}
