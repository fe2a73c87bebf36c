using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows or hides CulledAreas from two sources: the player's current AreaCullingZone and which of
/// each area's bounding spheres the camera sees. shared holds the last instance that ran Awake.
/// </summary>
public class AreaCullingController : MonoBehaviour
{
    public CullingGroup cullingGroup;
    public BoundingSphere[] spheres;
    public AreaCullingZone zonePlayersIn;
    public List<CulledArea> currentlyVisibleAreas = new List<CulledArea>();
    public List<CulledArea> allAreas = new List<CulledArea>();
    public List<CulledArea> areasWaitingToHide = new List<CulledArea>();
    public List<CulledArea> edgeAreasWaitingToHide = new List<CulledArea>();
    public List<AreaCullingBoundSphere> allBoundSpheres = new List<AreaCullingBoundSphere>();
    public List<MonoBehaviour> observersRequiringAllOn = new List<MonoBehaviour>();
    public bool showingAll;
    public static AreaCullingController shared;


    void Awake()
    {
        shared = this;

        GameObject[] cullAreaObjects = GameObject.FindGameObjectsWithTag("CulledArea");

        foreach (GameObject cullAreaObject in cullAreaObjects)
        {
            CulledArea area = cullAreaObject.GetComponent<CulledArea>();

            if (area)
            {
                allAreas.Add(area);
                // Every area starts listed as visible.
                currentlyVisibleAreas.Add(area);
            }
        }
    }

    void Start()
    {
        setUpBoundingSpheres();

        // Each queue hides one area per tick, every 0.7 s for areas and every 0.5 s for edge
        // areas, so the hiding cost is spread over time.
        InvokeRepeating("regularlyCheckToSeeIfAreaNeedsToBeSwitchedOff", 0.7f, 0.7f);
        InvokeRepeating("regularlyCheckToSeeIfEdgeAreaNeedsToBeSwitchedOff", 0.5f, 0.5f);
    }

    void OnDestroy()
    {
        if (cullingGroup != null)
        {
            cullingGroup.Dispose();
            cullingGroup = null;
        }

        CancelInvoke();
    }

    void setUpBoundingSpheres()
    {
        for (int i = 0; i < allAreas.Count; i++)
        {
            CulledArea curArea = allAreas[i];

            if (curArea != null)
            {
                // All areas' spheres are flattened into one list. A position in allBoundSpheres
                // equals the culling event index.
                foreach (AreaCullingBoundSphere areaBoundingSphere in curArea.sphereMarkers)
                {
                    if (areaBoundingSphere != null)
                    {
                        allBoundSpheres.Add(areaBoundingSphere);
                    }
                }
            }
        }

        //this must be done after grabbing visible and hidden areas because SetBoundingSphereCount() enables the culling group and the script won't get called
        cullingGroup = new CullingGroup();
        cullingGroup.targetCamera = Camera.main;
        spheres = new BoundingSphere[allBoundSpheres.Count];
        cullingGroup.SetBoundingSpheres(spheres);
        cullingGroup.SetBoundingSphereCount(allBoundSpheres.Count);
        cullingGroup.onStateChanged = sphereStateChanged;

        for (int i = 0; i < allBoundSpheres.Count; i++)
        {
            AreaCullingBoundSphere sphere = allBoundSpheres[i];
            // Sphere positions and radii are captured once.
            spheres[i] = new BoundingSphere(sphere.transform.position, sphere.radius);
        }
    }

    /// <summary>
    /// Works as a reference count: the first observer turns all areas on and the last removal turns
    /// them off. Duplicate observers are ignored.
    /// </summary>
    public void addObserverRequiringAllShown(MonoBehaviour observer)
    {
        if (observersRequiringAllOn.IndexOf(observer) < 0)
        {
            observersRequiringAllOn.Add(observer);
            if (observersRequiringAllOn.Count == 1)
            {
                //we don't have any other observers asking for all areas to be on so we need to request that
                showAllZones(true);
            }
        }
    }

    public void removeObserverRequiringAllShown(MonoBehaviour observer)
    {
        if (observersRequiringAllOn.IndexOf(observer) > -1)
        {
            observersRequiringAllOn.Remove(observer);
            if (observersRequiringAllOn.Count == 0)
            {
                //we have no other observers asking for all areas to be on so we need to request that they are turned off again
                showAllZones(false);
            }
        }
    }
    public void showAllZones(bool shouldShowAll)
    {
        // Does nothing when the requested state already holds.
        if (shouldShowAll != showingAll)
        {
            if (shouldShowAll)
            {
                //turn all areas on
                for (int i = 0; i < allAreas.Count; i++)
                {
                    CulledArea curArea = allAreas[i];

                    if (curArea)
                    {
                        curArea.setVisible();
                    }
                }
            }
            else
            {
                //turn off all areas consisting of non visible spheres
                for (int i = 0; i < allAreas.Count; i++)
                {
                    CulledArea curArea = allAreas[i];

                    if (curArea)
                    {
                        // An area is hidden only if none of its spheres is seen and the player's
                        // zone does not list it.
                        if (curArea.visibleSpheres.Count == 0 && (currentlyVisibleAreas.IndexOf(curArea) < 0))
                        {
                            curArea.hideAreaImmediately();
                        }
                    }
                }
            }

            showingAll = shouldShowAll;
        }
    }

