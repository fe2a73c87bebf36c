/*
 * Royale-mode HUD and player bookkeeping. Awake finds the countdown, ring-size and player-count
 * texts and refreshes the ring percentage every second. DeathCircleCollider calls setInZone, which
 * shows the out-of-circle state and runs a countdown that knocks the local player down at zero
 * unless they return. On the server it keeps lists of players in the game and of those still
 * alive, and when a death leaves exactly one alive it reports that player's net id to ScoreBoard
 * as the royale winner.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class RoyaleCanvas : MonoBehaviour
{
    public static RoyaleCanvas shared;
    public float timeBeforeKilled;
    private Animator canvasAnim;
    private Text countdownText;
    private Text ringSizeText;
    private Text playerCountText;
    private bool playerInZone = false;
    public List<PlayerMovement> playersInGame = new List<PlayerMovement>();
    public List<PlayerMovement> alivePlayers = new List<PlayerMovement>();

    private void Awake()
    {
        shared = this;
        canvasAnim = GetComponent<Animator>();
        Transform timer = transform.FindChild("OutOfCircleGroup/OutOfCircle_Timer");
        if (timer != null)
        {
            countdownText = timer.GetComponent<Text>();
        }
        Transform ringSize = transform.FindChild("T42RoyaleInfoCanvasGroup/MatchProgressGroup/MatchProgress_Number");
        if (ringSize != null)
        {
            ringSizeText = ringSize.GetComponent<Text>();
        }
        Transform playerCount = transform.FindChild("T42RoyaleInfoCanvasGroup/PlayerRemainingGroup/PlayersLeft_Number");
        if (playerCount != null)
        {
            playerCountText = playerCount.GetComponent<Text>();
        }

        // The first refresh comes after 3 s, then every 1 s; OnDestroy cancels it.
        InvokeRepeating("updateColliderSizeText", 3, 1);
    }

    private void OnDestroy()
    {
        CancelInvoke("updateColliderSizeText");
    }
    
    public void updateColliderSizeText()
    {
        if (DeathCircleAnimator.shared != null && DeathCircleAnimator.shared.colliderWrapper != null)
        {
            // The current collider scale over the starting scale, as a percentage; for example, a
            // start of 40 and a current scale of 10 gives 25.00%.
            float currentScaleRatio = 100 * (DeathCircleAnimator.shared.colliderWrapper.lossyScale.x / DeathCircleAnimator.shared.startScale);
            ringSizeText.text = "" + string.Format("{0:F2}", currentScaleRatio) + "%";
        }
    }

    public void updateNumberOfPlayersText()
    {
        if (ScoreBoard.shared != null && playerCountText != null)
        {
            // Shows the scoreboard's tag count against the configured maximum, for example "6/16".
            int numPlayers = ScoreBoard.shared.playerTagList.Count;

            playerCountText.text = "" + numPlayers + "/" + ApplicationModel.multiplayerPlayerMax;
        }
    }

    public void tryToAddPlayer(PlayerMovement playerMov)
    {
        // The IndexOf checks keep each player in each list only once. A ragdolling player joins
        // the game list but not the alive list.
        if(playersInGame.IndexOf(playerMov) < 0)
        {
            playersInGame.Add(playerMov);
        }

        if(!playerMov.isRagdolling && alivePlayers.IndexOf(playerMov) < 0)
        {
            alivePlayers.Add(playerMov);
        }

    }

    public void playerDied(PlayerMovement playerMov)
    {
        if(ApplicationModel.gameType == GameType.server)
        {

            if (alivePlayers.IndexOf(playerMov) > -1)
            {
                alivePlayers.Remove(playerMov);
            }

            // The winner check runs on every server-side death and acts only when exactly one
            // player remains. The net id comes from the NetworkIdentity on the player's parent.
            if(alivePlayers.Count == 1)
            {
                if (ScoreBoard.shared != null)
                {
                    PlayerMovement lastPlayer = alivePlayers[0];
                    if (lastPlayer)
                    {
                        NetworkIdentity lastPlayerId = lastPlayer.transform.parent.GetComponent<NetworkIdentity>();
                        if (lastPlayerId)
                        {
                            ScoreBoard.shared.playerWonRoyale(lastPlayerId.netId);
                        }
                    }
                }
            }
        }
    }

    public void periodicallyCheckPlayerAliveStatus()
    {
        if(ApplicationModel.gameType == GameType.server)
        {
            // Rebuilds both lists from playersInGame, dropping destroyed entries and leaving
            // ragdolling players out of the alive list.
            List<PlayerMovement> gameUpdate = new List<PlayerMovement>();
            List<PlayerMovement> aliveUpdate = new List<PlayerMovement>();

            for (int i = 0; i < playersInGame.Count; i++)
            {
                PlayerMovement curPlayer = playersInGame[i];
                if(curPlayer != null)
                {
                    gameUpdate.Add(curPlayer);
                    if(!curPlayer.isRagdolling)
                    {
                        aliveUpdate.Add(curPlayer);
                    }
                }
            }

            playersInGame = gameUpdate;
            alivePlayers = aliveUpdate;
        }
    }

    public void setInZone(bool inZone)
    {
        playerInZone = inZone;
        canvasAnim.SetBool("outOfCircle", !playerInZone);
        if (!playerInZone)
        {
            // Each move out of the circle starts a new countdown from timeBeforeKilled.
            StartCoroutine(updateTimeBeforeRespawn(timeBeforeKilled));
        }
    }

    /// <summary>
    /// Counts down on real time, so the time scale does not slow it. The shown value is
    /// interpolated linearly from startingTime to 0; for example, with 10 s and 2.5 s elapsed it
    /// shows 7.50. Returning to the zone resets the text to the full time and ends the coroutine.
    /// </summary>
    IEnumerator updateTimeBeforeRespawn(float startingTime)
    {
        float lastTime = Time.realtimeSinceStartup;
        float timer = 0;
        float start = startingTime;
        float end = 0;
        float time = startingTime;
        float timeLeft = start;
        //Lerping magic start, here...
        while (timer < time)
        {
            if (!playerInZone) // count down while player is outside of the ring
            {
                timeLeft = Mathf.Lerp(start, end, timer / time);
                timer += Time.realtimeSinceStartup - lastTime;
                lastTime = Time.realtimeSinceStartup;
                countdownText.text = string.Format("{0:F2}", timeLeft);

                yield return null;
            }
            else
            {
                countdownText.text = string.Format("{0:F2}", timeBeforeKilled);
                yield break;
            }
        }
            
        if (PlayerReactions.current != null)
        {
            // When the countdown expires, the local player is hit as if by melee at their own
            // position, with an upward push of 15 and an invalid instance id as the source.
            PlayerReactions.current.hitByMelee(PlayerReactions.current.transform.position, new Vector3(0,15,0), NetworkInstanceId.Invalid, 0);
        }
        countdownText.text = "00:00";
    }
}
