/*
 * Sets itself as the static level and starts ambient music when configured. It places the player
 * at either a stored spawn or the level spawn, then points the score board and objective compass
 * at the player.
 */
using UnityEngine;

public class SinglePlayerLevel : Level 
{
	
	public static SinglePlayerLevel level;
	
	public static GameObject player;

	public GameObject defaultCameraPosition;


	public override void Awake()
	{
		level = this;
	}
	
	void Start()
	{

		if (shouldAutoStartMusic) {

			SoundLoopController.controller.startAmbient();
		}

	}
	
	
	
	public void initPlayer(GameObject playerObj)
	{
		player = playerObj;
		
		// Vector3.zero means no stored spawn, so a stored point exactly at the origin falls back
		// to playerSpawn.
		if (SpawnPointController.controller != null && SpawnPointController.controller.storedStartSpawn != Vector3.zero) 
		{

			// Any coffee machine within 3 units on the PlayerInteractOnly layer becomes the
			// current save machine and is shown as saved.
			Collider[] cols = Physics.OverlapSphere(SpawnPointController.controller.storedStartSpawn, 3.0f, 1 << LayerMask.NameToLayer("PlayerInteractOnly"));
			foreach (Collider c in cols) {


				CoffeeMachine cm = c.gameObject.GetComponent<CoffeeMachine>();
				if (cm != null) 
				{
					CoffeeMachineController.controller.currentSaveMachine = cm;
					CoffeeMachineController.controller.currentSilentSaveMachine = cm;
					cm.setState(CoffeeMachineState.saved);
					cm.hasBeenSpawnedIn = true;

				}
				
			}

			player.transform.position = SpawnPointController.controller.storedStartSpawn;
		}
		else 
		{
			player.transform.position = playerSpawn.transform.position;

		}

		ScoreBoard.ownPlayer = player;
	
		GameObject compass = GameObject.Find ("ObjectiveCompass");
		if(compass != null)
		{
			compass.GetComponent<FollowTarget>().followTarget = player.transform.Find("Armature").gameObject;
		}
		
		
	}


}
