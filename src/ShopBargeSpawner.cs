/*
 * Owns one shop's barge. It creates the barge under this spawner and plays its entry once. Four
 * seconds later it enables the shop trigger with this shop's id, so the counter opens the right
 * shop.
 */
using UnityEngine;
using System.Collections;

public class ShopBargeSpawner : MonoBehaviour 
{
	public int shopId;

	public ShopItem[] items;

	public GameObject bargePrefab;

	[HideInInspector]
	public GameObject bargeObject;

	/// <summary>
	/// Passed to the barge animator as introAngle whenever the barge is created.
	/// </summary>
	public float introAngle;
	[HideInInspector]
	public bool isSpawned;

	public void Start () 
	{
		if (bargeObject == null) 
		{
			bargeObject = (GameObject)Instantiate(bargePrefab, transform.position, Quaternion.identity);
			bargeObject.transform.SetParent(transform);

			bargeObject.GetComponent<Animator>().SetFloat("introAngle", introAngle);

		}
	}



	public void spawnBargeIn()
	{
		if (!isSpawned) 
		{
			// Covers a call that arrives before this component's Start has created the barge.
			if (bargeObject == null) 
			{
				bargeObject = (GameObject)Instantiate(bargePrefab, transform.position, Quaternion.identity);
				bargeObject.transform.SetParent(transform);

				bargeObject.GetComponent<Animator>().SetFloat("introAngle", introAngle);
			}
		
			if (bargeObject != null) 
			{
				bargeObject.GetComponent<Animator>().SetTrigger("enter");
				isSpawned = true;


				StartCoroutine(waitBeforeActivatingTrigger());
			}
		}

	}



	IEnumerator waitBeforeActivatingTrigger()
	{
		yield return new WaitForSeconds (4.0f);

		activatePurchaseTrigger ();

	}


	/// <summary>
	/// Transform.Find also reaches inactive children, so the disabled trigger can be found and
	/// switched on.
	/// </summary>
	public void activatePurchaseTrigger()
	{
		Transform t = transform.FindChild ("Triggers/ShopTrigger");
		if (t) 
		{
			ShopCounter sc = t.GetComponent<ShopCounter>();
			if(sc)
			{
				sc.gameObject.SetActive(true);
				sc.shopId = shopId;
			}
		}

	}

	public void deactivatePurchaseTrigger()
	{
		Transform t = transform.FindChild ("Triggers/ShopTrigger");
		if (t) 
		{
			ShopCounter sc = t.GetComponent<ShopCounter>();
			if(sc)
			{
				sc.gameObject.SetActive(false);
			}
		}
	}

}
