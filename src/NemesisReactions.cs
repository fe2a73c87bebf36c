/*
 * Turns a nemesis character into a physics ragdoll when it is hit, then sinks it into the floor
 * and tears down its networked components. The hit handlers pass the hit data to the NemesisSync
 * found on the parent in Awake and then invoke nemesisDeathAction. The *RagdollAgent methods do
 * the local work: disable the collider, Animator and (except generalRagdollAgent) NavMeshAgent,
 * build ragdoll rigidbodies on the parent through RagdollFactoryGenerated, and attach
 * NemesisRagdollReactions to the RootJoint child with the killer id and flags. Each setup is
 * skipped once NemesisPathing.isRagdolling is true, but blood and impulse are still applied.
 * sinkBeforeDestroying lowers the body over two seconds, drops cash, then removes
 * CharacterDetails, NemesisSync and NetworkIdentity from the parent.
 */
using UnityEngine;
using System.Collections;

public class NemesisReactions : MonoBehaviour {
	/// <summary>
	/// Written into each spawned MoneyPickup's amountOfMoneyToAdd by spawnCashForNemesisKill.
	/// </summary>
	public const int nemesisKillCashAward = 1000; // amount of cash to award to player for killing a nemesis
    [HideInInspector]
    public NemesisSync sync;
    public Transform bloodSpray;
    public Transform bikeBloodSpray;
    /// <summary>
    /// Copied onto the RootJoint's NemesisRagdollReactions only when that component is first added,
    /// so later changes don't reach an existing ragdoll.
    /// </summary>
    public bool shouldStayDown;
    /// <summary>
    /// Invoked after each hit is passed to sync; left null, hits are still forwarded but nothing
    /// else is notified.
    /// </summary>
    public UnityEngine.Events.UnityAction nemesisDeathAction;
    public UnityEngine.Events.UnityAction nemesisGetUpAction;

	public GameObject electroStaticPlanePrefab;
    /// <summary>
    /// Like shouldStayDown, copied to NemesisRagdollReactions on first ragdoll setup by the melee,
    /// bike, grenade and bullet paths.
    /// </summary>
    public bool shouldSkipScore = false;
    // cash pickup stuff
    public bool shouldDropCash = false;
    public GameObject cashPrefab;

    public virtual void Awake()
    {
        // This component must therefore sit on a child of the object that carries NemesisSync,
        // CharacterDetails and NetworkIdentity.
        sync = transform.parent.GetComponent<NemesisSync>();
    }

    public virtual void hitByBullet(Vector3 collisionPoint, Vector3 bulletVelocity, float bulletForce, UnityEngine.Networking.NetworkInstanceId bulletOwnerId, bool fromExtraTrigger)
    {
        // The sync call comes before the death action, so listeners run after the hit has been
        // handed to the network layer.
        sync.SetBulletRagdollAgent(collisionPoint, bulletVelocity, bulletForce, bulletOwnerId);
		if(nemesisDeathAction != null)
			nemesisDeathAction();
    }

    public virtual void hitByGrenade(Vector3 forceVec, UnityEngine.Networking.NetworkInstanceId grenadeOwnerId)
    {
        sync.SetGrenadeRagdollAgent(forceVec, grenadeOwnerId);
		if(nemesisDeathAction != null)
			nemesisDeathAction();
    }

    public virtual void hitByMelee(Vector3 collisionPoint, Vector3 forceVec, UnityEngine.Networking.NetworkInstanceId meleeOwnerId)
    {
        
        sync.SetMeleeRagdollAgent(collisionPoint, forceVec, meleeOwnerId);
		if(nemesisDeathAction != null)
			nemesisDeathAction();
    }
	
    public virtual void hitByBike(Vector3 collisionPoint, Vector3 forceVec, UnityEngine.Networking.NetworkInstanceId meleeOwnerId)
    {

		sync.SetBikeRagdollAgent (collisionPoint, forceVec, meleeOwnerId);
				if (nemesisDeathAction != null)
						nemesisDeathAction ();
    }

