/*
 * Creates screen-space GUI markers that follow world transforms, and destroys them again.
 * addMarkerType uses the marker type to pick a prefab, a vertical offset, a parent layer and three
 * behaviour flags. It then instantiates the prefab and hands those settings to the prefab's
 * GuiMarker component. Every world transform passed in is recorded in miscWorldTransforms, and
 * mission transforms are also recorded in missionTransforms. removeMarker, clearMiscMarkers and
 * clearMissionMarkers use those lists to reach the GUI objects through the guiMarker field of a
 * component on each world transform. The static manager reference is set in Awake, so other code
 * can use it only after this object has woken.
 */
using System.Collections.Generic;
using UnityEngine;

public class OnScreenMarkerManager : MonoBehaviour
{
    /// <summary>
    /// Shared instance assigned in Awake; if another instance wakes later, it replaces this
    /// reference.
    /// </summary>
    public static OnScreenMarkerManager manager;
    /// <summary>
    /// Prefab used for mission markers; every other type has its own dedicated prefab below.
    /// </summary>
    public GameObject genericGuiMarker;
    public GameObject emotionGuiMarkerPrefab;
    public GameObject protectiveGuiMarkerPrefab;
    public GameObject catEmotionGuiMarkerPrefab;
    public GameObject nemesisGuiMarkerPrefab;
    public GameObject nemesisAllyGuiMarkerPrefab;
    public GameObject bikeGuiMarkerPrefab;
    public GameObject guardPostGuiMarkerPrefab;
    public GameObject refillStationGuiMarkerPrefab;
    public GameObject shopGuiMarkerPrefab;
    public GameObject playerGuiMarkerPrefab;
    public GameObject clearGroupTargetGuiMarkerPrefab;
    public GameObject logicMiniEmotionGuiMarkerPrefab;
    public GameObject maxLogicEmotionGuiMarkerPrefab;
    public GameObject nuBabaAgentGuiMarkerPrefab;
    public GameObject secretGuiMarkerPrefab;
    public GameObject activeTerminalGuiMarkerPrefab;
    public GameObject cashMarkerGuiMarkerPrefab;
    public GameObject secretButtonGuiMarkerPrefab;
    /// <summary>
    /// Layer parents: mission and miniTarget markers go under topMarkerParent, and every other type
    /// goes under bottomMarkerParent.
    /// </summary>
    public Transform topMarkerParent;
    public Transform midMarkerParent;
    public Transform bottomMarkerParent;
    /// <summary>
    /// Holds every world transform passed to addMarkerType, missions included. removeMarker only
    /// acts on transforms found here, and clearMiscMarkers empties the list.
    /// </summary>
    public List<Transform> miscWorldTransforms = new List<Transform>();
    /// <summary>
    /// Holds only mission world transforms. clearMissionMarkers destroys both their GUI markers and
    /// the world objects themselves.
    /// </summary>
    public List<Transform> missionTransforms = new List<Transform>();

    private void Awake()
    {
        OnScreenMarkerManager.manager = this;
    }

