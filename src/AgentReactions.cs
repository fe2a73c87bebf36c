/*
 * Turns hits on a civilian into a ragdoll fall plus blood and an impulse, and starts panic when it
 * enters a panic bubble or a forbidden restricted area. Each hitBy method calls the matching
 * ragdoll method and then wasKilled. A ragdoll method asks RagdollLimiter whether a full ragdoll
 * is allowed; otherwise it fakes one with a single body and box on RootJoint. It then disables the
 * collider, the animation and the NavMeshAgent and adds one AgentRagdollReactions to RootJoint,
 * which later restores them. A second hit while the agent is down only adds blood and force.
 */
using UnityEngine;
using UnityEngine.Networking;

public class AgentReactions : MonoBehaviour {

	public Transform bloodSpray;
	public Transform bikeBloodSpray;
	/// <summary>
	/// Passed inverted as shouldHaveStayDownRandomness, so true means every fall lasts exactly
	/// avgStayDownTime.
	/// </summary>
	public bool stayDownTimeConstant;
	public float avgStayDownTime = 15.0f;

	public GameObject electroStaticPlanePrefab;
	/// <summary>
	/// This keeps its last value when no RagdollLimiter exists, so with none ever present it stays
	/// false and every fall is faked.
	/// </summary>
	private bool shouldDoActualRagdoll;

	private AgentPathing pathing;
	private FactionDetails faction;
	private Collider collider;
	private NavMeshAgent navMeshAgent;
	private Animator anim;
	private Animation animation;
	private Rigidbody rigidbody;

	/// <summary>
	/// Non-null while the agent is down; AgentRagdollReactions.enableAgent sets it back to null.
	/// </summary>
	[HideInInspector]public AgentRagdollReactions ragReact;
	
	/// <summary>
	/// Subclasses that override Awake must call this base method, or the cached components stay
	/// null and the hit methods throw.
	/// </summary>
	public virtual void Awake(){

		this.pathing = GetComponent<AgentPathing> ();
		faction = GetComponent<FactionDetails> ();
		this.navMeshAgent = GetComponent<NavMeshAgent> ();
		collider = GetComponent<Collider> ();
		anim = GetComponent<Animator> ();
		animation = GetComponent<Animation> ();
		rigidbody = GetComponent<Rigidbody> ();
	}

	public virtual void Start () {
	
	}

	public virtual void gotUpFromRagDoll(){

	}

	public virtual void wasKilled(){

		if (this.pathing.isPanicked) {
		}

	}

	public virtual void hitByBullet(Vector3 collisionPoint, Vector3 bulletVelocity, float bulletForce, NetworkInstanceId bulletOwnerId, bool fromExtraTrigger){
		bulletRagdollAgent (collisionPoint, bulletVelocity, bulletForce, bulletOwnerId);

		wasKilled ();
	}

	public void hitByGrenade(Vector3 forceVec, NetworkInstanceId grenadeOwnerId){
		grenadeRagdollAgent (forceVec, grenadeOwnerId);
		wasKilled ();
	}

	public void hitByMelee(Vector3 collisionPoint, Vector3 forceVec, NetworkInstanceId meleeOwnerId){
		meleeRagdollAgent (collisionPoint, forceVec, meleeOwnerId);

		wasKilled ();
	}
	public void hitByBike(Vector3 collisionPoint, Vector3 forceVec, NetworkInstanceId meleeOwnerId){
		bikeRagdollAgent (collisionPoint, forceVec, meleeOwnerId);
		
		wasKilled ();
	}

	public virtual void OnTriggerEnter(Collider other){


		// A panic bubble is matched by object name, a restricted area by tag.
		if (other.gameObject.name == "PlayerPassivePanicBubble" || other.gameObject.tag == "RestrictedArea") {
		
			// in the case of restricted area
			if (other.gameObject.tag == "RestrictedArea") {
			
				RestrictedArea ra = other.gameObject.GetComponent<RestrictedArea> ();
				if (ra != null && this.faction != null) {
				
					// Panic starts only for a faction the area refuses and only if the agent isn't
					// panicking already; allowed factions pass through unaffected.
					if (ra.checkIfFactionIsAllowed (this.faction.faction) == false && this.pathing.isPanicked == false) {
																
						this.pathing.setBeginToPanic (other.transform.position);

						return;

					}
				
				}	
			
			} else {
				// normal panic
				if (!this.pathing.isPanicked) {
					this.pathing.setBeginToPanic (other.transform.position);
				}
			}

		}
	
	}

