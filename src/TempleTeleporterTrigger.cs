using UnityEngine;

public class TempleTeleporterTrigger : TeleporterDetails {

	public TempleTeleporterGroup parentGroup;

	public override void SetPerformTeleport()
	{

		if (parentGroup != null) 
		{

			TempleTeleporterTrigger newPoint = parentGroup.getRandomNewTarget();
			
			// Draws again until the destination differs from this trigger.
			while(newPoint == this)
			{
				newPoint = parentGroup.getRandomNewTarget();
			}
			
			if(newPoint != null)
			{
				destinationGameObject = newPoint.gameObject;
			}
		}

		// Without a group, the destination already set is kept.
		base.SetPerformTeleport ();
	}


}
