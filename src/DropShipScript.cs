using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

// This is in support of drop ship mission (194) - it can be more generic later

public class DropShipScript : MonoBehaviour {

	public GameObject enforcerPrefab;
	public GameObject logicMiniPrefab;
	[HideInInspector]public DropshipConfig dropConfiguration;
	[HideInInspector]public bool isNetworked;
	[HideInInspector] public GameObject initialTarget;
	[HideInInspector]public string[] weaponsToGiveThem;
	[HideInInspector]public int numberOfShields;
	[HideInInspector]public int numberOfLogicMinis;
	[HideInInspector]public GroupTactics tactics;

	private Animator podsAnimator;
	[HideInInspector] private TargetPathing master;
	public bool shouldMakeTeamNeverStopSearch = false;

	private Animator flyAnim;

	void Awake() {
		podsAnimator = transform.Find("EnforcerDropshipInnards/EnforcerDropship_PodDropper").GetComponent<Animator>();
		flyAnim = GetComponent<Animator> ();
	}

	public void triggerEnforcerDrop() {
		StartCoroutine(initiateDropSequence());
	}

	public void endDrop() {
		flyAnim.SetTrigger ("eDrop_tutorial_hide");
	}

	/// <summary>
	/// The cast config is the number of enforcers. Pods are numbered 1 to 6, so larger counts wrap:
	/// 8 gives podNum 2 and triggers "drop2". A count of 0 triggers "drop0".
	/// </summary>
	IEnumerator initiateDropSequence() {
		// This works by calculating the row and pod number and then triggering the animation that drops that pod only
		int podNum = (int)dropConfiguration;
		int row = 0;
		while (podNum > 6) { // while outside of these animations
			podNum = podNum - 6;
			row = row + 1;
		}
		podsAnimator.SetTrigger ("drop" + podNum);

		// Units spawn 3 s after the pod trigger. The ship flies out 1 s later, and the pods close
		// 0.8 s after that.
		yield return new WaitForSeconds(3.0f);
		SpawnEnforcers ();
		spawnLogicMinis ();
		yield return new WaitForSeconds (1.0f);
		GetComponent<Animator> ().SetTrigger ("eDrop_tutorial_FlyOut");
		yield return new WaitForSeconds (0.8f);
		podsAnimator.SetTrigger ("closeDrops");
	}


	public void SpawnEnforcers() {
		GameObject leaderObj = null;
		// This is set on the prefab itself so every clone starts with its agent off.
		enforcerPrefab.transform.FindChild("Armature").GetComponent<NavMeshAgent>().enabled = false;

		int shieldCount = 0;
		for (int i = 0; i < (int)dropConfiguration; i++) {
			// Spawn points wrap the same way as pods: i = 7 gives spawnNum 2, so units past the
			// sixth share capsule spawn points.
			int spawnNum = i + 1;
			
			int r = 0;
			while (spawnNum > 6) {
				spawnNum -= 6;
				r = r + 1;
			}

			GameObject spawnNubObj = transform.Find ("EnforcerDropshipInnards/EnforcerDropship_PodDropper/EnforcerDropship_Capsule"+spawnNum+"/enforcerDropSpawn_"+spawnNum).gameObject;
			GameObject baseObj = Instantiate (enforcerPrefab, spawnNubObj.transform.position, Quaternion.identity) as GameObject;

			//Even if non-networked, spawn into the scene. It just works. And so it is.
			NetworkServer.Spawn(baseObj);

			Transform objTransform = baseObj.transform.FindChild ("Armature");
			GameObject obj = objTransform.gameObject;

			//Set up a leader for a group
			if (i == 0) {
				leaderObj = obj;
				master = leaderObj.AddComponent<TargetPathing> ();
				master.tactics = tactics;
				ResponseTeam rt = leaderObj.AddComponent<ResponseTeam> ();
				rt.leader = master;
			}
			
			//Give a shield or two (feel free to expand this out into a more robust system - no reason to not use it elsewhere)
			if (shieldCount < numberOfShields) {
				objTransform.GetComponent<WeaponInventory> ().possibleWeaponNames = new string[]{ "shieldFlat" };
				shieldCount = shieldCount + 1;
			} else if (weaponsToGiveThem.Length > 0) {
				objTransform.GetComponent<WeaponInventory> ().possibleWeaponNames = weaponsToGiveThem;
			}

			//Set up the pathing to follow the leader
			BodyGuardPathing bodyGuard = objTransform.GetComponent<BodyGuardPathing> ();
			if (bodyGuard) {
				bodyGuard.target = leaderObj;
				//If it's a Born to Eat, make it never stop searching
				if (shouldMakeTeamNeverStopSearch) {
					bodyGuard.ballistics.shouldDisallowIncognito = true;
					bodyGuard.ballistics.shouldStaySearchingForever = true;
				}
			}

			//Finalize setup and drop it from the sky
			objTransform.GetComponent<NavMeshAgent>().enabled = false;
			objTransform.GetComponent<AgentEnforcerPathing>().isNetworked = isNetworked;
			objTransform.GetComponent<Animator>().applyRootMotion = false;
			objTransform.GetComponent<Rigidbody> ().isKinematic = false;
			
			objTransform.GetComponent<AgentEnforcerPathing>().setEnforcerFalling();

			if (initialTarget) {
				objTransform.GetComponent<AgentEnforcerBallistics> ().target = initialTarget;
			}
		}

		//Reset snowflake mission check for next time
		shouldMakeTeamNeverStopSearch = false;
	}

	public void spawnLogicMinis() {
		GameObject leaderObj = null;
		// The prefab's agent is off only while the clones are made, and it is restored after the
		// loop.
		logicMiniPrefab.GetComponent<NavMeshAgent> ().enabled = false;
		
		for (int i=0; i<numberOfLogicMinis; i++) {
			
			GameObject podObj = transform.Find("EnforcerDropshipInnards/EnforcerDropship_PodDropper").gameObject;
			// Each mini spawns at a random point within 2 units of the pod dropper.
			GameObject baseObj = Instantiate (logicMiniPrefab, podObj.transform.position + (2 * Random.insideUnitSphere), Quaternion.identity) as GameObject;
			
			//The Logic Mini is very independent in Campaign. In 1P, it can be expanded to be more of a supporting character
			NetworkServer.Spawn(baseObj);
			
			Transform objTransform = baseObj.transform.FindChild ("Armature");
			
			//Make sure the gnat bomb logic mini isn't null!
			if (objTransform.GetComponent<MiniTankBallistics>()) {
				// master comes from SpawnEnforcers, which initiateDropSequence runs first. If no
				// enforcers spawned, master still holds the previous drop's leader, or null.
				objTransform.GetComponent<MiniTankBallistics>().leaderTargetPathing = master;
			}
			
			objTransform.GetComponent<Animator>().applyRootMotion = false;
			baseObj.GetComponent<Rigidbody> ().isKinematic = false;
			
			baseObj.GetComponent<MiniTankLandingScript>().isFalling = true;
			
			objTransform.GetComponent<MiniTankBallistics> ().setFalling ();

			if (initialTarget) {
				objTransform.GetComponent<MiniTankBallistics>().initialTarget = initialTarget;
			}
		}

		logicMiniPrefab.GetComponent<NavMeshAgent> ().enabled = true;
	}
}
