using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Single instance reached through 'shared'. Tracks the wanted level, the drop-ship response team
/// and the score HUD. A wanted level only exists in single-player mission mode.
/// </summary>
public class WantedSystem : MonoBehaviour {

	public static WantedSystem shared;
	
	// response team currently trying to chase the player
	public ResponseTeam currentResponseTeam;
	
	// whether or not a response team exists.
	[HideInInspector]public bool responseTeamExists;	
	
	// set when a response team is sent after the player, cleared when the cops are evaded
	public bool isWanted;
	
	private Animator wantedScoreAnimator;
	private Text currentScoreText;
	private Text addedScoreText;
	private Text copDropNotificationText;
	private Transform copStarParent;
	
	public GameObject copDropStarPrefab;
	
	// whether or not the wanted system reacts to events that should cause it to advance
	// in practice, or whether it should remain in its current level no matter what
	[HideInInspector]public bool overrideWantedSystemDisabled;	
	
	// the total points the player has earned, which are shown in the 'scores' section of
	// the wanted system hud
	[HideInInspector]public int playerScore;
	
	// the player's current wave, added to every time a response team is spawned
	[HideInInspector]public int playerWave;
	
	// used to decide if the time the new score was added with is near enough the last added
	// time to show the most recently added score and the previously earned one as a combined
	// value on the hud
	 [HideInInspector]public int lastAddedScore;
	
	// see above
	[HideInInspector]public float timeOfLastAdd;
	
	public int wantedLevel;
	
	public int currentThresholdIndex;
	/// <summary>
	/// Wanted-level bands. currentThresholdIndex is the star level, from 0 to 7. Decay never drops
	/// wantedLevel below the floor of the current band. For example, at index 2 with wantedLevel
	/// 70, it falls to 50 and then holds.
	/// </summary>
	private int[] thresholds = new int[] {0,20,50,90,140,200,270,350}; 
	
	
	void Awake () {
		shared = this;
		wantedScoreAnimator = GameObject.Find ("00_BasicFunctionality/CanvasSinglePlayer/SystemScaler/WantedSystemCanvasGroup").GetComponent<Animator>();
		currentScoreText = wantedScoreAnimator.transform.FindChild ("ScoreGroup/CurrentScoreText").GetComponent<Text>();
		addedScoreText = wantedScoreAnimator.transform.FindChild ("ScoreGroup/AddedScoreGroup/AddedScoreText").GetComponent<Text>();
		copStarParent = wantedScoreAnimator.transform.FindChild ("WantedStarsLayout");
		copDropNotificationText = GameObject.Find ("TrackacatCanvasGroup/CopDropGroup/LvlText_Wrapper/Lvl_Text").GetComponent<Text>();
		// Decays by one point each second of scaled time, starting one second after Awake.
		InvokeRepeating ("decreaseWantedLevelOverTime",1,1);
	}
	
	void OnDestroy () {
		CancelInvoke("decreaseWantedLevelOverTime");
	}
	
	void decreaseWantedLevelOverTime () {
		if (wantedLevel > thresholds[currentThresholdIndex]) {
			wantedLevel--;
		}
	}
		
	public void setWantedLevelToZero () {
		isWanted = false;
		wantedLevel = 0;
		currentThresholdIndex = 0;
		foreach (Transform star in copStarParent) {
			Destroy (star.gameObject);
		}
	}
	
	public void addWantedPoints (int points) {
		if (!overrideWantedSystemDisabled && ApplicationModel.gameType == GameType.singlePlayer) {
			wantedLevel += points;
			
			// Caps the level just past the top threshold. With a top threshold of 350, any value
			// above 351 becomes 355.
			if (wantedLevel > thresholds[thresholds.Length - 1] + 1) {
				wantedLevel = thresholds[thresholds.Length - 1] + 5;
			}
			
			// Crossing several thresholds in one call still advances only one level.
			// trySpawnDropShip also skips the advance while a response team exists.
			if (thresholds.Length > currentThresholdIndex + 1 && wantedLevel > thresholds[currentThresholdIndex + 1]) {
				trySpawnDropShip (true);
			}
		}
	}
	
	public void addPlayerScore (int scoreToAdd) {
		if (!wantedScoreAnimator.GetBool ("isActive")) {
			wantedScoreAnimator.SetBool ("isActive", true);
		}
		playerScore += scoreToAdd;
		
		// Adds within 0.5 s of real time are shown as one combined value. For example, +10 then
		// +20 displays "+30", while playerScore still grows by each add only once.
		if (Time.realtimeSinceStartup - timeOfLastAdd < 0.5f) {
			scoreToAdd += lastAddedScore;
		}
		lastAddedScore = scoreToAdd;
		timeOfLastAdd = Time.realtimeSinceStartup;
		// Zero and negative values get no "+", because negatives already carry their own sign.
		if (scoreToAdd > 0) {
			addedScoreText.text = "+" + scoreToAdd;
		} else {
			addedScoreText.text = "" + scoreToAdd;
		}
		
		currentScoreText.text = "" + playerScore;
		
		wantedScoreAnimator.SetTrigger ("addScore");
		
	}
	
	public void resetPlayerScore () {
		wantedScoreAnimator.SetBool ("isActive", false);
		playerScore = 0;
		playerWave = 0;
		lastAddedScore = 0;
	}
	