    //player has entered a zone describing what areas will be shown
    public void playerEnteredZone(AreaCullingZone zone)
    {
        if (zone != null && zone != zonePlayersIn)
        {
            //update zone
            zonePlayersIn = zone;

            // While all areas are shown, nothing is hidden on a zone change.
            if (!showingAll)
            {
                //this fix is for when the player can enter 3 zones really fast - this so areas already set to off but in the pool stay off
                for (int i = 0; i < currentlyVisibleAreas.Count; i++)
                {
                    CulledArea listedArea = currentlyVisibleAreas[i];

                    // A previously listed area is hidden only if none of its spheres is visible
                    // and the new zone does not list it.
                    if (listedArea.visibleSpheres.Count == 0 && Array.IndexOf(zone.areasVisibleFromZone, listedArea) < 0)
                    {
                        listedArea.setHidden();
                    }
                }
            }
            // Replaced by the new zone's areas. areasVisibleFromZone must hold no null entries,
            // since each is dereferenced.
            currentlyVisibleAreas.Clear();
            for (int i = 0; i < zone.areasVisibleFromZone.Length; i++)
            {
                CulledArea currentArea = zone.areasVisibleFromZone[i];

                currentArea.setVisible();
                currentlyVisibleAreas.Add(currentArea);
            }
        }
    }

    public void sphereStateChanged(CullingGroupEvent evt)
    {
        //referenced heavily: http://answers.unity3d.com/questions/921360/how-to-properly-use-the-cullinggroup-class.html
        //when a sphere becomes visible
        if (evt.hasBecomeVisible)
        {
            AreaCullingBoundSphere sphere = allBoundSpheres[evt.index];

            sphere.parentArea.setBoundingSphereSeen(sphere);
        }
        //when a sphere becomes invisible
        if (evt.hasBecomeInvisible)
        {
            AreaCullingBoundSphere sphere = allBoundSpheres[evt.index];

            bool allAreaSpheresHidden = sphere.parentArea.setBoundingSphereHiddenAndCheckIfAllHidden(sphere);

            // Hiding on the last sphere leaving view is skipped while all areas are shown or while
            // the player's zone lists the area.
            if (allAreaSpheresHidden && !showingAll)
            {
                //we've determined there are no visible spheres in this area
                //we need to check if this sphere is currently insivisible only because it is out of the zone enabling the area

                if (currentlyVisibleAreas.IndexOf(sphere.parentArea) < 0)
                {
                    sphere.parentArea.setHidden();
                }
            }
        }
    }

    //sets a look at an area which means it and all related spheres are turned off in intervals
    void regularlyCheckToSeeIfAreaNeedsToBeSwitchedOff()
    {
        if (areasWaitingToHide.Count > 0)
        {
            // Oldest first, one area per tick.
            areasWaitingToHide[0].hideAreaImmediately();
            areasWaitingToHide.RemoveAt(0);
        }
    }

    public void addAreaToBeSwitchedOffInTime(CulledArea area)
    {
        // Duplicates are ignored, so an area is queued at most once.
        if (areasWaitingToHide.IndexOf(area) < 0)
        {
            areasWaitingToHide.Add(area);
        }
    }

    public void removeAreaToBeHidden(CulledArea area)
    {
        if (areasWaitingToHide.IndexOf(area) > -1)
        {
            areasWaitingToHide.Remove(area);
        }
    }

    void regularlyCheckToSeeIfEdgeAreaNeedsToBeSwitchedOff()
    {
        if (edgeAreasWaitingToHide.Count > 0)
        {
            edgeAreasWaitingToHide[0].hideAreaImmediately();
            edgeAreasWaitingToHide.RemoveAt(0);
        }
    }

    public void addEdgeAreaToBeSwitchedOffInTime(CulledArea area)
    {
        if (edgeAreasWaitingToHide.IndexOf(area) < 0)
        {
            edgeAreasWaitingToHide.Add(area);
        }
    }

    public void removeEdgeAreaToBeHidden(CulledArea area)
    {
        if (edgeAreasWaitingToHide.IndexOf(area) > -1)
        {
            edgeAreasWaitingToHide.Remove(area);
        }
    }
}