    /// <summary>
    /// Melee ragdoll: one-time setup guarded by isRagdolling, then an unguarded blood spray and
    /// impulse, so repeated hits keep pushing the corpse.
    /// </summary>
    public void meleeRagdollAgent(Vector3 collisionPoint, Vector3 forceVec, UnityEngine.Networking.NetworkInstanceId meleeOwnerId)
    {
        // Looked up outside the guard because the force at the end needs it either way; a missing
        // RootJoint child throws.
        Transform rootJoint = transform.Find("RootJoint");
		if (!GetComponent<NemesisPathing>().isRagdolling)
		{
			// Collider and Animator go off so the ragdoll bones aren't held by the animation pose
			// or blocked by the character collider.
			GetComponent<Collider>().enabled = false;
					
			
			Animator anim = GetComponent<Animator>();
			anim.enabled = false;
			
			
			// add dying script to root joint to make corpse sink into floor and despawn
			if(!rootJoint.gameObject.GetComponent<NemesisRagdollReactions>())
			{
				rootJoint.gameObject.AddComponent<NemesisRagdollReactions>();
                rootJoint.gameObject.GetComponent<NemesisRagdollReactions>().shouldSkipScore = shouldSkipScore;
                rootJoint.gameObject.GetComponent<NemesisRagdollReactions>().setKillerNetworkViewId(meleeOwnerId);
                rootJoint.gameObject.GetComponent<NemesisRagdollReactions>().shouldStayDown = shouldStayDown;
			}
			
			NavMeshAgent agent = GetComponent<NavMeshAgent>();
            agent.enabled = false;
            // Rigidbodies created on the parent are made non-kinematic with gravity and their
            // colliders made solid, so the body falls and hits the ground instead of passing
            // through.
            RagdollFactoryGenerated rF = new RagdollFactoryGenerated();
            // set agent to become ragdoll
            rF.CreateRagdollComponents(transform.parent.gameObject);
			
			foreach(Rigidbody rC in rF.allRigidbodies)
			{
				rC.isKinematic = false;
				rC.useGravity = true;

                // also turn collider tag to trigger false
                if(rC.GetComponent<Collider>() != null)
                    rC.GetComponent<Collider>().isTrigger = false;
			}
		}
		
        Instantiate(bloodSpray, collisionPoint, Quaternion.LookRotation(forceVec, Vector3.up));
        // Impulse is scaled by StaticMethods.getFixedRateModifier(), so the push depends on that
        // value as well as forceVec.
        rootJoint.GetComponent<Rigidbody>().AddForce(forceVec * StaticMethods.getFixedRateModifier(), ForceMode.Impulse);
    }

    public void bikeRagdollAgent(Vector3 collisionPoint, Vector3 forceVec, UnityEngine.Networking.NetworkInstanceId meleeOwnerId)
    {
        Transform rootJoint = transform.Find("RootJoint");
		if (!GetComponent<NemesisPathing>().isRagdolling)
		{
			GetComponent<Collider>().enabled = false;
                    
            
            Animator anim = GetComponent<Animator>();
            anim.enabled = false;
            
            
            // add dying script to root joint to make corpse sink into floor and despawn
            if(!rootJoint.gameObject.GetComponent<NemesisRagdollReactions>())
            {
                rootJoint.gameObject.AddComponent<NemesisRagdollReactions>();
                rootJoint.gameObject.GetComponent<NemesisRagdollReactions>().shouldSkipScore = shouldSkipScore;
                rootJoint.gameObject.GetComponent<NemesisRagdollReactions>().setKillerNetworkViewId(meleeOwnerId);
                rootJoint.gameObject.GetComponent<NemesisRagdollReactions>().shouldStayDown = shouldStayDown;
            }
			
			NavMeshAgent agent = GetComponent<NavMeshAgent>();
            agent.enabled = false;
            RagdollFactoryGenerated rF = new RagdollFactoryGenerated();
            // set agent to become ragdoll
            rF.CreateRagdollComponents(transform.parent.gameObject);
			
			foreach(Rigidbody rC in rF.allRigidbodies)
			{
				rC.isKinematic = false;
				rC.useGravity = true;

                // also turn collider tag to trigger false
                if(rC.GetComponent<Collider>() != null)
                    rC.GetComponent<Collider>().isTrigger = false;
			}
		}
		
		// bikeBloodSpray is optional and falls back to bloodSpray; the impulse is the same in both
		// branches.
		if (bikeBloodSpray != null) {
			Instantiate (bikeBloodSpray, collisionPoint, Quaternion.LookRotation (forceVec, Vector3.up));
			rootJoint.GetComponent<Rigidbody> ().AddForce (forceVec * StaticMethods.getFixedRateModifier(), ForceMode.Impulse);
				} else {
			Instantiate(bloodSpray, collisionPoint, Quaternion.LookRotation(forceVec, Vector3.up));
			rootJoint.GetComponent<Rigidbody>().AddForce(forceVec * StaticMethods.getFixedRateModifier(), ForceMode.Impulse);
		}
    }