	/// <summary>
	/// Does nothing while the player is ragdolling or absent. Spawns only when no team exists and
	/// the level is above 0. shouldAdvance raises the level by one, unless it is already at the
	/// top.
	/// </summary>
	public void trySpawnDropShip (bool shouldAdvance) {
		if (PlayerMovement.current != null && !PlayerMovement.current.isRagdolling) {
			// if there is no response team yet and we aren't at the bottom level, spawn a response team
			// this lets us make repeated calls to this method, but avoids spawning two 
			// drop ships..
			if (!responseTeamExists) {
				if (currentThresholdIndex + 1 < thresholds.Length) {
					if (shouldAdvance) {
						currentThresholdIndex ++;
						// Reaching the last threshold index grants the top-level achievement on
						// both platforms.
						if (currentThresholdIndex == thresholds.Length - 1) {
							VELVELOR_GameSpecific.RequestAwardAchievementForActiveUser (VELVELOR_GameSpecific.EAchievements.PublicEnemyNo1);
							SteamAchievements.rewardAchievement(VELVELOR_GameSpecific.EAchievements.PublicEnemyNo1);
						}
						copDropNotificationText.text = "LVL " + currentThresholdIndex;
						TrackaCatCanvasController.controller.setAnimationTrigger ("copDrop");
						GameObject copDropStar = Instantiate (copDropStarPrefab,Vector3.zero,
						                                       Quaternion.identity)as GameObject;
						copDropStar.transform.SetParent (copStarParent);
						copDropStar.transform.localScale = new Vector3(1,1,1);
					}
				}
				// Level 0 means not wanted, so no ship and no wave are counted.
				if (currentThresholdIndex != 0) {
					playerWave++;
					
					responseTeamExists = true;
					
					Transform player = ScoreBoard.ownPlayer.transform.FindChild ("Armature");
					
					
					string[] typeStrings = new string[0];
					int additionalRifleCrapRifles = 0;
					int framTypeCount = 0;
					DropshipConfig dropType = DropshipConfig.Drop_6;
					
					// The index is always 1 to 7 here. Each level sends a bigger ship and harder
					// squad types.
					switch (currentThresholdIndex) {
					case 1:
						dropType = DropshipConfig.Drop_2;
						typeStrings = new string[] {
							"enforcerPistol",
						};
						additionalRifleCrapRifles = 0;
						break;
					case 2:
						dropType = DropshipConfig.Drop_4;
						typeStrings = new string[] {
							"enforcerPistol",
							"crapRifle",
						};
						additionalRifleCrapRifles = 1;
						break;
					case 3:
						dropType = DropshipConfig.Drop_6;
						typeStrings = new string[] {
							"enforcerPistol","pistolShotPistol","crapRifle","sword"
						};
						additionalRifleCrapRifles = 1;
						break;
					case 4:
						dropType = DropshipConfig.Drop_8;
						typeStrings = new string[] {
							"enforcerPistol","pistolShotPistol","crapRifle","sword"
						};
						additionalRifleCrapRifles = 2;
						framTypeCount = 1;
						break;
					case 5:
						dropType = DropshipConfig.Drop_10;
						typeStrings = new string[] {"rifle","sword","crapRifle","pistolShotPistol"};
						additionalRifleCrapRifles = 2;
						framTypeCount = 2;
						break;
					case 6:
						dropType = DropshipConfig.Drop_10;
						typeStrings = new string[] {"rifle","sniper","crapRifle","pistolShotPistol"};
						additionalRifleCrapRifles = 2;
						framTypeCount = 2;
						break;
					case 7:
						dropType = DropshipConfig.Drop_12;
						typeStrings = new string[] {"rifle","rpg","sniper","pistolShotPistol"};
						additionalRifleCrapRifles = 2;
						framTypeCount = 2;
						break;
					}
					if (!isWanted) {
						isWanted = true;
						PlayerReactions.current.setHunted ();
					}
					SoundLoopController.controller.transitionToState (LoopState.action);
					DropShipManager.manager.spawnDropShipAtPosition(player.position, dropType, player.gameObject,typeStrings,GroupTactics.normal,additionalRifleCrapRifles
					                                                ,framTypeCount);
				}
			}
		}
	}
	
	public void playerRespawning () {
		// Score and wave are reset before the wanted state is cleared.
		shared.resetPlayerScore ();
		copsEvaded ();
	}
	
	public void missionStarted () {
		if (isWanted) {
			copsEvaded ();
		}
	}
	
	public void responseTeamKilled (ResponseTeam team) {
		// Reports from a team that is no longer current are ignored.
		if (team == currentResponseTeam) {
			responseTeamExists = false;
			currentResponseTeam = null;
			if (isWanted) {
				respawnResponseTeamIfNecessary();
			}
		}
	}
	
	public void copsEvaded () {
		setWantedLevelToZero();
		if (!PlayerAggroManager.manager.isAggroed) {
			SoundLoopController.controller.transitionToState (LoopState.normal);
		}
		DropShipManager.manager.clearOutCurrentShip ();
		destroyCurrentResponseTeam();
		responseTeamExists =false;
	}
	
	public void destroyCurrentResponseTeam () {
		if (currentResponseTeam != null) {
			currentResponseTeam.destroyResponseTeam ();
			currentResponseTeam = null;
		}
	}
	
	public void clearResponseTeam (ResponseTeam team) {
		if (team == currentResponseTeam) {
			responseTeamExists = false;
			currentResponseTeam = null;
		}
	}
	
	public void respawnResponseTeamIfNecessary () {
		// Never advances at level 0, and trySpawnDropShip spawns nothing there.
		trySpawnDropShip (wantedLevel >= thresholds[currentThresholdIndex] && currentThresholdIndex != 0);
	}
	
}
