using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A part of the level (tagged CulledArea) whose children are switched off while neither the player's
/// AreaCullingZone lists it nor the camera sees any of its bounding spheres. Hiding goes through the
/// controller's queues so that only one area is switched off at a time; edge areas use the faster queue.
/// </summary>
public class CulledArea : MonoBehaviour
{
	public AreaCullingBoundSphere[] sphereMarkers = new AreaCullingBoundSphere[0];
	public bool isEdgeArea;

	[HideInInspector]
	public List<AreaCullingBoundSphere> visibleSpheres = new List<AreaCullingBoundSphere>();

	void Awake()
	{
		for (int i = 0; i < sphereMarkers.Length; i++)
		{
			if (sphereMarkers[i] != null)
			{
				sphereMarkers[i].parentArea = this;
			}
		}
	}

	/// <summary>Shows the area at once and takes it out of the hide queues.</summary>
	public void setVisible()
	{
		if (AreaCullingController.shared != null)
		{
			AreaCullingController.shared.removeAreaToBeHidden(this);
			AreaCullingController.shared.removeEdgeAreaToBeHidden(this);
		}
		setChildrenActive(true);
	}

	/// <summary>Queues the area to be switched off in time.</summary>
	public void setHidden()
	{
		if (AreaCullingController.shared == null)
		{
			hideAreaImmediately();
		}
		else if (isEdgeArea)
		{
			AreaCullingController.shared.addEdgeAreaToBeSwitchedOffInTime(this);
		}
		else
		{
			AreaCullingController.shared.addAreaToBeSwitchedOffInTime(this);
		}
	}

	public void hideAreaImmediately()
	{
		setChildrenActive(false);
	}

	public void setBoundingSphereSeen(AreaCullingBoundSphere sphere)
	{
		if (!visibleSpheres.Contains(sphere))
		{
			visibleSpheres.Add(sphere);
		}
		setVisible();
	}

	/// <summary>Forgets the sphere; true when none of the area's spheres is seen any more.</summary>
	public bool setBoundingSphereHiddenAndCheckIfAllHidden(AreaCullingBoundSphere sphere)
	{
		visibleSpheres.Remove(sphere);
		return visibleSpheres.Count == 0;
	}

	// The bounding spheres are children too: they stay active so that their markers keep their place.
	// A Streamer child stays active and streams its contents off and on over several frames.
	void setChildrenActive(bool active)
	{
		foreach (Transform child in transform)
		{
			Streamer streamer = child.GetComponent<Streamer>();
			if (streamer != null)
			{
				if (active)
				{
					streamer.startEnable();
				}
				else
				{
					streamer.startDisable();
				}
			}
			else if (child.GetComponent<AreaCullingBoundSphere>() == null)
			{
				child.gameObject.SetActive(active);
			}
		}
	}
}
