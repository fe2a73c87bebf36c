/*
 * A serializable record of two flags: shown and obstructed.
 */
using UnityEngine;

[System.Serializable]
public class DownLineNode {

	public bool showing;
	public bool obstructed;

	public DownLineNode () {
	}

}
