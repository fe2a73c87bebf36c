/*
 * Holds three couriers in place until objective 0 completes, then sends them running to their
 * targets. startMission caches each courier's NavMeshAgent. It precomputes a path to a navmesh
 * point within 5 units of that courier's target, then sets every agent's speed to 0. When the base
 * accepts objective 0, tryToCompleteObjective assigns the stored paths and raises each speed to 7.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Events;

public class M_13_MissionActions : MissionActions {

    public GameObject courier1Armature;
    public GameObject courier2Armature;
    public GameObject courier3Armature;

    public GameObject courier1Target;
    public GameObject courier2Target;
    public GameObject courier3Target;


    /// <summary>
    /// Paths are computed once at start and kept in fields so tryToCompleteObjective can hand them
    /// to the agents later.
    /// </summary>
    NavMeshPath courier1Path;
    NavMeshPath courier2Path;
    NavMeshPath courier3Path;

    NavMeshAgent courier1Agent;
    NavMeshAgent courier2Agent;
    NavMeshAgent courier3Agent;


    public override void startMission ()
    {
        base.startMission ();

        courier1Agent = courier1Armature.GetComponent<NavMeshAgent> ();
        courier2Agent = courier2Armature.GetComponent<NavMeshAgent> ();
        courier3Agent = courier3Armature.GetComponent<NavMeshAgent> ();


        courier1Path = new NavMeshPath ();
        courier2Path = new NavMeshPath ();
        courier3Path = new NavMeshPath ();

        NavMeshHit hitNearStart;
        // SamplePosition snaps the target onto the navmesh within 5 units. If it finds no point,
        // the path stays a fresh empty NavMeshPath. The status check below only logs; a partial
        // path is still kept and used.
        if (NavMesh.SamplePosition (courier1Target.transform.position, out hitNearStart, 5f, courier1Agent.areaMask)) {

            NavMesh.CalculatePath (courier1Armature.transform.position, hitNearStart.position, courier1Agent.areaMask, courier1Path);

            if (courier1Path.status != NavMeshPathStatus.PathPartial && courier1Path.status != NavMeshPathStatus.PathInvalid) {
                Debug.Log ("courier1Path calculated");
            }

        }

        NavMeshHit hitNearStart2;
        if (NavMesh.SamplePosition (courier2Target.transform.position, out hitNearStart2, 5f, courier2Agent.areaMask)) {

            NavMesh.CalculatePath (courier2Armature.transform.position, hitNearStart2.position, courier2Agent.areaMask, courier2Path);

            if (courier2Path.status != NavMeshPathStatus.PathPartial && courier2Path.status != NavMeshPathStatus.PathInvalid) {
                Debug.Log ("courier2Path calculated");
            }

        }

        NavMeshHit hitNearStart3;
        if (NavMesh.SamplePosition (courier3Target.transform.position, out hitNearStart3, 5f, courier3Agent.areaMask)) {

            NavMesh.CalculatePath (courier3Armature.transform.position, hitNearStart3.position, courier3Agent.areaMask, courier3Path);

            if (courier3Path.status != NavMeshPathStatus.PathPartial && courier3Path.status != NavMeshPathStatus.PathInvalid) {
                Debug.Log ("courier3Path calculated");
            }

        }

        // A speed of 0 keeps each courier from moving along any path until objective 0 is
        // completed.
        courier1Agent.speed = 0f;
        courier2Agent.speed = 0f;
        courier3Agent.speed = 0f;

    }


    public override bool tryToCompleteObjective (int objId)
    {
        // The base must accept the objective first. Every accepted objective returns true, but
        // only objective 0 releases the couriers.
        if (base.tryToCompleteObjective (objId)) {

            if (objId == 0) {

                courier1Agent.SetPath (courier1Path);
                courier2Agent.SetPath (courier2Path);
                courier3Agent.SetPath (courier3Path);

                courier1Agent.speed = 7f;
                courier2Agent.speed = 7f;
                courier3Agent.speed = 7f;

            }

            return true;

        } else {
            return false;
        }
    }



}
