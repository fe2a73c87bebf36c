using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// The HUD's tracka cat toggle. It becomes usable with the first tracka; switched on, it spawns
/// the cat beside the local player through the player's sync, switched off it sends the cat away.
/// When the spawned cat arrives (catSpawned), it becomes TrackaCat.currentCat with the selected
/// skin and follows the player, or locates the target a mission set, and catSpawnedAction runs
/// once.
/// </summary>
public class TrackaCatButton : MonoBehaviour
{
    public static TrackaCatButton shared;

    public GameObject TrackaCatPrefab;
    public Toggle catToggle;
    public Vector3 spawnOffset = new Vector3(1f, 0f, 1f);

    public UnityAction catSpawnedAction;

    private GameObject postSpawnedTarget;

    void Awake()
    {
        shared = this;
        if (catToggle != null)
        {
            catToggle.onValueChanged.AddListener(catToggled);
        }
    }

    public void enableToggle()
    {
        if (catToggle != null)
        {
            catToggle.interactable = true;
        }
    }

    /// <summary>
    /// The next cat spawned goes to this target instead of following the player.
    /// </summary>
    public void setPostSpawnedTarget(GameObject target)
    {
        postSpawnedTarget = target;
    }

    public void catToggled(bool isOn)
    {
        if (isOn)
        {
            if (TrackaCat.currentCat == null && PlayerMovement.current != null)
            {
                NetworkIdentity playerId = PlayerMovement.current.transform.parent.GetComponent<NetworkIdentity>();
                PlayerMovement.current.sync.SetSpawnCat(playerId.netId, PlayerMovement.current.transform.position + spawnOffset);
            }
        }
        else if (TrackaCat.currentCat != null)
        {
            Destroy(TrackaCat.currentCat.transform.parent.gameObject);
            TrackaCat.currentCat = null;
        }
    }

    /// <summary>
    /// Called on the client that owns the new cat, with the player's armature.
    /// </summary>
    public void catSpawned(GameObject playerArmature)
    {
        foreach (TrackaCat cat in FindObjectsOfType<TrackaCat>())
        {
            NetworkIdentity catId = cat.transform.parent != null ? cat.transform.parent.GetComponent<NetworkIdentity>() : null;
            if (catId != null && catId.hasAuthority)
            {
                TrackaCat.currentCat = cat;
            }
        }
        TrackaCat spawned = TrackaCat.currentCat;
        if (spawned == null)
        {
            return;
        }

        if (PlayerTrackaInventory.current != null && PlayerTrackaInventory.current.currentCatSkin != null && spawned.catMesh != null)
        {
            spawned.catMesh.material = PlayerTrackaInventory.current.currentCatSkin.skinMaterial;
        }

        if (postSpawnedTarget != null)
        {
            spawned.SetTarget(postSpawnedTarget, TrackaCatEmotionState.scanning);
            spawned.state = TrackaCatState.locating;
        }
        else
        {
            spawned.SetTarget(playerArmature, TrackaCatEmotionState.chill);
        }

        if (catSpawnedAction != null)
        {
            UnityAction action = catSpawnedAction;
            catSpawnedAction = null;
            action();
        }
    }
}
