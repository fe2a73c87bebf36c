/*
 * Registers this object's transform as a protect-target marker with OnScreenMarkerManager, polling
 * each frame until the manager exists if needed. It removes the marker when disabled or destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ProtectiveTargetEmotions : GenericMarker {

    public void addMarker() {
        if(OnScreenMarkerManager.manager != null) {
            guiMarker = OnScreenMarkerManager.manager.addMarkerType(OnScreenMarkerType.protectTarget, transform);
        }
        else {
            StartCoroutine(waitUntilManagerReadyToAdd());
        }
    }

    void OnDisable() {
        if(OnScreenMarkerManager.manager != null) OnScreenMarkerManager.manager.removeMarker(transform);
    }

    void OnDestroy() {
        if(OnScreenMarkerManager.manager != null) OnScreenMarkerManager.manager.removeMarker(transform);
    }

    /// <summary>
    /// Deactivating or destroying the GameObject stops this coroutine, so the marker is then never
    /// added.
    /// </summary>
    IEnumerator waitUntilManagerReadyToAdd() {
        //Just to make sure the manager is not nulll...
        while(OnScreenMarkerManager.manager == null) {
            yield return null;
        }

        addMarker();
    }
}