    public void grenadeRagdollAgent(Vector3 forceVec, UnityEngine.Networking.NetworkInstanceId grenadeOwnerId)
    {
    // Grenade hits carry no collision point, so there is no blood spray; unlike melee,
    // NemesisRagdollReactions is added after the ragdoll rigidbodies are built.
    Transform rootJoint = transform.Find("RootJoint");
	if (!GetComponent<NemesisPathing>().isRagdolling)
	{
		
		GetComponent<Collider>().enabled = false;
				
		
		Animator anim = GetComponent<Animator>();
		anim.enabled = false;

        NavMeshAgent agent = GetComponent<NavMeshAgent>();
        agent.enabled = false;

        RagdollFactoryGenerated rF = new RagdollFactoryGenerated();
        // set agent to become ragdoll
        rF.CreateRagdollComponents(transform.parent.gameObject);
		
		foreach(Rigidbody rC in rF.allRigidbodies)
		{
			rC.isKinematic = false;
			rC.useGravity = true;

            // also turn collider tag to trigger false
            if(rC.GetComponent<Collider>() != null)
                rC.GetComponent<Collider>().isTrigger = false;
		}
		
		
		// add dying script to root joint to make corpse sink into floor and despawn
		if(!rootJoint.gameObject.GetComponent<NemesisRagdollReactions>())
		{
			rootJoint.gameObject.AddComponent<NemesisRagdollReactions>();
            rootJoint.gameObject.GetComponent<NemesisRagdollReactions>().shouldSkipScore = shouldSkipScore;
            rootJoint.gameObject.GetComponent<NemesisRagdollReactions>().setKillerNetworkViewId(grenadeOwnerId);
            rootJoint.gameObject.GetComponent<NemesisRagdollReactions>().shouldStayDown = shouldStayDown;
		}
	}

        rootJoint.GetComponent<Rigidbody>().AddForce(forceVec * StaticMethods.getFixedRateModifier(), ForceMode.Impulse);
    }

    public void bulletRagdollAgent(Vector3 collisionPoint, Vector3 bulletVelocity, float bulletForce, UnityEngine.Networking.NetworkInstanceId bulletOwnerId){
		// Bullet path finds RootJoint inside the guard and applies its force elsewhere, so it does
		// not need RootJoint on repeat hits.
		if (!GetComponent<NemesisPathing>().isRagdolling)
		{
		
			NavMeshAgent agent = GetComponent<NavMeshAgent>();
			Collider coll = GetComponent<Collider> ();
			coll.enabled = false;
			// disable the animator for now 
			Animator anim = GetComponent<Animator> ();
			anim.enabled = false;
			
			Transform rootJoint = transform.Find ("RootJoint");

			if (!rootJoint.gameObject.GetComponent<NemesisRagdollReactions> ()) {
				rootJoint.gameObject.AddComponent<NemesisRagdollReactions> ();
                rootJoint.gameObject.GetComponent<NemesisRagdollReactions>().shouldSkipScore = shouldSkipScore;
                rootJoint.gameObject.GetComponent<NemesisRagdollReactions>().setKillerNetworkViewId(bulletOwnerId);
                rootJoint.gameObject.GetComponent<NemesisRagdollReactions>().shouldStayDown = shouldStayDown;
			}
			agent.enabled = false;
			RagdollFactoryGenerated rF = new RagdollFactoryGenerated ();
			// set agent to become ragdoll
			rF.CreateRagdollComponents (transform.parent.gameObject);
			
			foreach (Rigidbody rC in rF.allRigidbodies) {
				rC.isKinematic = false;
				rC.useGravity = true;

                // also turn collider tag to trigger false
                if(rC.GetComponent<Collider>() != null)
                    rC.GetComponent<Collider>().isTrigger = false;
			}
			}
				Instantiate (bloodSpray, collisionPoint, Quaternion.LookRotation (bulletVelocity, Vector3.up));
				// Impulse goes to the second Rigidbody returned by GetComponentsInChildren, not to
				// RootJoint; with fewer than two it throws. Example: bulletForce 2, a bullet speed
				// of 80 and modifier 1 give an impulse of 2 × 80 / 16 = 10 along the bullet's
				// direction.
				GetComponentsInChildren<Rigidbody> () [1].AddForce (bulletForce * bulletVelocity * StaticMethods.getFixedRateModifier() / 16f, ForceMode.Impulse);
        }

