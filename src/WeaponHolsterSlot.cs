/*
 * Serializable weapon list for one holster type, plus the active weapon and index.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class WeaponHolsterSlot {
	public List<Weapon> weapons = new List<Weapon>();
	public WeaponType holsterType;
	public Weapon current;
	public int currentIndex;
}
