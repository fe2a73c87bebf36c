/*
 * Runs one mission's setup. On a first start it freezes the player and plays an intro with a radio
 * tower cinematic between fades, then spawns sword-armed sleeper enemies at crowd spawners far
 * from the player, registers the nemeses with the agent tracker and opens the briefing chat. On a
 * restart it goes straight to that setup and restores saved state. Separately, after Awake it
 * polls once a second until every child crowd spawner reports its crowd, then uses a camera
 * culling group to notify each spawned civilian the first time it comes into view.
 */
using UnityEngine;
using System.Collections.Generic;

public class M_35_MissionActions : MissionActions {
    /// <summary>
    /// Filled in Awake and polled until every spawner has spawned its crowd.
    /// </summary>
    StandingCrowdSpawner[] crowdSpawners;
    /// <summary>
    /// agents, followedArray and agentSpheres share indices: sphere i and flag i belong to agent i,
    /// which is what lets sphereStateChanged look an agent up by evt.index.
    /// </summary>
    M_35_AgentPathing[] agents;
    bool[] followedArray;
    BoundingSphere[] agentSpheres;
    /// <summary>
    /// Created only once all crowds exist and stays null until then, which OnDestroy checks before
    /// disposing it.
    /// </summary>
    CullingGroup civilianCullGroup;

    public Conversation sashaBriefing;
    public Conversation sashaHail;
    /// <summary>
    /// Set once the hail has played, and restored from the save string on restart so the hail is
    /// not repeated.
    /// </summary>
    bool sashaHailed;
    public GameObject sleeperPrefab;
    /// <summary>
    /// Grows at runtime, because each spawned sleeper's Armature object is appended here before
    /// startAction copies the list into the tracker.
    /// </summary>
    public List<GameObject> nemeses = new List<GameObject>();
    public StandingCrowdSpawner[] spawnersToCrowdAtRespawn;

