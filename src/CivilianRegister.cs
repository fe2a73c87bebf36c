/*
 * Manages a fixed set of civilian slots, each a culling bounding sphere paired with a
 * CivSphereDetails record, and attaches pooled agent armatures only to slots the main camera can
 * see. Start gathers the tagged waypoints and spawners. Coroutines then group waypoints by area,
 * pre-instantiate the agent pool and build the spawner spheres, and finally call beginCivLoop,
 * which creates the slots and their culling group. Culling callbacks only queue slot indices; two
 * per-frame coroutines drain those queues into updateSpheresBasedOnEvent. That method reveals a
 * slot by binding an agent and restoring its saved state, or hides it by saving that state and
 * returning the agent to the pool. Repeating invokes feed the visible and panicked counts to the
 * sound controller and periodically move a pooled agent's slot onto a visible spawner.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class CivilianRegister : MonoBehaviour
{
    /// <summary>
    /// Static handle assigned in Awake; if several instances exist, the one that wakes last is the
    /// one stored here.
    /// </summary>
    public static CivilianRegister shared;

    public GameObject civilianPrefab;
    public GameObject civilianParent;

    public AudioMixerSnapshot[] snapShots;
    public AudioMixer crowdMixer;

    /// <summary>
    /// Every agent armature this register has instantiated, both the pre-built pool and any created
    /// on reveal; its count caps on-demand instantiation at maximumOnScreenCivilians.
    /// </summary>
    public List<AgentPathing> civilianArray = new List<AgentPathing>();
    [HideInInspector]
    public GameObject[] civilianSpawnPositions;
    [HideInInspector]
    public GameObject[] civilianDespawnPositions;
    [HideInInspector]
    public GameObject[] pathTargets;
    [HideInInspector]
    public int numberOfVisibleCivs;
    public int numberOfVisiblePanickedCivs;

    [HideInInspector]
    public int numberOfCiviliansToSpawn;
    [HideInInspector]
    public bool civilianCanSpawn;
    [HideInInspector]
    public WantedSystem wantedScript;

    [HideInInspector]
    public float panicRatio;

    [HideInInspector]
    public float[] crowdWeights;

    [HideInInspector]
    public BoundingSphere[] spheres;
    [HideInInspector]
    public BoundingSphere[] spawnerSpheres;
    public CivSphereDetails[] civSpheres;
    [HideInInspector]
    public SpawnBoundingSphere[] spawnSphereDetails;
    [HideInInspector]
    public CullingGroup civilianCullGroup;
    [HideInInspector]
    public CullingGroup spawnCullGroup;
    /// <summary>
    /// Where hidden and reset agents are parked; Start falls back to this GameObject when it is
    /// unset.
    /// </summary>
    public GameObject hiddenGatherPointObject;

    [HideInInspector]
    public List<CivilianSpawner> visibleSpawners = new List<CivilianSpawner>();

    /// <summary>
    /// Slot indices waiting to be revealed or hidden; sphereStateChanged keeps any index in at most
    /// one of the two lists.
    /// </summary>
    public List<int> indiciesBeingAdded = new List<int>();
    public List<int> indiciesBeingRemoved = new List<int>();
    /// <summary>
    /// Starts true and is read only by checkOnScreenCountAndBalance.
    /// </summary>
    private bool shouldRespawnAsPerScreenBalance = true;

    /// <summary>
    /// Filled by the one-shot distance check in sphereStateChanged and emptied by clearNoCivZone.
    /// </summary>
    public List<int> boundingSphereIndiciesToRemainHidden = new List<int>();

    /// <summary>
    /// Pool of agents not bound to a visible slot; reveals take from it and hides return to it.
    /// </summary>
    public List<AgentPathing> reuseableCivs = new List<AgentPathing>();

    private bool finishedLoadingWayPoints;
    private bool finisedLoadingSpawnSpheres;

    [HideInInspector]
    public int numberOfWayPointsToFinishLoading;
    [HideInInspector]
    public int numberOfSpawnersToFinishLoading;
    [HideInInspector]
    public Dictionary<int, GameObject[]> areaPathTargets = new Dictionary<int, GameObject[]>();

    /// <summary>
    /// Set once both loading counters have reached zero.
    /// </summary>
    public bool shouldUseCachedPaths;

    /// <summary>
    /// One-shot request, consumed by the next culling event, to collect the slots inside boxBounds.
    /// </summary>
    private bool distanceCheck;
    [HideInInspector]
    public bool someCivsHidden;
    public Bounds boxBounds;
    private Vector3 boxCenter;
    private float newDistanceBand;

    void Awake()
    {
        // Assigned in Awake so the handle exists before any other script's Start runs.
        shared = this;
    }

    // Use this for initialization
    void Start()
    {
        if (hiddenGatherPointObject == null)
        {
            hiddenGatherPointObject = gameObject;
        }
        // All waypoint and spawner lookups below are done once, so objects tagged later are not
        // picked up.
        pathTargets = GameObject.FindGameObjectsWithTag("CivilianWaypoint");

        // Mixer updates start at once and run throughout loading, reading zero counts until slots
        // start revealing.
        InvokeRepeating("updateMixerBlend", 0f, .2f);

        civilianSpawnPositions = GameObject.FindGameObjectsWithTag("AgentSpawner");
        civilianDespawnPositions = GameObject.FindGameObjectsWithTag("AgentSpawner");
        civilianParent = GameObject.Find("/01_Characters/Agents/Agents_People");
        numberOfCiviliansToSpawn = ApplicationModel.singlePlayerCivilianTotal;
        // Scenes other than Main_StartingArea use the multiplayer slot count in place of the
        // single-player total.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Main_StartingArea")
        {
            numberOfCiviliansToSpawn = ApplicationModel.multiplayerCivilianCount;
        }
        wantedScript = GetComponent<WantedSystem>();

        finishedLoadingWayPoints = false;
        finisedLoadingSpawnSpheres = false;

        if (null != ScenePostLoadInitManager.Instance)
        {
            // One tick per waypoint, per spawner and per pre-built agent, matching the
            // setTickForBehaviour calls the loading coroutines make.
            int registryTicks = pathTargets.Length + civilianSpawnPositions.Length + ApplicationModel.maximumOnScreenCivilians;
            ScenePostLoadInitManager.Instance.addBehaviourToWaitFor(this, registryTicks);
        }

        // The pool and spawner coroutine ends by calling beginCivLoop, so slots and culling start
        // only after the pool exists.
        StartCoroutine(asynchronouslyLoadWayPointData());
        StartCoroutine(asynchronouslySpawnSphereData());
        StartCoroutine(processCivilianPopIns());
        StartCoroutine(processCivilianPopOuts());
    }

    /// <summary>
    /// Starts the periodic count and balance updates and builds one slot per civilian with a
    /// culling group on the main camera.
    /// </summary>
    private void beginCivLoop()
    {
        InvokeRepeating("updateNumberOfVisibleCivs", 0.0f, 0.1f);
        // Balancing waits two seconds, then runs every 0.3 seconds.
        InvokeRepeating("checkOnScreenCountAndBalance", 2.0f, 0.3f);
        civilianCanSpawn = true;
        // Both branches build the same state: a culling group, sized arrays, one placeholder per
        // slot and the callback.
        if (ApplicationModel.gameType == GameType.singlePlayer)
        {
            civilianCullGroup = new CullingGroup();
            civilianCullGroup.targetCamera = Camera.main;
            spheres = new BoundingSphere[numberOfCiviliansToSpawn];
            civSpheres = new CivSphereDetails[numberOfCiviliansToSpawn];
            for (int i = 0; i < numberOfCiviliansToSpawn; i++)
            {
                spawnPlaceHolderAtRandomWaypoint(i);
            }
            // SetBoundingSpheres stores a reference to spheres, so later writes through
            // moveSphereAtIndex or simpleMove are seen by the group.
            civilianCullGroup.SetBoundingSpheres(spheres);
            civilianCullGroup.SetBoundingSphereCount(numberOfCiviliansToSpawn);
            civilianCullGroup.onStateChanged = sphereStateChanged;
        }
        else
        { //this is a multiplayer round start
            civilianCullGroup = new CullingGroup();
            civilianCullGroup.targetCamera = Camera.main;
            spheres = new BoundingSphere[numberOfCiviliansToSpawn];
            civSpheres = new CivSphereDetails[numberOfCiviliansToSpawn];
            for (int i = 0; i < numberOfCiviliansToSpawn; i++)
            {
                spawnPlaceHolderAtRandomWaypoint(i);
            }
            civilianCullGroup.SetBoundingSpheres(spheres);
            civilianCullGroup.SetBoundingSphereCount(numberOfCiviliansToSpawn);
            civilianCullGroup.onStateChanged = sphereStateChanged;
        }
    }

    /// <summary>
    /// Returns every active agent to the pool and rebuilds all slots and the culling group from
    /// scratch, so all civilians get new random placements.
    /// </summary>
    public void respawnAllCivs()
    {
        if (civilianCullGroup != null)
        {
            civilianCullGroup.Dispose();
            civilianCullGroup = null;
        }
        // The spawner group is rebuilt only when it already existed, so it stays null if the
        // spawner spheres have not finished loading.
        if (spawnCullGroup != null)
        {
            spawnCullGroup.Dispose();
            spawnCullGroup = null;
            // The new group re-reports visibility from scratch, so the old visible list would
            // otherwise hold stale or duplicate entries.
            visibleSpawners.Clear();
            spawnCullGroup = new CullingGroup();
            spawnCullGroup.targetCamera = Camera.main;
            spawnCullGroup.SetBoundingSpheres(spawnerSpheres);
            spawnCullGroup.SetBoundingSphereCount(civilianSpawnPositions.Length);
            spawnCullGroup.onStateChanged = spawnerSphereStateChanged;
        }
        civilianCullGroup = new CullingGroup();
        civilianCullGroup.targetCamera = Camera.main;

        // Spawner usage lists refer to slot records that are about to be discarded, so they are
        // emptied before new placeholders fill them.
        foreach (GameObject obj in civilianSpawnPositions)
        {
            CivilianSpawner spawner = obj.GetComponent<CivilianSpawner>();
            spawner.civiliansUsingSpawner.Clear();
            spawner.civSpheresUsingSpawner.Clear();
        }

        for (int i = 0; i < civSpheres.Length; i++)
        {
            CivSphereDetails sphere = civSpheres[i];
            if (sphere != null)
            {
                if (sphere.civSphere != null)
                {
                    Transform e = sphere.civSphere.transform;
                    CivilianBoundingSphere cSphere = sphere.civSphere;
                    // Only slots with an active bound agent hand that agent back; inactive ones
                    // only get their details reset.
                    if (cSphere && cSphere.sphereActive)
                    {
                        AgentPathing pathing = cSphere.civPathing;
                        // Ragdolling agents are put back under agent control before pooling, so
                        // they are reusable on the next reveal.
                        if (pathing && pathing.isRagdolling)
                        {
                            Transform rootJoint = pathing.transform.FindChild("RootJoint");
                            if (rootJoint != null)
                            {
                                AgentRagdollReactions rReaction = rootJoint.GetComponent<AgentRagdollReactions>();
                                if (rReaction)
                                {
                                    rReaction.disableRagdoll();
                                    rReaction.enableAgent();
                                }
                            }
                        }

                        cSphere.sphereActive = false;
                        cSphere.currentDetails = null;
                        // The Contains check keeps an agent from entering the pool twice.
                        if (pathing && !reuseableCivs.Contains(pathing))
                        {
                            reuseableCivs.Add(pathing);
                        }
                        e.position = hiddenGatherPointObject.transform.position;
                    }
                }
                sphere.resetSphere();
            }
        }

        // New arrays are allocated, so the old culling group's data is not reused.
        spheres = new BoundingSphere[numberOfCiviliansToSpawn];
        civSpheres = new CivSphereDetails[numberOfCiviliansToSpawn];
        for (int i = 0; i < numberOfCiviliansToSpawn; i++)
        {
            spawnPlaceHolderAtRandomWaypoint(i);
        }
        civilianCullGroup.SetBoundingSpheres(spheres);
        civilianCullGroup.SetBoundingSphereCount(numberOfCiviliansToSpawn);
        civilianCullGroup.onStateChanged = sphereStateChanged;
    }

    /// <summary>
    /// Culling groups must be disposed explicitly; the invokes and coroutines are stopped so
    /// nothing runs against a destroyed register.
    /// </summary>
    void OnDestroy()
    {
        if (civilianCullGroup != null)
        {
            civilianCullGroup.Dispose();
            civilianCullGroup = null;
        }
        if (spawnCullGroup != null)
        {
            spawnCullGroup.Dispose();
            spawnCullGroup = null;
        }

        CancelInvoke("updateMixerBlend");
        CancelInvoke("updateNumberOfVisibleCivs");
        CancelInvoke("checkOnScreenCountAndBalance");
        StopAllCoroutines();
    }

    void OnApplicationQuit()
    {
        if (civilianCullGroup != null)
        {
            civilianCullGroup.Dispose();
            civilianCullGroup = null;
        }
        if (spawnCullGroup != null)
        {
            spawnCullGroup.Dispose();
            spawnCullGroup = null;
        }
    }

    /// <summary>
    /// Runs every 0.1 seconds; negative counts from unbalanced hide events are clamped to zero
    /// before the screen count is sent to the sound controller.
    /// </summary>
    public void updateNumberOfVisibleCivs()
    {
        if (numberOfVisiblePanickedCivs < 0)
        {
            numberOfVisiblePanickedCivs = 0;
        }
        if (numberOfVisibleCivs < 0)
        {
            numberOfVisibleCivs = 0;
        }

        SoundLoopController.controller.setCivilianScreenCount(numberOfVisibleCivs);
    }

    /// <summary>
    /// Runs every 0.2 seconds. For example, 3 panicked of 12 visible gives 0.25; with no visible
    /// civilians the ratio is 0, and the value is passed through LimitToRange with bounds 0 and 1.
    /// </summary>
    public void updateMixerBlend()
    {
        if (numberOfVisibleCivs > 0)
        {
            panicRatio = (float)numberOfVisiblePanickedCivs / (float)numberOfVisibleCivs;
        }
        else
        {
            panicRatio = 0;
        }
        SoundLoopController.controller.setCivilianPanicRatio(StaticMethods.LimitToRange(panicRatio, 0, 1));
    }

    /// <summary>
    /// Relocates at most one pooled agent's slot per call, only while a spawner is visible, the
    /// visible count is under maximumOnScreenCivilians and the pool is not empty.
    /// </summary>
    public void checkOnScreenCountAndBalance()
    {
        if (visibleSpawners.Count > 0 && shouldRespawnAsPerScreenBalance && numberOfVisibleCivs < ApplicationModel.maximumOnScreenCivilians && reuseableCivs.Count > 0)
        {
            AgentPathing agent = reuseableCivs[Random.Range(0, reuseableCivs.Count)];
            CivilianBoundingSphere sphere = agent.civBoundingSphere;
            int indexInArray = sphere.sphIndex;
            // The agent's stored slot index is checked against civSpheres before it is used as an
            // index.
            if (civSpheres.Length > indexInArray)
            {
                CivilianSpawner newSpawn = visibleSpawners[Random.Range(0, visibleSpawners.Count)];
                // Equivalent to "not capped, or below the cap"; for example, with shouldStopAtMax
                // set, maxAgentsToSpawn 4 and 4 slots already listed, the spawner is skipped this
                // call.
                if (!newSpawn.shouldStopAtMax || (newSpawn.shouldStopAtMax && newSpawn.civSpheresUsingSpawner.Count < newSpawn.maxAgentsToSpawn))
                {
                    newSpawn.civSpheresUsingSpawner.Add(civSpheres[indexInArray]);
                    civSpheres[indexInArray].isOnPath = false;
                    civSpheres[indexInArray].civSpawner = newSpawn;
                    sphere.sphereActive = false;
                    // Marking the pooled agent as pending lets the reveal path reuse this same
                    // agent for the slot.
                    civSpheres[indexInArray].pendingCivSphere = sphere;
                    // Moving the sphere onto a visible spawner lets the culling group report it
                    // visible, which queues the reveal.
                    moveSphereAtIndex(indexInArray, newSpawn.transform.position);
                }
            }
        }
    }

    /// <summary>
    /// Unbinds the dead agent from its slot, returns it to the pool and parks the slot's sphere at
    /// the hidden gather point.
    /// </summary>
    public void processDeadAgent(CivilianBoundingSphere civSphere)
    {
        if (civSphere)
        {
            resetCivAndSphere(civSphere.sphIndex);
            moveSphereAtIndex(civSphere.sphIndex, hiddenGatherPointObject.transform.position);
        }
    }

    /// <summary>
    /// Linear scan with -1 as the not-yet-set marker; the first spawner seeds the distance and
    /// returns null when the array is empty.
    /// </summary>
    public GameObject getClosestDespawnToPoint(Vector3 position)
    {
        GameObject closest = null;
        float closestDistance = -1;
        foreach (GameObject p in civilianSpawnPositions)
        {
            if (closestDistance == -1)
            {
                closestDistance = Vector3.Distance(p.transform.position, position);
                closest = p;
            }
            else
            {
                float distToP = Vector3.Distance(p.transform.position, position);
                if (distToP < closestDistance)
                {
                    closestDistance = distToP;
                    closest = p;
                }
            }
        }
        return closest;
    }

    public GameObject randomDespawnPoint()
    {
        // Random.Range with integers excludes the upper bound, so any index is valid; the array
        // must hold at least one entry.
        int rand = Random.Range(0, civilianDespawnPositions.Length);
        return civilianDespawnPositions[rand];
    }

    /// <summary>
    /// Prefers a random visible spawner and falls back to the spawner nearest the current player
    /// when none are visible.
    /// </summary>
    public GameObject randomVisibleSpawnPoint()
    {
        GameObject newTarget = null;
        if (visibleSpawners.Count > 0)
        {
            int randVis = Random.Range(0, visibleSpawners.Count);
            newTarget = visibleSpawners[randVis].gameObject;
        }
        if (newTarget == null)
        {
            newTarget = getClosestDespawnToPoint(PlayerMovement.current.transform.position);
        }
        return newTarget;
    }

    public GameObject randomSpawnPoint()
    {
        int rand = Random.Range(0, civilianSpawnPositions.Length);
        return civilianSpawnPositions[rand];
    }

    /// <summary>
    /// Fills slot placeholderIndex with a record and a sphere at a random waypoint in the area of a
    /// random spawner that still has room.
    /// </summary>
    public void spawnPlaceHolderAtRandomWaypoint(int placeholderIndex)
    {
        int spawnPos = Random.Range(0, civilianSpawnPositions.Length);

        GameObject spawnPoint = civilianSpawnPositions[spawnPos];
        CivilianSpawner cSpawner = spawnPoint.GetComponent<CivilianSpawner>();
        int tick = 0;
        int maxTick = 10;
        if (cSpawner != null)
        {
            // A spawner has room when it is uncapped or its listed slot count is below
            // maxAgentsToSpawn.
            bool spawnAvailable = (!cSpawner.shouldStopAtMax || (cSpawner.shouldStopAtMax && cSpawner.civSpheresUsingSpawner.Count < cSpawner.maxAgentsToSpawn));
            // Up to ten more random draws are made when the first spawner is full.
            while (!spawnAvailable && tick < maxTick)
            {
                tick++;
                spawnPos = Random.Range(0, civilianSpawnPositions.Length);
                spawnPoint = civilianSpawnPositions[spawnPos];
                cSpawner = spawnPoint.GetComponent<CivilianSpawner>();
                spawnAvailable = (!cSpawner.shouldStopAtMax || (cSpawner.shouldStopAtMax && cSpawner.civSpheresUsingSpawner.Count < cSpawner.maxAgentsToSpawn));
                // After the tenth failed draw, the last drawn spawner's cap is raised by one and
                // it is used anyway.
                if (tick == maxTick && !spawnAvailable)
                {
                    cSpawner.maxAgentsToSpawn += 1;
                    Debug.Log("force the wors");
                }
            }
        }

        CivilianWaypoint targetWaypoint = null;
        // The waypoint is taken from the chosen spawner's area, so the slot starts in the same
        // area as its spawner.
        Transform targetTransform = WayPointRegistry.registry.getRandomWayPointForArea(cSpawner.areaId);

        if (targetTransform != null)
        {
            targetWaypoint = targetTransform.GetComponent<CivilianWaypoint>();
        }
        // Without a waypoint the slot's record and sphere stay at their defaults;
        // updateSpheresBasedOnEvent ignores slots with null records.
        if (targetWaypoint != null)
        {
            civSpheres[placeholderIndex] = new CivSphereDetails();
            // The faction comes from the spawner object's FactionDetails, when it has one.
            FactionDetails fDetails = spawnPoint.GetComponent<FactionDetails>();
            if (fDetails != null)
            {
                Faction f = fDetails.faction;
                civSpheres[placeholderIndex].civFaction = f;
                civSpheres[placeholderIndex].hasFaction = true;
            }
            if (cSpawner != null)
            {
                civSpheres[placeholderIndex].civSpawner = cSpawner;
            }
            civSpheres[placeholderIndex].startingWaypoint = targetWaypoint;
            Vector3 pos = targetWaypoint.transform.position + new Vector3((Random.value >= 0.5 ? -1 : 1) * Random.Range(2, 10), (Random.value >= 0.5 ? -1 : 1) * Random.Range(2, 3), (Random.value >= 0.5 ? -1 : 1) * Random.Range(2, 10));
            // The sphere sits on the waypoint with radius 2.
            spheres[placeholderIndex] = new BoundingSphere(targetWaypoint.transform.position, 2f);

        }
    }

    /// <summary>
    /// Closed-area spawners get only their area's waypoints; any other spawner, including null,
    /// gets the open-area list under key 0.
    /// </summary>
    public GameObject[] getPathTargetsForSpawner(CivilianSpawner originSpawn)
    {
        if (originSpawn && originSpawn.inClosedArea)
        {
            return areaPathTargets[originSpawn.areaId];
        }
        else
        {
            return areaPathTargets[0];
        }
    }
    /// <summary>
    /// Culling callback: it only queues indices, and the per-frame coroutines do the work later. A
    /// slot that flips visible then invisible before being processed ends up only in the removal
    /// queue.
    /// </summary>
    void sphereStateChanged(CullingGroupEvent evt)
    {
        if (evt.hasBecomeVisible)
        {
            if (indiciesBeingAdded.IndexOf(evt.index) < 0)
            {
                indiciesBeingAdded.Add(evt.index);
            }
            indiciesBeingRemoved.Remove(evt.index);
        }
        if (evt.hasBecomeInvisible)
        {
            if (indiciesBeingRemoved.IndexOf(evt.index) < 0)
            {
                indiciesBeingRemoved.Add(evt.index);
            }
            indiciesBeingAdded.Remove(evt.index);
        }
        // The distance check runs inside the next culling event after
        // removeSpheresFromInsideBoxCollider, not when that method is called.
        if (distanceCheck)
        {
            distanceCheck = false;

            // At most 1000 indices are collected.
            int[] indiciesFound = new int[1000];
            int results = 0;
            // This overload returns slots in distance band 0, meaning within the box's
            // half-diagonal of the reference point, whether visible or not.
            results = civilianCullGroup.QueryIndices(0, indiciesFound, 0);
            for (int i = 0; i < results; i++)
            {
                BoundingSphere sp = spheres[indiciesFound[i]];
                // The band is a sphere around the box, so slots in the band but outside the box
                // itself are skipped.
                if (boxBounds.Contains(sp.position))
                {
                    boundingSphereIndiciesToRemainHidden.Add(indiciesFound[i]);
                }
            }
            someCivsHidden = true;
        }
    }

    /// <summary>
    /// Reveals (true) or hides (false) slot index, moving an agent in or out of the pool and
    /// copying state between the agent and the slot's CivSphereDetails.
    /// </summary>
    void updateSpheresBasedOnEvent(bool becameVisible, int index)
    {
        if (becameVisible)
        {
            BoundingSphere sp = spheres[index];
            // Slots inside the no-civilian box stay as they are while the zone is active.
            if (someCivsHidden && boxBounds.Contains(sp.position))
            {
                return;
            }
            CivSphereDetails details = civSpheres[index];
            if (details == null)
            {
                return;
            }
            // The count rises once the record exists, before it is known whether an agent will be
            // bound.
            numberOfVisibleCivs += 1;
            Transform armature = null;
            bool sphereRequiresNewAgent = false;
            // Agent choice when the slot has none: first its own pending agent if still inactive
            // and unclaimed, then the front of the pool, then a new instance if civilianArray is
            // under maximumOnScreenCivilians.
            if (details.civSphere == null)
            {
                if (details.pendingCivSphere != null && !details.pendingCivSphere.sphereActive && details.pendingCivSphere.currentDetails == null)
                {
                    AgentPathing depAgent = details.pendingCivSphere.civPathing;
                    reuseableCivs.Remove(depAgent);
                    armature = depAgent.transform;
                }
                else
                {
                    if (reuseableCivs.Count > 0)
                    {
                        AgentPathing agt = reuseableCivs[0];
                        reuseableCivs.Remove(reuseableCivs[0]);
                        if (agt != null)
                        {
                            armature = agt.transform;
                        }
                    }
                    else
                    {
                        if (civilianArray.Count < ApplicationModel.maximumOnScreenCivilians)
                        {
                            sphereRequiresNewAgent = true;
                            GameObject newArmature = Instantiate(civilianPrefab, sp.position, Quaternion.identity) as GameObject;
                            armature = newArmature.transform.Find("Armature");
                            newArmature.transform.parent = civilianParent.transform;
                            civilianArray.Add(armature.GetComponent<AgentPathing>());
                        }
                    }
                }
            }
            if (armature != null)
            {
                NavMeshHit hit;
                // Searches within 5 units of the sphere for any NavMesh area; if none is found,
                // the agent is not placed.
                if (NavMesh.SamplePosition(sp.position, out hit, 5f, -1))
                {
                    // The pending link is cleared because the slot is about to own this agent
                    // directly.
                    details.pendingCivSphere = null;
                    armature.position = hit.position;
                    AgentPathing civPath = armature.GetComponent<AgentPathing>();
                    if (civPath)
                    {
                        civPath.body.detectCollisions = true;
                        civPath.thisCollider.enabled = true;
                        civPath.civAnim.enabled = true;
                        FactionDetails agentFaction = civPath.faction;
                        // The details are removed from the agent's previous origin spawner list
                        // and added to the new spawner's list only when the two differ.
                        if (details.civSpawner != null)
                        {
                            if (civPath.originSpawn != null)
                            {
                                civPath.originSpawn.civSpheresUsingSpawner.Remove(details);
                                if (civPath.originSpawn != details.civSpawner)
                                {
                                    civPath.originSpawn = details.civSpawner;
                                    civPath.originSpawn.civSpheresUsingSpawner.Add(details);
                                }
                            }
                            else
                            {
                                civPath.originSpawn = details.civSpawner;
                            }
                            FactionDetails spawnerFaction = details.civSpawner.faction;
                            // A non-Civilian spawner faction overrides the slot's faction; a
                            // Civilian spawner clears it.
                            if (spawnerFaction.faction != Faction.Civilian)
                            {
                                details.hasFaction = true;
                                details.civFaction = spawnerFaction.faction;
                            }
                            else
                            {
                                details.hasFaction = false;
                            }
                            if (details.startingWaypoint != null)
                            {
                                civPath.startingWayPoint = details.startingWaypoint;
                            }
                        }
                        ClothingInventory clo = civPath.clothing;
                        // Clothing is rebuilt for the slot's faction; the rebuild is skipped for
                        // an agent instantiated in this call.
                        if (details.hasFaction)
                        {
                            Faction f = details.civFaction;
                            if (clo != null)
                            {
                                clo.shouldOverwriteFaction = true;
                                clo.factionIntToPreset = (int)f;
                                if (!sphereRequiresNewAgent)
                                {
                                    clo.reInitClothing();
                                }
                            }
                        }
                        else if (agentFaction.faction != Faction.Civilian)
                        {
                            clo.shouldOverwriteFaction = false;
                            agentFaction.faction = Faction.Civilian;
                            clo.reInitClothing();
                        }

                        // The two-way link between the agent's bounding sphere and the record lets
                        // later hide and reset calls find each other.
                        CivilianBoundingSphere civSphere = civPath.civBoundingSphere;
                        if (civSphere)
                        {
                            details.civSphere = civSphere;
                            civSphere.currentDetails = details;
                            civSphere.setSphereIndex(index);
                        }

                        civPath.agentEnabled = true;
                        // Leaving slots come back panicked on the PanicAgent layer and add to the
                        // panicked count that updateMixerBlend reads.
                        if (details.isLeaving)
                        {
                            armature.gameObject.layer = LayerMask.NameToLayer("PanicAgent");
                            civPath.isPanicked = true;
                            civPath.isLeaving = true;
                            numberOfVisiblePanickedCivs += 1;
                        }
                        else
                        {
                            armature.gameObject.layer = LayerMask.NameToLayer("Agents");
                            civPath.isPanicked = false;
                            civPath.isLeaving = false;
                        }

                        // A saved activity is resumed only when the slot is not leaving; otherwise
                        // the activity is cleared.
                        if (details.busyWithActivity && !details.isLeaving)
                        {
                            civPath.busyWithActivity = true;
                            civPath.activity = details.activityBusyWith;
                            civPath.activity.agentCurrentlyUsing = armature.gameObject;
                            if (civPath.activity.activityLocationObject != null)
                            {
                                civPath.goToOtherActivity(civPath.activity.activityLocationObject.transform.position);
                            }
                        }
                        else
                        {
                            civPath.busyWithActivity = false;
                            civPath.activity = null;
                            if (!details.isOnPath)
                            {
                                civPath.beginHunters();
                            }
                        }

                        NavMeshAgent meshAgent = civPath.agent;
                        if (meshAgent)
                        {
                            // A ragdolling agent is restored before its NavMeshAgent is
                            // re-enabled.
                            if (civPath.isRagdolling)
                            {
                                Transform rootJoint = civPath.transform.FindChild("RootJoint");
                                if (rootJoint != null)
                                {
                                    AgentRagdollReactions rReaction = civPath.reactions.ragReact;
                                    if (rReaction)
                                    {
                                        rReaction.disableRagdoll();
                                        rReaction.enableAgent();
                                    }
                                }
                            }

                            meshAgent.enabled = true;
                            // Leaving agents run; all others walk.
                            if (details.isLeaving)
                            {
                                meshAgent.speed = civPath.runSpeed;
                            }
                            else
                            {
                                meshAgent.speed = civPath.walkSpeed;
                            }
                            if (!details.busyWithActivity && meshAgent.isOnNavMesh)
                            {
                                if (details.isOnPath)
                                {
                                    // Only a complete saved path is restored; invalid or partial
                                    // paths are dropped.
                                    if (details.path != null && details.path.status != NavMeshPathStatus.PathInvalid && details.path.status != NavMeshPathStatus.PathPartial)
                                    {
                                        meshAgent.SetPath(details.path);
                                    }
                                }
                                else
                                {
                                    civPath.beginHunters();
                                }
                            }
                        }
                        else
                        {
                            Debug.Log("REVEALING:No NavMeshAgent on civArm?");
                        }
                    }
                    else
                    {
                        Debug.Log("REVEALING:No Pathing on civArm?");
                    }
                }
            }
        }
        else
        {
            // Hide branch: saves the bound agent's state into the slot's record and parks the
            // agent.
            BoundingSphere sp = spheres[index];
            if (someCivsHidden && boxBounds.Contains(sp.position))
            {
                return;
            }
            if (civSpheres[index] == null)
            {
                return;
            }
            // Lowered once the slot has a record, whether or not an agent is bound to it.
            numberOfVisibleCivs -= 1;
            CivSphereDetails details = civSpheres[index];
            if (details.civSpawner != null)
            {
                details.civSpawner.civSpheresUsingSpawner.Remove(details);
            }
            CivilianBoundingSphere civSphere = details.civSphere;
            if (civSphere != null)
            {
                civSphere.currentDetails = null;
                Transform t = civSphere.transform;
                AgentPathing civPath = civSphere.civPathing;
                // The panicked count is lowered by layer, matching the layer set on reveal.
                if (t.gameObject.layer == LayerMask.NameToLayer("PanicAgent"))
                {
                    numberOfVisiblePanickedCivs -= 1;
                }
                // A ragdolling agent is left in the scene, still linked as the slot's agent and
                // outside the pool.
                if (!civPath.isRagdolling)
                {
                    if (civPath != null)
                    {
                        civPath.body.detectCollisions = false;
                        civPath.thisCollider.enabled = false;
                        civPath.civAnim.enabled = false;

                        if (civPath.originSpawn != null)
                        {
                            civPath.originSpawn.civSpheresUsingSpawner.Remove(details);
                        }
                        // An agent busy with an activity keeps it and is not returned to the pool;
                        // the activity is also copied into the record.
                        if (civPath.busyWithActivity && civPath.activity != null)
                        {
                            details.busyWithActivity = true;
                            details.activityBusyWith = civPath.activity;
                        }
                        else
                        {
                            details.busyWithActivity = false;
                            details.activityBusyWith = null;
                            reuseableCivs.Add(civPath);
                        }
                        civSphere.sphereActive = false;
                        // The agent stays linked as pending, so a quick re-reveal can pick the
                        // same agent back up.
                        details.pendingCivSphere = details.civSphere;
                        details.civSphere = null;


                        FactionDetails agentFaction = civPath.faction;
                        if (agentFaction.faction == Faction.Civilian)
                        {
                            details.hasFaction = false;
                            details.civFaction = Faction.Civilian;
                        }
                        else
                        {
                            details.hasFaction = true;
                            details.civFaction = agentFaction.faction;
                        }

                        if (!civPath.agentsWerePaused)
                        {
                            civPath.agentsWerePaused = true;
                        }

                        // Panicked or leaving agents are saved as leaving, so they come back
                        // running on the next reveal.
                        if (civPath.isPanicked == true || civPath.isLeaving == true)
                        {
                            details.isLeaving = true;
                        }
                        else
                        {
                            details.isLeaving = false;
                        }
                        civPath.agentEnabled = false;
                        NavMeshAgent meshAgent = civPath.agent;
                        if (meshAgent)
                        {
                            // The current path and the real time of hiding are stored on the
                            // record and the pending sphere, so movement can be resumed later.
                            if (meshAgent.hasPath)
                            {
                                if (details.pendingCivSphere != null)
                                {
                                    details.pendingCivSphere.isOnPath = true;
                                    details.pendingCivSphere.path = meshAgent.path;
                                    details.pendingCivSphere.timeSinceHidden = Time.realtimeSinceStartup;
                                }
                                details.isOnPath = true;
                                details.path = meshAgent.path;
                            }
                            else
                            {
                                if (details.pendingCivSphere != null)
                                {
                                    details.pendingCivSphere.isOnPath = false;
                                    details.pendingCivSphere.path = null;
                                    details.pendingCivSphere.timeSinceHidden = Time.realtimeSinceStartup;
                                }
                                details.isOnPath = false;
                                details.path = null;
                            }
                            meshAgent.enabled = false;
                        }
                        else
                        {
                            Debug.Log("HIDING:No NavMeshAgent on civArm?");
                        }
                    }
                    else
                    {
                        Debug.Log("HIDING:No Pathing on civArm?");
                    }
                    // Parked at the gather point whether or not pathing components were found.
                    t.position = hiddenGatherPointObject.transform.position;
                }
            }
        }
    }

    /// <summary>
    /// Keeps visibleSpawners in step with the spawner culling group through each spawner's
    /// SpawnBoundingSphere entry.
    /// </summary>
    void spawnerSphereStateChanged(CullingGroupEvent evt)
    {
        if (evt.hasBecomeVisible)
        {
            visibleSpawners.Add(spawnSphereDetails[evt.index].associatedSpawner);
        }
        if (evt.hasBecomeInvisible)
        {
            visibleSpawners.Remove(spawnSphereDetails[evt.index].associatedSpawner);
        }
    }
    /// <summary>
    /// Unbinds a slot's agent, returns it to the pool and resets the record; the visible and
    /// panicked counters are left unchanged. The slot must have a record.
    /// </summary>
    void resetCivAndSphere(int index)
    {
        CivSphereDetails details = civSpheres[index];
        CivilianBoundingSphere civSphere = details.civSphere;
        if (civSphere != null)
        {
            Transform t = civSphere.transform;
            AgentPathing civPath = civSphere.civPathing;
            if (civPath != null)
            {
                if (civPath.originSpawn != null)
                {
                    civPath.originSpawn.civSpheresUsingSpawner.Remove(details);
                }

                civSphere.sphereActive = false;
                civSphere.currentDetails = null;
                reuseableCivs.Add(civPath);
                details.resetSphere();
                if (!civPath.agentsWerePaused)
                {
                    civPath.agentsWerePaused = true;
                }
                details.isLeaving = false;
                civPath.agentEnabled = false;
                // The NavMeshAgent is taken from the sphere's own transform here, not through
                // civPath.agent.
                NavMeshAgent meshAgent = t.GetComponent<NavMeshAgent>();
                if (meshAgent)
                {
                    details.isOnPath = false;
                    details.path = null;
                    meshAgent.enabled = false;
                }
                else
                {
                    Debug.Log("HIDING:No NavMeshAgent on civArm?");
                }
            }
            else
            {
                Debug.Log("HIDING:No Pathing on civArm?");
            }
            t.position = hiddenGatherPointObject.transform.position;
        }
    }

    /// <summary>
    /// Because the culling group holds this array by reference, the new position affects visibility
    /// from the next cull.
    /// </summary>
    public void moveSphereAtIndex(int index, Vector3 position)
    {
        spheres[index].position = position;
    }

    /// <summary>
    /// Places a slot's sphere at the point reached after moving speed times elapsed along the path
    /// corners. For example, corners (0,0,0), (10,0,0), (10,0,10) with speed 2 and elapsed 7 give
    /// 14: the first segment uses 10, leaving 4, so the sphere lands at (10,0,4). Past the path's
    /// end the sphere is not moved.
    /// </summary>
    public void simpleMove(NavMeshPath path, float elapsed, int thisSphere, float speed)
    {
        if (path == null) { return; }
        float distFromStart = speed * elapsed;
        for (int i = 0; i < path.corners.Length - 1; i++)
        {
            float cornerDistance = Vector3.Distance(path.corners[i], path.corners[i + 1]);
            if (cornerDistance < distFromStart)
            {
                distFromStart -= cornerDistance;
            }
            else
            {
                //This is the segment we want
                Vector3 simplePoint = Vector3.Lerp(path.corners[i], path.corners[i + 1], distFromStart / cornerDistance);
                spheres[thisSphere].position = simplePoint;
                break;
            }
        }

    }

    /// <summary>
    /// Sets up a no-civilian zone for the box, which the next culling event applies.
    /// </summary>
    public void removeSpheresFromInsideBoxCollider(BoxCollider box)
    {
        // The box's local center offset is added to its transform position; rotation and scale are
        // not applied.
        Vector3 center = box.center + box.transform.position;
        Debug.DrawRay(center, 10f * Vector3.up, Color.red, 20f);
        if (civilianCullGroup != null)
        {
            civilianCullGroup.SetDistanceReferencePoint(center);
            float newBandDist;
            Vector3 bosSize;
            Vector3 v3 = box.size;
            bosSize = new Vector3(v3.x / 2f, box.size.y / 2f, box.size.z / 2f);
            newBandDist = bosSize.magnitude;
            // For a box of size 4 by 2 by 4 the half extents are (2,1,2), so band 0 reaches out to
            // distance 3.
            civilianCullGroup.SetBoundingDistances(new float[] { newBandDist, Mathf.Infinity });
            distanceCheck = true;
            // boxBounds is axis-aligned and uses the collider's unscaled size.
            boxBounds = new Bounds(center, box.size);
            boxCenter = center;
            newDistanceBand = newBandDist;
        }
    }

    //pretty self explanitory
    public void clearNoCivZone()
    {
        // Only the flags, the stored center and the hidden-index list are reset; the culling
        // group's distance reference point and bands keep the values last set.
        distanceCheck = false;
        someCivsHidden = false;
        boxCenter = Vector3.zero;
        boundingSphereIndiciesToRemainHidden.Clear();
    }

    /// <summary>
    /// Groups waypoints by area into areaPathTargets, then counts the waypoints that will report
    /// back through wayPointFinishedLoadingPaths, yielding as it goes.
    /// </summary>
    IEnumerator asynchronouslyLoadWayPointData()
    {
        if (pathTargets.Length > 0)
        {
            Dictionary<int, List<GameObject>> growingList = new Dictionary<int, List<GameObject>>();
            // Key 0 exists from the start, so open-area waypoints, and closed ones with areaId 0,
            // always have a list to join.
            growingList[0] = new List<GameObject>();
            foreach (GameObject target in pathTargets)
            {
                CivilianWaypoint wayPoint = target.GetComponent<CivilianWaypoint>();
                if (wayPoint != null)
                {
                    if (wayPoint.inClosedArea)
                    {
                        if (!growingList.ContainsKey(wayPoint.areaId))
                        {
                            List<GameObject> firstTimeList = new List<GameObject>();
                            firstTimeList.Add(target);
                            growingList[wayPoint.areaId] = firstTimeList;
                        }
                        else
                        {
                            growingList[wayPoint.areaId].Add(target);
                        }
                    }
                    else
                    {
                        growingList[0].Add(target);
                    }
                }
            }
            foreach (KeyValuePair<int, List<GameObject>> entry in growingList)
            {
                areaPathTargets[entry.Key] = entry.Value.ToArray();
            }
        }
        // The post-increment makes i run from 0 through pathTargets.Length, one more pass than
        // there are waypoints; the extra pass only reports a tick.
        int i = -1;
        int numToDoPerFrame = 5;
        int currentFrameTick = 0;
        while (i++ < pathTargets.Length)
        {
            int frameDelay = 1;
            if (i < pathTargets.Length)
            {
                GameObject wayPoint = pathTargets[i];
                CivilianWaypoint civWayPoint = wayPoint.GetComponent<CivilianWaypoint>();
                if (civWayPoint != null)
                {
                    numberOfWayPointsToFinishLoading += 1;
                }
            }
            if (null != ScenePostLoadInitManager.Instance)
            {
                ScenePostLoadInitManager.Instance.setTickForBehaviour(this);
            }
            // Yields for one frame whenever five passes have run since the last yield.
            if (currentFrameTick >= numToDoPerFrame)
            {
                currentFrameTick = 0;
                while (frameDelay-- > 0)
                {
                    yield return false;
                }
            }
            currentFrameTick += 1;
        }
    }

    /// <summary>
    /// Pre-builds maximumOnScreenCivilians pooled agents at the gather point, then the spawner
    /// spheres and their culling group, and ends by calling beginCivLoop.
    /// </summary>
    IEnumerator asynchronouslySpawnSphereData()
    {
        // The NavMeshAgent on the prefab's Armature is disabled while copies are made, so each
        // instance starts with it off; it is turned back on after the loop.
        NavMeshAgent civPath = civilianPrefab.transform.FindChild("Armature").GetComponent<NavMeshAgent>();
        civPath.enabled = false;

        int framesToDelayMax = 5;
        int currentFrameDelay = 0;

        for (int qq = 0; qq < ApplicationModel.maximumOnScreenCivilians; qq++)
        {
            GameObject newArmature = Instantiate(civilianPrefab, hiddenGatherPointObject.transform.position, Quaternion.identity) as GameObject;
            Transform armature = newArmature.transform.Find("Armature");
            newArmature.transform.parent = civilianParent.transform;
            AgentPathing agent = armature.GetComponent<AgentPathing>();
            civilianArray.Add(agent);
            reuseableCivs.Add(agent);
            if (null != ScenePostLoadInitManager.Instance)
            {
                ScenePostLoadInitManager.Instance.setTickForBehaviour(this);
            }
            // The delay counter is shared by both loops, so yields fall roughly every five agents
            // or spawners.
            if (currentFrameDelay >= framesToDelayMax)
            {
                currentFrameDelay = 0;
                yield return false;
            }
            currentFrameDelay += 1;
        }
        civPath.enabled = true;
        spawnCullGroup = new CullingGroup();
        spawnCullGroup.targetCamera = Camera.main;
        spawnerSpheres = new BoundingSphere[civilianSpawnPositions.Length];
        spawnSphereDetails = new SpawnBoundingSphere[civilianSpawnPositions.Length];

        for (int bb = -1; ++bb < civilianSpawnPositions.Length;)
        {
            int framesToDelay = 1;
            if (bb < civilianSpawnPositions.Length)
            {
                GameObject obj = civilianSpawnPositions[bb];
                // Null spawner entries leave a default sphere and a null details entry at that
                // index.
                if (obj != null)
                {
                    CivilianSpawner spawnerScript = obj.GetComponent<CivilianSpawner>();
                    spawnSphereDetails[bb] = new SpawnBoundingSphere();
                    spawnSphereDetails[bb].associatedSpawner = spawnerScript;
                    spawnerSpheres[bb] = new BoundingSphere(civilianSpawnPositions[bb].transform.position, 2f);
                    numberOfSpawnersToFinishLoading += 1;
                }
            }
            if (null != ScenePostLoadInitManager.Instance)
            {
                ScenePostLoadInitManager.Instance.setTickForBehaviour(this);
            }
            if (currentFrameDelay >= framesToDelayMax)
            {
                currentFrameDelay = 0;
                while (framesToDelay-- > 0)
                {
                    yield return false;
                }
            }
            currentFrameDelay += 1;
        }
        spawnCullGroup.SetBoundingSpheres(spawnerSpheres);
        spawnCullGroup.SetBoundingSphereCount(civilianSpawnPositions.Length);
        spawnCullGroup.onStateChanged = spawnerSphereStateChanged;


        // Slots are created only here, after the pool and spawner culling are ready.
        beginCivLoop();
    }

    /// <summary>
    /// Each call lowers the waypoint counter; cached paths are enabled once this and the spawner
    /// counter have both reached zero.
    /// </summary>
    public void wayPointFinishedLoadingPaths()
    {
        numberOfWayPointsToFinishLoading -= 1;
        if (numberOfWayPointsToFinishLoading <= 0)
        {
            finishedLoadingWayPoints = true;
        }
        if (finishedLoadingWayPoints && finisedLoadingSpawnSpheres)
        {
            shouldUseCachedPaths = true;
        }
    }

    /// <summary>
    /// Counterpart of wayPointFinishedLoadingPaths for the spawner counter.
    /// </summary>
    public void spawnerFinishedLoadingPaths()
    {
        numberOfSpawnersToFinishLoading -= 1;
        if (numberOfSpawnersToFinishLoading <= 0)
        {
            finisedLoadingSpawnSpheres = true;
        }
        if (finishedLoadingWayPoints && finisedLoadingSpawnSpheres)
        {
            shouldUseCachedPaths = true;
        }
    }

    /// <summary>
    /// Reveals at most one queued slot per frame, spreading agent setup over frames; the index is
    /// also dropped from the removal queue.
    /// </summary>
    IEnumerator processCivilianPopIns()
    {
        while (true)
        {
            if (indiciesBeingAdded.Count > 0)
            {
                updateSpheresBasedOnEvent(true, indiciesBeingAdded[0]);
                indiciesBeingRemoved.Remove(indiciesBeingAdded[0]);
                indiciesBeingAdded.RemoveAt(0);
            }
            yield return null;
        }
    }
    /// <summary>
    /// Hides at most one queued slot per frame, independent of the reveal coroutine; the index is
    /// also dropped from the add queue.
    /// </summary>
    IEnumerator processCivilianPopOuts()
    {
        while (true)
        {
            if (indiciesBeingRemoved.Count > 0)
            {
                updateSpheresBasedOnEvent(false, indiciesBeingRemoved[0]);
                indiciesBeingAdded.Remove(indiciesBeingRemoved[0]);
                indiciesBeingRemoved.RemoveAt(0);
            }
            yield return null;
        }
    }
}
