using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

//PURPOSE OF THIS:
//Spawn squads of enemies and have it respawn every so often if they die
public class ScalingGangSpawner : MonoBehaviour
{
    public GameObject gangPrefab;
    public GameObject spawnPoint;
    public Transform patrolSetParent;
    private GameObject[] patrolPoints;
    public bool shouldShufflePatrolPoints;

    public Faction faction;

    public float respawnDelay;
    private float timeGangDied;

    public GangSpawnProfile[] gangLevels;
    private GangSpawnProfile currentProfile;

    public RestrictedArea areaToGuard;

    public UnityAction gangKilledEvent;

    public UnityAction targetAggroedPlayerEvent;

    public BoundingSphere mySphere;
    public int sphIndex;

    public bool gangActive;


    [HideInInspector]
    public bool spawningPaused;
    [HideInInspector]
    public GameObject gangGroupObject;

    [HideInInspector]
    public GangGroup activeGangGroup;

    void Start()
    {
        //set the patrol points from the gang set
        List<GameObject> patrolPointsList = new List<GameObject>();
        // Only direct children tagged PatrolPoint count. With none, patrolPoints stays null and
        // spawned gangs keep the prefab patrol.
        foreach (Transform childPoint in patrolSetParent)
        {
            if (childPoint.gameObject.tag == "PatrolPoint") {
                patrolPointsList.Add (childPoint.gameObject);
            }
        }

        if (patrolPointsList.Count > 0)
        {
            if (shouldShufflePatrolPoints)
            {
                // Shuffled once here, so every respawned gang walks the same order.
                StaticMethods.Shuffle<GameObject>(patrolPointsList); //randomize the order
                patrolPoints = patrolPointsList.ToArray ();
            }
            else
            {
                patrolPoints = patrolPointsList.ToArray ();
            }
        }
    }

    /// <summary>
    /// Polling starts only when this is called, and calling it twice adds a second repeating poll.
    /// Resetting the death time makes the first gang wait respawnDelay, in scaled game time.
    /// </summary>
    public void initSpawner()
    {
        //when the level starts, check if the gang is all dead after 2 seconds and then every 5 seconds, then despawn and such if necessary
        timeGangDied = Time.time;
        InvokeRepeating("checkGangStatusAndRefreshIfNecessary", 2f, 5f);
    }

    void Update ()
    {
        //every frame, sync gang position with culling sphere position
        if (gangActive && activeGangGroup != null && activeGangGroup.gangLeader != null)
        {
            // The sphere follows the leader only after the 3 s activation delay.
            GangSpawnerManager.manager.moveSphereAtIndex(sphIndex, activeGangGroup.gangLeader.transform.position);
        }
    }

    public void checkGangStatusAndRefreshIfNecessary()
    {
        GangSpawnerManager.manager.checkIfGangIsVisible(sphIndex);

        //if we're supposed to have a thing, check if it's fullly deleted
        if (gangGroupObject != null)
        {
            GangGroup gang = gangGroupObject.GetComponent<GangGroup>();
            if (gang && gang.allDead)
            {
                //if we read true, delete the object and mark a death time
                if (gangKilledEvent != null)
                {
                    gangKilledEvent();
                    gangKilledEvent = null;
                }

                gang.despawnGangGroup(3f, true, null);
                gangGroupObject = null;
                activeGangGroup = null;
                gangActive = false;
                timeGangDied = Time.time;
            }
            
        }
        else //if it's null, set a new one once the respawn delay has passed
        {
            // Pausing does not move timeGangDied, so after unpausing a gang can spawn on the next
            // poll.
            if (Time.time - timeGangDied > respawnDelay && !spawningPaused)
            {
                checkRPAndSpawnApproriate();
            }
        }
    }

    void OnDestroy()
    {
        //if we have a gang group, destroy it with all of its members
        if (gangGroupObject != null)
        {
            GangGroup gang = gangGroupObject.GetComponent<GangGroup>();
            if (gang != null)
            {
                gang.destroyWholeGroup();
            }
        }
        CancelInvoke("checkGangStatusAndRefreshIfNecessary");
    }

    /// <summary>
    /// Pausing despawns without firing gangKilledEvent or restarting the delay.
    /// </summary>
    public void pauseSpawning(bool pause)
    {
        spawningPaused = pause;

        //if we're pausing, then delete the active gang and all of its members
        if (pause) 
        {
            if (gangGroupObject != null)
            {
                GangGroup gang = gangGroupObject.GetComponent<GangGroup>();
                if (gang)
                {
                    gang.despawnGangGroup(0f, false, null);
                    gangGroupObject = null;
                    activeGangGroup = null;
                    gangActive = false;
                    activeGangGroup = null;
                }
            }
        }
    }

    public void killGangAndRespawn()
    {
        if (gangGroupObject != null)
        {
            GangGroup gang = gangGroupObject.GetComponent<GangGroup>();
            if (gang)
            {
                gang.despawnGangGroup(0f, false, null);
                gangGroupObject = null;
                activeGangGroup = null;
                gangActive = false;
                checkRPAndSpawnApproriate();
            }
        }
    }

