/*
 * Turns a character's bone hierarchy under Armature/RootJoint into a physics ragdoll. The root and
 * eleven RD_ bones each get a collider and a Rigidbody, and the eleven RD_ bones also get a
 * CharacterJoint tied to their parent bone's Rigidbody. CreateRagdollComponents is the entry
 * point: it calls one collider, one Rigidbody and one joint method per bone, ordered so each
 * parent's Rigidbody exists before any joint that connects to it. Each method finds its bone by a
 * path relative to the passed GameObject, reuses a component already there or adds one, and
 * applies fixed sizes, masses and angle limits. It then stores the component in a per-bone field
 * and appends it to one of three shared lists, through which callers reach the finished ragdoll.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// A plain C# class, not a component, so nothing happens until a caller constructs it and calls
/// CreateRagdollComponents with the character's GameObject; every builder method is virtual, so a
/// subclass can replace the setup of any single bone without touching the others.
/// </summary>
public class RagdollFactoryGeneratedDeboneBodyGuard
{
  /// <summary>
  /// One field per component kind per bone. Each is assigned only by its matching Create method and
  /// stays null until that method has run, so read these fields only after CreateRagdollComponents
  /// has completed.
  /// </summary>
  public Rigidbody rootJoint_Rigidbody;
  public BoxCollider rootJoint_BoxCollider;
  /// <summary>
  /// Leg, spine, head and arm bones each follow the same collider, Rigidbody and CharacterJoint
  /// triple; only the root lacks a joint field, because no bone above it is connected.
  /// </summary>
  public CapsuleCollider rD_L_Thigh_CapsuleCollider;
  public Rigidbody rD_L_Thigh_Rigidbody;
  public CharacterJoint rD_L_Thigh_CharacterJoint;
  public CapsuleCollider rD_L_LegLower_CapsuleCollider;
  public Rigidbody rD_L_LegLower_Rigidbody;
  public CharacterJoint rD_L_LegLower_CharacterJoint;
  public CapsuleCollider rD_R_Thigh_CapsuleCollider;
  public Rigidbody rD_R_Thigh_Rigidbody;
  public CharacterJoint rD_R_Thigh_CharacterJoint;
  public CapsuleCollider rD_R_LegLower_CapsuleCollider;
  public Rigidbody rD_R_LegLower_Rigidbody;
  public CharacterJoint rD_R_LegLower_CharacterJoint;
  public BoxCollider rD_SpineVert_BoxCollider;
  public Rigidbody rD_SpineVert_Rigidbody;
  public CharacterJoint rD_SpineVert_CharacterJoint;
  public BoxCollider rD_SpineTop_BoxCollider;
  public Rigidbody rD_SpineTop_Rigidbody;
  public CharacterJoint rD_SpineTop_CharacterJoint;
  /// <summary>
  /// The head is the only bone with a sphere collider; the torso parts use boxes and the limbs
  /// capsules.
  /// </summary>
  public SphereCollider rD_Head_SphereCollider;
  public Rigidbody rD_Head_Rigidbody;
  public CharacterJoint rD_Head_CharacterJoint;
  public CapsuleCollider rD_L_UpperArm_CapsuleCollider;
  public Rigidbody rD_L_UpperArm_Rigidbody;
  public CharacterJoint rD_L_UpperArm_CharacterJoint;
  public CapsuleCollider rD_L_ArmLower_CapsuleCollider;
  public Rigidbody rD_L_ArmLower_Rigidbody;
  public CharacterJoint rD_L_ArmLower_CharacterJoint;
  public CapsuleCollider rD_R_UpperArm_CapsuleCollider;
  public Rigidbody rD_R_UpperArm_Rigidbody;
  public CharacterJoint rD_R_UpperArm_CharacterJoint;
  public CapsuleCollider rD_R_ArmLower_CapsuleCollider;
  public Rigidbody rD_R_ArmLower_Rigidbody;
  public CharacterJoint rD_R_ArmLower_CharacterJoint;
  /// <summary>
  /// Loaded when the instance is constructed; Resources.Load returns null when no asset of that
  /// type exists at this path inside a Resources folder, and the field then holds null.
  /// </summary>
  internal PhysicMaterial physicMaterial = global::UnityEngine.Resources.Load<PhysicMaterial>("02_materials/07_Physics Materials/DefaultPhysicsRagdoll");
  /// <summary>
  /// Each collider handled by the collider methods is appended here in the call order of
  /// CreateRagdollComponents, root first, twelve after one pass; the methods append without
  /// clearing, so a second pass on the same instance lists each reused component twice.
  /// </summary>
  public List<Collider> allColliders = new List<Collider>() ;
  /// <summary>
  /// Rigidbodies in the same call order, root first; one full pass adds twelve entries.
  /// </summary>
  public List<Rigidbody> allRigidbodies = new List<Rigidbody>() ;
  /// <summary>
  /// Joints in creation order; one full pass adds eleven, since the root gets no joint.
  /// </summary>
  public List<CharacterJoint> allCharacterJoints = new List<CharacterJoint>() ;
  /// <summary>
  /// Path of the root bone relative to the character's GameObject, the same string as the literal
  /// path the root methods receive below.
  /// </summary>
  public string rootBoneName = "Armature/RootJoint";
  /// <summary>
  /// Builds the whole ragdoll on gameObject, whose descendants must include every path listed here.
  /// Each bone's order is collider, Rigidbody, joint, except at the root, where the Rigidbody comes
  /// first and no joint follows. Parents are handled before their children because each joint
  /// method reads the parent's Rigidbody at call time; moving a child's joint call above its
  /// parent's Rigidbody call would leave that joint with a null connected body.
  /// </summary>
  public virtual void CreateRagdollComponents(GameObject gameObject)
  {
    // The root is the only bone whose layer is set in its Rigidbody method rather than in its
    // collider method, and its collider method leaves the layer untouched.
    this.CreateRigidbody_RootJoint(gameObject, "RootJoint", "Armature/RootJoint");
    this.CreateCollider_RootJoint(gameObject, "RootJoint", "Armature/RootJoint");
    // Left leg chain: the thigh joint connects to the root body created on the first line, and the
    // lower-leg joint then connects to the thigh body created two calls earlier.
    this.CreateCollider_RD_L_Thigh(gameObject, "RD_L_Thigh", "Armature/RootJoint/RD_L_Thigh");
    this.CreateRigidbody_RD_L_Thigh(gameObject, "RD_L_Thigh", "Armature/RootJoint/RD_L_Thigh");
    this.CreateCharacterJoint_RD_L_Thigh(gameObject, "RD_L_Thigh", "Armature/RootJoint/RD_L_Thigh");
    this.CreateCollider_RD_L_LegLower(gameObject, "RD_L_LegLower", "Armature/RootJoint/RD_L_Thigh/RD_L_LegLower");
    this.CreateRigidbody_RD_L_LegLower(gameObject, "RD_L_LegLower", "Armature/RootJoint/RD_L_Thigh/RD_L_LegLower");
    this.CreateCharacterJoint_RD_L_LegLower(gameObject, "RD_L_LegLower", "Armature/RootJoint/RD_L_Thigh/RD_L_LegLower");
    // The right leg repeats the left leg's order with its own sizes; both thighs hang from the
    // root.
    this.CreateCollider_RD_R_Thigh(gameObject, "RD_R_Thigh", "Armature/RootJoint/RD_R_Thigh");
    this.CreateRigidbody_RD_R_Thigh(gameObject, "RD_R_Thigh", "Armature/RootJoint/RD_R_Thigh");
    this.CreateCharacterJoint_RD_R_Thigh(gameObject, "RD_R_Thigh", "Armature/RootJoint/RD_R_Thigh");
    this.CreateCollider_RD_R_LegLower(gameObject, "RD_R_LegLower", "Armature/RootJoint/RD_R_Thigh/RD_R_LegLower");
    this.CreateRigidbody_RD_R_LegLower(gameObject, "RD_R_LegLower", "Armature/RootJoint/RD_R_Thigh/RD_R_LegLower");
    this.CreateCharacterJoint_RD_R_LegLower(gameObject, "RD_R_LegLower", "Armature/RootJoint/RD_R_Thigh/RD_R_LegLower");
    // Spine chain: SpineVert connects to the root, SpineTop to SpineVert, and the head to
    // SpineTop, so these three groups must stay in this order.
    this.CreateCollider_RD_SpineVert(gameObject, "RD_SpineVert", "Armature/RootJoint/RD_SpineVert");
    this.CreateRigidbody_RD_SpineVert(gameObject, "RD_SpineVert", "Armature/RootJoint/RD_SpineVert");
    this.CreateCharacterJoint_RD_SpineVert(gameObject, "RD_SpineVert", "Armature/RootJoint/RD_SpineVert");
    this.CreateCollider_RD_SpineTop(gameObject, "RD_SpineTop", "Armature/RootJoint/RD_SpineVert/RD_SpineTop");
    this.CreateRigidbody_RD_SpineTop(gameObject, "RD_SpineTop", "Armature/RootJoint/RD_SpineVert/RD_SpineTop");
    this.CreateCharacterJoint_RD_SpineTop(gameObject, "RD_SpineTop", "Armature/RootJoint/RD_SpineVert/RD_SpineTop");
    this.CreateCollider_RD_Head(gameObject, "RD_Head", "Armature/RootJoint/RD_SpineVert/RD_SpineTop/RD_Head");
    this.CreateRigidbody_RD_Head(gameObject, "RD_Head", "Armature/RootJoint/RD_SpineVert/RD_SpineTop/RD_Head");
    this.CreateCharacterJoint_RD_Head(gameObject, "RD_Head", "Armature/RootJoint/RD_SpineVert/RD_SpineTop/RD_Head");
    // Both arms hang from SpineTop, so they must come after the SpineTop Rigidbody call; each
    // lower arm follows its own upper arm for the same reason.
    this.CreateCollider_RD_L_UpperArm(gameObject, "RD_L_UpperArm", "Armature/RootJoint/RD_SpineVert/RD_SpineTop/RD_L_UpperArm");
    this.CreateRigidbody_RD_L_UpperArm(gameObject, "RD_L_UpperArm", "Armature/RootJoint/RD_SpineVert/RD_SpineTop/RD_L_UpperArm");
    this.CreateCharacterJoint_RD_L_UpperArm(gameObject, "RD_L_UpperArm", "Armature/RootJoint/RD_SpineVert/RD_SpineTop/RD_L_UpperArm");
    this.CreateCollider_RD_L_ArmLower(gameObject, "RD_L_ArmLower", "Armature/RootJoint/RD_SpineVert/RD_SpineTop/RD_L_UpperArm/RD_L_ArmLower");
    this.CreateRigidbody_RD_L_ArmLower(gameObject, "RD_L_ArmLower", "Armature/RootJoint/RD_SpineVert/RD_SpineTop/RD_L_UpperArm/RD_L_ArmLower");
    this.CreateCharacterJoint_RD_L_ArmLower(gameObject, "RD_L_ArmLower", "Armature/RootJoint/RD_SpineVert/RD_SpineTop/RD_L_UpperArm/RD_L_ArmLower");
    this.CreateCollider_RD_R_UpperArm(gameObject, "RD_R_UpperArm", "Armature/RootJoint/RD_SpineVert/RD_SpineTop/RD_R_UpperArm");
    this.CreateRigidbody_RD_R_UpperArm(gameObject, "RD_R_UpperArm", "Armature/RootJoint/RD_SpineVert/RD_SpineTop/RD_R_UpperArm");
    this.CreateCharacterJoint_RD_R_UpperArm(gameObject, "RD_R_UpperArm", "Armature/RootJoint/RD_SpineVert/RD_SpineTop/RD_R_UpperArm");
    this.CreateCollider_RD_R_ArmLower(gameObject, "RD_R_ArmLower", "Armature/RootJoint/RD_SpineVert/RD_SpineTop/RD_R_UpperArm/RD_R_ArmLower");
    this.CreateRigidbody_RD_R_ArmLower(gameObject, "RD_R_ArmLower", "Armature/RootJoint/RD_SpineVert/RD_SpineTop/RD_R_UpperArm/RD_R_ArmLower");
    this.CreateCharacterJoint_RD_R_ArmLower(gameObject, "RD_R_ArmLower", "Armature/RootJoint/RD_SpineVert/RD_SpineTop/RD_R_UpperArm/RD_R_ArmLower");
  }

  /// <summary>
  /// Gets or adds the root bone's Rigidbody, moves the bone to the Ragdoll layer and configures it
  /// as a dynamic, gravity-driven body. The path must name an existing descendant of gameObject.
  /// </summary>
  internal virtual Rigidbody CreateRigidbody_RootJoint(GameObject gameObject, string name, string path)
  {
    
    // FindChild reads path as a slash-separated chain of child names starting below gameObject, so
    // "Armature/RootJoint" means the RootJoint child of the Armature child, and it returns null
    // when any link in that chain is absent.
    Transform transform = gameObject.transform.FindChild(path);
    
    
    
    GameObject the_gameObject = transform.gameObject;

    // Puts the root bone on the Ragdoll layer; the other bones get the same layer in their
    // collider methods. LayerMask.NameToLayer returns -1 when the project defines no layer with
    // that name.
    the_gameObject.layer = LayerMask.NameToLayer("Ragdoll");


    
    // Reuses a Rigidbody already on the bone, so repeated runs do not stack components; every
    // property set below is overwritten each time, so earlier values of those properties do not
    // survive a second run.
    Rigidbody rigidbody = the_gameObject.GetComponent<Rigidbody>();
    if (rigidbody == null) {
      rigidbody = the_gameObject.AddComponent<Rigidbody>();
    }
    
    
    // Stored before configuration; the field and the list hold the same object, so later edits
    // through either one are seen through both.
    rootJoint_Rigidbody = rigidbody;
    // Non-kinematic with gravity on, so from the next physics step the body moves under gravity,
    // collisions and joint forces rather than following animation.
    rigidbody.isKinematic = false;
    rigidbody.useGravity = true;
    // Masses are multiples of 1/32: root, SpineVert and SpineTop 5/32 = 0.15625 each, the four leg
    // parts 3/32 = 0.09375, the head and four arm parts 2/32 = 0.0625. The total is 15/32 + 12/32
    // + 2/32 + 8/32 = 37/32 = 1.15625.
    rigidbody.mass = 0.15625f;
    // Zero linear drag and 0.05 angular drag; every Rigidbody in this class gets these same two
    // values.
    rigidbody.drag = 0f;
    rigidbody.angularDrag = 0.05f;
    // Interpolation is off, so rendered positions follow the fixed physics steps directly without
    // smoothing between them.
    rigidbody.interpolation = RigidbodyInterpolation.None;
    rigidbody.detectCollisions = true;
    // No position or rotation axis is frozen, leaving all motion to gravity, collisions and the
    // joints built below.
    rigidbody.constraints = RigidbodyConstraints.None;
    allRigidbodies.Add(rigidbody);
    
    
    return rigidbody;
  }

  /// <summary>
  /// Gets or adds the root's box collider. GetComponent&lt;Collider&gt; returns a collider of any
  /// shape, and the cast below needs it to be a BoxCollider; an existing collider of another shape
  /// makes the cast throw InvalidCastException.
  /// </summary>
  internal virtual Collider CreateCollider_RootJoint(GameObject gameObject, string name, string path)
  {
    
    Transform transform = gameObject.transform.FindChild(path);
    
    
    
    GameObject the_gameObject = transform.gameObject;

    
    
    Collider component = the_gameObject.GetComponent<Collider>();
    if (component == null) {
      component = the_gameObject.AddComponent<BoxCollider>();
    }
    
    
    // The cast result is kept in the field so the size and centre can be set through the
    // BoxCollider type, while the shared Collider properties below go through component.
    rootJoint_BoxCollider = ((BoxCollider)component);
    // Local-space box about 0.23 on X, 0.5 on Y and 0.28 on Z, centred almost on the bone origin,
    // unlike the limb shapes, which hang off to one side of their bone.
    rootJoint_BoxCollider.size = new Vector3(0.23f, 0.5000038f, 0.2800895f);
    rootJoint_BoxCollider.center = new Vector3(0f, 0.0006503463f, 0f);
    // Solid rather than a trigger, so the collider takes part in contact resolution instead of
    // only reporting overlaps.
    component.isTrigger = false;
    // Every collider in this class gets a material loaded from this same Resources path, so all
    // twelve share one set of friction and bounce settings.
    component.material = ((PhysicMaterial)UnityEngine.Resources.Load("02_materials/07_Physics Materials/DefaultPhysicsRagdoll", typeof(PhysicMaterial)));
    allColliders.Add(component);
    
    
    return component;
  }

  /// <summary>
  /// Gets or adds a capsule on the left thigh, moves the bone to the Ragdoll layer and sizes the
  /// capsule along the bone; an existing collider of another shape makes the cast below throw.
  /// </summary>
  internal virtual Collider CreateCollider_RD_L_Thigh(GameObject gameObject, string name, string path)
  {
    
    Transform transform = gameObject.transform.FindChild(path);
    
    
    
    GameObject the_gameObject = transform.gameObject;

    // Set before any component lookup, so the bone changes layer even when a collider already
    // exists on it.
    the_gameObject.layer = LayerMask.NameToLayer("Ragdoll");


    
    Collider component = the_gameObject.GetComponent<Collider>();
    if (component == null) {
      component = the_gameObject.AddComponent<CapsuleCollider>();
    }
    
    
    rD_L_Thigh_CapsuleCollider = ((CapsuleCollider)component);
    // The capsule lies along local X (direction 0) and its centre sits at minus half the height,
    // -0.5134288 / 2 = -0.2567144. Because the height includes the end caps, one end touches the
    // bone origin and the capsule extends toward negative X.
    rD_L_Thigh_CapsuleCollider.height = 0.5134288f;
    rD_L_Thigh_CapsuleCollider.center = new Vector3(-0.2567144f, 0f, 0f);
    // Radius is 0.3 of the height: 0.5134288 × 0.3 ≈ 0.1540287. The thighs use 0.3, the lower legs
    // and upper arms 0.25, and the lower arms 0.2.
    rD_L_Thigh_CapsuleCollider.radius = 0.1540287f;
    rD_L_Thigh_CapsuleCollider.direction = 0;
    component.isTrigger = false;
    component.material = ((PhysicMaterial)UnityEngine.Resources.Load("02_materials/07_Physics Materials/DefaultPhysicsRagdoll", typeof(PhysicMaterial)));
    allColliders.Add(component);
    
    
    return component;
  }

  /// <summary>
  /// Same body setup as the root except for mass. The layer is not touched here because
  /// CreateCollider_RD_L_Thigh, called just before, has already set it.
  /// </summary>
  internal virtual Rigidbody CreateRigidbody_RD_L_Thigh(GameObject gameObject, string name, string path)
  {
    
    Transform transform = gameObject.transform.FindChild(path);
    
    
    
    GameObject the_gameObject = transform.gameObject;

    
    
    Rigidbody rigidbody = the_gameObject.GetComponent<Rigidbody>();
    if (rigidbody == null) {
      rigidbody = the_gameObject.AddComponent<Rigidbody>();
    }
    
    
    rD_L_Thigh_Rigidbody = rigidbody;
    rigidbody.isKinematic = false;
    rigidbody.useGravity = true;
    // 3/32 of a unit, like every leg segment; the total over all bones is traced at the root
    // Rigidbody's mass.
    rigidbody.mass = 0.09375f;
    rigidbody.drag = 0f;
    rigidbody.angularDrag = 0.05f;
    rigidbody.interpolation = RigidbodyInterpolation.None;
    rigidbody.detectCollisions = true;
    rigidbody.constraints = RigidbodyConstraints.None;
    allRigidbodies.Add(rigidbody);
    
    
    return rigidbody;
  }

  /// <summary>
  /// Gets or adds a CharacterJoint on the left thigh, sets its axes and angle limits, and connects
  /// it to the root's Rigidbody. The connection is read once, here, so the root's Rigidbody must
  /// already exist when this runs.
  /// </summary>
  internal virtual CharacterJoint CreateCharacterJoint_RD_L_Thigh(GameObject gameObject, string name, string path)
  {
    
    Transform transform = gameObject.transform.FindChild(path);
    
	
	
    GameObject the_gameObject = transform.gameObject;
    
    

    // Reuses a joint already on the bone, so a repeated run reconfigures it instead of adding a
    // second joint.
    CharacterJoint characterJoint = the_gameObject.GetComponent<CharacterJoint>();
    if (characterJoint == null) {
      characterJoint = the_gameObject.AddComponent<CharacterJoint>();
    }
        
    
    rD_L_Thigh_CharacterJoint = characterJoint;
    SoftJointLimitSpring swingLimitSpring = characterJoint.swingLimitSpring;
    SoftJointLimitSpring twistLimitSpring = characterJoint.twistLimitSpring;
    swingLimitSpring.spring = 0f;
    swingLimitSpring.damper = 0f;
    twistLimitSpring.spring = 0f;
    twistLimitSpring.damper = 0f;
    // Projection pulls the connected bodies back when the joint drifts too far past its limits,
    // which keeps segments from visibly separating under large forces; preprocessing is switched
    // off.
    characterJoint.enableProjection = true;
    characterJoint.enablePreprocessing = false;
    // Infinite break force and torque mean this joint never breaks, however hard an impact is;
    // every joint here uses the same setting.
    characterJoint.breakForce = float.PositiveInfinity;
    characterJoint.breakTorque = float.PositiveInfinity;
    // Anchor at the bone origin, the same point where the thigh capsule ends, so the segment
    // pivots at that end of its collider.
    characterJoint.anchor = new Vector3(0f, 0f, 0f);
    // Twist turns about local -Y and swing1 about local Z; the other leg joints and the right
    // upper arm share the -Y twist axis, while the spine, head and left upper arm use +Y.
    characterJoint.axis = new Vector3(0f, -1f, 0f);
    characterJoint.swingAxis = new Vector3(0f, 0f, 1f);
    // SoftJointLimit is a struct, so each limit is copied into a local, edited, and assigned back
    // to the joint; edits to the local alone would leave the joint unchanged.
    SoftJointLimit lowTwistLimit = characterJoint.lowTwistLimit;
    // Twist may range from -20 to 70 degrees, a 90-degree span; swing about swingAxis is limited
    // to 30 degrees either way, and swing2 is set to 0.
    lowTwistLimit.limit = -20f;
    lowTwistLimit.bounciness = 0f;
    characterJoint.lowTwistLimit = lowTwistLimit;
    SoftJointLimit highTwistLimit = characterJoint.highTwistLimit;
    highTwistLimit.limit = 70f;
    highTwistLimit.bounciness = 0f;
    characterJoint.highTwistLimit = highTwistLimit;
    SoftJointLimit swing1Limit = characterJoint.swing1Limit;
    swing1Limit.limit = 30f;
    swing1Limit.bounciness = 0f;
    characterJoint.swing1Limit = swing1Limit;
    SoftJointLimit swing2Limit = characterJoint.swing2Limit;
    swing2Limit.limit = 0f;
    swing2Limit.bounciness = 0f;
    characterJoint.swing2Limit = swing2Limit;
    
    // Finds the parent bone by its own literal path rather than walking up from this bone, so this
    // string must match the root path used in CreateRagdollComponents.
    transform = gameObject.transform.FindChild("Armature/RootJoint");
    
    
    // A missing parent only logs a warning and sets connectedBody to null, which Unity treats as
    // attaching the joint to the fixed world; the joint is still configured and recorded below.
    if (transform == null) {
      UnityEngine.Debug.LogWarning("parentGameObject for " + the_gameObject.name + " not found! Maybe initalisation is not yet done.");
      characterJoint.connectedBody = null;
    }
    else {
      // GetComponent returns null when the parent has no Rigidbody yet, which also ties the joint
      // to the world but without any warning; the call order in CreateRagdollComponents keeps this
      // from happening.
      characterJoint.connectedBody = transform.gameObject.GetComponent<Rigidbody>();
    }


    
    // Appended on both branches, so the list holds every joint built, whether or not it found a
    // parent.
    allCharacterJoints.Add(characterJoint);
    
    return characterJoint;
  }


  /// <summary>
  /// Same capsule pattern as the thigh, with the radius a quarter of the height: 0.5134189 / 4 ≈
  /// 0.1283547, and the centre at -0.5134189 / 2 ≈ -0.2567095 on X.
  /// </summary>
  internal virtual Collider CreateCollider_RD_L_LegLower(GameObject gameObject, string name, string path)
  {
    
    Transform transform = gameObject.transform.FindChild(path);
    
    
    
    GameObject the_gameObject = transform.gameObject;

    the_gameObject.layer = LayerMask.NameToLayer("Ragdoll");


    
    Collider component = the_gameObject.GetComponent<Collider>();
    if (component == null) {
      component = the_gameObject.AddComponent<CapsuleCollider>();
    }
    
    
    rD_L_LegLower_CapsuleCollider = ((CapsuleCollider)component);
    rD_L_LegLower_CapsuleCollider.height = 0.5134189f;
    rD_L_LegLower_CapsuleCollider.center = new Vector3(-0.2567095f, 0f, 0f);
    rD_L_LegLower_CapsuleCollider.radius = 0.1283547f;
    rD_L_LegLower_CapsuleCollider.direction = 0;
    component.isTrigger = false;
    component.material = ((PhysicMaterial)UnityEngine.Resources.Load("02_materials/07_Physics Materials/DefaultPhysicsRagdoll", typeof(PhysicMaterial)));
    allColliders.Add(component);
    
    
    return component;
  }

  /// <summary>
  /// Same settings and 3/32 mass as the thigh body; CreateRagdollComponents calls this before the
  /// lower-leg joint method, so that joint sits on a body already configured here.
  /// </summary>
  internal virtual Rigidbody CreateRigidbody_RD_L_LegLower(GameObject gameObject, string name, string path)
  {
    
    Transform transform = gameObject.transform.FindChild(path);
    
    
    
    GameObject the_gameObject = transform.gameObject;

    
    
    Rigidbody rigidbody = the_gameObject.GetComponent<Rigidbody>();
    if (rigidbody == null) {
      rigidbody = the_gameObject.AddComponent<Rigidbody>();
    }
    
    
    rD_L_LegLower_Rigidbody = rigidbody;
    rigidbody.isKinematic = false;
    rigidbody.useGravity = true;
    rigidbody.mass = 0.09375f;
    rigidbody.drag = 0f;
    rigidbody.angularDrag = 0.05f;
    rigidbody.interpolation = RigidbodyInterpolation.None;
    rigidbody.detectCollisions = true;
    rigidbody.constraints = RigidbodyConstraints.None;
    allRigidbodies.Add(rigidbody);
    
    
    return rigidbody;
  }

  /// <summary>
  /// Connects the left lower leg to the left thigh's Rigidbody, which must already exist from
  /// CreateRigidbody_RD_L_Thigh.
  /// </summary>
  internal virtual CharacterJoint CreateCharacterJoint_RD_L_LegLower(GameObject gameObject, string name, string path)
  {
    
    Transform transform = gameObject.transform.FindChild(path);
    
	
	
    GameObject the_gameObject = transform.gameObject;
    
    

    CharacterJoint characterJoint = the_gameObject.GetComponent<CharacterJoint>();
    if (characterJoint == null) {
      characterJoint = the_gameObject.AddComponent<CharacterJoint>();
    }
        
    
    rD_L_LegLower_CharacterJoint = characterJoint;
    SoftJointLimitSpring swingLimitSpring = characterJoint.swingLimitSpring;
    SoftJointLimitSpring twistLimitSpring = characterJoint.twistLimitSpring;
    swingLimitSpring.spring = 0f;
    swingLimitSpring.damper = 0f;
    twistLimitSpring.spring = 0f;
    twistLimitSpring.damper = 0f;
    characterJoint.enableProjection = true;
    characterJoint.enablePreprocessing = false;
    characterJoint.breakForce = float.PositiveInfinity;
    characterJoint.breakTorque = float.PositiveInfinity;
    characterJoint.anchor = new Vector3(0f, 0f, 0f);
    characterJoint.axis = new Vector3(0f, -1f, 0f);
    characterJoint.swingAxis = new Vector3(0f, 0f, 1f);
    SoftJointLimit lowTwistLimit = characterJoint.lowTwistLimit;
    // Twist from -80 to 0 degrees lets the segment rotate to only one side of its rest pose about
    // the -Y axis, and both swing limits are 0.
    lowTwistLimit.limit = -80f;
    lowTwistLimit.bounciness = 0f;
    characterJoint.lowTwistLimit = lowTwistLimit;
    SoftJointLimit highTwistLimit = characterJoint.highTwistLimit;
    highTwistLimit.limit = 0f;
    highTwistLimit.bounciness = 0f;
    characterJoint.highTwistLimit = highTwistLimit;
    SoftJointLimit swing1Limit = characterJoint.swing1Limit;
    swing1Limit.limit = 0f;
    swing1Limit.bounciness = 0f;
    characterJoint.swing1Limit = swing1Limit;
    SoftJointLimit swing2Limit = characterJoint.swing2Limit;
    swing2Limit.limit = 0f;
    swing2Limit.bounciness = 0f;
    characterJoint.swing2Limit = swing2Limit;
    
    // The parent here is the left thigh, not the root, so this joint hangs below the thigh joint
    // in a chain.
    transform = gameObject.transform.FindChild("Armature/RootJoint/RD_L_Thigh");
    
    
    // Same fallback as the thigh: a warning, a null connectedBody, and the joint still recorded.
    if (transform == null) {
      UnityEngine.Debug.LogWarning("parentGameObject for " + the_gameObject.name + " not found! Maybe initalisation is not yet done.");
      characterJoint.connectedBody = null;
    }
    else {
      characterJoint.connectedBody = transform.gameObject.GetComponent<Rigidbody>();
    }


    
    allCharacterJoints.Add(characterJoint);
    
    return characterJoint;
  }


  /// <summary>
  /// Mirror of the left thigh with a slightly longer bone: centre -0.5170862 / 2 = -0.2585431,
  /// radius 0.5170862 × 0.3 ≈ 0.1551259, again along local X.
  /// </summary>
  internal virtual Collider CreateCollider_RD_R_Thigh(GameObject gameObject, string name, string path)
  {
    
    Transform transform = gameObject.transform.FindChild(path);
    
    
    
    GameObject the_gameObject = transform.gameObject;

    the_gameObject.layer = LayerMask.NameToLayer("Ragdoll");


    
    Collider component = the_gameObject.GetComponent<Collider>();
    if (component == null) {
      component = the_gameObject.AddComponent<CapsuleCollider>();
    }
    
    
    rD_R_Thigh_CapsuleCollider = ((CapsuleCollider)component);
    rD_R_Thigh_CapsuleCollider.height = 0.5170862f;
    rD_R_Thigh_CapsuleCollider.center = new Vector3(-0.2585431f, 0f, 0f);
    rD_R_Thigh_CapsuleCollider.radius = 0.1551259f;
    rD_R_Thigh_CapsuleCollider.direction = 0;
    component.isTrigger = false;
    component.material = ((PhysicMaterial)UnityEngine.Resources.Load("02_materials/07_Physics Materials/DefaultPhysicsRagdoll", typeof(PhysicMaterial)));
    allColliders.Add(component);
    
    
    return component;
  }

  /// <summary>
  /// Same 3/32 mass and settings as the left thigh body; its collider method, called first, has
  /// already set the layer.
  /// </summary>
  internal virtual Rigidbody CreateRigidbody_RD_R_Thigh(GameObject gameObject, string name, string path)
  {
    
    Transform transform = gameObject.transform.FindChild(path);
    
    
    
    GameObject the_gameObject = transform.gameObject;

    
    
    Rigidbody rigidbody = the_gameObject.GetComponent<Rigidbody>();
    if (rigidbody == null) {
      rigidbody = the_gameObject.AddComponent<Rigidbody>();
    }
    
    
    rD_R_Thigh_Rigidbody = rigidbody;
    rigidbody.isKinematic = false;
    rigidbody.useGravity = true;
    rigidbody.mass = 0.09375f;
    rigidbody.drag = 0f;
    rigidbody.angularDrag = 0.05f;
    rigidbody.interpolation = RigidbodyInterpolation.None;
    rigidbody.detectCollisions = true;
    rigidbody.constraints = RigidbodyConstraints.None;
    allRigidbodies.Add(rigidbody);
    
    
    return rigidbody;
  }

  /// <summary>
  /// Uses the same axes and limits as the left thigh, including the -Y twist axis, and connects to
  /// the root's Rigidbody.
  /// </summary>
  internal virtual CharacterJoint CreateCharacterJoint_RD_R_Thigh(GameObject gameObject, string name, string path)
  {
    
    Transform transform = gameObject.transform.FindChild(path);
    
	
	
    GameObject the_gameObject = transform.gameObject;
    
    

    CharacterJoint characterJoint = the_gameObject.GetComponent<CharacterJoint>();
    if (characterJoint == null) {
      characterJoint = the_gameObject.AddComponent<CharacterJoint>();
    }
        
    
    rD_R_Thigh_CharacterJoint = characterJoint;
    SoftJointLimitSpring swingLimitSpring = characterJoint.swingLimitSpring;
    SoftJointLimitSpring twistLimitSpring = characterJoint.twistLimitSpring;
    swingLimitSpring.spring = 0f;
    swingLimitSpring.damper = 0f;
    twistLimitSpring.spring = 0f;
    twistLimitSpring.damper = 0f;
    characterJoint.enableProjection = true;
    characterJoint.enablePreprocessing = false;
    characterJoint.breakForce = float.PositiveInfinity;
    characterJoint.breakTorque = float.PositiveInfinity;
    characterJoint.anchor = new Vector3(0f, 0f, 0f);
    // Unlike the two upper arms, the two thighs share the same twist axis instead of opposite
    // ones.
    characterJoint.axis = new Vector3(0f, -1f, 0f);
    characterJoint.swingAxis = new Vector3(0f, 0f, 1f);
    SoftJointLimit lowTwistLimit = characterJoint.lowTwistLimit;
    lowTwistLimit.limit = -20f;
    lowTwistLimit.bounciness = 0f;
    characterJoint.lowTwistLimit = lowTwistLimit;
    SoftJointLimit highTwistLimit = characterJoint.highTwistLimit;
    highTwistLimit.limit = 70f;
    highTwistLimit.bounciness = 0f;
    characterJoint.highTwistLimit = highTwistLimit;
    SoftJointLimit swing1Limit = characterJoint.swing1Limit;
    swing1Limit.limit = 30f;
    swing1Limit.bounciness = 0f;
    characterJoint.swing1Limit = swing1Limit;
    SoftJointLimit swing2Limit = characterJoint.swing2Limit;
    swing2Limit.limit = 0f;
    swing2Limit.bounciness = 0f;
    characterJoint.swing2Limit = swing2Limit;
    
    // The parent is the root, found by its literal path as in the left thigh.
    transform = gameObject.transform.FindChild("Armature/RootJoint");
    
    
    if (transform == null) {
      UnityEngine.Debug.LogWarning("parentGameObject for " + the_gameObject.name + " not found! Maybe initalisation is not yet done.");
      characterJoint.connectedBody = null;
    }
    else {
      characterJoint.connectedBody = transform.gameObject.GetComponent<Rigidbody>();
    }


    
    allCharacterJoints.Add(characterJoint);
    
    return characterJoint;
  }


  /// <summary>
  /// Radius a quarter of the height, 0.5170748 / 4 = 0.1292687, with the centre at minus half the
  /// height, -0.2585374, on X.
  /// </summary>
  internal virtual Collider CreateCollider_RD_R_LegLower(GameObject gameObject, string name, string path)
  {
    
    Transform transform = gameObject.transform.FindChild(path);
    
    
    
    GameObject the_gameObject = transform.gameObject;

    the_gameObject.layer = LayerMask.NameToLayer("Ragdoll");


    
    Collider component = the_gameObject.GetComponent<Collider>();
    if (component == null) {
      component = the_gameObject.AddComponent<CapsuleCollider>();
    }
    
    
    rD_R_LegLower_CapsuleCollider = ((CapsuleCollider)component);
    rD_R_LegLower_CapsuleCollider.height = 0.5170748f;
    rD_R_LegLower_CapsuleCollider.center = new Vector3(-0.2585374f, 0f, 0f);
    rD_R_LegLower_CapsuleCollider.radius = 0.1292687f;
    rD_R_LegLower_CapsuleCollider.direction = 0;
    component.isTrigger = false;
    component.material = ((PhysicMaterial)UnityEngine.Resources.Load("02_materials/07_Physics Materials/DefaultPhysicsRagdoll", typeof(PhysicMaterial)));
    allColliders.Add(component);
    
    
    return component;
  }

  /// <summary>
  /// Same 3/32 mass and settings as the other leg segments.
  /// </summary>
  internal virtual Rigidbody CreateRigidbody_RD_R_LegLower(GameObject gameObject, string name, string path)
  {
    
    Transform transform = gameObject.transform.FindChild(path);
    
    
    
    GameObject the_gameObject = transform.gameObject;

    
    
    Rigidbody rigidbody = the_gameObject.GetComponent<Rigidbody>();
    if (rigidbody == null) {
      rigidbody = the_gameObject.AddComponent<Rigidbody>();
    }
    
    
    rD_R_LegLower_Rigidbody = rigidbody;
    rigidbody.isKinematic = false;
    rigidbody.useGravity = true;
    rigidbody.mass = 0.09375f;
    rigidbody.drag = 0f;
    rigidbody.angularDrag = 0.05f;
    rigidbody.interpolation = RigidbodyInterpolation.None;
    rigidbody.detectCollisions = true;
    rigidbody.constraints = RigidbodyConstraints.None;
    allRigidbodies.Add(rigidbody);
    
    
    return rigidbody;
  }

  /// <summary>
  /// Same -80 to 0 twist range and locked swings as the left lower leg, connected to the right
  /// thigh's Rigidbody.
  /// </summary>
  internal virtual CharacterJoint CreateCharacterJoint_RD_R_LegLower(GameObject gameObject, string name, string path)
  {
    
    Transform transform = gameObject.transform.FindChild(path);
    
	
	
    GameObject the_gameObject = transform.gameObject;
    
    

    CharacterJoint characterJoint = the_gameObject.GetComponent<CharacterJoint>();
    if (characterJoint == null) {
      characterJoint = the_gameObject.AddComponent<CharacterJoint>();
    }
        
    
    rD_R_LegLower_CharacterJoint = characterJoint;
    SoftJointLimitSpring swingLimitSpring = characterJoint.swingLimitSpring;
    SoftJointLimitSpring twistLimitSpring = characterJoint.twistLimitSpring;
    swingLimitSpring.spring = 0f;
    swingLimitSpring.damper = 0f;
    twistLimitSpring.spring = 0f;
    twistLimitSpring.damper = 0f;
    characterJoint.enableProjection = true;
    characterJoint.enablePreprocessing = false;
    characterJoint.breakForce = float.PositiveInfinity;
    characterJoint.breakTorque = float.PositiveInfinity;
    characterJoint.anchor = new Vector3(0f, 0f, 0f);
    characterJoint.axis = new Vector3(0f, -1f, 0f);
    characterJoint.swingAxis = new Vector3(0f, 0f, 1f);
    SoftJointLimit lowTwistLimit = characterJoint.lowTwistLimit;
    lowTwistLimit.limit = -80f;
    lowTwistLimit.bounciness = 0f;
    characterJoint.lowTwistLimit = lowTwistLimit;
    SoftJointLimit highTwistLimit = characterJoint.highTwistLimit;
    highTwistLimit.limit = 0f;
    highTwistLimit.bounciness = 0f;
    characterJoint.highTwistLimit = highTwistLimit;
    SoftJointLimit swing1Limit = characterJoint.swing1Limit;
    swing1Limit.limit = 0f;
    swing1Limit.bounciness = 0f;
    characterJoint.swing1Limit = swing1Limit;
    SoftJointLimit swing2Limit = characterJoint.swing2Limit;
    swing2Limit.limit = 0f;
    swing2Limit.bounciness = 0f;
    characterJoint.swing2Limit = swing2Limit;
    
    // The parent is the right thigh; its Rigidbody comes from the right-thigh Rigidbody call
    // placed earlier in CreateRagdollComponents.
    transform = gameObject.transform.FindChild("Armature/RootJoint/RD_R_Thigh");
    
    
    if (transform == null) {
      UnityEngine.Debug.LogWarning("parentGameObject for " + the_gameObject.name + " not found! Maybe initalisation is not yet done.");
      characterJoint.connectedBody = null;
    }
    else {
      characterJoint.connectedBody = transform.gameObject.GetComponent<Rigidbody>();
    }


    
    allCharacterJoints.Add(characterJoint);
    
    return characterJoint;
  }


  /// <summary>
  /// Uses a box instead of a capsule; it keeps the root box's Y and Z sizes but is narrower on X
  /// (0.1963849 against 0.23) and shifted 0.03 toward negative X.
  /// </summary>
  internal virtual Collider CreateCollider_RD_SpineVert(GameObject gameObject, string name, string path)
  {
    
    Transform transform = gameObject.transform.FindChild(path);
    
    
    
    GameObject the_gameObject = transform.gameObject;

    the_gameObject.layer = LayerMask.NameToLayer("Ragdoll");


    
    Collider component = the_gameObject.GetComponent<Collider>();
    if (component == null) {
      component = the_gameObject.AddComponent<BoxCollider>();
    }
    
    
    rD_SpineVert_BoxCollider = ((BoxCollider)component);
    rD_SpineVert_BoxCollider.size = new Vector3(0.1963849f, 0.5000038f, 0.2800895f);
    rD_SpineVert_BoxCollider.center = new Vector3(-0.03f, 0.000650391f, -1.490116E-08f);
    component.isTrigger = false;
    component.material = ((PhysicMaterial)UnityEngine.Resources.Load("02_materials/07_Physics Materials/DefaultPhysicsRagdoll", typeof(PhysicMaterial)));
    allColliders.Add(component);
    
    
    return component;
  }

  /// <summary>
  /// 5/32 mass, the same as the root and SpineTop, the three heaviest bodies.
  /// </summary>
  internal virtual Rigidbody CreateRigidbody_RD_SpineVert(GameObject gameObject, string name, string path)
  {
    
    Transform transform = gameObject.transform.FindChild(path);
    
    
    
    GameObject the_gameObject = transform.gameObject;

    
    
    Rigidbody rigidbody = the_gameObject.GetComponent<Rigidbody>();
    if (rigidbody == null) {
      rigidbody = the_gameObject.AddComponent<Rigidbody>();
    }
    
    
    rD_SpineVert_Rigidbody = rigidbody;
    rigidbody.isKinematic = false;
    rigidbody.useGravity = true;
    rigidbody.mass = 0.15625f;
    rigidbody.drag = 0f;
    rigidbody.angularDrag = 0.05f;
    rigidbody.interpolation = RigidbodyInterpolation.None;
    rigidbody.detectCollisions = true;
    rigidbody.constraints = RigidbodyConstraints.None;
    allRigidbodies.Add(rigidbody);
    
    
    return rigidbody;
  }

  /// <summary>
  /// Connects the lower spine to the root's Rigidbody, twisting about +Y.
  /// </summary>
  internal virtual CharacterJoint CreateCharacterJoint_RD_SpineVert(GameObject gameObject, string name, string path)
  {
    
    Transform transform = gameObject.transform.FindChild(path);
    
	
	
    GameObject the_gameObject = transform.gameObject;
    
    

    CharacterJoint characterJoint = the_gameObject.GetComponent<CharacterJoint>();
    if (characterJoint == null) {
      characterJoint = the_gameObject.AddComponent<CharacterJoint>();
    }
        
    
    rD_SpineVert_CharacterJoint = characterJoint;
    SoftJointLimitSpring swingLimitSpring = characterJoint.swingLimitSpring;
    SoftJointLimitSpring twistLimitSpring = characterJoint.twistLimitSpring;
    swingLimitSpring.spring = 0f;
    swingLimitSpring.damper = 0f;
    twistLimitSpring.spring = 0f;
    twistLimitSpring.damper = 0f;
    characterJoint.enableProjection = true;
    characterJoint.enablePreprocessing = false;
    characterJoint.breakForce = float.PositiveInfinity;
    characterJoint.breakTorque = float.PositiveInfinity;
    characterJoint.anchor = new Vector3(0f, 0f, 0f);
    // The spine twists about +Y, opposite to the legs' -Y, with swing1 about Z as in the legs.
    characterJoint.axis = new Vector3(0f, 1f, 0f);
    characterJoint.swingAxis = new Vector3(0f, 0f, 1f);
    SoftJointLimit lowTwistLimit = characterJoint.lowTwistLimit;
    // Twist from -20 to 20 degrees and swing 10 degrees either way; SpineTop uses exactly the same
    // limits.
    lowTwistLimit.limit = -20f;
    lowTwistLimit.bounciness = 0f;
    characterJoint.lowTwistLimit = lowTwistLimit;
    SoftJointLimit highTwistLimit = characterJoint.highTwistLimit;
    highTwistLimit.limit = 20f;
    highTwistLimit.bounciness = 0f;
    characterJoint.highTwistLimit = highTwistLimit;
    SoftJointLimit swing1Limit = characterJoint.swing1Limit;
    swing1Limit.limit = 10f;
    swing1Limit.bounciness = 0f;
    characterJoint.swing1Limit = swing1Limit;
    SoftJointLimit swing2Limit = characterJoint.swing2Limit;
    swing2Limit.limit = 0f;
    swing2Limit.bounciness = 0f;
    characterJoint.swing2Limit = swing2Limit;
    
    // The parent is the root, the same body both thighs connect to, so three joints hang from it.
    transform = gameObject.transform.FindChild("Armature/RootJoint");
    
    
    if (transform == null) {
      UnityEngine.Debug.LogWarning("parentGameObject for " + the_gameObject.name + " not found! Maybe initalisation is not yet done.");
      characterJoint.connectedBody = null;
    }
    else {
      characterJoint.connectedBody = transform.gameObject.GetComponent<Rigidbody>();
    }


    
    allCharacterJoints.Add(characterJoint);
    
    return characterJoint;
  }


  /// <summary>
  /// Same box size as SpineVert, but centred at minus half its X size, -0.1963849 / 2 ≈ -0.0982, so
  /// the box runs from the bone origin toward negative X like the limb capsules.
  /// </summary>
  internal virtual Collider CreateCollider_RD_SpineTop(GameObject gameObject, string name, string path)
  {
    
    Transform transform = gameObject.transform.FindChild(path);
    
    
    
    GameObject the_gameObject = transform.gameObject;

    the_gameObject.layer = LayerMask.NameToLayer("Ragdoll");


    
    Collider component = the_gameObject.GetComponent<Collider>();
    if (component == null) {
      component = the_gameObject.AddComponent<BoxCollider>();
    }
    
    
    rD_SpineTop_BoxCollider = ((BoxCollider)component);
    rD_SpineTop_BoxCollider.size = new Vector3(0.1963849f, 0.5000038f, 0.2800895f);
    rD_SpineTop_BoxCollider.center = new Vector3(-0.09819235f, 0.000650391f, -1.490116E-08f);
    component.isTrigger = false;
    component.material = ((PhysicMaterial)UnityEngine.Resources.Load("02_materials/07_Physics Materials/DefaultPhysicsRagdoll", typeof(PhysicMaterial)));
    allColliders.Add(component);
    
    
    return component;
  }

  /// <summary>
  /// The third 5/32 torso body; the head and both upper arms connect to it, so it must exist before
  /// their joint methods run.
  /// </summary>
  internal virtual Rigidbody CreateRigidbody_RD_SpineTop(GameObject gameObject, string name, string path)
  {
    
    Transform transform = gameObject.transform.FindChild(path);
    
    
    
    GameObject the_gameObject = transform.gameObject;

    
    
    Rigidbody rigidbody = the_gameObject.GetComponent<Rigidbody>();
    if (rigidbody == null) {
      rigidbody = the_gameObject.AddComponent<Rigidbody>();
    }
    
    
    rD_SpineTop_Rigidbody = rigidbody;
    rigidbody.isKinematic = false;
    rigidbody.useGravity = true;
    rigidbody.mass = 0.15625f;
    rigidbody.drag = 0f;
    rigidbody.angularDrag = 0.05f;
    rigidbody.interpolation = RigidbodyInterpolation.None;
    rigidbody.detectCollisions = true;
    rigidbody.constraints = RigidbodyConstraints.None;
    allRigidbodies.Add(rigidbody);
    
    
    return rigidbody;
  }

  /// <summary>
  /// Connects SpineTop to SpineVert with the same axes and limits as SpineVert's own joint.
  /// </summary>
  internal virtual CharacterJoint CreateCharacterJoint_RD_SpineTop(GameObject gameObject, string name, string path)
  {
    
    Transform transform = gameObject.transform.FindChild(path);
    
	
	
    GameObject the_gameObject = transform.gameObject;
    
    

    CharacterJoint characterJoint = the_gameObject.GetComponent<CharacterJoint>();
    if (characterJoint == null) {
      characterJoint = the_gameObject.AddComponent<CharacterJoint>();
    }
        
    
    rD_SpineTop_CharacterJoint = characterJoint;
    SoftJointLimitSpring swingLimitSpring = characterJoint.swingLimitSpring;
    SoftJointLimitSpring twistLimitSpring = characterJoint.twistLimitSpring;
    swingLimitSpring.spring = 0f;
    swingLimitSpring.damper = 0f;
    twistLimitSpring.spring = 0f;
    twistLimitSpring.damper = 0f;
    characterJoint.enableProjection = true;
    characterJoint.enablePreprocessing = false;
    characterJoint.breakForce = float.PositiveInfinity;
    characterJoint.breakTorque = float.PositiveInfinity;
    characterJoint.anchor = new Vector3(0f, 0f, 0f);
    characterJoint.axis = new Vector3(0f, 1f, 0f);
    characterJoint.swingAxis = new Vector3(0f, 0f, 1f);
    SoftJointLimit lowTwistLimit = characterJoint.lowTwistLimit;
    lowTwistLimit.limit = -20f;
    lowTwistLimit.bounciness = 0f;
    characterJoint.lowTwistLimit = lowTwistLimit;
    SoftJointLimit highTwistLimit = characterJoint.highTwistLimit;
    highTwistLimit.limit = 20f;
    highTwistLimit.bounciness = 0f;
    characterJoint.highTwistLimit = highTwistLimit;
    SoftJointLimit swing1Limit = characterJoint.swing1Limit;
    swing1Limit.limit = 10f;
    swing1Limit.bounciness = 0f;
    characterJoint.swing1Limit = swing1Limit;
    SoftJointLimit swing2Limit = characterJoint.swing2Limit;
    swing2Limit.limit = 0f;
    swing2Limit.bounciness = 0f;
    characterJoint.swing2Limit = swing2Limit;
    
    // The parent is SpineVert, found by the path through the root.
    transform = gameObject.transform.FindChild("Armature/RootJoint/RD_SpineVert");
    
    
    if (transform == null) {
      UnityEngine.Debug.LogWarning("parentGameObject for " + the_gameObject.name + " not found! Maybe initalisation is not yet done.");
      characterJoint.connectedBody = null;
    }
    else {
      characterJoint.connectedBody = transform.gameObject.GetComponent<Rigidbody>();
    }


    
    allCharacterJoints.Add(characterJoint);
    
    return characterJoint;
  }


  /// <summary>
  /// A sphere whose centre sits one radius along negative X, -0.125001, so its surface touches the
  /// bone origin and the ball extends away from it.
  /// </summary>
  internal virtual Collider CreateCollider_RD_Head(GameObject gameObject, string name, string path)
  {
    
    Transform transform = gameObject.transform.FindChild(path);
    
    
    
    GameObject the_gameObject = transform.gameObject;

    the_gameObject.layer = LayerMask.NameToLayer("Ragdoll");


    
    Collider component = the_gameObject.GetComponent<Collider>();
    if (component == null) {
      component = the_gameObject.AddComponent<SphereCollider>();
    }
    
    
    rD_Head_SphereCollider = ((SphereCollider)component);
    rD_Head_SphereCollider.radius = 0.125001f;
    rD_Head_SphereCollider.center = new Vector3(-0.125001f, 0f, 0f);
    component.isTrigger = false;
    component.material = ((PhysicMaterial)UnityEngine.Resources.Load("02_materials/07_Physics Materials/DefaultPhysicsRagdoll", typeof(PhysicMaterial)));
    allColliders.Add(component);
    
    
    return component;
  }

  /// <summary>
  /// 2/32 mass, the same as each arm segment.
  /// </summary>
  internal virtual Rigidbody CreateRigidbody_RD_Head(GameObject gameObject, string name, string path)
  {
    
    Transform transform = gameObject.transform.FindChild(path);
    
    
    
    GameObject the_gameObject = transform.gameObject;

    
    
    Rigidbody rigidbody = the_gameObject.GetComponent<Rigidbody>();
    if (rigidbody == null) {
      rigidbody = the_gameObject.AddComponent<Rigidbody>();
    }
    
    
    rD_Head_Rigidbody = rigidbody;
    rigidbody.isKinematic = false;
    rigidbody.useGravity = true;
    rigidbody.mass = 0.0625f;
    rigidbody.drag = 0f;
    rigidbody.angularDrag = 0.05f;
    rigidbody.interpolation = RigidbodyInterpolation.None;
    rigidbody.detectCollisions = true;
    rigidbody.constraints = RigidbodyConstraints.None;
    allRigidbodies.Add(rigidbody);
    
    
    return rigidbody;
  }

  /// <summary>
  /// Connects the head to SpineTop, twisting about +Y like the spine.
  /// </summary>
  internal virtual CharacterJoint CreateCharacterJoint_RD_Head(GameObject gameObject, string name, string path)
  {
    
    Transform transform = gameObject.transform.FindChild(path);
    
	
	
    GameObject the_gameObject = transform.gameObject;
    
    

    CharacterJoint characterJoint = the_gameObject.GetComponent<CharacterJoint>();
    if (characterJoint == null) {
      characterJoint = the_gameObject.AddComponent<CharacterJoint>();
    }
        
    
    rD_Head_CharacterJoint = characterJoint;
    SoftJointLimitSpring swingLimitSpring = characterJoint.swingLimitSpring;
    SoftJointLimitSpring twistLimitSpring = characterJoint.twistLimitSpring;
    swingLimitSpring.spring = 0f;
    swingLimitSpring.damper = 0f;
    twistLimitSpring.spring = 0f;
    twistLimitSpring.damper = 0f;
    characterJoint.enableProjection = true;
    characterJoint.enablePreprocessing = false;
    characterJoint.breakForce = float.PositiveInfinity;
    characterJoint.breakTorque = float.PositiveInfinity;
    characterJoint.anchor = new Vector3(0f, 0f, 0f);
    characterJoint.axis = new Vector3(0f, 1f, 0f);
    characterJoint.swingAxis = new Vector3(0f, 0f, 1f);
    SoftJointLimit lowTwistLimit = characterJoint.lowTwistLimit;
    // Twist from -40 to 25 degrees, a 65-degree span, and 25 degrees of swing either way.
    lowTwistLimit.limit = -40f;
    lowTwistLimit.bounciness = 0f;
    characterJoint.lowTwistLimit = lowTwistLimit;
    SoftJointLimit highTwistLimit = characterJoint.highTwistLimit;
    highTwistLimit.limit = 25f;
    highTwistLimit.bounciness = 0f;
    characterJoint.highTwistLimit = highTwistLimit;
    SoftJointLimit swing1Limit = characterJoint.swing1Limit;
    swing1Limit.limit = 25f;
    swing1Limit.bounciness = 0f;
    characterJoint.swing1Limit = swing1Limit;
    SoftJointLimit swing2Limit = characterJoint.swing2Limit;
    swing2Limit.limit = 0f;
    swing2Limit.bounciness = 0f;
    characterJoint.swing2Limit = swing2Limit;
    
    // The parent is SpineTop, the same body both upper arms connect to.
    transform = gameObject.transform.FindChild("Armature/RootJoint/RD_SpineVert/RD_SpineTop");
    
    
    if (transform == null) {
      UnityEngine.Debug.LogWarning("parentGameObject for " + the_gameObject.name + " not found! Maybe initalisation is not yet done.");
      characterJoint.connectedBody = null;
    }
    else {
      characterJoint.connectedBody = transform.gameObject.GetComponent<Rigidbody>();
    }


    
    allCharacterJoints.Add(characterJoint);
    
    return characterJoint;
  }


  /// <summary>
  /// Quarter-height radius again, 0.3747327 / 4 ≈ 0.0936832, with the centre at -0.3747327 / 2 ≈
  /// -0.1873664 on X.
  /// </summary>
  internal virtual Collider CreateCollider_RD_L_UpperArm(GameObject gameObject, string name, string path)
  {
    
    Transform transform = gameObject.transform.FindChild(path);
    
    
    
    GameObject the_gameObject = transform.gameObject;

    the_gameObject.layer = LayerMask.NameToLayer("Ragdoll");


    
    Collider component = the_gameObject.GetComponent<Collider>();
    if (component == null) {
      component = the_gameObject.AddComponent<CapsuleCollider>();
    }
    
    
    rD_L_UpperArm_CapsuleCollider = ((CapsuleCollider)component);
    rD_L_UpperArm_CapsuleCollider.height = 0.3747327f;
    rD_L_UpperArm_CapsuleCollider.center = new Vector3(-0.1873664f, 0f, 0f);
    rD_L_UpperArm_CapsuleCollider.radius = 0.09368318f;
    rD_L_UpperArm_CapsuleCollider.direction = 0;
    component.isTrigger = false;
    component.material = ((PhysicMaterial)UnityEngine.Resources.Load("02_materials/07_Physics Materials/DefaultPhysicsRagdoll", typeof(PhysicMaterial)));
    allColliders.Add(component);
    
    
    return component;
  }

  /// <summary>
  /// 2/32 mass; it must exist before the left lower-arm joint reads it as its parent.
  /// </summary>
  internal virtual Rigidbody CreateRigidbody_RD_L_UpperArm(GameObject gameObject, string name, string path)
  {
    
    Transform transform = gameObject.transform.FindChild(path);
    
    
    
    GameObject the_gameObject = transform.gameObject;

    
    
    Rigidbody rigidbody = the_gameObject.GetComponent<Rigidbody>();
    if (rigidbody == null) {
      rigidbody = the_gameObject.AddComponent<Rigidbody>();
    }
    
    
    rD_L_UpperArm_Rigidbody = rigidbody;
    rigidbody.isKinematic = false;
    rigidbody.useGravity = true;
    rigidbody.mass = 0.0625f;
    rigidbody.drag = 0f;
    rigidbody.angularDrag = 0.05f;
    rigidbody.interpolation = RigidbodyInterpolation.None;
    rigidbody.detectCollisions = true;
    rigidbody.constraints = RigidbodyConstraints.None;
    allRigidbodies.Add(rigidbody);
    
    
    return rigidbody;
  }

  /// <summary>
  /// Connects the left upper arm to SpineTop's Rigidbody.
  /// </summary>
  internal virtual CharacterJoint CreateCharacterJoint_RD_L_UpperArm(GameObject gameObject, string name, string path)
  {
    
    Transform transform = gameObject.transform.FindChild(path);
    
	
	
    GameObject the_gameObject = transform.gameObject;
    
    

    CharacterJoint characterJoint = the_gameObject.GetComponent<CharacterJoint>();
    if (characterJoint == null) {
      characterJoint = the_gameObject.AddComponent<CharacterJoint>();
    }
        
    
    rD_L_UpperArm_CharacterJoint = characterJoint;
    SoftJointLimitSpring swingLimitSpring = characterJoint.swingLimitSpring;
    SoftJointLimitSpring twistLimitSpring = characterJoint.twistLimitSpring;
    swingLimitSpring.spring = 0f;
    swingLimitSpring.damper = 0f;
    twistLimitSpring.spring = 0f;
    twistLimitSpring.damper = 0f;
    characterJoint.enableProjection = true;
    characterJoint.enablePreprocessing = false;
    characterJoint.breakForce = float.PositiveInfinity;
    characterJoint.breakTorque = float.PositiveInfinity;
    characterJoint.anchor = new Vector3(0f, 0f, 0f);
    // Twists about +Y; the right upper arm uses -Y with the same limits, so the two shoulders are
    // mirror images.
    characterJoint.axis = new Vector3(0f, 1f, 0f);
    characterJoint.swingAxis = new Vector3(0f, 0f, 1f);
    SoftJointLimit lowTwistLimit = characterJoint.lowTwistLimit;
    // Twist from -70 to 10 degrees and 50 degrees of swing either way, the widest swing of any
    // joint in this class.
    lowTwistLimit.limit = -70f;
    lowTwistLimit.bounciness = 0f;
    characterJoint.lowTwistLimit = lowTwistLimit;
    SoftJointLimit highTwistLimit = characterJoint.highTwistLimit;
    highTwistLimit.limit = 10f;
    highTwistLimit.bounciness = 0f;
    characterJoint.highTwistLimit = highTwistLimit;
    SoftJointLimit swing1Limit = characterJoint.swing1Limit;
    swing1Limit.limit = 50f;
    swing1Limit.bounciness = 0f;
    characterJoint.swing1Limit = swing1Limit;
    SoftJointLimit swing2Limit = characterJoint.swing2Limit;
    swing2Limit.limit = 0f;
    swing2Limit.bounciness = 0f;
    characterJoint.swing2Limit = swing2Limit;
    
    // The parent is SpineTop, the same body the head uses.
    transform = gameObject.transform.FindChild("Armature/RootJoint/RD_SpineVert/RD_SpineTop");
    
    
    if (transform == null) {
      UnityEngine.Debug.LogWarning("parentGameObject for " + the_gameObject.name + " not found! Maybe initalisation is not yet done.");
      characterJoint.connectedBody = null;
    }
    else {
      characterJoint.connectedBody = transform.gameObject.GetComponent<Rigidbody>();
    }


    
    allCharacterJoints.Add(characterJoint);
    
    return characterJoint;
  }


  /// <summary>
  /// Radius a fifth of the height, 0.3747171 / 5 ≈ 0.0749434, with the centre at -0.3747171 / 2 ≈
  /// -0.1873586 on X.
  /// </summary>
  internal virtual Collider CreateCollider_RD_L_ArmLower(GameObject gameObject, string name, string path)
  {
    
    Transform transform = gameObject.transform.FindChild(path);
    
    
    
    GameObject the_gameObject = transform.gameObject;

    the_gameObject.layer = LayerMask.NameToLayer("Ragdoll");


    
    Collider component = the_gameObject.GetComponent<Collider>();
    if (component == null) {
      component = the_gameObject.AddComponent<CapsuleCollider>();
    }
    
    
    rD_L_ArmLower_CapsuleCollider = ((CapsuleCollider)component);
    rD_L_ArmLower_CapsuleCollider.height = 0.3747171f;
    rD_L_ArmLower_CapsuleCollider.center = new Vector3(-0.1873586f, 0f, 0f);
    rD_L_ArmLower_CapsuleCollider.radius = 0.07494343f;
    rD_L_ArmLower_CapsuleCollider.direction = 0;
    component.isTrigger = false;
    component.material = ((PhysicMaterial)UnityEngine.Resources.Load("02_materials/07_Physics Materials/DefaultPhysicsRagdoll", typeof(PhysicMaterial)));
    allColliders.Add(component);
    
    
    return component;
  }

  /// <summary>
  /// 2/32 mass like the other arm segments.
  /// </summary>
  internal virtual Rigidbody CreateRigidbody_RD_L_ArmLower(GameObject gameObject, string name, string path)
  {
    
    Transform transform = gameObject.transform.FindChild(path);
    
    
    
    GameObject the_gameObject = transform.gameObject;

    
    
    Rigidbody rigidbody = the_gameObject.GetComponent<Rigidbody>();
    if (rigidbody == null) {
      rigidbody = the_gameObject.AddComponent<Rigidbody>();
    }
    
    
    rD_L_ArmLower_Rigidbody = rigidbody;
    rigidbody.isKinematic = false;
    rigidbody.useGravity = true;
    rigidbody.mass = 0.0625f;
    rigidbody.drag = 0f;
    rigidbody.angularDrag = 0.05f;
    rigidbody.interpolation = RigidbodyInterpolation.None;
    rigidbody.detectCollisions = true;
    rigidbody.constraints = RigidbodyConstraints.None;
    allRigidbodies.Add(rigidbody);
    
    
    return rigidbody;
  }

  /// <summary>
  /// Connects the left lower arm to the left upper arm's Rigidbody.
  /// </summary>
  internal virtual CharacterJoint CreateCharacterJoint_RD_L_ArmLower(GameObject gameObject, string name, string path)
  {
    
    Transform transform = gameObject.transform.FindChild(path);
    
	
	
    GameObject the_gameObject = transform.gameObject;
    
    

    CharacterJoint characterJoint = the_gameObject.GetComponent<CharacterJoint>();
    if (characterJoint == null) {
      characterJoint = the_gameObject.AddComponent<CharacterJoint>();
    }
        
    
    rD_L_ArmLower_CharacterJoint = characterJoint;
    SoftJointLimitSpring swingLimitSpring = characterJoint.swingLimitSpring;
    SoftJointLimitSpring twistLimitSpring = characterJoint.twistLimitSpring;
    swingLimitSpring.spring = 0f;
    swingLimitSpring.damper = 0f;
    twistLimitSpring.spring = 0f;
    twistLimitSpring.damper = 0f;
    characterJoint.enableProjection = true;
    characterJoint.enablePreprocessing = false;
    characterJoint.breakForce = float.PositiveInfinity;
    characterJoint.breakTorque = float.PositiveInfinity;
    characterJoint.anchor = new Vector3(0f, 0f, 0f);
    // The lower arms are the only joints that twist about Z; here swing1 turns about +Y, and the
    // right lower arm flips that swing axis to -Y.
    characterJoint.axis = new Vector3(0f, 0f, 1f);
    characterJoint.swingAxis = new Vector3(0f, 1f, 0f);
    SoftJointLimit lowTwistLimit = characterJoint.lowTwistLimit;
    // Twist from -90 to 0 degrees, one-sided like the lower legs, with both swing limits at 0.
    lowTwistLimit.limit = -90f;
    lowTwistLimit.bounciness = 0f;
    characterJoint.lowTwistLimit = lowTwistLimit;
    SoftJointLimit highTwistLimit = characterJoint.highTwistLimit;
    highTwistLimit.limit = 0f;
    highTwistLimit.bounciness = 0f;
    characterJoint.highTwistLimit = highTwistLimit;
    SoftJointLimit swing1Limit = characterJoint.swing1Limit;
    swing1Limit.limit = 0f;
    swing1Limit.bounciness = 0f;
    characterJoint.swing1Limit = swing1Limit;
    SoftJointLimit swing2Limit = characterJoint.swing2Limit;
    swing2Limit.limit = 0f;
    swing2Limit.bounciness = 0f;
    characterJoint.swing2Limit = swing2Limit;
    
    // The parent is the left upper arm, whose Rigidbody is created earlier in
    // CreateRagdollComponents than this segment's calls.
    transform = gameObject.transform.FindChild("Armature/RootJoint/RD_SpineVert/RD_SpineTop/RD_L_UpperArm");
    
    
    if (transform == null) {
      UnityEngine.Debug.LogWarning("parentGameObject for " + the_gameObject.name + " not found! Maybe initalisation is not yet done.");
      characterJoint.connectedBody = null;
    }
    else {
      characterJoint.connectedBody = transform.gameObject.GetComponent<Rigidbody>();
    }


    
    allCharacterJoints.Add(characterJoint);
    
    return characterJoint;
  }


  /// <summary>
  /// Slightly shorter than the left upper arm: height 0.372114, centre -0.186057, radius 0.372114 /
  /// 4 ≈ 0.0930285.
  /// </summary>
  internal virtual Collider CreateCollider_RD_R_UpperArm(GameObject gameObject, string name, string path)
  {
    
    Transform transform = gameObject.transform.FindChild(path);
    
    
    
    GameObject the_gameObject = transform.gameObject;

    the_gameObject.layer = LayerMask.NameToLayer("Ragdoll");


    
    Collider component = the_gameObject.GetComponent<Collider>();
    if (component == null) {
      component = the_gameObject.AddComponent<CapsuleCollider>();
    }
    
    
    rD_R_UpperArm_CapsuleCollider = ((CapsuleCollider)component);
    rD_R_UpperArm_CapsuleCollider.height = 0.372114f;
    rD_R_UpperArm_CapsuleCollider.center = new Vector3(-0.186057f, 0f, 0f);
    rD_R_UpperArm_CapsuleCollider.radius = 0.09302851f;
    rD_R_UpperArm_CapsuleCollider.direction = 0;
    component.isTrigger = false;
    component.material = ((PhysicMaterial)UnityEngine.Resources.Load("02_materials/07_Physics Materials/DefaultPhysicsRagdoll", typeof(PhysicMaterial)));
    allColliders.Add(component);
    
    
    return component;
  }

  /// <summary>
  /// 2/32 mass; created before the right lower-arm joint needs it as a parent.
  /// </summary>
  internal virtual Rigidbody CreateRigidbody_RD_R_UpperArm(GameObject gameObject, string name, string path)
  {
    
    Transform transform = gameObject.transform.FindChild(path);
    
    
    
    GameObject the_gameObject = transform.gameObject;

    
    
    Rigidbody rigidbody = the_gameObject.GetComponent<Rigidbody>();
    if (rigidbody == null) {
      rigidbody = the_gameObject.AddComponent<Rigidbody>();
    }
    
    
    rD_R_UpperArm_Rigidbody = rigidbody;
    rigidbody.isKinematic = false;
    rigidbody.useGravity = true;
    rigidbody.mass = 0.0625f;
    rigidbody.drag = 0f;
    rigidbody.angularDrag = 0.05f;
    rigidbody.interpolation = RigidbodyInterpolation.None;
    rigidbody.detectCollisions = true;
    rigidbody.constraints = RigidbodyConstraints.None;
    allRigidbodies.Add(rigidbody);
    
    
    return rigidbody;
  }

  /// <summary>
  /// Same limits as the left upper arm, connected to SpineTop's Rigidbody.
  /// </summary>
  internal virtual CharacterJoint CreateCharacterJoint_RD_R_UpperArm(GameObject gameObject, string name, string path)
  {
    
    Transform transform = gameObject.transform.FindChild(path);
    
	
	
    GameObject the_gameObject = transform.gameObject;
    
    

    CharacterJoint characterJoint = the_gameObject.GetComponent<CharacterJoint>();
    if (characterJoint == null) {
      characterJoint = the_gameObject.AddComponent<CharacterJoint>();
    }
        
    
    rD_R_UpperArm_CharacterJoint = characterJoint;
    SoftJointLimitSpring swingLimitSpring = characterJoint.swingLimitSpring;
    SoftJointLimitSpring twistLimitSpring = characterJoint.twistLimitSpring;
    swingLimitSpring.spring = 0f;
    swingLimitSpring.damper = 0f;
    twistLimitSpring.spring = 0f;
    twistLimitSpring.damper = 0f;
    characterJoint.enableProjection = true;
    characterJoint.enablePreprocessing = false;
    characterJoint.breakForce = float.PositiveInfinity;
    characterJoint.breakTorque = float.PositiveInfinity;
    characterJoint.anchor = new Vector3(0f, 0f, 0f);
    // Twist axis -Y mirrors the left upper arm's +Y.
    characterJoint.axis = new Vector3(0f, -1f, 0f);
    characterJoint.swingAxis = new Vector3(0f, 0f, 1f);
    SoftJointLimit lowTwistLimit = characterJoint.lowTwistLimit;
    lowTwistLimit.limit = -70f;
    lowTwistLimit.bounciness = 0f;
    characterJoint.lowTwistLimit = lowTwistLimit;
    SoftJointLimit highTwistLimit = characterJoint.highTwistLimit;
    highTwistLimit.limit = 10f;
    highTwistLimit.bounciness = 0f;
    characterJoint.highTwistLimit = highTwistLimit;
    SoftJointLimit swing1Limit = characterJoint.swing1Limit;
    swing1Limit.limit = 50f;
    swing1Limit.bounciness = 0f;
    characterJoint.swing1Limit = swing1Limit;
    SoftJointLimit swing2Limit = characterJoint.swing2Limit;
    swing2Limit.limit = 0f;
    swing2Limit.bounciness = 0f;
    characterJoint.swing2Limit = swing2Limit;
    
    // Same parent lookup as the head and the left upper arm: SpineTop.
    transform = gameObject.transform.FindChild("Armature/RootJoint/RD_SpineVert/RD_SpineTop");
    
    
    if (transform == null) {
      UnityEngine.Debug.LogWarning("parentGameObject for " + the_gameObject.name + " not found! Maybe initalisation is not yet done.");
      characterJoint.connectedBody = null;
    }
    else {
      characterJoint.connectedBody = transform.gameObject.GetComponent<Rigidbody>();
    }


    
    allCharacterJoints.Add(characterJoint);
    
    return characterJoint;
  }


  /// <summary>
  /// Shorter than the left lower arm, 0.3074908 against 0.3747171, with the centre at -0.1537454
  /// and the radius 0.3074908 / 5 ≈ 0.0614982.
  /// </summary>
  internal virtual Collider CreateCollider_RD_R_ArmLower(GameObject gameObject, string name, string path)
  {
    
    Transform transform = gameObject.transform.FindChild(path);
    
    
    
    GameObject the_gameObject = transform.gameObject;

    the_gameObject.layer = LayerMask.NameToLayer("Ragdoll");


    
    Collider component = the_gameObject.GetComponent<Collider>();
    if (component == null) {
      component = the_gameObject.AddComponent<CapsuleCollider>();
    }
    
    
    rD_R_ArmLower_CapsuleCollider = ((CapsuleCollider)component);
    rD_R_ArmLower_CapsuleCollider.height = 0.3074908f;
    rD_R_ArmLower_CapsuleCollider.center = new Vector3(-0.1537454f, 0f, 0f);
    rD_R_ArmLower_CapsuleCollider.radius = 0.06149815f;
    rD_R_ArmLower_CapsuleCollider.direction = 0;
    component.isTrigger = false;
    component.material = ((PhysicMaterial)UnityEngine.Resources.Load("02_materials/07_Physics Materials/DefaultPhysicsRagdoll", typeof(PhysicMaterial)));
    allColliders.Add(component);
    
    
    return component;
  }

  /// <summary>
  /// The last Rigidbody created, bringing allRigidbodies to twelve entries after one pass.
  /// </summary>
  internal virtual Rigidbody CreateRigidbody_RD_R_ArmLower(GameObject gameObject, string name, string path)
  {
    
    Transform transform = gameObject.transform.FindChild(path);
    
    
    
    GameObject the_gameObject = transform.gameObject;

    
    
    Rigidbody rigidbody = the_gameObject.GetComponent<Rigidbody>();
    if (rigidbody == null) {
      rigidbody = the_gameObject.AddComponent<Rigidbody>();
    }
    
    
    rD_R_ArmLower_Rigidbody = rigidbody;
    rigidbody.isKinematic = false;
    rigidbody.useGravity = true;
    rigidbody.mass = 0.0625f;
    rigidbody.drag = 0f;
    rigidbody.angularDrag = 0.05f;
    rigidbody.interpolation = RigidbodyInterpolation.None;
    rigidbody.detectCollisions = true;
    rigidbody.constraints = RigidbodyConstraints.None;
    allRigidbodies.Add(rigidbody);
    
    
    return rigidbody;
  }

  /// <summary>
  /// The last joint built, bringing allCharacterJoints to eleven after one pass; it connects the
  /// right lower arm to the right upper arm.
  /// </summary>
  internal virtual CharacterJoint CreateCharacterJoint_RD_R_ArmLower(GameObject gameObject, string name, string path)
  {
    
    Transform transform = gameObject.transform.FindChild(path);
    
	
	
    GameObject the_gameObject = transform.gameObject;
    
    

    CharacterJoint characterJoint = the_gameObject.GetComponent<CharacterJoint>();
    if (characterJoint == null) {
      characterJoint = the_gameObject.AddComponent<CharacterJoint>();
    }
        
    
    rD_R_ArmLower_CharacterJoint = characterJoint;
    SoftJointLimitSpring swingLimitSpring = characterJoint.swingLimitSpring;
    SoftJointLimitSpring twistLimitSpring = characterJoint.twistLimitSpring;
    swingLimitSpring.spring = 0f;
    swingLimitSpring.damper = 0f;
    twistLimitSpring.spring = 0f;
    twistLimitSpring.damper = 0f;
    characterJoint.enableProjection = true;
    characterJoint.enablePreprocessing = false;
    characterJoint.breakForce = float.PositiveInfinity;
    characterJoint.breakTorque = float.PositiveInfinity;
    characterJoint.anchor = new Vector3(0f, 0f, 0f);
    characterJoint.axis = new Vector3(0f, 0f, 1f);
    // Swing axis -Y, the mirror of the left lower arm's +Y, with the same +Z twist axis.
    characterJoint.swingAxis = new Vector3(0f, -1f, 0f);
    SoftJointLimit lowTwistLimit = characterJoint.lowTwistLimit;
    // Same one-sided -90 to 0 twist range and locked swings as the left lower arm.
    lowTwistLimit.limit = -90f;
    lowTwistLimit.bounciness = 0f;
    characterJoint.lowTwistLimit = lowTwistLimit;
    SoftJointLimit highTwistLimit = characterJoint.highTwistLimit;
    highTwistLimit.limit = 0f;
    highTwistLimit.bounciness = 0f;
    characterJoint.highTwistLimit = highTwistLimit;
    SoftJointLimit swing1Limit = characterJoint.swing1Limit;
    swing1Limit.limit = 0f;
    swing1Limit.bounciness = 0f;
    characterJoint.swing1Limit = swing1Limit;
    SoftJointLimit swing2Limit = characterJoint.swing2Limit;
    swing2Limit.limit = 0f;
    swing2Limit.bounciness = 0f;
    characterJoint.swing2Limit = swing2Limit;
    
    // The parent is the right upper arm, whose Rigidbody is created before this joint in
    // CreateRagdollComponents.
    transform = gameObject.transform.FindChild("Armature/RootJoint/RD_SpineVert/RD_SpineTop/RD_R_UpperArm");
    
    
    // If the right upper arm is missing, this joint is tied to the world with a warning and is
    // still added to the list.
    if (transform == null) {
      UnityEngine.Debug.LogWarning("parentGameObject for " + the_gameObject.name + " not found! Maybe initalisation is not yet done.");
      characterJoint.connectedBody = null;
    }
    else {
      characterJoint.connectedBody = transform.gameObject.GetComponent<Rigidbody>();
    }


    
    allCharacterJoints.Add(characterJoint);
    
    return characterJoint;
  }


}
