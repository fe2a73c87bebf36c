/*
 * Tries objective 0 the first time completeSpookObjective is called and ignores every later call.
 */
using UnityEngine;

public class M_16_MissionActions : MissionActions {

	bool spooked;

	public void completeSpookObjective ()
	{
		if (!spooked) {
			tryToCompleteObjective (0);
			spooked = true;
		}
	}

}
