/*
 * Runs a team arena round. After a fade, each DeathMatchTeam spawns teamSize agents round-robin
 * over its spawn points, and the player is moved to one of the player team's points. After a
 * three-second countdown, startAggro sets each team against the others. A team's agents all follow
 * a TargetPathing added to its first spawned agent. Player-team agents are friendly and never pick
 * the player to hunt. Enemy-team agents also count the player as an enemy and are registered with
 * clearObj, so clearing them completes the clear objective.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

public class TeamDeathMatch : MissionActions
{
    public DeathMatchTeam playerTeam;
    public DeathMatchTeam[] enemyTeams;

    public ClearObjective clearObj;

    public GameObject aiPrefab;

    [HideInInspector]
    public bool shouldHoldStartingEvent = false;

    public override void startMission()
    {
        base.startMission();

        ArenaHeadsController.shared.setHeadsInvisible(true);

        // With shouldHoldStartingEvent set, nothing is spawned and no countdown starts from here.
        if (!shouldHoldStartingEvent) {
            ScreenBlock.shared.fadeIn(delegate ()
            {
                spawnEachTeam();
                 PlayerMovement.current.setFrozenInAnim(true, true);
                ScreenBlock.shared.fadeOut(delegate ()
                {
                    startCountdown();

                });
            });
        }
    }

    //Internal
    public void spawnEachTeam()
    {
        spawnAiForTeam(playerTeam, true);

        for (int i = 0; i < enemyTeams.Length; i++)
        {
            DeathMatchTeam team = enemyTeams[i];
            spawnAiForTeam(team, false);
        }

        // The tracker refresh runs only after every team has spawned.
        MissionAgentTracker tracker = GetComponent<MissionAgentTracker>();
        if (tracker != null)
        {
            tracker.fillGuardArray();
        }
    }

    /// <summary>
    /// Index i cycles through team.spawnPoints, so a team of 5 on 2 points uses points 0, 1, 0, 1,
    /// 0. A null point skips that agent but still advances the index. Agents without an Armature
    /// carrying BodyGuardPathing are not added to the team. With no spawn points no agents spawn.
    /// </summary>
    public void spawnAiForTeam(DeathMatchTeam team, bool isPlayerTeam)
    {
        int i = 0;
        if (team.spawnPoints.Length > 0)
        {
            TargetPathing target = null;
            for (int a = 0; a < team.teamSize; a++)
            {
                Transform spawnPointToUse = team.spawnPoints[i];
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
                                // The team's first agent that spawns gets the TargetPathing that
                                // every later teammate uses as its target.
                                if (target == null)
                                {
                                    // The TargetPathing sits on that agent's own armature object.
                                    // For the player team, the player is listed as an ally of it.
                                    target = bg.gameObject.AddComponent<TargetPathing>();
                                    if(isPlayerTeam)
                                    {
                                        target.armaturesToTreatAsAllies.Add(PlayerMovement.current.gameObject);
                                    }
                                }
                               

                                team.agentsInTeam.Add(bg);

                                bg.target = target.gameObject;
                                bg.targetsPathing = target;
                                // This radius of 20 is raised to 30 by setTeamAgainstTeam when
                                // aggro starts.
                                bg.cover.codeDefinedCoverUseRadius = 20f;
                                bg.targetsCover = target.GetComponent<CoverScript>();
                                bg.inventory.possibleWeaponNames = team.possibleWeapons;
                                bg.faction.faction = team.faction;
                                if (isPlayerTeam)
                                {
                                   bg.setFriendly(true);
                                }
                                // Only enemy teams are registered with clearObj, so player-team
                                // agents do not hold back completion.
                                if (!isPlayerTeam && clearObj != null)
                                {
                                    bg.clearObjectiveObject = clearObj;
                                    clearObj.addAgentToBeCleared(aiGuard);
                                }
                            }
                        }
                    }
                }

                    i++;
                if (i >= team.spawnPoints.Length)
                {
                    i = 0;
                }
            }
           

        }

        if (isPlayerTeam)
        {
            // The player goes to a random spawn point of the player team, possibly one an agent
            // was just placed on.
            int p = Random.Range(0, team.spawnPoints.Length);
            Transform spawnToUse = team.spawnPoints[p];
            PlayerMovement.current.transform.position = spawnToUse.transform.position;
        }

    }

    public override void clearBeforeDeletion()
    {
        base.clearBeforeDeletion();

        ArenaHeadsController.shared.setHeadsInvisible(false);
    }

    public void startCountdown()
    {
        CountDownTimer.shared.showCountDownTimerWithTime(3f, delegate ()
        {
            PlayerMovement.current.setFrozenInAnim(false, true);
            startAggro();
        });
    }

    public void startAggro()
    {
        setAggroForTeam(playerTeam, true);
        for (int i = 0; i < enemyTeams.Length; i++)
        {
            DeathMatchTeam enemyTeam = enemyTeams[i];
            setAggroForTeam(enemyTeam, false);
        }
    }

    /// <summary>
    /// Sets one team against every enemy team other than itself; an enemy team is also set against
    /// the player team.
    /// </summary>
    public void setAggroForTeam(DeathMatchTeam team, bool isPlayerTeam)
    {
        for (int a = 0; a < enemyTeams.Length; a++)
        {
            DeathMatchTeam enemyTeam = enemyTeams[a];
            if (team != enemyTeam)
            {
                setTeamAgainstTeam(team, isPlayerTeam, enemyTeam);
            }
        }

        if (!isPlayerTeam)
        {
            setTeamAgainstTeam(team, isPlayerTeam, playerTeam);
        }
    }

    /// <summary>
    /// For each attacker, this adds every defender agent other than itself to its enemies, adds the
    /// player for non-player teams, and picks one target to hunt. An enemy team draws from Count +
    /// 1, where the value Count means the player: with 4 defenders each attacker hunts the player
    /// with a chance of 1 in 5. The player team draws from Count only, so it never picks the
    /// player.
    /// </summary>
    public void setTeamAgainstTeam(DeathMatchTeam teamToAggro, bool teamIsPlayerTeam, DeathMatchTeam teamToBeAggroedOn)
    {

        for (int i = 0; i < teamToAggro.agentsInTeam.Count; i++)
        {
            BodyGuardPathing bg = teamToAggro.agentsInTeam[i];
            if (teamIsPlayerTeam)
            {
                // Player-team agents pass their shared target to the PlayerAggroManager, once per
                // agent and per opposing team.
                PlayerAggroManager.manager.setTargetAggroOnPlayer(bg.targetsPathing);
                
            } 
            for (int a = 0; a < teamToBeAggroedOn.agentsInTeam.Count; a++)
            {
                BodyGuardPathing enemyBg = teamToBeAggroedOn.agentsInTeam[a];
                if (enemyBg != bg)
                {
                    bg.ballistics.enemies.Add(enemyBg.gameObject);
                }
            }
            if (!teamIsPlayerTeam)
            {
                bg.ballistics.enemies.Add(PlayerMovement.current.gameObject);
            }

            bg.cover.codeDefinedCoverUseRadius = 30f;

            int randomI = !teamIsPlayerTeam ? Random.Range(0, teamToBeAggroedOn.agentsInTeam.Count + 1): Random.Range(0, teamToBeAggroedOn.agentsInTeam.Count);
            if (randomI == teamToBeAggroedOn.agentsInTeam.Count)
            {
                bg.ballistics.setHunting(PlayerMovement.current.gameObject);
            }
            else
            {
                BodyGuardPathing enemyBg = teamToBeAggroedOn.agentsInTeam[randomI];
                while (enemyBg == bg)
                {
                    randomI = Random.Range(0, teamToBeAggroedOn.agentsInTeam.Count);
                    enemyBg = teamToBeAggroedOn.agentsInTeam[randomI];
                }
                bg.ballistics.setHunting(enemyBg.gameObject);
            }
        }
    }

}

/// <summary>
/// Inspector settings for one team; agentsInTeam is filled by spawnAiForTeam and read when aggro is
/// set.
/// </summary>
[System.Serializable]
public class DeathMatchTeam
{
    public int teamSize;
    public string[] possibleWeapons;
    public Faction faction;
    public Transform[] spawnPoints;

    //Internal
    [HideInInspector]
    public List<BodyGuardPathing> agentsInTeam = new List<BodyGuardPathing>();
}
