/*
 * Holds the scene's multiplayer-only objects and points and sets up royale mode. Awake registers
 * the static instance and, outside single player, activates the listed objects and collects spawn
 * points from a parent's children. initRoyaleMode, called from MultiplayerLevel on both client and
 * server, collects possible end points and creates the royale canvas on each peer. On the server
 * it also creates the death circle at a random end point and spawns it over the network.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;

public class MultiplayerObjectController : MonoBehaviour
{
    public static MultiplayerObjectController shared;
    public GameObject[] multiplayerObjectsToEnable;
    public Transform spawnPointsParent;
    [HideInInspector]
    public List<GameObject> spawnPoints = new List<GameObject>();
    //special multiplayer modes
    public Transform royaleEndPointsParent;
    [HideInInspector]
    public List<GameObject> royaleEndPoints = new List<GameObject>();
    //esential prefabs
    public GameObject deathCirclePrefab;
    public GameObject royaleCanvasPrefab;
    [HideInInspector]
    public GameObject deathCircleObject;
    [HideInInspector]
    public GameObject royaleCanvas;


    void Awake()
    {
        shared = this;

        if(ApplicationModel.gameType != GameType.singlePlayer)
            initMultiplayerLevel();
    }

    public void initMultiplayerLevel()
    {
        //multiplayer objects
        for (int i = 0; i < multiplayerObjectsToEnable.Length; i++)
        {
            GameObject objToEnable = multiplayerObjectsToEnable[i];
            if(objToEnable != null)
                objToEnable.SetActive(true);
        }

        if (spawnPointsParent != null)
        {
            // Only direct children are collected; deeper descendants are not.
            foreach (Transform point in spawnPointsParent.transform)
            {
                if (point != null) { spawnPoints.Add(point.gameObject); }
            }
        }
    }

    public void initRoyaleMode()
    {
        if (royaleEndPointsParent != null)
        {
            foreach (Transform point in royaleEndPointsParent.transform)
            {
                if (point != null) { royaleEndPoints.Add(point.gameObject); }
            }
        }

        // The canvas is created locally on every peer rather than spawned over the network.
        royaleCanvas = Instantiate(royaleCanvasPrefab, royaleCanvasPrefab.transform.position, Quaternion.identity) as GameObject;
        royaleCanvas.GetComponent<ChildCanvasEnabler>().setShouldShow(true);

        if (ApplicationModel.gameType == GameType.server)
        {
            deathCircleObject = Instantiate(deathCirclePrefab, deathCirclePrefab.transform.position, Quaternion.identity) as GameObject;
            if (royaleEndPoints.Count > 0)
            {
                // Random.Range with ints excludes the upper bound, so any index from 0 to Count-1
                // can be picked. With no end points the circle stays at the prefab's position.
                int randomIndex = Random.Range(0, royaleEndPoints.Count);
                GameObject point = royaleEndPoints[randomIndex];
                deathCircleObject.transform.position = point.transform.position;
            }
            // Makes the server-created circle appear on clients.
            NetworkServer.Spawn(deathCircleObject);
        }
    }
}
