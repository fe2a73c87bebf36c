/*
 * Sets up a mission where a pre-placed sniper ally is sent to kill a target, Wallace, who is
 * placed at one of several random spawn points. When objective 0 completes, a fade reveals the
 * sniper and points his pathing and ballistics at Wallace while the camera follows him.
 * M_33_TargetReactions then resolves the kill. Mission completion waits 4 seconds before control
 * returns to the player.
 */
using System;
using UnityEngine;

public class M_33_MissionActions : MissionActions {

	public GameObject bartArm;
	public GameObject wallaceArm;
	public GameObject[] wallaceSpawnOptions;


	public override void startMission(){
		if(wallaceArm != null){
			TrackaCatButton.shared.setPostSpawnedTarget(wallaceArm);
		}
		// Random.Range with int bounds excludes the maximum, so with 3 options the index is 0, 1
		// or 2. The array needs at least one entry.
		wallaceArm.transform.position = wallaceSpawnOptions[UnityEngine.Random.Range(0,wallaceSpawnOptions.Length)].transform.position;
		base.startMission();
	}


	public override bool tryToCompleteObjective(int objId){
		if(base.tryToCompleteObjective(objId)){
			if(objId == 0){
				ScreenBlock.shared.fadeIn(delegate {
					// The sniper's parent object is activated here, so he stays inactive until
					// objective 0 completes.
					bartArm.transform.parent.gameObject.SetActive(true);
					hideGuiStuff();
					NemesisPathing bartPath = bartArm.GetComponent<NemesisPathing>();
					NemesisBallistics bartBal = bartArm.GetComponent<NemesisBallistics>();
					bartPath.target = wallaceArm;
					bartBal.target = wallaceArm;
					bartBal.tryAddEnemyToList(wallaceArm);
					// postInit is called after the target and enemy list are set.
					bartPath.postInit();
					PlayerRotation.current.cinematicCameraObject = bartArm;
					PlayerRotation.current.cinematicCameraActive = true;
					PlayerMovement.current.setFrozenInAnim(true,true);
					PlayerMovement.current.resetAnimatorValues();
					ScreenBlock.shared.fadeOut(delegate {
						// He starts engaging only after the fade-out, so the player sees the shot
						// from the cinematic camera.
						bartPath.setBehaviour(NemesisBehaviour.engaging);
					});
				});
			}
			return true;
		}
		return false;
	}

	public override void clearBeforeDeletion(){
		PlayerMovement.current.setFrozenInAnim(false,true);
		PlayerRotation.current.cinematicCameraActive = false;
		PlayerRotation.current.cinematicCameraObject = null;
		showGuiStuff();
		base.clearBeforeDeletion();
	}


	/// <summary>
	/// Waits 4 seconds before giving control back and calling base.completeMission.
	/// </summary>
	public override void completeMission(){
		StartCoroutine(waitBeforeContinuing(4f,delegate{
			showGuiStuff();
			PlayerRotation.current.cinematicCameraActive = false;
			PlayerRotation.current.cinematicCameraObject = null;
			PlayerMovement.current.setFrozenInAnim(false,true);
			base.completeMission();
		}));
	}

}