    /// <summary>
    /// Nothing spawns without a current PlayerPurse or when reputation is under every threshold.
    /// The 5 s poll tries again.
    /// </summary>
    public void checkRPAndSpawnApproriate()
    {
        if (PlayerPurse.current != null)
        {
            int rep = PlayerPurse.current.playerReputation;
            int lastHighestSettingIndex = 0;
            bool hasStarted = false;

			// Takes the last matching index, not the largest threshold, so gangLevels must be
			// sorted by rpToStartAt ascending. Example: thresholds 0, 50, 200 and 120 rep pick
			// index 1.
			for (int reqIndex = 0; reqIndex < gangLevels.Length; reqIndex++)
			{
				if (rep >= gangLevels[reqIndex].rpToStartAt)
				{
					hasStarted = true;
					lastHighestSettingIndex = reqIndex;
				}
			}

            if (hasStarted)
            {
                currentProfile = gangLevels[lastHighestSettingIndex];
                spawnNewPatrolFromProfile (currentProfile);
            }
        }
    }

	//set up a patrol if there's none yet
	public void spawnNewPatrolFromProfile(GangSpawnProfile profile)
	{

		// Server only, and at most one gang at a time. The timer starts before instantiation, so
		// gangActive turns true 3 s later even if the prefab lacks GangGroup.
		if (gangGroupObject == null && NetworkServer.active) 
		{
            //start an adjustable coroutine in this class, but set up the gangs before activating the gang
            StartCoroutine(waitBeforeSettingGangActive());


            //instantiate a random patrol and load it into the array
            gangGroupObject = Instantiate (gangPrefab, spawnPoint.transform.position, Quaternion.identity) as GameObject;
            NetworkServer.Spawn (gangGroupObject);

			gangGroupObject.transform.SetParent (transform);

			GangGroup gang = gangGroupObject.GetComponent<GangGroup> ();

            //move the sphere at this index to be at the boss position
            GangSpawnerManager.manager.moveSphereAtIndex(sphIndex, transform.position);

			if (gang) 
			{
                activeGangGroup = gang;

				TargetPathing targetScript = gang.gangLeader.GetComponent<TargetPathing> ();
				if (targetScript) 
				{
                    targetScript.myGang = gang;
					// gangSize counts the leader: 4 gives 3 bodyguards, 0 or less gives none.
					targetScript.numberOfBodyGuards = (profile.gangSize <= 0) ? 0 : (profile.gangSize - 1); //if the value is 0, just pass one over (becomes 0), if not subtract one (becomes a minimum of 0)
					targetScript.clothingIdOfSpawnedBodyguards = ((int)faction).ToString ();
					targetScript.accuracyOffsetOfSpawnedBodyguards = profile.gangAccuracyOffset;
					targetScript.grenadeAmmoMaxForSpawnedBodyguards = profile.maxGrenadeEach;
					targetScript.possibleWeaponNamesForSpawnedBodyguards = profile.weaponList;
					targetScript.distance = profile.radialDist;
					if (targetAggroedPlayerEvent != null)
					{
						targetScript.protectFromPlayerEvent = targetAggroedPlayerEvent;
					}

					if (areaToGuard != null)
					{
						areaToGuard.guardsAlertedPerBoss[targetScript] = false;
						targetScript.areaForBodyguardsToGuard = areaToGuard;
					}

                    // Scaling gangs always start with weapons drawn and, below, aggro only when
                    // targeted.
                    targetScript.associatedGuardsStartDrawn = true; 

				}
				gang.faction = faction;

                gang.shouldDropCash = profile.shouldDropCash;
                gang.cashToDrop = profile.cashToDrop;

				WeaponInventory inv = gang.gangLeader.GetComponent<WeaponInventory> ();
				if (inv) 
				{
					inv.possibleWeaponNames = profile.weaponList;
				}

				FactionDetails fac = gang.gangLeader.GetComponent<FactionDetails> ();
				if (fac) 
				{
					fac.faction = faction;
					CharacterDetails details = gang.gangLeader.transform.parent.GetComponent<CharacterDetails>();
					if (details != null)
					{
						details.charName = "a gang member";
						details.type = faction.ToString();
					}
				}

				BodyGuardReactions bgReacts = gang.gangLeader.GetComponent<BodyGuardReactions>();
				if (bgReacts) 
				{
					bgReacts.shouldAggroOnlyWhenTargeted = true;
				}

				ClothingInventory cloth = gang.gangLeader.GetComponent<ClothingInventory>();
				if (cloth) 
				{
					cloth.materialsFolderSuffix = ((int)faction).ToString();
				}

				AgentPatrolScript bgPatrol;
				if (patrolPoints != null && patrolPoints.Length > 0) 
				{
					bgPatrol = gang.gangLeader.GetComponent<AgentPatrolScript> ();
					if (bgPatrol) 
					{
						bgPatrol.patrolPoints = patrolPoints;
					}
				}
			}
		}
	}

    IEnumerator waitBeforeSettingGangActive()
    {
        // setGroupOnScreen ignores culling events during these 3 s, so an off-screen gang is put
        // into simple mode here. A visible one is left as spawned.
        yield return new WaitForSeconds(3f);
        gangActive = true;
        //if we weren't on screen, reset that just to be safe
        if (!GangSpawnerManager.manager.checkIfGangIsVisible(sphIndex))
        {
            setGroupOnScreen(false);
        }
    }

	//called to set the gang to be on screen or not
	public void setGroupOnScreen (bool isOnScreen)
	{
		if (gangActive && activeGangGroup != null) 
		{
			activeGangGroup.setSimpleMode (!isOnScreen);
		}
	}


}


[Serializable]
public class GangSpawnProfile
{
    /// <summary>
    /// Thresholds must rise with the array index, since the last match wins.
    /// </summary>
    public int rpToStartAt;
    /// <summary>
    /// Includes the leader.
    /// </summary>
    public int gangSize;
    public float radialDist;
    public string[] weaponList;
    public int maxGrenadeEach;
    public float gangAccuracyOffset;

    public bool shouldDropCash;
    public int cashToDrop;
}
