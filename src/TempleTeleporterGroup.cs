/*
 * Collects the teleporter triggers under this object in Awake and links each back to the group. It
 * hands out a uniformly random one as a destination, or null when there are none.
 */
using UnityEngine;

public class TempleTeleporterGroup : MonoBehaviour 
{

	[HideInInspector]
	public TempleTeleporterTrigger[] childTemplePorters;
	
	
	void Awake()
	{
		childTemplePorters = transform.GetComponentsInChildren<TempleTeleporterTrigger>();
		for (int i = 0; i < childTemplePorters.Length; i ++) 
		{
			childTemplePorters[i].parentGroup = this;
		}
	}


	public TempleTeleporterTrigger getRandomNewTarget()
	{
		if (childTemplePorters.Length > 0) 
		{
			return childTemplePorters [Random.Range (0, childTemplePorters.Length)];
		}

		return null;
	}



	
}