    /// <summary>
    /// Builds the GUI marker for one world transform. The defaults are no offset, all three flags
    /// false and the bottom parent, and each case overrides only what differs. For example, shop
    /// uses shopGuiMarkerPrefab with a 4-unit y offset and is map-only and free from the screen
    /// edge. The manager keeps no reference to the returned GuiMarker; removal later finds it
    /// through the guiMarker field of a component on the world transform.
    /// </summary>
    public GuiMarker addMarkerType(OnScreenMarkerType type, Transform worldTransform)
    {
        // Recorded before the switch, so a mission transform ends up in both lists.
        this.miscWorldTransforms.Add(worldTransform);
        GameObject original = null;
        Vector3 vector3 = Vector3.zero;
        bool shouldOnlyWorkOnMap = false;
        bool isFreeFromScreenEdge = false;
        bool ignoreEdgeAnim = false;
        // Default layer for every type whose case doesn't set its own parent.
        Transform parent = this.bottomMarkerParent;
        GameObject go;
        switch (type)
        {
            case OnScreenMarkerType.miniTarget:
                original = this.clearGroupTargetGuiMarkerPrefab;
                // The offset is passed unchanged to GuiMarker.offset; only the y component varies
                // between types, from 0 to 5.5.
                vector3 = new Vector3(0.0f, 5.5f, 0.0f);
                parent = this.topMarkerParent;
                break;
            case OnScreenMarkerType.nemesis:
                original = this.nemesisGuiMarkerPrefab;
                vector3 = new Vector3(0.0f, 5f, 0.0f);
                break;
            case OnScreenMarkerType.player:
                original = this.playerGuiMarkerPrefab;
                vector3 = new Vector3(0.0f, 3.5f, 0.0f);
                // Player is flagged map-only but, unlike the other map-only types, it leaves
                // isFreeFromScreenEdge false.
                shouldOnlyWorkOnMap = true;
                break;
            case OnScreenMarkerType.bike:
                original = this.bikeGuiMarkerPrefab;
                vector3 = new Vector3(0.0f, 3.5f, 0.0f);
                break;
            case OnScreenMarkerType.guardPost:
                original = this.guardPostGuiMarkerPrefab;
                vector3 = new Vector3(0.0f, 0.0f, 0.0f);
                shouldOnlyWorkOnMap = true;
                isFreeFromScreenEdge = true;
                break;
            case OnScreenMarkerType.refillStation:
                original = this.refillStationGuiMarkerPrefab;
                vector3 = new Vector3(0.0f, 5f, 0.0f);
                shouldOnlyWorkOnMap = true;
                isFreeFromScreenEdge = true;
                break;
            case OnScreenMarkerType.shop:
                original = this.shopGuiMarkerPrefab;
                vector3 = new Vector3(0.0f, 4f, 0.0f);
                shouldOnlyWorkOnMap = true;
                isFreeFromScreenEdge = true;
                break;
            case OnScreenMarkerType.agentEmotion:
                original = this.emotionGuiMarkerPrefab;
                vector3 = new Vector3(0.0f, 3.5f, 0.0f);
                // All the emotion-style types (agentEmotion, cat, logicMini, maxLogic,
                // protectTarget) set ignoreEdgeAnim and keep the default parent.
                ignoreEdgeAnim = true;
                break;
            case OnScreenMarkerType.mission:
                original = this.genericGuiMarker;
                // This second list lets clearMissionMarkers find mission markers; they also remain
                // in miscWorldTransforms.
                this.missionTransforms.Add(worldTransform);
                parent = this.topMarkerParent;
                vector3 = new Vector3(0.0f, 5f, 0.0f);
                break;
            case OnScreenMarkerType.cat:
                original = this.catEmotionGuiMarkerPrefab;
                vector3 = new Vector3(0.0f, 2f, 0.0f);
                ignoreEdgeAnim = true;
                break;
            case OnScreenMarkerType.logicMini:
                original = this.logicMiniEmotionGuiMarkerPrefab;
                vector3 = new Vector3(0.0f, 3.5f, 0.0f);
                ignoreEdgeAnim = true;
                break;
            case OnScreenMarkerType.maxLogic:
                original = this.maxLogicEmotionGuiMarkerPrefab;
                vector3 = new Vector3(0.0f, 5f, 0.0f);
                ignoreEdgeAnim = true;
                break;
            case OnScreenMarkerType.protectTarget:
                original = this.protectiveGuiMarkerPrefab;
                vector3 = new Vector3(0.0f, 3.5f, 0.0f);
                ignoreEdgeAnim = true;
                break;
            case OnScreenMarkerType.nemesisAlly:
                original = this.nemesisAllyGuiMarkerPrefab;
                vector3 = new Vector3(0.0f, 5f, 0.0f);
                break;
            case OnScreenMarkerType.nuBabaAgentType:
                original = this.nuBabaAgentGuiMarkerPrefab;
                vector3 = new Vector3(0.0f, 3.5f, 0.0f);
                break;
            case OnScreenMarkerType.secret:
                original = this.secretGuiMarkerPrefab;
                vector3 = new Vector3(0.0f, 0.0f, 0.0f);
                shouldOnlyWorkOnMap = true;
                isFreeFromScreenEdge = true;
                break;
            case OnScreenMarkerType.activeTerminal:
                original = this.activeTerminalGuiMarkerPrefab;
                vector3 = new Vector3(0.0f, 3.5f, 0.0f);
                break;
            case OnScreenMarkerType.cash:
                original = this.cashMarkerGuiMarkerPrefab;
                vector3 = new Vector3(0.0f, 0.0f, 0.0f);
                shouldOnlyWorkOnMap = true;
                isFreeFromScreenEdge = true;
                break;
            case OnScreenMarkerType.secretButton:
                original = this.secretButtonGuiMarkerPrefab;
                vector3 = new Vector3(0.0f, 0.0f, 0.0f);
                shouldOnlyWorkOnMap = true;
                isFreeFromScreenEdge = true;
                break;
        }
        // The marker is created at (-5000, -5000, -5000) with no rotation and only afterwards
        // placed under its layer parent.
        go = Instantiate(original, new Vector3(-5000f, -5000f, -5000f), Quaternion.identity) as GameObject;
        go.transform.SetParent(parent);
        // SetParent keeps world position and scale by default, so the local scale is reset to 1 to
        // undo any scaling inherited from the new parent.
        go.transform.localScale = new Vector3(1f, 1f, 1f);
        // Each marker prefab must carry a GuiMarker component, because the settings below are
        // written to it directly.
        GuiMarker component = go.GetComponent<GuiMarker>();
        component.offset = vector3;
        component.worldTransform = worldTransform;
        component.isFreeFromScreenEdge = isFreeFromScreenEdge;
        component.shouldOnlyWorkOnMap = shouldOnlyWorkOnMap;
        component.shouldIgnoreEdgeAnim = ignoreEdgeAnim;
        return component;
    }