    public override void startMission () {

        // Shared by both paths below: on a first start it runs at the end of the intro cinematic,
        // and on a restart it runs immediately.
        UnityEngine.Events.UnityAction startAction = () => {
        for(int i = 0; i < spawnersToCrowdAtRespawn.Length; i ++) {
            // Only spawners more than 10 units from the player get a sleeper.
            if (Vector3.Distance(spawnersToCrowdAtRespawn[i].transform.position,PlayerMovement.current.transform.position) > 10f) {
                spawnSleeperAroundSpawner(spawnersToCrowdAtRespawn[i]);
            }
        }
	MissionAgentTracker tracker = GetComponent<MissionAgentTracker>();
	if (tracker) {
		List<NemesisPathing> nemPaths = new List<NemesisPathing>();
		// Runs after the sleepers are spawned, so their NemesisPathing components are included.
		// Objects without one are skipped, and an empty result leaves the tracker's existing
		// nemeses untouched.
		for (int i = 0; i < nemeses.Count; i ++) {
			NemesisPathing path = nemeses[i].GetComponent<NemesisPathing>();
			if (path) {
				nemPaths.Add(path);
			}
		}
		if (nemPaths.Count > 0) {
			tracker.nemeses = nemPaths.ToArray();
		}
	}
        if(isRestarting) {
            Debug.Log("restarting distance from starting point: " + Vector3.Distance(mission.latestSpawnPoint, mission.defaultSpawnObject.transform.position));
            // Example: a latest spawn point 6 units from the default exceeds 4, so every crowd
            // spawner is moved onto it. The sleepers above were already placed at the old spawner
            // positions.
            if (Vector3.Distance(mission.latestSpawnPoint, mission.defaultSpawnObject.transform.position) > 4f) {
                // if far away from default spawn point, then move crowd to an easier location to turn that corner
                for (int i = 0; i < spawnersToCrowdAtRespawn.Length; i ++) {
                spawnersToCrowdAtRespawn[i].transform.position = mission.latestSpawnPoint;    
                }
            }
            //restarting after death
            if (mission.currentSaveString == "true") {
                sashaHailed = true;
            }    
        }
        else {
            if(wireChatCanvasWrapper != null) {
                WireChatCanvas.shared.convo = sashaBriefing;
                WireChatCanvas.shared.initChat();    
            }
        }
        };
        if(!(isRestarting))
        {
            // Each fade or wait calls the next step from its callback, so the steps run in order
            // across frames. The order is freeze, fade in, wait 3 s, fade out into the radio tower
            // cinematic, fade in, wait 1 s, restore the GUI, fade out, then run startAction before
            // unfreezing.
            PlayerMovement.current.setFrozenInAnim(true, true);
            hideGuiStuff();
            SoundLoopController.controller.playIntoProtocol42Loop();
            ScreenBlock.shared.fadeIn( delegate 
                    {
                    StartCoroutine(this.waitBeforeContinuing(3.0f, delegate { 
                        PlayerMovement.current.resetAnimatorValues();
                        ScreenBlock.shared.fadeOut(null);
                        hideGuiStuff();
                        // The UI camera stays off through the cinematic and is turned back on only
                        // at the last fade out or by cancelCallback.
                        LerpFollowTarget.shared.uiCam.enabled = false;
                        CinematicCamera.shared.runRadioTowerAnim( delegate
                   {
                         ScreenBlock.shared.fadeIn(delegate {
                            StartCoroutine(this.waitBeforeContinuing(1.0f, delegate { 
                                        showGuiStuff();
                                        CinematicCamera.shared.turnOff();
                                        ScreenBlock.shared.fadeOut(delegate {
                                            startAction();
                                            MainCameraController.controller.uiCam.enabled = true;
                                            PlayerMovement.current.setFrozenInAnim(false, true);
                                        });
                                    }));
                                }); 
                        });
                }));
            });
        } else {
            startAction();
        }
    // Called synchronously. On a first start the base mission therefore starts before startAction
    // runs at the end of the cinematic, while on a restart startAction has already run.
    base.startMission();
    }

    public override void Awake () {
        base.Awake();
        //doesn't work if in startMission as they spawn in-game
        crowdSpawners = GetComponentsInChildren<StandingCrowdSpawner>();
        // Polling stops itself through CancelInvoke once every spawner is done.
        InvokeRepeating("checkToSeeIfAllSpawned",1f,1f);

    }

    public void checkToSeeIfAllSpawned () {
        // With no spawners nothing counts as unspawned, so the culling setup happens on the first
        // check.
        bool allSpawned = true;
        for (int i = 0; i < crowdSpawners.Length; i ++ ) {
            if (!crowdSpawners[i].hasSpawnedCrowd) {
                allSpawned = false;
                break;
            }
        }
        if (allSpawned) {
            agents = GetComponentsInChildren<M_35_AgentPathing>();
            followedArray = new bool[agents.Length];
            agentSpheres = new BoundingSphere[agents.Length];
            for (int i = 0; i < agents.Length; i ++ ) {
                // Each sphere has radius 2 and is centred where its agent stands at this moment.
                agentSpheres[i] = new BoundingSphere(agents[i].transform.position, 2f);
            }
            civilianCullGroup = new CullingGroup();
            civilianCullGroup.targetCamera = Camera.main;
            civilianCullGroup.SetBoundingSpheres(agentSpheres);
            // The culling group reports only on the first count spheres, so the count is set to
            // cover the whole array.
            civilianCullGroup.SetBoundingSphereCount(agentSpheres.Length);
            civilianCullGroup.onStateChanged = sphereStateChanged;
            CancelInvoke("checkToSeeIfAllSpawned");
        }
    }

    public  override void OnDestroy () {
        base.OnDestroy();
        if (civilianCullGroup != null) {
            // A CullingGroup must be disposed explicitly. Nulling the field makes a second call do
            // nothing.
            civilianCullGroup.Dispose();
            civilianCullGroup = null;
        }
    }

