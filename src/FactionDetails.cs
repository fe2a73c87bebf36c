/*
 * Stores a single public Faction value on the GameObject it is attached to.
 */
using UnityEngine;

public class FactionDetails : MonoBehaviour {
    public Faction faction;
}
