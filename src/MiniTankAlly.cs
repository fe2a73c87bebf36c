using System.Collections.Generic;
using UnityEngine;

public class MiniTankAlly : MonoBehaviour {

    /// <summary>
    /// Points at the most recently awoken tank; any tank's OnDestroy clears it.
    /// </summary>
    public static MiniTankAlly current;

    private LayerMask worldColliderAndLowWallLayerMask; //used for tracing from tank to tank enemy to see if he has LOS

    //ref
    private MiniTankBallistics ballistics;
    private MiniTankMovement movement;
    private MiniTankBehaviour behaviour;

    void Awake() {
        current = this;

        ballistics = GetComponent<MiniTankBallistics>();
        movement = GetComponent<MiniTankMovement>();
        behaviour = GetComponent<MiniTankBehaviour>();

        // Sight lines are blocked only by these three layers.
        worldColliderAndLowWallLayerMask = (1 << LayerMask.NameToLayer("WorldCollider")) | (1 << LayerMask.NameToLayer("LowWallCollider")) | (1 << LayerMask.NameToLayer("CursorIgnoreWorldCollider"));
    }

    // Start is called before the first frame update
    void Start() {
        // Re-checks targets every 2 seconds from the first frame; cancelled in OnDestroy.
        InvokeRepeating("checkAggroList", 0f, 2f);
    }

    void OnDestroy() {
        current = null;
        CancelInvoke("checkAggroList");
    }

    //This shit is nasty... I replicated all of this stuff on the tank's handgun weapon
    public void checkAggroList() {
        if(PlayerAggroManager.manager.isAggroed && PlayerAggroManager.manager.aggroList.Count > 0) { //FIND A NEW TARGET!!!
            // While enemies are aggroed it picks a target again on every tick. The only case that
            // keeps the current one is a target whose RootJoint has no Rigidbody.
            if(ballistics.targetTransform != null) {
                Transform rootJoint = ballistics.targetTransform.FindChild("RootJoint");

                if(rootJoint) {
                    Rigidbody rb = rootJoint.GetComponent<Rigidbody>();

                    if(rb) { //if alive
                        findNewTarget();
                    }
                }
                else { //assuming the object is a game object that is ALIVE!
                    findNewTarget();
                }
            }
            else {
                findNewTarget();
            }
        }
        else { //no agro go back to camp
            // With no aggro, an engaging tank falls back to tracking the player.
            if(behaviour.currentBehaviour == TankBehaviourState.engaging) {
                ballistics.setChill();
                ballistics.setTarget(PlayerMovement.current.gameObject); //set the target back to the player transform
                ballistics.setTracking();
            }
        }
    }

    /// <summary>
    /// Tries been every object in the aggrolist and see who this agent can shoot at to begin with.
    /// </summary>
    public void findNewTarget() {
        List<GameObject> aggros = PlayerAggroManager.manager.aggroList;
        if(aggros.Count > 0) {
            bool foundTarget = false;
            // List order decides: the first visible entry wins.
            for(int i = 0; i < aggros.Count ; i++) {
                GameObject tempObj = aggros[i];
                if(tempObj != null && StaticMethods.calculateVisibilityFromTransformToAnother(transform, tempObj.transform, worldColliderAndLowWallLayerMask, false)) {
                    ballistics.setAggroOnTarget(tempObj, true);
                    foundTarget = true;
                    break; //target the first thing that we can
                }
            }

            //It can't see anything in its list rn.. Pick a random one.
            if(!foundTarget) {
                // When nothing is visible, any entry may be picked; a destroyed entry means no
                // change this tick.
                int randomId = Random.Range(0, aggros.Count);
                GameObject tempObj = aggros[randomId];
                if(tempObj) {
                    ballistics.setAggroOnTarget(tempObj, true);
                }
            }
        }
        else {
            if(behaviour.currentBehaviour == TankBehaviourState.engaging) {
                ballistics.setChill();
                ballistics.setTarget(PlayerMovement.current.gameObject); //set the target back to the player transform
                ballistics.setTracking();
            }
        }
    }
}
