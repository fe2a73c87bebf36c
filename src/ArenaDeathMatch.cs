/*
 * Runs a free-for-all arena round. On start it hides the arena heads. Unless the start is held, it
 * fades, spawns AI fighters round-robin over the spawn points, moves the player to a random player
 * spawn, fades back with the player frozen, and runs a three-second countdown. When the countdown
 * ends the player is unfrozen and startAggro makes every spawned agent an enemy of all the others
 * and of the player, each hunting one random pick. Spawned agents are kept in agentsInDeathmatch
 * for startAggro and registered with clearObj. clearBeforeDeletion shows the heads again.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

public class ArenaDeathMatch :  MissionActions
{
    public int numberOfAis;
    public string[] possibleWeapons;
    public Faction[] possibleFactions;
    public Transform[] aiSpawnPoints;
    public GameObject aiPrefab;
    public ClearObjective clearObj;

    public Transform[] playerSpawnPoints;

    [HideInInspector]
    public bool shouldHoldStartingEvent = false;

    //Internal
    [HideInInspector]
    public List<BodyGuardPathing> agentsInDeathmatch = new List<BodyGuardPathing>();

    public override void startMission()
    {
        base.startMission();

        ArenaHeadsController.shared.setHeadsInvisible(true);

        // When shouldHoldStartingEvent is set, nothing is spawned, the player is not moved and no
        // countdown starts from here.
        if (!shouldHoldStartingEvent)
        {
            ScreenBlock.shared.fadeIn(delegate ()
            {
                // Spawning and player placement run in the fadeIn callback, before fadeOut starts;
                // the countdown starts only after fadeOut's callback fires.
                spawnAis();
                int p = Random.Range(0, playerSpawnPoints.Length);
                Transform spawnToUse = playerSpawnPoints[p];
                PlayerMovement.current.transform.position = spawnToUse.transform.position;

                ScreenBlock.shared.fadeOut(delegate ()
                {
                    PlayerMovement.current.setFrozenInAnim(true, true);
                    PlayerMovement.current.resetAnimatorValues();
                    startCountdown();

                });
            });
        }
    }

    /// <summary>
    /// Creates numberOfAis agents from aiPrefab, cycling through aiSpawnPoints: with 2 points and 5
    /// agents the points used are 0, 1, 0, 1, 0. A null spawn point skips that agent but still
    /// advances the index. With no spawn points nothing spawns. An agent without an Armature child
    /// carrying BodyGuardPathing is still created but is not configured or tracked.
    /// </summary>
    public void spawnAis()
    {
        int i = 0;
        if (aiSpawnPoints.Length > 0)
        {
            for (int a = 0; a < numberOfAis; a++)
            {
                Transform spawnPointToUse = aiSpawnPoints[i];
                if (spawnPointToUse != null)
                {
                    GameObject aiGuard = (GameObject)Instantiate(aiPrefab, spawnPointToUse.position, Quaternion.identity);
                    aiGuard.transform.SetParent(transform);
                    if (aiGuard != null)
                    {
                        Transform armature = aiGuard.transform.FindChild("Armature");
                        if (armature != null)
                        {
                            BodyGuardPathing bg = armature.GetComponent<BodyGuardPathing>();
                            if (bg)
                            {
                                agentsInDeathmatch.Add(bg);
                                bg.inventory.possibleWeaponNames = possibleWeapons;
                                bg.ballistics.ignoreFactions = true;
                                // A configured agent draws weapons from possibleWeapons and has
                                // ignoreFactions set. It gets a random faction only when
                                // possibleFactions is non-empty, and it joins clearObj only when
                                // one is set.
                                bg.cover.codeDefinedCoverUseRadius = 30f;

                                if (possibleFactions.Length > 0)
                                {
                                    int randomFactionIndex = Random.Range(0, possibleFactions.Length);
                                    bg.faction.faction = possibleFactions[randomFactionIndex];
                                }
                                if (clearObj != null)
                                {
                                    bg.clearObjectiveObject = clearObj;
                                    clearObj.addAgentToBeCleared(aiGuard);
                                }
                            }
                        }
                    }
                }

                i++;
                if (i >= aiSpawnPoints.Length)
                {
                    i = 0;
                }
            }

            // The tracker, if present, refreshes its guard list only after all agents exist.
            MissionAgentTracker tracker = GetComponent<MissionAgentTracker>();
            if (tracker != null)
            {
                tracker.fillGuardArray();
            }
        }
    }

    public void startCountdown()
    {
        CountDownTimer.shared.showCountDownTimerWithTime(3f, delegate ()
        {
            PlayerMovement.current.setFrozenInAnim(false, true);
            startAggro();
        });
    }

    public override void clearBeforeDeletion()
    {
        base.clearBeforeDeletion();

        ArenaHeadsController.shared.setHeadsInvisible(false);
    }

    /// <summary>
    /// Wires up combat once the countdown ends. Each agent lists every other agent and the player
    /// as enemies, then hunts one of them. Random.Range(0, Count + 1) returns an index where the
    /// value Count means the player, so with 3 agents each has a 1 in 4 chance of hunting the
    /// player. If the pick is itself, it rerolls among agents only. With a single agent it falls
    /// back to hunting the player.
    /// </summary>
    public void startAggro()
    {
        for (int i = 0; i < agentsInDeathmatch.Count; i++)
        {
            BodyGuardPathing bg = agentsInDeathmatch[i];
            PlayerAggroManager.manager.setTargetAggroOnPlayer(bg.targetsPathing);
            for (int a = 0; a < agentsInDeathmatch.Count; a++)
            {
                BodyGuardPathing enemyBg =  agentsInDeathmatch[a];
                if (enemyBg != bg)
                {
                    bg.ballistics.enemies.Add(enemyBg.gameObject);
                }
            }
            bg.ballistics.enemies.Add(PlayerMovement.current.gameObject);
           
            int randomI = Random.Range(0, agentsInDeathmatch.Count + 1);
            if (randomI == agentsInDeathmatch.Count)
            {
                bg.ballistics.setHunting(PlayerMovement.current.gameObject);
            } else
            {
                BodyGuardPathing enemyBg = agentsInDeathmatch[randomI];
                while (enemyBg == bg && agentsInDeathmatch.Count > 1)
                {
                    randomI = Random.Range(0, agentsInDeathmatch.Count);
                    enemyBg = agentsInDeathmatch[randomI];
                }
                bg.ballistics.setHunting(enemyBg == bg ? PlayerMovement.current.gameObject : enemyBg.gameObject);
            }

        }
    }
}
