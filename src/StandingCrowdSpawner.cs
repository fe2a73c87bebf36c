/*
 * Spawns a crowd of civilians around this object at Start and configures each one. Each civilian
 * is placed on the navmesh near a random point and parented here. It is set up through components
 * on its Armature child: idle randomising, a random custom animator control, a random material
 * suffix, fearlessness and a link back to this spawner. The Armature objects are kept in
 * spawnedCivs so setCivsNoLongerFearless can reach them later.
 */
using UnityEngine;
using System.Collections.Generic;

public class StandingCrowdSpawner : MonoBehaviour
{
	public int numberOfCivsToSpawn;
	public float radiusToSpawnIn;
	public GameObject civPrefab;



	public bool shouldAllLookAtPoint;
	public bool shouldRandomiseLookPoint;
	public bool shouldRandomiseStartAnimation = true;

	public GameObject pointToLookAt;

	public AnimatorCustomControlObject[] customControls;
	public string[] materialSuffixes;

	[HideInInspector]
	public List<GameObject> spawnedCivs = new List<GameObject>();

	public bool civsShouldBeFearless;

	[HideInInspector]
	public bool hasSpawnedCrowd;

	public UnityEngine.Events.UnityAction agentPanickedAction;

	void Start()
	{
		// hasSpawnedCrowd stops a second spawn if it is already true at Start.
		if (!hasSpawnedCrowd) 
		{
			for(int i = 0; i < numberOfCivsToSpawn; i ++)
			{
				spawnCivilian();
			}
	
			hasSpawnedCrowd = true;
		}
	}

	public virtual void spawnCivilian()
	{

		Vector3 localPos = Random.insideUnitSphere * radiusToSpawnIn;
		localPos += transform.position;

		NavMeshHit hit;
		// Snaps the random point to the nearest navmesh position within the radius, using area
		// mask 1.
		NavMesh.SamplePosition (localPos, out hit, radiusToSpawnIn, 1);
		Vector3 agentPos = hit.position;

		// A civilian is created only when the point's x is less than the radius above the
		// spawner's x.
		if (agentPos.x - transform.position.x < radiusToSpawnIn) 
		{
			GameObject civObj = (GameObject)Instantiate(civPrefab, agentPos ,Quaternion.identity);
			Transform t = civObj.transform.Find("Armature");
			
			civObj.transform.parent = transform;
			
			AgentAnimationController aac = t.GetComponent<AgentAnimationController>();
			if(aac)
			{
				aac.shouldRandomiseIdle = shouldRandomiseStartAnimation;
			}
			
			
			
			if(customControls.Length > 0)
			{
				AnimatorCustomControl acc = t.GetComponent<AnimatorCustomControl>();
				
				if(acc)
				{
					acc.customControl = customControls[Random.Range(0, customControls.Length)];
					
				}
			}
			
			if(materialSuffixes.Length > 0)
			{
				ClothingInventory ci = t.GetComponent<ClothingInventory>();
				
				if(ci)
				{
					ci.usesAllSkins = false;
					ci.materialsFolderSuffix = materialSuffixes[Random.Range(0, materialSuffixes.Length)];
				}
			}
			

			
			AgentPathing ap = t.GetComponent<AgentPathing>();
			if(ap != null)
			{
				if(civsShouldBeFearless)
				{
					ap.fearless = true;
				}

				ap.parentCrowdSpawner = this;
			}
			
			if(shouldAllLookAtPoint)
			{
				// Aims at the target's x and z at the civilian's own height, so it turns only
				// about the vertical axis. For a target at (5, 2, 3) and a civilian at height 1,
				// it looks at (5, 1, 3).
				civObj.transform.LookAt(new Vector3(0, civObj.transform.position.y, 0) + Vector3.Scale(pointToLookAt.transform.position, new Vector3(1, 0, 1)));
			}
			else if (shouldRandomiseLookPoint) 
			{
				Vector3 randomPoint = civObj.transform.position + Random.insideUnitSphere;
				civObj.transform.LookAt(new Vector3(0, civObj.transform.position.y, 0) + Vector3.Scale(randomPoint, new Vector3(1, 0, 1)));
			}

			spawnedCivs.Add(t.gameObject);
		}
		
		
	}


	public void setCivsNoLongerFearless()
	{
		for (int i = 0; i < spawnedCivs.Count; i ++) 
		{
			GameObject go = spawnedCivs[i];

			AgentPathing ap = go.GetComponent<AgentPathing>();
			if(ap)
			{
				ap.fearless = false;
			}

		}

	}
}
