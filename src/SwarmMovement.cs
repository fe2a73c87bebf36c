using UnityEngine;
using System.Collections;
using UnityEngine.Networking;

/// <summary>
/// Dormant until setHunting; then re-paths on a timer, strikes the target in range and dodges
/// projectiles.
/// </summary>
public class SwarmMovement : MonoBehaviour {

    // Variables

    Animator anim;
    NavMeshAgent agent;
    bool canAttack;
    bool isDodging;

    public NetworkIdentity parentNetId;
    public bool isActive;
    public Transform targetTransform;
    public float moveUpdateInterval;
    public float attackAnimDistance;
    public float attackDamageDistance;

    // Methods

    void Awake ()
    {
        anim = GetComponent<Animator>(); // Gets the components
        agent = GetComponent<NavMeshAgent>();

        canAttack = true; // Enables attacking right away
    }

    public void setHunting (Transform transformToHunt) // Will set the swarm hunting to the player
    {
        // Only the first call starts the repeating path update and the wake animation; later calls
        // only change the target.
        if (!isActive) // Sets up the Swarm
        {
            isActive = true;
            anim.SetTrigger("swarmOn"); // Causes the swarm to go from dormat to chasing
            // The first path update comes 2 s after waking, then one every moveUpdateInterval.
            InvokeRepeating("movementUpdate", 2f, moveUpdateInterval); // Update for pathing
        }

        // A null argument keeps the current target.
        if (transformToHunt != null)
        {
            targetTransform = transformToHunt; // Sets target if possible
        }
    }

    void Update()
    {
        // canAttack stays false for 2 s, so at most one strike starts per 2 s.
        if (isActive && !isDodging && targetTransform != null && canAttack && Vector3.Distance(transform.position, targetTransform.position) < attackAnimDistance) // If within range and can attack, then attack
        {
            canAttack = false;
            anim.SetTrigger("swarmStrike");
            StartCoroutine(waitBeforeEnablingStrike());
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (!isDodging && isActive)
        {
            if (other.gameObject.layer == LayerMask.NameToLayer("Projectiles")) // If too close to projectiles, dodge
            {
                // While dodging, strikes, contact damage and path updates all pause for 1 s.
                isDodging = true;
                anim.SetTrigger("swarmDodge");
                StartCoroutine(waitBeforeStoppingDodge());
            }
            if (PlayerMovement.current != null && other.gameObject == PlayerMovement.current.gameObject) // Player will do damage if it gets too close
            {
                if (canAttack)
                {
                    canAttack = false;
                    anim.SetTrigger("swarmStrike");
                    StartCoroutine(waitBeforeEnablingStrike());
                }
                // Contact damage is dealt on every player entry, even while the strike animation
                // is on cooldown.
                PlayerReactions.current.hitByMelee(other.transform.position, 3 * Vector3.up, (parentNetId != null) ? parentNetId.netId : NetworkInstanceId.Invalid, 0f);
            }
        }

    }

    public void stopHunting() // Stops he swarm movement
    {
        if (isActive)
        {
            isActive = false;
            targetTransform = null;
            anim.SetTrigger("swarmAway");
            // Cancelling lets a later setHunting start a single fresh repeat.
            CancelInvoke("movementUpdate"); 
        }
    }

    IEnumerator waitBeforeEnablingStrike ()
    {
        yield return new WaitForSeconds (2);
        canAttack = true;
    }

    IEnumerator waitBeforeStoppingDodge ()
    {
        yield return new WaitForSeconds(1);
        isDodging = false;
    }

    void OnDestroy ()
    {
        CancelInvoke("movementUpdate");
    }

    void movementUpdate ()
    {
        if (isActive && !isDodging && targetTransform != null)
        {
            agent.SetDestination(targetTransform.position); // Updates the destination for the swarms movement
        }
    }
}
