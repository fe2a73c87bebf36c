/*
 * Shows showerObject while a Player-tagged collider is inside this trigger and hides it on exit;
 * nothing happens when it is unassigned.
 */
using UnityEngine;

public class M_1_ShowerScript : MonoBehaviour {

	public GameObject showerObject;

	private void OnTriggerEnter(Collider col) 
	{
		if ((col.gameObject.tag=="Player")&&(showerObject!=null))
		{
			showerObject.SetActive(true);
		}
	}
	private void OnTriggerExit(Collider col) 
	{
		if ((col.gameObject.tag=="Player")&&(showerObject!=null))
		{
			showerObject.SetActive(false);
		}
	}
}