    /// <summary>
    /// Destroys the GUI marker for a transform only if that transform was registered through
    /// addMarkerType; for an unknown transform it returns at once. The GUI object is found by
    /// checking GenericMarker, EmotionalController and TrackaCatEmotions on the transform, in that
    /// order, and the first one with a non-null guiMarker is used. The world transform itself is
    /// left alive.
    /// </summary>
    public void removeMarker(Transform markerTransformToRemove)
    {
        if (this.miscWorldTransforms.IndexOf(markerTransformToRemove) == -1)
            return;
        this.miscWorldTransforms.Remove(markerTransformToRemove);
        // A destroyed Unity object compares equal to null, so a world object that is already gone
        // is dropped from the list without any GetComponent call.
        if (markerTransformToRemove == null)
            return;
        GenericMarker component1 = markerTransformToRemove.GetComponent<GenericMarker>();
        if (component1 != null && component1.guiMarker != null)
        {
            Destroy(component1.guiMarker.gameObject);
        }
        else
        {
            EmotionalController component2 = markerTransformToRemove.GetComponent<EmotionalController>();
            if (component2 != null && component2.guiMarker != null)
            {
                Destroy(component2.guiMarker.gameObject);
            }
            else
            {
                TrackaCatEmotions component3 = markerTransformToRemove.GetComponent<TrackaCatEmotions>();
                if (component3 == null || component3.guiMarker == null)
                    return;
                Destroy(component3.guiMarker.gameObject);
            }
        }
    }

    /// <summary>
    /// Destroys the GUI marker of every recorded transform that has a GenericMarker or
    /// EmotionalController, skipping destroyed transforms, then empties the list. missionTransforms
    /// and the world objects are left as they are.
    /// </summary>
    public void clearMiscMarkers()
    {
        foreach (Component miscWorldTransform in this.miscWorldTransforms)
        {
            if (miscWorldTransform == null)
                continue;
            GenericMarker component1 = miscWorldTransform.GetComponent<GenericMarker>();
            if (component1 != null && component1.guiMarker != null)
            {
                Destroy(component1.guiMarker.gameObject);
            }
            else
            {
                EmotionalController component2 = miscWorldTransform.GetComponent<EmotionalController>();
                if (component2 != null && component2.guiMarker != null)
                    Destroy(component2.guiMarker.gameObject);
            }
        }
        this.miscWorldTransforms.Clear();
    }

    /// <summary>
    /// Unlike the misc clear, this destroys the mission world objects as well as their GUI markers,
    /// then empties the mission list.
    /// </summary>
    public void clearMissionMarkers()
    {
        foreach (Transform missionTransform in this.missionTransforms)
        {
            if (missionTransform != null)
            {
                GenericMarker component = missionTransform.GetComponent<GenericMarker>();
                if (component != null && component.guiMarker != null)
                    Destroy(component.guiMarker.gameObject);
                Destroy(missionTransform.gameObject);
            }
        }
        this.missionTransforms.Clear();
    }
}