    void sphereStateChanged (CullingGroupEvent evt) {
        if( evt.hasBecomeVisible) {
            // The flag makes becameVisible fire at most once per agent, even if the agent leaves
            // view and returns.
            if(followedArray[evt.index] == false) {
                followedArray[evt.index] = true;
                agents[evt.index].becameVisible();
            }
        }
    }

    public override void clearBeforeDeletion () {
        // Turns off the cinematic camera and restores the GUI in case the mission is removed
        // partway through the intro.
        CinematicCamera.shared.turnOff();
        showGuiStuff();
        base.clearBeforeDeletion();
    }

    public override void cancelCallback () {
        // Cancelling fades the music out over 1 second, against 3 seconds on completion. It also
        // turns the UI camera back on, since the intro may have disabled it.
        SoundLoopController.controller.setLoopToWaitForCinematicOver();
        SoundLoopController.controller.exitCinematicMusic(1.0f);
        MainCameraController.controller.uiCam.enabled = true;
        if(RadioTower.shared != null) {
            RadioTower.shared.setOpen(false);
        }
        base.cancelCallback();
    }

    public override void completeMission (){
        SoundLoopController.controller.setLoopToWaitForCinematicOver();
        SoundLoopController.controller.exitCinematicMusic(3.0f);
        if(RadioTower.shared != null) {
            RadioTower.shared.setOpen(false);
        }
        // Completing the mission calls copsEvaded, which cancelling does not.
        WantedSystem.shared.copsEvaded();
        base.completeMission();
    }

    public void hailFromSasha () {
        // The flag lets the hail play only once, and the save string carries it across a restart.
        if(sashaHailed == false) {
            sashaHailed = true;
            mission.currentSaveString = "true";
            if(wireChatCanvasWrapper != null) {
                WireChatCanvas.shared.convo = sashaHail;
                WireChatCanvas.shared.initChat();
            }
        }
    }

    public void spawnSleeperAroundSpawner (StandingCrowdSpawner spwn) {
        // The sleeper is configured through its Armature child, which holds the AI, weapon and nav
        // components. That child, not the root, is what goes into nemeses.
        GameObject sleeper = Instantiate(sleeperPrefab,spwn.transform.position, Quaternion.identity) as GameObject;  
        Transform arm = sleeper.transform.FindChild("Armature");
        nemeses.Add(arm.gameObject);
        string [] sword = new string[1]{
            "sword"
        };
        arm.GetComponent<WeaponInventory>().possibleWeaponNames = sword;
        
        arm.GetComponent<NemesisPathing>().target  = PlayerMovement.current.gameObject;
        arm.GetComponent<NemesisPathing>().type = NemesisType.melee;
        arm.GetComponent<NemesisPathing>().runSpeed = 10f;
        arm.GetComponent<NemesisBallistics>().target = PlayerMovement.current.gameObject;
        arm.GetComponent<NemesisBallistics>().tryAddEnemyToList(PlayerMovement.current.gameObject);
        // postInit runs only after the target, type and run speed are set.
        arm.GetComponent<NemesisPathing>().postInit();
        // Nav speed 0 keeps the sleeper standing still until the proximity trigger fires.
        // Avoidance priority 99 is the lowest Unity allows, so other agents take precedence over
        // it.
        arm.GetComponent<NavMeshAgent>().speed = 0f;
        arm.GetComponent<NavMeshAgent>().avoidancePriority = 99;
        UnityEngine.Events.UnityAction startSprint = () => {
            arm.GetComponent<NavMeshAgent>().speed = 7f;
        };
        ProximityToPlayerTrigger prox = arm.gameObject.AddComponent<ProximityToPlayerTrigger>();
        // When the proximity check fires, startSprint raises the nav speed to 7.
        prox.startProximityCheck(2f,40f,startSprint);
    }
}
