/*
 * Enables and disables Animator components as their objects enter and leave the main camera's
 * view. Objects tagged "AnimCustomCull" are collected one per frame. A CullingGroup is then built
 * with each sphere placed at the object's position with its own boundingSphereRadius. Visibility
 * events toggle the matching animator by index.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimatorFrustumCulling : MonoBehaviour
{
    public CullingGroup animatorCullingGroup;
    public BoundingSphere[] spheres;
    public List<AnimatorToCull> animatorsToCull = new List<AnimatorToCull>();

    void Start()
    {
        // Objects without an AnimatorToCull component are skipped, so indices refer to
        // animatorsToCull.
        GameObject[] animatorObjects = GameObject.FindGameObjectsWithTag("AnimCustomCull");
        StartCoroutine(asynchronouslyAddAnimatorsToList(animatorObjects));
    }

    System.Collections.IEnumerator asynchronouslyAddAnimatorsToList(GameObject[] objectsToAdd)
    {
        for (int i = 0; i < objectsToAdd.Length; i++)
        {
            AnimatorToCull animToAdd = objectsToAdd[i].GetComponent<AnimatorToCull>();

            if (animToAdd != null)
            {
                animatorsToCull.Add(animToAdd);
            }

            // Waits a frame between objects so the components are gathered over several frames.
            yield return false;
        }
        createBoundingSpheresForAnimators();
    }

    public void createBoundingSpheresForAnimators()
    {
        int addedAnimators = animatorsToCull.Count;

        animatorCullingGroup = new CullingGroup();
        animatorCullingGroup.targetCamera = Camera.main;
        spheres = new BoundingSphere[addedAnimators];
        animatorCullingGroup.SetBoundingSpheres(spheres);
        animatorCullingGroup.SetBoundingSphereCount(addedAnimators);
        animatorCullingGroup.onStateChanged = sphereStateChanged;

        for (int j = 0; j < addedAnimators; j++)
        {
            // Spheres are placed once here and never moved, so they assume the objects stay where
            // they were at setup.
            spheres[j] = new BoundingSphere(animatorsToCull[j].transform.position, animatorsToCull[j].boundingSphereRadius);
        }

        // Sets every animator's starting state now, because state-change events alone would leave
        // animators unset until their visibility first changes.
        initAnimators();
    }

    void OnDestroy()
    {
        if (animatorCullingGroup != null)
        {
            animatorCullingGroup.Dispose();
            animatorCullingGroup = null;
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
        // The event index is also the list index, since spheres were filled in list order.
        AnimatorToCull animatorToCull = animatorsToCull[index];

        if (animatorToCull != null)
        {
            animatorToCull.anim.enabled = becameVisible;
        }
    }

    /// <summary>
    /// Each animator is enabled only if the group reports its sphere as visible.
    /// </summary>
    void initAnimators()
    {
        for (int i = 0; i < animatorsToCull.Count; i++)
        {
            AnimatorToCull animatorToCull = animatorsToCull[i];

            if (animatorToCull != null)
            {
                animatorToCull.anim.enabled = animatorCullingGroup.IsVisible(i);
            }
        }
    }
}
