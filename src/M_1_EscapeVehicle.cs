/*
 * Relays vehicle animation events to the parent's M_1_MissionActions, ending the drive-off and the
 * drop-off sequences.
 */
using UnityEngine;

public class M_1_EscapeVehicle : MonoBehaviour 
{
	public void driveOffAnimFinished() 
	{
		transform.parent.GetComponent<M_1_MissionActions>().driveOffSequenceFinishing();
	}

	public void driveOffAfterDropOffFinished() 
	{
		transform.parent.GetComponent<M_1_MissionActions>().endCinematicFinished();
	}
}