    // ragdoll agent from physx stuff
    public void generalRagdollAgent() {

        if (!GetComponent<NemesisPathing>().isRagdolling)
        {

            Collider coll = GetComponent<Collider>();
            coll.enabled = false;
            // disable the animator for now 
            Animator anim = GetComponent<Animator>();
            anim.enabled = false;

            Transform rootJoint = transform.Find("RootJoint");

            if (!rootJoint.gameObject.GetComponent<NemesisRagdollReactions>())
            {
                rootJoint.gameObject.AddComponent<NemesisRagdollReactions>();
            }
            Rigidbody rb = GetComponent<Rigidbody>();
            // Requires a Rigidbody on this object; it is made kinematic so it no longer moves
            // under physics while the bone rigidbodies take over.
            rb.isKinematic = true;
            RagdollFactoryGenerated rF = new RagdollFactoryGenerated();
            // set agent to become ragdoll
            rF.CreateRagdollComponents(transform.parent.gameObject);

            foreach (Rigidbody rC in rF.allRigidbodies)
            {
                rC.isKinematic = false;
                rC.useGravity = true;

                // also turn collider tag to trigger false
                if (rC.GetComponent<Collider>() != null)
                    rC.GetComponent<Collider>().isTrigger = false;
            }
        }
    }

    // called to make the nemesis sink into the floor and despawn
    public void sinkBeforeDestroying() {
        // Runs as a coroutine, so it returns at once and teardown happens about two seconds later.
        StartCoroutine(sinkBeforeDespawn());
    }

    IEnumerator sinkBeforeDespawn() {
        // t advances by deltaTime / 2 each frame, so at 60 fps the loop lasts about 120 frames;
        // SmoothStep eases the start and end.
        float seconds = 2.0f;
        float t = 0.0f;
		NemesisRagdollReactions ragD = transform.FindChild("RootJoint").GetComponent<NemesisRagdollReactions>();
		if(ragD)
		{
			// Called on the RootJoint's NemesisRagdollReactions, if present, before the body is
			// moved.
			ragD.disableRagdoll();
		}

        // Moves this child transform down 2 units, not the parent; SmoothStep clamps t, so an
        // overshoot past 1 still ends exactly at endPos.
        Vector3 startpos = transform.position;
        Vector3 endPos = startpos + new Vector3(0, -2, 0);
        while (t <= 1.0)
        {
            t += Time.deltaTime / seconds;
            transform.position = Vector3.Lerp(startpos, endPos, Mathf.SmoothStep(0.0f, 1.0f, t));
            yield return null;
        }

		// nemesis should always award 1000 cash on kill, so do that here
		spawnCashForNemesisKill();
		CharacterDetails character = this.transform.parent.GetComponent<CharacterDetails>();
		NemesisSync sync = character.GetComponent<NemesisSync>();
		
		UnityEngine.Networking.NetworkIdentity iden = character.GetComponent<UnityEngine.Networking.NetworkIdentity>();
		
		// Flag is set before Destroy; Unity defers component destruction to the end of the frame,
		// and only these three components are removed, not the GameObject.
		character.markedForDeletion = true;

		Destroy(character);
		Destroy(sync);
		Destroy(iden);
    }

    /// <summary>
    /// Same teardown as the end of the sink coroutine, but with no sinking, no cash and no
    /// disableRagdoll call.
    /// </summary>
    public void immediatelyDestroyNemesis() {
        CharacterDetails character = this.transform.parent.GetComponent<CharacterDetails>();
        NemesisSync sync = character.GetComponent<NemesisSync>();

        UnityEngine.Networking.NetworkIdentity iden = character.GetComponent<UnityEngine.Networking.NetworkIdentity>();

        character.markedForDeletion = true;

        Destroy(character);
        Destroy(sync);
        Destroy(iden);
    }

    public void spawnCashForNemesisKill() {
        if (shouldDropCash && cashPrefab != null) {
            Vector3 pos = transform.position;
            NavMeshHit hit;

            // Searches all NavMesh areas (mask -1) within 30 units; if no NavMesh point lies that
            // close, no cash is dropped.
            if (NavMesh.SamplePosition(pos, out hit, 30, -1))
            {
                GameObject lootClone = Instantiate(cashPrefab, hit.position, Quaternion.identity) as GameObject;

                // The prefab must have a child named MoneyPickupCollider with a MoneyPickup
                // component, or this throws.
                MoneyPickup mPickup = lootClone.transform.Find("MoneyPickupCollider").GetComponent<MoneyPickup>();
                mPickup.amountOfMoneyToAdd = nemesisKillCashAward;
            }
        }
    }
}
