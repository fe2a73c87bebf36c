/*
 * Spawns one networked gang group on the server at a spawn point, configures its leader from the
 * inspector fields, and respawns it a set delay after all its members die. Awake starts a
 * repeating poll, first after 2 seconds and then every 5. Start spawns the first group and records
 * a base time. Each poll despawns a fully dead group, fires the one-shot killed callback and
 * records the death time. When no group exists, the poll spawns a new one once respawnDelay has
 * passed. killGangAndRespawn replaces a live group at once, and OnDestroy tears the group down and
 * stops the poll.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

//PURPOSE OF THIS:
//Spawn squads of enemies and have it respawn every so often if they die
public class GangSpawner : NetworkBehaviour
{
    public GameObject gangPrefab;
    public GameObject spawnPoint;
    public GameObject[] patrolPoints;

    public Faction faction;
    public bool useDefaultValues;

    public bool shouldStartWithWeaponsDrawn;

    public int gangSize;
    public string[] weaponList;
    public int maxGrenadePerMember;
    public float gangMaxAccuracyOffset;
    public float respawnDelay;
    /// <summary>
    /// Measured with Time.realtimeSinceStartup, so it counts real seconds that timeScale does not
    /// change. It is only read while gangGroupObject is null.
    /// </summary>
    private float timeGangDied;

    public RestrictedArea areaToGuard;

    public UnityAction gangKilledEvent;

    public float gangDistanceFromLeader = 2f;

    public UnityAction targetAggroedPlayerEvent;

    [HideInInspector]
    public GameObject gangGroupObject;

    public void Awake()
    {
        //When the level starts, check if the gang is all dead after 2 seconds and then every 5 seconds, then despawn and such if necessary
        InvokeRepeating("checkGangStatusAndRefreshIfNecessary", 2f, 5f);

    }
    
    public void Start()
    {
        //spawn a squad immediately, then set the time that that squad "died" (log new base time), so we have something to do the actual respawn delay from
        spawnNewPatrol();
        // Recorded after the spawn attempt, so if no group was created, the next spawn waits a
        // full respawnDelay from level start.
        timeGangDied = Time.realtimeSinceStartup;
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

    public void checkGangStatusAndRefreshIfNecessary()
    {
        if (gangGroupObject != null)
        {
            GangGroup gang = gangGroupObject.GetComponent<GangGroup>();
            if (gang && gang.allDead)
            {
                if (gangKilledEvent != null)
                {
                    gangKilledEvent();
                    // Cleared after firing, so listeners run for this death only and must be
                    // assigned again to hear about a later gang.
                    gangKilledEvent = null;
                }

                gang.despawnGangGroup(3f, true, null);
                gangGroupObject = null;
                // Example: with respawnDelay 30 and death detected at 100, the first poll after
                // 130 spawns again.
                timeGangDied = Time.realtimeSinceStartup;
            }
        }
        else //if it's null, set a new one once the respawn delay has passed
        {
            // The comparison is strict and only runs on the 5 second poll, so even a zero delay
            // spawns one poll after the death was detected.
            if (Time.realtimeSinceStartup - timeGangDied > respawnDelay)
            { 
                spawnNewPatrol();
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
                // Nothing happens if there is no current group or it lacks a GangGroup, so no new
                // group is spawned in those cases.
                gang.despawnGangGroup(0f, false, null);
                gangGroupObject = null;
                spawnNewPatrol();
            }
        }
    }

    public void spawnNewPatrol()
    {

        // Only the server spawns, and an existing group blocks a second one, so repeated calls
        // from the poll are harmless while a gang is alive.
        if (gangGroupObject == null && NetworkServer.active)
        {
            gangGroupObject = Instantiate(gangPrefab, spawnPoint.transform.position, Quaternion.identity) as GameObject;
            NetworkServer.Spawn(gangGroupObject);

            gangGroupObject.transform.SetParent(transform);

            GangGroup gang = gangGroupObject.GetComponent<GangGroup>();
            if (gang)
            {
                TargetPathing targetScript;
                // With useDefaultValues set, the whole bodyguard setup is skipped and the prefab's
                // own values stay. Faction, weapons, clothing and patrol points below are still
                // applied.
                if (!useDefaultValues) {
                    targetScript = gang.gangLeader.GetComponent<TargetPathing>();
                    if (targetScript)
                    {
                        // Example: gangSize 4 gives 3 bodyguards, which with the leader makes 4.
                        targetScript.numberOfBodyGuards = (gangSize <= 0) ? 0 : (gangSize - 1); //if the value is 0, just pass one over (becomes 0), if not subtract one (becomes a minimum of 0)
                        // The faction's integer value as text serves as the clothing id, the same
                        // string later used as the clothing materials suffix.
                        targetScript.clothingIdOfSpawnedBodyguards = ((int)faction).ToString();
                        targetScript.accuracyOffsetOfSpawnedBodyguards = gangMaxAccuracyOffset;
                        targetScript.grenadeAmmoMaxForSpawnedBodyguards = maxGrenadePerMember;
                        targetScript.possibleWeaponNamesForSpawnedBodyguards = weaponList;
                        targetScript.distance = gangDistanceFromLeader;
                        if (targetAggroedPlayerEvent != null)
                        {
                            targetScript.protectFromPlayerEvent = targetAggroedPlayerEvent;
                        }

                        if (areaToGuard != null)
                        {
                            // The indexer adds or overwrites this leader's entry as not alerted.
                            areaToGuard.guardsAlertedPerBoss[targetScript] = false;
                            targetScript.areaForBodyguardsToGuard = areaToGuard;
                        }


                        if (shouldStartWithWeaponsDrawn)
                        {
                            targetScript.associatedGuardsStartDrawn = true; 
                        }

                    }
                }
                gang.faction = faction;

                WeaponInventory inv = gang.gangLeader.GetComponent<WeaponInventory>();
                if (inv)
                {
                    inv.possibleWeaponNames = weaponList;
                }

                FactionDetails fac = gang.gangLeader.GetComponent<FactionDetails>();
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
                ClothingInventory cloth = gang.gangLeader.GetComponent<ClothingInventory>();
                if (cloth)
                {
                    cloth.materialsFolderSuffix = ((int)faction).ToString();
                }

                BodyGuardPathingPatrol bgPatrol;
                // An empty array leaves the leader's patrol component untouched.
                if (patrolPoints.Length > 0)
                {
                    bgPatrol = gang.gangLeader.GetComponent<BodyGuardPathingPatrol>();
                    if (bgPatrol)
                    {
                        bgPatrol.patrolPoints = patrolPoints;
                    }
                }
            }
        }
    }
}
