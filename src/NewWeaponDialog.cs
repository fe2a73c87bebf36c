/*
 * Closes the new-weapon dialog by firing its animator's close trigger.
 */
using UnityEngine;

public class NewWeaponDialog : MonoBehaviour
{

	public void closeWeaponDialog()
	{
        GetComponent<Animator>().SetTrigger("closeNewWeaponDialogue");
	}
	
}
