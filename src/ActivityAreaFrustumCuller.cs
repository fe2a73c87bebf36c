/*
 * Turns ActivityArea searches on and off as the areas enter and leave the main camera's view. At
 * Start it collects tagged ActivityArea components one per frame, then builds a CullingGroup with
 * one sphere per area. It maps each visibility event back to its area by index.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActivityAreaFrustumCuller : MonoBehaviour
{
    public CullingGroup activityAreaCullingGroup;
    public BoundingSphere[] spheres;
    public List<ActivityArea> activityAreas = new List<ActivityArea>();

    void Start()
    {
        // Tagged objects without an ActivityArea are skipped, so sphere indices follow
        // activityAreas and not this array.
        GameObject[] activityAreaObjects = GameObject.FindGameObjectsWithTag("ActivityArea");
        StartCoroutine(asynchronouslyAddAreasToList(activityAreaObjects));
    }

    System.Collections.IEnumerator asynchronouslyAddAreasToList(GameObject[] objectsToAdd)
    {
        for (int i = 0; i < objectsToAdd.Length; i++)
        {
            ActivityArea areaToAdd = objectsToAdd[i].GetComponent<ActivityArea>();

            if (areaToAdd != null)
            {
                activityAreas.Add(areaToAdd);
            }

            // Yielding pauses the coroutine until the next frame, so collecting one area per frame
            // spreads GetComponent calls across frames.
            yield return false;
        }
        createBoundingSpheresForActivityAreas();
    }

    public void createBoundingSpheresForActivityAreas()
    {
        int addedAreas = activityAreas.Count;

        // Runs only after every area is in the list, because the sphere count and indices are
        // fixed here.
        activityAreaCullingGroup = new CullingGroup();
        activityAreaCullingGroup.targetCamera = Camera.main;
        spheres = new BoundingSphere[addedAreas];
        // The group is given this array, and the spheres are written into it afterwards.
        activityAreaCullingGroup.SetBoundingSpheres(spheres);
        activityAreaCullingGroup.SetBoundingSphereCount(addedAreas);
        activityAreaCullingGroup.onStateChanged = sphereStateChanged;

        for (int j = 0; j < addedAreas; j++)
        {
            // Uses the meanPosition that ActivityArea computed in Awake with a fixed 3-unit
            // radius; sphereIndex lets each area know its slot.
            spheres[j] = new BoundingSphere(activityAreas[j].meanPosition, 3f);
            activityAreas[j].sphereIndex = j;
        }
    }

    void OnDestroy()
    {
        if (activityAreaCullingGroup != null)
        {
            activityAreaCullingGroup.Dispose();
            activityAreaCullingGroup = null;
        }
    }

    void sphereStateChanged(CullingGroupEvent evt)
    {
        if (evt.hasBecomeVisible)
        {
            updateSpheresBasedOnEvent(true, evt.index);
        }

        if (evt.hasBecomeInvisible)
        {
            updateSpheresBasedOnEvent(false, evt.index);
        }
    }

    void updateSpheresBasedOnEvent(bool becameVisible, int index)
    {
        // The event index equals the list index because spheres were created in list order.
        ActivityArea area = activityAreas[index];

        if (area != null)
        {
            area.setOnScreen(becameVisible);
        }
    }
}
