/*
 * Streams the cover zones under this object out of and back into the scene. startDisable and
 * startEnable each stop the opposite coroutine and then deactivate or activate one zone per frame.
 * Each zone is moved between enabledZones and disabledZones as it changes, so an interrupted run
 * leaves both lists matching the zones' real state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class CoverZoneStreamer : Streamer
{

    public CoverZone[] zonesInChildren;
    public List<CoverZone> enabledZones = new List<CoverZone>();
    public List<CoverZone> disabledZones = new List<CoverZone>();
    IEnumerator enablingRoutine;
    IEnumerator disablingRoutine;

    void Awake()
    {
        zonesInChildren = this.gameObject.GetComponentsInChildren<CoverZone>();
        // Every child zone starts in enabledZones and disabledZones starts empty.
        enabledZones = zonesInChildren.ToList();
    }

    public override void startDisable()
    {
        if (enablingRoutine != null)
        {
            StopCoroutine(enablingRoutine);
        }

        disablingRoutine = streamOutCoverZones();
        StartCoroutine(disablingRoutine);
    }

    public override void startEnable()
    {
        if (disablingRoutine != null)
        {
            StopCoroutine(disablingRoutine);
        }

        enablingRoutine = streamInCoverZones();
        StartCoroutine(enablingRoutine);
    }

    void OnDestroy()
    {
        StopAllCoroutines();
    }

    IEnumerator streamOutCoverZones()
    {
        // Iterates a copy because the loop removes entries from enabledZones. If a stream-out is
        // stopped after one zone, that single zone is what startEnable later re-enables.
        CoverZone[] enabledZonesCopy = enabledZones.ToArray();
        for (int i = 0; i < enabledZonesCopy.Length; i++)
        {
            enabledZonesCopy[i].gameObject.SetActive(false);
            enabledZones.Remove(enabledZonesCopy[i]);
            disabledZones.Add(enabledZonesCopy[i]);
            yield return null;
        }
    }

    IEnumerator streamInCoverZones()
    {
        // Iterates a copy because disabledZones shrinks inside the loop.
        CoverZone[] disabledZonesCopy = disabledZones.ToArray();
        for (int i = 0; i < disabledZonesCopy.Length; i++)
        {
            disabledZonesCopy[i].gameObject.SetActive(true);
            enabledZones.Add(disabledZonesCopy[i]);
            disabledZones.Remove(disabledZonesCopy[i]);
            yield return null;
        }
    }
}