	public virtual void meleeRagdollAgent(Vector3 collisionPoint, Vector3 forceVec, NetworkInstanceId meleeOwnerId){

		if (RagdollLimiter.shared != null) {
			shouldDoActualRagdoll = RagdollLimiter.shared.canBeRagdoll ();
		}


		// Transform.Find matches a child path, so RootJoint must be a direct child of this object.
		Transform rootj = this.transform.Find ("RootJoint");

		
		// AgentRagdollReactions sets isRagdolling in its Awake, so this whole block runs once per
		// fall.
		if (!this.pathing.isRagdolling) {
			

			this.collider.enabled = false;
			
			if (!shouldDoActualRagdoll) {
				this.collider.enabled = false;
				this.rigidbody.freezeRotation = false;
				// The fake ragdoll is one free rigid body on RootJoint with a 2 × 0.2 × 0.2 box,
				// so the body topples as a single bar.
				Rigidbody rj = rootj.gameObject.AddComponent<Rigidbody> ();
				rj.isKinematic = false;
				rj.useGravity = true;
				rj.freezeRotation = false;
				BoxCollider rjcol = rootj.gameObject.AddComponent<BoxCollider> ();
				rjcol.size = new Vector3 (2.0f, 0.2f, 0.2f);
				rjcol.center = new Vector3 (0.0f, 0.0f, 0.0f);
			}
			
			if (anim) {
				anim.enabled = false;
			} else if (animation) {
				animation.enabled = false;
			}
			
			if (!ragReact) {
				// The killer's id travels with the ragdoll component so it can be read while the
				// agent is down.
				this.ragReact = rootj.gameObject.AddComponent<AgentRagdollReactions> ();
				ragReact.shouldHaveStayDownRandomness = !this.stayDownTimeConstant;
				ragReact.avgStayDownTime = this.avgStayDownTime;
				ragReact.isAFakeRagdoll = !shouldDoActualRagdoll;
				ragReact.setKillerNetworkViewId (meleeOwnerId);
			}
			
			this.navMeshAgent.enabled = false;
			if (shouldDoActualRagdoll) {
				injectRagdoll ();
			}
			
		}
		// When a bike blood prefab is set, melee hits also use it; otherwise they fall back to
		// bloodSpray.
		if (bikeBloodSpray != null) {
			Instantiate (bikeBloodSpray, collisionPoint, Quaternion.LookRotation (forceVec, Vector3.up));
			// RootJoint must hold a Rigidbody at this point, or GetComponent returns null and this
			// call throws.
			rootj.GetComponent<Rigidbody> ().AddForce (StaticMethods.getFixedRateModifier () * forceVec, ForceMode.Impulse);
		}else {
			Instantiate (bloodSpray, collisionPoint, Quaternion.LookRotation (forceVec, Vector3.up));
			rootj.GetComponent<Rigidbody> ().AddForce (StaticMethods.getFixedRateModifier () * forceVec, ForceMode.Impulse);
		}
		
	}
	
