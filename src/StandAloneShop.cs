/*
 * A fixed shop that, when isActive at Start, enables its child ShopTrigger counter and passes it
 * this shop's id.
 */
using UnityEngine;

public class StandAloneShop : MonoBehaviour
{

	public int shopId;

	public ShopItem[] items;

	public bool isActive;

	
	void Start () 
	{
		if (isActive) 
		{
			activatePurchaseTrigger();				
		}
	}


	public void activatePurchaseTrigger()
	{
		Transform t = transform.FindChild ("ShopTrigger");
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

}
