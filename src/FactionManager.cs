/*
 * Keeps a running money total per faction, reached through a static shared reference set in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class FactionManager : MonoBehaviour
{
	public static FactionManager shared;

	public Dictionary<Faction, int> factionMoneyDetails = new Dictionary<Faction, int> ();

	void Awake ()
	{
		shared = this;
	}

	public void addFundsForFaction (Faction faction, int fundsToAdd)
	{
		// The first deposit creates the faction's entry and later deposits add to it, so adding 50
		// and then 30 stores 80.
		if (!factionMoneyDetails.ContainsKey (faction)) {
			factionMoneyDetails [faction] = fundsToAdd;
		} else {
			int currentMoneyForFaction = factionMoneyDetails [faction];
			currentMoneyForFaction += fundsToAdd;
			factionMoneyDetails [faction] = currentMoneyForFaction;
		}
	}

	public int getFundsForFaction (Faction faction)
	{
		// An unknown faction reads as 0 and no entry is created.
		if (factionMoneyDetails.ContainsKey (faction)) {
			return factionMoneyDetails [faction];
		} else {
			return 0;
		}
	}
}
