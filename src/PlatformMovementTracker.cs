/*
 * Measures a moving platform's velocity each frame from its change in position and keeps an
 * optional child marker at a given world position. On clients that are not the server, the
 * animator that moves the platform is disabled.
 */
using UnityEngine;
using UnityEngine.Networking;

public class PlatformMovementTracker : NetworkBehaviour
{
    [HideInInspector]
    private Vector3 previousPos;
    [HideInInspector]
    public Vector3 velocity;
    private bool hasInitialised = false;
    [HideInInspector]
    public GameObject localPlayerPosition;
    public Animator animatorDrivingMovement;

    private void Awake()
    {
        // Falls back to an Animator on the same object when none was assigned.
        if(animatorDrivingMovement == null)
        {
            Animator possibleAnim = GetComponent<Animator>();
            if(possibleAnim)
            {
                animatorDrivingMovement = possibleAnim;
            }
        }
    }

    void Start()
    {
        previousPos = transform.position;
    }

    void Update()
    {
        if (GamePauseController.paused)
            return;

        Vector3 curPos = transform.position;
        // For example, a 0.1 unit move over a 0.02 s frame gives 5 units per second. While the
        // game is paused, Update returns before previousPos changes.
        velocity = (curPos - previousPos) / Time.deltaTime;
        previousPos = curPos;
    }

    /// <summary>
    /// The marker is created once and parented to the platform so it moves with it; later calls
    /// only reposition it.
    /// </summary>
    public void setLocalPosition(Vector3 pos)
    {
        if(localPlayerPosition == null)
        {
            localPlayerPosition = new GameObject();
            localPlayerPosition.transform.SetParent(transform);
            localPlayerPosition.transform.position = pos;
        }
        localPlayerPosition.transform.position = pos;
    }

    public override void OnStartClient()
    {
        if(!isServer && animatorDrivingMovement != null)
        {
            animatorDrivingMovement.enabled = false;
        }
    }

    public Vector3 getPlatformVelocity()
    {
        return velocity;
    }
}