	/// <summary>
	/// The setup matches melee, but the blood always uses bikeBloodSpray, so that prefab must be
	/// assigned.
	/// </summary>
	public virtual void bikeRagdollAgent(Vector3 collisionPoint, Vector3 forceVec, NetworkInstanceId meleeOwnerId){		
		if (RagdollLimiter.shared != null) {
			shouldDoActualRagdoll = RagdollLimiter.shared.canBeRagdoll ();
		}		
		
		
		Transform rootj = this.transform.Find ("RootJoint");
		
		
		if (!this.pathing.isRagdolling) {
			
			
			this.collider.enabled = false;
			
			if (!shouldDoActualRagdoll) {
				this.collider.enabled = false;
				this.rigidbody.freezeRotation = false;
				Rigidbody rj = rootj.gameObject.AddComponent<Rigidbody> ();
				rj.isKinematic = false;
				rj.useGravity = true;
				rj.freezeRotation = false;
				BoxCollider rjcol = rootj.gameObject.AddComponent<BoxCollider> ();
				rjcol.size = new Vector3 (2.0f, 0.2f, 0.2f);
				rjcol.center = new Vector3 (0.0f, 0.0f, 0.0f);
			}
			
			if (anim) {
				anim.enabled = false;
			} else if (animation) {
				animation.enabled = false;
			}
			
			if (!ragReact) {
				this.ragReact = rootj.gameObject.AddComponent<AgentRagdollReactions> ();
				ragReact.shouldHaveStayDownRandomness = !this.stayDownTimeConstant;
				ragReact.avgStayDownTime = this.avgStayDownTime;
				ragReact.isAFakeRagdoll = !shouldDoActualRagdoll;
				ragReact.setKillerNetworkViewId (meleeOwnerId);
			}
			
			this.navMeshAgent.enabled = false;
			if (shouldDoActualRagdoll) {
				injectRagdoll ();
			}
			
		}
		
		Instantiate (bikeBloodSpray, collisionPoint, Quaternion.LookRotation (forceVec, Vector3.up));
		rootj.GetComponent<Rigidbody>().AddForce (StaticMethods.getFixedRateModifier() * forceVec, ForceMode.Impulse);
		
	}

	public virtual void grenadeRagdollAgent(Vector3 forceVec, NetworkInstanceId grenadeOwnerId){

		if (RagdollLimiter.shared != null) {
			shouldDoActualRagdoll = RagdollLimiter.shared.canBeRagdoll ();
		}


		Transform rootj = this.transform.Find ("RootJoint");


		if (!this.pathing.isRagdolling) {
			this.collider.enabled = false;
			// Here the NavMeshAgent is turned off before the ragdoll is built, and injectRagdoll
			// runs before the ragdoll component is added.
			this.navMeshAgent.enabled = false;

			if (!shouldDoActualRagdoll) {
				this.collider.enabled = false;
				this.rigidbody.freezeRotation = false;
				Rigidbody rj = rootj.gameObject.AddComponent<Rigidbody> ();
				rj.isKinematic = false;
				rj.useGravity = true;
				rj.freezeRotation = false;
				BoxCollider rjcol = rootj.gameObject.AddComponent<BoxCollider> ();
				rjcol.size = new Vector3 (2.0f, 0.2f, 0.2f);
				rjcol.center = new Vector3 (0.0f, 0.0f, 0.0f);
			}
			
			if (anim) {
				anim.enabled = false;
			} else if (animation) {
				animation.enabled = false;
			}

			if (shouldDoActualRagdoll) {
				injectRagdoll ();
			}

			if (!ragReact) {
				ragReact = rootj.gameObject.AddComponent<AgentRagdollReactions> ();
				ragReact.shouldHaveStayDownRandomness = !this.stayDownTimeConstant;
				ragReact.avgStayDownTime = this.avgStayDownTime;
				ragReact.isAFakeRagdoll = !shouldDoActualRagdoll;
				ragReact.setKillerNetworkViewId(grenadeOwnerId);
			}
		}

		// The explosion leaves no blood; only the impulse is applied.
		rootj.GetComponent<Rigidbody>().AddForce (StaticMethods.getFixedRateModifier() * forceVec, ForceMode.Impulse);
		
	}

