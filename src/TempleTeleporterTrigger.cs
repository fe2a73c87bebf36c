using UnityEngine;

public class TempleTeleporterTrigger : TeleporterDetails {

	public TempleTeleporterGroup parentGroup;

	public override void SetPerformTeleport()
	{

		if (parentGroup != null) 
		{

			TempleTeleporterTrigger newPoint = parentGroup.getRandomNewTarget();
			
			// Draws again until the destination differs from this trigger, while the group holds
			// another one.
			while(newPoint == this && parentGroup.childTemplePorters.Length > 1)
			{
				newPoint = parentGroup.getRandomNewTarget();
			}
			
			if(newPoint != null && newPoint != this)
			{
				destinationGameObject = newPoint.gameObject;
			}
		}

		// Without a group, or in a group of one, the destination already set is kept.
		base.SetPerformTeleport ();
	}


}
