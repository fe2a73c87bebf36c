using UnityEngine;
using System.Collections.Generic;

//PURPOSE OF THIS:
//Manage a bunch of gang spawn events with a culling group so we can drop the leaders and swap their active state

public class GangSpawnerManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake with no check, so the last manager to wake wins. Scaling spawners call it every
	/// frame.
	/// </summary>
	public static GangSpawnerManager manager;

	[HideInInspector]
	public CullingGroup gangCullingGroup;
	public BoundingSphere[] spheres;

	[HideInInspector]
	public List<GangSpawner> spawners = new List<GangSpawner>();
	[HideInInspector]
	public List<ScalingGangSpawner> scalingSpawners = new List<ScalingGangSpawner> ();


	void Awake ()
	{
		manager = this;
	}

	/// <summary>
	/// FindGameObjectsWithTag returns only active objects, so spawners inactive now are never
	/// managed. One object can hold both spawner types and lands in both lists. The scaling
	/// spawners start polling here, as the level starts.
	/// </summary>
	void Start () 
	{
		//get the array of all currently active gang spawner prefabs
		GameObject[] gangs = GameObject.FindGameObjectsWithTag ("GangSpawner");

		//loop through them, store the two script types in lists based on whether or not they exist
		foreach (GameObject spawnGO in gangs)
		{
			GangSpawner standardSpawner = spawnGO.GetComponent<GangSpawner> ();
			if (standardSpawner) 
			{
				spawners.Add (standardSpawner);
			}

			ScalingGangSpawner scalingSpawner = spawnGO.GetComponent<ScalingGangSpawner> ();
			if (scalingSpawner) 
			{
				scalingSpawners.Add (scalingSpawner);
			}
		}

		makeCullingGroupOfScalingSpawners ();
		initSpawners ();
	}

	void makeCullingGroupOfScalingSpawners ()
	{
		//set up a culling group to be able to drop the boss if there are no players looking at him
		int scalingSpawnerCount = scalingSpawners.Count;
		gangCullingGroup = new CullingGroup ();
		// Visibility is judged only against the main camera as it is at this moment.
		gangCullingGroup.targetCamera = Camera.main;

		//define the spheres for the list
		spheres = new BoundingSphere[scalingSpawnerCount];

		//pass those spheres down to the culling group
		gangCullingGroup.SetBoundingSpheres (spheres);
		//set the initial number of active spheres in the culling group to be the bosses
		gangCullingGroup.SetBoundingSphereCount (scalingSpawnerCount);

		//assign the function
		gangCullingGroup.onStateChanged = sphereStateChanged;

		//make a new sphere for each gang spawner
		for (int i = 0; i < scalingSpawnerCount; i++) 
		{
			spheres [i] = new BoundingSphere (scalingSpawners [i].transform.position, 20f); //at position, 20 radius each



			// BoundingSphere is a struct, so mySphere is a copy that later moves do not update.
			scalingSpawners [i].mySphere = spheres [i]; //store this one for later in the gang script
			// Culling event indices map back through scalingSpawners[index], so this list must
			// keep its order afterwards.
			scalingSpawners [i].sphIndex = i; //store the index for later
		}
	}

	void OnDestroy ()
	{
		//clean up the culling group when this gets destroyed
		if (gangCullingGroup != null) 
		{
			gangCullingGroup.Dispose ();
			gangCullingGroup = null;
		}
	}

    public void pauseSpawners()
    {
        foreach (GangSpawner spawner in spawners)
        {
            // Gangs are parented under their spawner, so this hides the current gang too.
            spawner.gameObject.SetActive(false);
        }
        foreach (ScalingGangSpawner spawner in scalingSpawners)
        {
            spawner.pauseSpawning(true);
        }
    }

	//utility method called when gang objects are disabled and we should activate them on map restart
	public void initSpawners ()
	{
		//loop through all (assured scaling) gang spawners, and turn them on again if they exist
		for (int i = 0; i < scalingSpawners.Count; i++) 
		{
			ScalingGangSpawner spawner = scalingSpawners [i];
			if (spawner != null) 
			{
				spawner.initSpawner ();
			}
		}
	}

    public void restartSpawners()
    {
        foreach (GangSpawner spawner in spawners)
        {
            spawner.gameObject.SetActive(true);
            // Reactivates first. A spawner with no gang respawns through its own poll instead.
            spawner.killGangAndRespawn();
        }
        foreach (ScalingGangSpawner spawner in scalingSpawners)
        {
            spawner.pauseSpawning(false);
        }
    }

    public void moveSphereAtIndex(int index, Vector3 position)
    {
        spheres[index].position = position;
    }

    void sphereStateChanged(CullingGroupEvent evt)
    {
        if (evt.hasBecomeVisible)
        {
            updateSpheresBasedOnEvent(true, evt.index); //boss became seen
        }
        if (evt.hasBecomeInvisible)
        {
            updateSpheresBasedOnEvent(false, evt.index); //boss became unseen
        }
    }

    void updateSpheresBasedOnEvent(bool becameVisible, int index)
    {
        //get the script
        ScalingGangSpawner spawn = scalingSpawners[index];

        if (spawn)
        {
            spawn.setGroupOnScreen(becameVisible);
        }
    }

    public bool checkIfGangIsVisible(int sphIndex)
    {
        return gangCullingGroup.IsVisible(sphIndex);
    }
}