	public virtual void bulletRagdollAgent(Vector3 collisionPoint, Vector3 bulletVelocity, float bulletForce, NetworkInstanceId bulletOwnerId){


		if (RagdollLimiter.shared != null) {
			shouldDoActualRagdoll = RagdollLimiter.shared.canBeRagdoll ();
		}		


		Transform rootj = this.transform.Find("RootJoint");


		if (!this.pathing.isRagdolling) {
		

			this.collider.enabled = false;
			
			if (!shouldDoActualRagdoll) {
				this.collider.enabled = false;
				this.rigidbody.freezeRotation = false;
				Rigidbody rj = rootj.gameObject.AddComponent<Rigidbody>();
				if(rj){
				rj.isKinematic = false;
				rj.useGravity = true;
				rj.freezeRotation = false;
				}
				BoxCollider rjcol = rootj.gameObject.AddComponent<BoxCollider> ();
				rjcol.size = new Vector3 (2.0f, 0.2f, 0.2f);
				rjcol.center = new Vector3 (0.0f, 0.0f, 0.0f);
			}
			
			if(anim){
				anim.enabled = false;
			}else if(animation){
				animation.enabled = false;	
			}
			
			if (!ragReact) {
				this.ragReact = rootj.gameObject.AddComponent<AgentRagdollReactions> ();
				ragReact.shouldHaveStayDownRandomness = !this.stayDownTimeConstant;
				ragReact.avgStayDownTime = this.avgStayDownTime;
				ragReact.isAFakeRagdoll = !shouldDoActualRagdoll;
				ragReact.setKillerNetworkViewId(bulletOwnerId);
			}
			
			this.navMeshAgent.enabled = false;
			if (shouldDoActualRagdoll) {
				injectRagdoll();
			}
			
		}


		// The blood is aimed along the bullet's flight direction.
		Instantiate (bloodSpray, collisionPoint, Quaternion.LookRotation (bulletVelocity, Vector3.up));
		// The impulse is bulletForce times velocity over 16: a force of 2 at velocity (0, 0, 80)
		// gives (0, 0, 10) before the fixed-rate factor.
		rootj.GetComponent<Rigidbody>().AddForce (StaticMethods.getFixedRateModifier() * (bulletForce * bulletVelocity)/16.0f, ForceMode.Impulse);

	}
	
	/// <summary>
	/// This is used for falls with no weapon: it records no killer, spawns no blood and applies no
	/// force, and it also accepts an agent with no pathing component.
	/// </summary>
	public virtual void generalRagdollAgent(){

		if (RagdollLimiter.shared != null) {
			shouldDoActualRagdoll = RagdollLimiter.shared.canBeRagdoll ();
		}



		Transform rootj = this.transform.Find("RootJoint");


		if (this.pathing != null && !this.pathing.isRagdolling) {
			this.collider.enabled = false;

			if (!shouldDoActualRagdoll) {
				this.collider.enabled = false;
				this.rigidbody.freezeRotation = false;
				Rigidbody rj = rootj.gameObject.AddComponent<Rigidbody>();
				rj.isKinematic = false;
				rj.useGravity = true;
				rj.freezeRotation = false;
				BoxCollider rjcol = rootj.gameObject.AddComponent<BoxCollider> ();
				rjcol.size = new Vector3 (2.0f, 0.2f, 0.2f);
				rjcol.center = new Vector3 (0.0f, 0.0f, 0.0f);
			}

			if(anim){
				anim.enabled = false;
			}else if(animation){
				animation.enabled = false;	
			}

			if (!ragReact) {
				this.ragReact = rootj.gameObject.AddComponent<AgentRagdollReactions> ();
				ragReact.shouldHaveStayDownRandomness = !this.stayDownTimeConstant;
				ragReact.avgStayDownTime = this.avgStayDownTime;
				ragReact.isAFakeRagdoll = !shouldDoActualRagdoll;
				ragReact.setKillerNetworkViewId(NetworkInstanceId.Invalid);
			}

			this.navMeshAgent.enabled = false;
			if (shouldDoActualRagdoll) {
				injectRagdoll();
			}

		}
	
	}


	public virtual void injectRagdoll(){
		

		// The parts are built on the parent of this object, the same place the debone variant
		// uses.
		RagdollFactoryGenerated rfg = new RagdollFactoryGenerated();

		rfg.CreateRagdollComponents (this.transform.parent.gameObject);


		// Each body the factory made is switched from kinematic to simulated, and each trigger
		// collider is turned solid so the limbs collide with the world.
		foreach(Rigidbody rigidbody_i in rfg.allRigidbodies){
			rigidbody_i.isKinematic = false;
			rigidbody_i.useGravity = true;
			if(rigidbody_i.GetComponent<Collider>() != null){
				rigidbody_i.GetComponent<Collider>().isTrigger = false;
			}
		}


	}

	public void checkIfCanDoRagdoll(){

	}
}
