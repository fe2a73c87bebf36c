/*
 * Tracks which shop barges are unlocked and opens the shop screen for a shop id. Awake gathers
 * barge spawners and stand-alone shops by tag and finds the shop wrapper. Start replays the saved
 * unlock list and spawns each barge without saving again. Shop counters call showCanvasForShopId,
 * which hands the matching shop's items to the shop canvas.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ShopBargeSpawnManager : MonoBehaviour 
{
	public static ShopBargeSpawnManager shared;

	public GameObject[] shopBargeSpawners;

	public GameObject[] standAloneShops;

	[HideInInspector]
	public GameObject shopCanvasWrapper;

	public List<int> unlockedBarges = new List<int>();

	void Awake()
	{
		shared = this;
		shopBargeSpawners = GameObject.FindGameObjectsWithTag ("ShopBargeSpawn");
		shopCanvasWrapper = GameObject.Find ("ShopWrapper");
		standAloneShops = GameObject.FindGameObjectsWithTag ("StandAloneShop");
	}

	void Start () 
	{
		loadBargeStatus ();
	}


	public void spawnBargeForShop(int shopId, bool shouldSave)
	{

		foreach(GameObject go in shopBargeSpawners)
		{
			ShopBargeSpawner sbs = go.GetComponent<ShopBargeSpawner>();
			if(sbs != null && sbs.shopId == shopId)
			{
				sbs.spawnBargeIn();

				// Each id is recorded once, so repeated spawns add no duplicates to the unlock
				// list.
				if(unlockedBarges.IndexOf(shopId) == -1)
					unlockedBarges.Add(shopId);

				if(shouldSave)
				{
					saveBargeStatus();
				}  
			}
		}
	}


	/// <summary>
	/// Barge spawners are searched before stand-alone shops, and the first match wins. With no
	/// wrapper, or no match, nothing is shown.
	/// </summary>
	public void showCanvasForShopId(int shopId)
	{


		if (shopCanvasWrapper != null) 
		{
			foreach(GameObject go in shopBargeSpawners)
			{
				ShopBargeSpawner sbs = go.GetComponent<ShopBargeSpawner>();
				if(sbs != null && sbs.shopId == shopId)
				{
					shopCanvasWrapper.transform.FindChild ("ShopCanvas").GetComponent<ShopCanvas>().shopItems = sbs.items;
					shopCanvasWrapper.GetComponent<ChildCanvasEnabler>().setShouldShow(true);
					return;
				}
			}

			foreach(GameObject go in standAloneShops)
			{
				StandAloneShop sa = go.GetComponent<StandAloneShop>();
				if(sa != null && sa.shopId == shopId)
				{

					shopCanvasWrapper.transform.FindChild ("ShopCanvas").GetComponent<ShopCanvas>().shopItems = sa.items;
					shopCanvasWrapper.GetComponent<ChildCanvasEnabler>().setShouldShow(true);
					return;
				}
			}
		}


	}


	public void saveBargeStatus()
	{
		ShopUnlockStatus sus = new ShopUnlockStatus ();
		sus.unlockedBarges = unlockedBarges.ToArray ();
		GameSaveManager.Instance.SetShopUnlockStatus (sus);
	}

	/// <summary>
	/// Saves the id of every barge spawner as unlocked, without changing the in-memory list.
	/// </summary>
	public void saveCompletedBargeStatus()
	{
		ShopUnlockStatus sus = new ShopUnlockStatus ();
		List<int> idsInSave = new List<int>();
		
		foreach(GameObject go in shopBargeSpawners)
		{
			ShopBargeSpawner sbs = go.GetComponent<ShopBargeSpawner>();
			if(sbs != null)
			{
				idsInSave.Add(sbs.shopId);
			}
		}

		sus.unlockedBarges = idsInSave.ToArray ();
		
		GameSaveManager.Instance.SetShopUnlockStatus (sus);
		
	}


	/// <summary>
	/// Empties the in-memory list and hands an empty array to the save manager.
	/// </summary>
	public void clearBargeStatusButDontSave()
	{
		ShopUnlockStatus sus = new ShopUnlockStatus ();
		unlockedBarges.Clear ();
		sus.unlockedBarges = unlockedBarges.ToArray ();
		GameSaveManager.Instance.SetShopUnlockStatus (sus);
	}
	
	/// <summary>
	/// Runs from Start, so each saved barge spawns in at scene load. shouldSave is false because
	/// the ids came from the save.
	/// </summary>
	public void loadBargeStatus()
	{
		ShopUnlockStatus sus = GameSaveManager.Instance.GetShopUnlockStatus ();
		
		foreach(int i in sus.unlockedBarges)
		{
			spawnBargeForShop(i, false);
		}
	}
}
