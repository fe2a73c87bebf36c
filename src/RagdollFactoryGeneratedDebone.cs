/*
 * Adds and configures Unity physics components on a fixed bone hierarchy under a GameObject so
 * that it simulates as a ragdoll of eleven bodies. CreateRagdollComponents walks the bones parent
 * first. For each bone, a collider method, a Rigidbody method and (except for the root) a
 * CharacterJoint method find the bone by its path, reuse or add the component, and set hard-coded
 * shape, mass and limit values. Each component is then stored in a per-bone field and appended to
 * a shared list. Every joint connects to the Rigidbody on its parent bone, so the parent's body
 * must exist before the child's joint is made. The eleven masses add up to exactly 1.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the components from the latest build in named per-bone fields, and every component handled
/// since construction in three lists. All setup members are virtual, so a subclass can change the
/// setup of a single bone without copying the rest.
/// </summary>
public class RagdollFactoryGeneratedDebone
{
    /// <summary>
    /// Each per-bone field is overwritten whenever its matching Create method runs, so after a
    /// second build it refers to whatever component that build found or added.
    /// </summary>
    public Rigidbody rootJoint_Rigidbody;
    public BoxCollider rootJoint_BoxCollider;
    public CapsuleCollider d_L_Thigh_CapsuleCollider;
    public Rigidbody d_L_Thigh_Rigidbody;
    public CharacterJoint d_L_Thigh_CharacterJoint;
    public CapsuleCollider d_L_LowerLeg_CapsuleCollider;
    public Rigidbody d_L_LowerLeg_Rigidbody;
    public CharacterJoint d_L_LowerLeg_CharacterJoint;
    public CapsuleCollider d_R_Thigh_CapsuleCollider;
    public Rigidbody d_R_Thigh_Rigidbody;
    public CharacterJoint d_R_Thigh_CharacterJoint;
    public CapsuleCollider d_R_LowerLeg_CapsuleCollider;
    public Rigidbody d_R_LowerLeg_Rigidbody;
    public CharacterJoint d_R_LowerLeg_CharacterJoint;
    public BoxCollider d_Spine_Top_BoxCollider;
    public Rigidbody d_Spine_Top_Rigidbody;
    public CharacterJoint d_Spine_Top_CharacterJoint;
    public SphereCollider d_Head_SphereCollider;
    public Rigidbody d_Head_Rigidbody;
    public CharacterJoint d_Head_CharacterJoint;
    public CapsuleCollider d_L_UpperArm_CapsuleCollider;
    public Rigidbody d_L_UpperArm_Rigidbody;
    public CharacterJoint d_L_UpperArm_CharacterJoint;
    public CapsuleCollider d_L_Forearm_CapsuleCollider;
    public Rigidbody d_L_Forearm_Rigidbody;
    public CharacterJoint d_L_Forearm_CharacterJoint;
    public CapsuleCollider d_R_UpperArm_CapsuleCollider;
    public Rigidbody d_R_UpperArm_Rigidbody;
    public CharacterJoint d_R_UpperArm_CharacterJoint;
    public CapsuleCollider d_R_Forearm_CapsuleCollider;
    public Rigidbody d_R_Forearm_Rigidbody;
    public CharacterJoint d_R_Forearm_CharacterJoint;
    internal PhysicMaterial physicMaterial = Resources.Load<PhysicMaterial>("02_materials/07_Physics Materials/DefaultPhysicsRagdoll"); 
    /// <summary>
    /// The lists fill in the order CreateRagdollComponents calls the Create methods, starting with
    /// the root's Rigidbody and then its collider. One build adds 11 colliders, 11 rigidbodies and
    /// 10 joints. Nothing clears them, so a second build on the same instance appends the same
    /// reused components again.
    /// </summary>
    public List<Collider> allColliders = new List<Collider>();
    public List<Rigidbody> allRigidbodies = new List<Rigidbody>();
    public List<CharacterJoint> allCharacterJoints = new List<CharacterJoint>();
    /// <summary>
    /// Equals the root path written out in the Create calls and parent lookups below. Those use
    /// their own string literals, so editing this field alone does not move any lookup.
    /// </summary>
    public string rootBoneName = "Armature/RootJoint";

    /// <summary>
    /// Precondition: every path named below must exist under gameObject's transform, and the
    /// project must define a layer named "Ragdoll". Masses used: root and spine 0.15625 each
    /// (5/32); the four leg segments 0.09375 each (3/32); the head and the four arm segments 0.0625
    /// each (2/32). That gives 5+5+4×3+5×2 = 32 thirty-seconds, a total mass of 1.
    /// </summary>
    public virtual void CreateRagdollComponents (GameObject gameObject) {
        // The root gets its Rigidbody first because the two thighs and the spine connect their
        // joints to it. It gets no joint of its own, so it moves freely and the rest of the body
        // hangs from it.
        CreateRigidbody_RootJoint(gameObject, "RootJoint", "Armature/RootJoint");
        CreateCollider_RootJoint(gameObject, "RootJoint", "Armature/RootJoint");
        // Each limb is built as collider, then Rigidbody, then joint, and only after its parent
        // bone. The joint reads the parent's Rigidbody at creation time. If a child ran before its
        // parent, that read would return null and tie the joint to world space instead.
        CreateCollider_D_L_Thigh(gameObject, "D_L_Thigh", "Armature/RootJoint/D_L_Thigh");
        CreateRigidbody_D_L_Thigh(gameObject, "D_L_Thigh", "Armature/RootJoint/D_L_Thigh");
        CreateCharacterJoint_D_L_Thigh(gameObject, "D_L_Thigh", "Armature/RootJoint/D_L_Thigh");
        CreateCollider_D_L_LowerLeg(gameObject, "D_L_LowerLeg", "Armature/RootJoint/D_L_Thigh/D_L_LowerLeg");
        CreateRigidbody_D_L_LowerLeg(gameObject, "D_L_LowerLeg", "Armature/RootJoint/D_L_Thigh/D_L_LowerLeg");
        CreateCharacterJoint_D_L_LowerLeg(gameObject, "D_L_LowerLeg", "Armature/RootJoint/D_L_Thigh/D_L_LowerLeg");
        CreateCollider_D_R_Thigh(gameObject, "D_R_Thigh", "Armature/RootJoint/D_R_Thigh");
        CreateRigidbody_D_R_Thigh(gameObject, "D_R_Thigh", "Armature/RootJoint/D_R_Thigh");
        CreateCharacterJoint_D_R_Thigh(gameObject, "D_R_Thigh", "Armature/RootJoint/D_R_Thigh");
        CreateCollider_D_R_LowerLeg(gameObject, "D_R_LowerLeg", "Armature/RootJoint/D_R_Thigh/D_R_LowerLeg");
        CreateRigidbody_D_R_LowerLeg(gameObject, "D_R_LowerLeg", "Armature/RootJoint/D_R_Thigh/D_R_LowerLeg");
        CreateCharacterJoint_D_R_LowerLeg(gameObject, "D_R_LowerLeg", "Armature/RootJoint/D_R_Thigh/D_R_LowerLeg");
        CreateCollider_D_Spine_Top(gameObject, "D_Spine_Top", "Armature/RootJoint/D_Spine_Top");
        CreateRigidbody_D_Spine_Top(gameObject, "D_Spine_Top", "Armature/RootJoint/D_Spine_Top");
        CreateCharacterJoint_D_Spine_Top(gameObject, "D_Spine_Top", "Armature/RootJoint/D_Spine_Top");
        // The head and both upper arms come after the spine, because their joints connect to the
        // spine's Rigidbody.
        CreateCollider_D_Head(gameObject, "D_Head", "Armature/RootJoint/D_Spine_Top/D_Head");
        CreateRigidbody_D_Head(gameObject, "D_Head", "Armature/RootJoint/D_Spine_Top/D_Head");
        CreateCharacterJoint_D_Head(gameObject, "D_Head", "Armature/RootJoint/D_Spine_Top/D_Head");
        CreateCollider_D_L_UpperArm(gameObject, "D_L_UpperArm", "Armature/RootJoint/D_Spine_Top/D_L_UpperArm");
        CreateRigidbody_D_L_UpperArm(gameObject, "D_L_UpperArm", "Armature/RootJoint/D_Spine_Top/D_L_UpperArm");
        CreateCharacterJoint_D_L_UpperArm(gameObject, "D_L_UpperArm", "Armature/RootJoint/D_Spine_Top/D_L_UpperArm");
        // Each forearm follows its own upper arm, which is the body its elbow joint connects to.
        CreateCollider_D_L_Forearm(gameObject, "D_L_Forearm", "Armature/RootJoint/D_Spine_Top/D_L_UpperArm/D_L_Forearm");
        CreateRigidbody_D_L_Forearm(gameObject, "D_L_Forearm", "Armature/RootJoint/D_Spine_Top/D_L_UpperArm/D_L_Forearm");
        CreateCharacterJoint_D_L_Forearm(gameObject, "D_L_Forearm", "Armature/RootJoint/D_Spine_Top/D_L_UpperArm/D_L_Forearm");
        CreateCollider_D_R_UpperArm(gameObject, "D_R_UpperArm", "Armature/RootJoint/D_Spine_Top/D_R_UpperArm");
        CreateRigidbody_D_R_UpperArm(gameObject, "D_R_UpperArm", "Armature/RootJoint/D_Spine_Top/D_R_UpperArm");
        CreateCharacterJoint_D_R_UpperArm(gameObject, "D_R_UpperArm", "Armature/RootJoint/D_Spine_Top/D_R_UpperArm");
        CreateCollider_D_R_Forearm(gameObject, "D_R_Forearm", "Armature/RootJoint/D_Spine_Top/D_R_UpperArm/D_R_Forearm");
        CreateRigidbody_D_R_Forearm(gameObject, "D_R_Forearm", "Armature/RootJoint/D_Spine_Top/D_R_UpperArm/D_R_Forearm");
        CreateCharacterJoint_D_R_Forearm(gameObject, "D_R_Forearm", "Armature/RootJoint/D_Spine_Top/D_R_UpperArm/D_R_Forearm");
    }
    /// <summary>
    /// Unlike the other bones, the root's layer is assigned here rather than in its collider
    /// method, so the root only ends up on the ragdoll layer if this method runs.
    /// </summary>
    internal virtual Rigidbody CreateRigidbody_RootJoint (GameObject gameObject, string name, string path) {
        // FindChild takes a slash-separated path relative to gameObject's transform. If any
        // segment is missing it returns null, and reading .gameObject on that throws, which stops
        // the whole build at this bone.
        GameObject target = gameObject.transform.FindChild(path).gameObject;
        // NameToLayer returns -1 when no layer has this name, and -1 is not a valid layer index.
        target.layer = LayerMask.NameToLayer("Ragdoll");
        // An existing Rigidbody is reused and reconfigured rather than a second one being added,
        // so a repeated build keeps one Rigidbody per bone.
        var rigidbody = target.GetComponent<Rigidbody>();
        if (rigidbody == null)
            rigidbody = target.AddComponent<Rigidbody>();
        rootJoint_Rigidbody = rigidbody;
        // The body is non-kinematic with gravity on, so the physics simulation drives it from the
        // moment this runs.
        rigidbody.isKinematic = false;
        rigidbody.useGravity = true;
        // This is 5/32 of the ragdoll's total mass of 1; the root ties with the spine as the
        // heaviest body.
        rigidbody.mass = 0.15625f;
        rigidbody.drag = 0f;
        rigidbody.angularDrag = 0.05f;
        rigidbody.interpolation = RigidbodyInterpolation.None;
        rigidbody.detectCollisions = true;
        // No position or rotation axis is frozen; only the joints on the child bones restrict how
        // the bodies move relative to each other.
        rigidbody.constraints = RigidbodyConstraints.None;
        allRigidbodies.Add(rigidbody);
        return rigidbody;
    }
    internal virtual Collider CreateCollider_RootJoint (GameObject gameObject, string name, string path) {
        GameObject target = gameObject.transform.FindChild(path).gameObject;
        // Any existing Collider is reused whatever its type. The cast on the next line requires it
        // to be a BoxCollider; any other type throws InvalidCastException and ends the build.
        Collider collider = target.GetComponent<Collider>();
        if(collider == null)
            collider = target.AddComponent<BoxCollider>();
        rootJoint_BoxCollider = (BoxCollider)collider;
        // Along local X, the box spans center -0.1604822 ± half-size 0.1627159, roughly -0.3232 to
        // +0.0022, so it sits almost wholly on the -X side of the bone origin. Along Y it spans
        // ±0.2542 around 0.0006, and along Z ±0.1405 around 0.
        rootJoint_BoxCollider.size = new Vector3(0.3254318f, 0.5083923f, 0.2809371f);
        rootJoint_BoxCollider.center = new Vector3(-0.1604822f, 0.000626564f, 0f);
        collider.isTrigger = false;
        // The material is loaded on each call. Resources.Load returns null when nothing exists at
        // this path in a Resources folder, and the as-cast yields null for an asset of another
        // type; either way the collider is left with no material.
        collider.material = Resources.Load("02_materials/07_Physics Materials/DefaultPhysicsRagdoll", typeof(PhysicMaterial)) as PhysicMaterial;
        allColliders.Add(collider);
        return collider;
    }
    /// <summary>
    /// This and every other limb collider method also put the bone on the ragdoll layer, before the
    /// collider is touched.
    /// </summary>
    internal virtual Collider CreateCollider_D_L_Thigh (GameObject gameObject, string name, string path) {
        GameObject target = gameObject.transform.FindChild(path).gameObject;
        target.layer = LayerMask.NameToLayer("Ragdoll");
        Collider collider = target.GetComponent<Collider>();
        if(collider == null)
            collider = target.AddComponent<CapsuleCollider>();
        d_L_Thigh_CapsuleCollider = (CapsuleCollider)collider;
        // Direction 0 makes local X the capsule's long axis, and center X is minus half the height
        // (0.5154715 / 2 = 0.2577358). The capsule therefore runs from the bone origin to x =
        // -0.5154715. The radius is 0.3 of the height: 0.5154715 × 0.3 = 0.1546415.
        d_L_Thigh_CapsuleCollider.height = 0.5154715f;
        d_L_Thigh_CapsuleCollider.center = new Vector3(-0.2577358f, 0f, 0f);
        d_L_Thigh_CapsuleCollider.radius = 0.1546415f;
        d_L_Thigh_CapsuleCollider.direction = 0;
        collider.isTrigger = false;
        collider.material = Resources.Load("02_materials/07_Physics Materials/DefaultPhysicsRagdoll", typeof(PhysicMaterial)) as PhysicMaterial;
        allColliders.Add(collider);
        return collider;
    }
    /// <summary>
    /// Same body settings as the root except the mass: 0.09375 (3/32 of the total), which all four
    /// leg segments share.
    /// </summary>
    internal virtual Rigidbody CreateRigidbody_D_L_Thigh (GameObject gameObject, string name, string path) {
        GameObject target = gameObject.transform.FindChild(path).gameObject;
        var rigidbody = target.GetComponent<Rigidbody>();
        if (rigidbody == null)
            rigidbody = target.AddComponent<Rigidbody>();
        d_L_Thigh_Rigidbody = rigidbody;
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
    /// Hip joint that attaches the left thigh to the root body.
    /// </summary>
    internal virtual CharacterJoint CreateCharacterJoint_D_L_Thigh (GameObject gameObject, string name, string path) {
        GameObject target = gameObject.transform.FindChild(path).gameObject;
        CharacterJoint characterJoint = target.GetComponent<CharacterJoint>();
        if (characterJoint == null)
            characterJoint = target.AddComponent<CharacterJoint>();
        d_L_Thigh_CharacterJoint = (CharacterJoint)characterJoint;
        SoftJointLimitSpring swingLimitSpring = characterJoint.swingLimitSpring;
        SoftJointLimitSpring twistLimitSpring = characterJoint.twistLimitSpring;

        swingLimitSpring.spring = 0f;
        swingLimitSpring.damper = 0f;
        twistLimitSpring.spring = 0f;
        twistLimitSpring.damper = 0f;
        // Projection lets the solver move the body back toward the joint's constraint when the
        // error grows too large, which stops the chain from stretching apart; preprocessing is
        // turned off.
        characterJoint.enableProjection = true;
        characterJoint.enablePreprocessing = false;
        // With infinite break force and torque, no load detaches the joint, so limbs stay
        // connected however hard the ragdoll is hit.
        characterJoint.breakForce = Mathf.Infinity;
        characterJoint.breakTorque = Mathf.Infinity;
        // The anchor is at the bone origin. Because the capsule's center is minus half its height,
        // that point is the near end of the capsule, so the limb pivots at its end.
        characterJoint.anchor = new Vector3(0f, 0f, 0f);
        // Twist is rotation around axis, here local -Y, and swing1 is limited around swingAxis,
        // here local +Z. Both hips use this same pair, with no mirrored sign between left and
        // right.
        characterJoint.axis = new Vector3(0f, -1f, 0f);
        characterJoint.swingAxis = new Vector3(0f, 0f, 1f);
        // SoftJointLimit is a struct, so each limit is read into a copy, changed, and then
        // assigned back to the property. Changing the copy without that assignment would leave the
        // joint's limit as it was.
        SoftJointLimit lowTwistLimit = characterJoint.lowTwistLimit;
        SoftJointLimit highTwistLimit = characterJoint.highTwistLimit;
        SoftJointLimit swing1Limit = characterJoint.swing1Limit;
        SoftJointLimit swing2Limit = characterJoint.swing2Limit;
        // Twist is allowed from -20° to 70° around -Y, a 90° range. Bounciness 0 stops the limb
        // dead at the limit instead of rebounding.
        lowTwistLimit.limit = -20f;
        lowTwistLimit.bounciness = 0f;
        characterJoint.lowTwistLimit = lowTwistLimit;
        highTwistLimit.limit = 70f;
        highTwistLimit.bounciness = 0f;
        characterJoint.highTwistLimit = highTwistLimit;
        // Swing around +Z is allowed up to 30°; swing2 is set to 0.
        swing1Limit.limit = 30f;
        swing1Limit.bounciness = 0f;
        characterJoint.swing1Limit = swing1Limit;
        swing2Limit.limit = 0f;
        swing2Limit.bounciness = 0f;
        characterJoint.swing2Limit = swing2Limit;
        // The parent path is a literal rather than being derived from the path argument, and it
        // must name the bone whose Rigidbody this joint attaches to.
        Transform parentTransform = gameObject.transform.FindChild("Armature/RootJoint");
        // If no parent is found, the joint has no connected body, which Unity treats as a fixed
        // point in world space. A warning is logged and the build carries on.
        if (parentTransform == null) {
            Debug.LogWarning("parentGameObject for " + target.name + " not found! Maybe initalisation is not yet done.");
            characterJoint.connectedBody = null;
        } else {
            // GetComponent returns null when the parent has no Rigidbody yet, which also anchors
            // the joint to the world; this is why CreateRagdollComponents sets up each parent's
            // body first.
            characterJoint.connectedBody = parentTransform.gameObject.GetComponent<Rigidbody>();
        }
        // The joint is appended even when it was reused, so repeated builds add duplicate entries.
        allCharacterJoints.Add(characterJoint);
        return characterJoint;
    }
    internal virtual Collider CreateCollider_D_L_LowerLeg (GameObject gameObject, string name, string path) {
        GameObject target = gameObject.transform.FindChild(path).gameObject;
        target.layer = LayerMask.NameToLayer("Ragdoll");
        Collider collider = target.GetComponent<Collider>();
        if(collider == null)
            collider = target.AddComponent<CapsuleCollider>();
        d_L_LowerLeg_CapsuleCollider = (CapsuleCollider)collider;
        // The center is half the height toward -X (0.5154592 / 2 = 0.2577296). The radius is a
        // quarter of the height (0.1288648), slimmer than the thigh's 0.3 ratio.
        d_L_LowerLeg_CapsuleCollider.height = 0.5154592f;
        d_L_LowerLeg_CapsuleCollider.center = new Vector3(-0.2577296f, 0f, 0f);
        d_L_LowerLeg_CapsuleCollider.radius = 0.1288648f;
        d_L_LowerLeg_CapsuleCollider.direction = 0;
        collider.isTrigger = false;
        collider.material = Resources.Load("02_materials/07_Physics Materials/DefaultPhysicsRagdoll", typeof(PhysicMaterial)) as PhysicMaterial;
        allColliders.Add(collider);
        return collider;
    }
    /// <summary>
    /// The lower leg has the same mass as the thigh, 3/32 of the total.
    /// </summary>
    internal virtual Rigidbody CreateRigidbody_D_L_LowerLeg (GameObject gameObject, string name, string path) {
        GameObject target = gameObject.transform.FindChild(path).gameObject;
        var rigidbody = target.GetComponent<Rigidbody>();
        if (rigidbody == null)
            rigidbody = target.AddComponent<Rigidbody>();
        d_L_LowerLeg_Rigidbody = rigidbody;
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
    /// Knee joint that attaches the left lower leg to the left thigh.
    /// </summary>
    internal virtual CharacterJoint CreateCharacterJoint_D_L_LowerLeg (GameObject gameObject, string name, string path) {
        GameObject target = gameObject.transform.FindChild(path).gameObject;
        CharacterJoint characterJoint = target.GetComponent<CharacterJoint>();
        if (characterJoint == null)
            characterJoint = target.AddComponent<CharacterJoint>();
        d_L_LowerLeg_CharacterJoint = (CharacterJoint)characterJoint;
        SoftJointLimitSpring swingLimitSpring = characterJoint.swingLimitSpring;
        SoftJointLimitSpring twistLimitSpring = characterJoint.twistLimitSpring;

        swingLimitSpring.spring = 0f;
        swingLimitSpring.damper = 0f;
        twistLimitSpring.spring = 0f;
        twistLimitSpring.damper = 0f;
        characterJoint.enableProjection = true;
        characterJoint.enablePreprocessing = false;
        characterJoint.breakForce = Mathf.Infinity;
        characterJoint.breakTorque = Mathf.Infinity;
        characterJoint.anchor = new Vector3(0f, 0f, 0f);
        characterJoint.axis = new Vector3(0f, -1f, 0f);
        characterJoint.swingAxis = new Vector3(0f, 0f, 1f);
        SoftJointLimit lowTwistLimit = characterJoint.lowTwistLimit;
        SoftJointLimit highTwistLimit = characterJoint.highTwistLimit;
        SoftJointLimit swing1Limit = characterJoint.swing1Limit;
        SoftJointLimit swing2Limit = characterJoint.swing2Limit;
        // Twist runs only from -80° to 0°, so the knee bends one way around -Y by up to 80° and
        // cannot go past straight. Both swing limits are 0.
        lowTwistLimit.limit = -80f;
        lowTwistLimit.bounciness = 0f;
        characterJoint.lowTwistLimit = lowTwistLimit;
        highTwistLimit.limit = 0f;
        highTwistLimit.bounciness = 0f;
        characterJoint.highTwistLimit = highTwistLimit;
        swing1Limit.limit = 0f;
        swing1Limit.bounciness = 0f;
        characterJoint.swing1Limit = swing1Limit;
        swing2Limit.limit = 0f;
        swing2Limit.bounciness = 0f;
        characterJoint.swing2Limit = swing2Limit;
        // The parent is the left thigh, whose Rigidbody CreateRagdollComponents builds just before
        // this joint.
        Transform parentTransform = gameObject.transform.FindChild("Armature/RootJoint/D_L_Thigh");
        if (parentTransform == null) {
            Debug.LogWarning("parentGameObject for " + target.name + " not found! Maybe initalisation is not yet done.");
            characterJoint.connectedBody = null;
        } else {
            characterJoint.connectedBody = parentTransform.gameObject.GetComponent<Rigidbody>();
        }
        allCharacterJoints.Add(characterJoint);
        return characterJoint;
    }
    /// <summary>
    /// The right thigh capsule is slightly longer than the left (0.5171378). Its center is again
    /// minus half the height (0.2585689), and its radius is 0.3 of the height (0.1551414).
    /// </summary>
    internal virtual Collider CreateCollider_D_R_Thigh (GameObject gameObject, string name, string path) {
        GameObject target = gameObject.transform.FindChild(path).gameObject;
        target.layer = LayerMask.NameToLayer("Ragdoll");
        Collider collider = target.GetComponent<Collider>();
        if(collider == null)
            collider = target.AddComponent<CapsuleCollider>();
        d_R_Thigh_CapsuleCollider = (CapsuleCollider)collider;
        d_R_Thigh_CapsuleCollider.height = 0.5171378f;
        d_R_Thigh_CapsuleCollider.center = new Vector3(-0.2585689f, 0f, 0f);
        d_R_Thigh_CapsuleCollider.radius = 0.1551414f;
        d_R_Thigh_CapsuleCollider.direction = 0;
        collider.isTrigger = false;
        collider.material = Resources.Load("02_materials/07_Physics Materials/DefaultPhysicsRagdoll", typeof(PhysicMaterial)) as PhysicMaterial;
        allColliders.Add(collider);
        return collider;
    }
    /// <summary>
    /// Right thigh body, with the same 3/32 mass as the left.
    /// </summary>
    internal virtual Rigidbody CreateRigidbody_D_R_Thigh (GameObject gameObject, string name, string path) {
        GameObject target = gameObject.transform.FindChild(path).gameObject;
        var rigidbody = target.GetComponent<Rigidbody>();
        if (rigidbody == null)
            rigidbody = target.AddComponent<Rigidbody>();
        d_R_Thigh_Rigidbody = rigidbody;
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
    /// Right hip: its axis, swing axis and all limits match the left hip exactly, so both legs
    /// twist in the same local direction.
    /// </summary>
    internal virtual CharacterJoint CreateCharacterJoint_D_R_Thigh (GameObject gameObject, string name, string path) {
        GameObject target = gameObject.transform.FindChild(path).gameObject;
        CharacterJoint characterJoint = target.GetComponent<CharacterJoint>();
        if (characterJoint == null)
            characterJoint = target.AddComponent<CharacterJoint>();
        d_R_Thigh_CharacterJoint = (CharacterJoint)characterJoint;
        SoftJointLimitSpring swingLimitSpring = characterJoint.swingLimitSpring;
        SoftJointLimitSpring twistLimitSpring = characterJoint.twistLimitSpring;

        swingLimitSpring.spring = 0f;
        swingLimitSpring.damper = 0f;
        twistLimitSpring.spring = 0f;
        twistLimitSpring.damper = 0f;
        characterJoint.enableProjection = true;
        characterJoint.enablePreprocessing = false;
        characterJoint.breakForce = Mathf.Infinity;
        characterJoint.breakTorque = Mathf.Infinity;
        characterJoint.anchor = new Vector3(0f, 0f, 0f);
        characterJoint.axis = new Vector3(0f, -1f, 0f);
        characterJoint.swingAxis = new Vector3(0f, 0f, 1f);
        SoftJointLimit lowTwistLimit = characterJoint.lowTwistLimit;
        SoftJointLimit highTwistLimit = characterJoint.highTwistLimit;
        SoftJointLimit swing1Limit = characterJoint.swing1Limit;
        SoftJointLimit swing2Limit = characterJoint.swing2Limit;
        lowTwistLimit.limit = -20f;
        lowTwistLimit.bounciness = 0f;
        characterJoint.lowTwistLimit = lowTwistLimit;
        highTwistLimit.limit = 70f;
        highTwistLimit.bounciness = 0f;
        characterJoint.highTwistLimit = highTwistLimit;
        swing1Limit.limit = 30f;
        swing1Limit.bounciness = 0f;
        characterJoint.swing1Limit = swing1Limit;
        swing2Limit.limit = 0f;
        swing2Limit.bounciness = 0f;
        characterJoint.swing2Limit = swing2Limit;
        // Like the left hip, this joint attaches to the root body.
        Transform parentTransform = gameObject.transform.FindChild("Armature/RootJoint");
        if (parentTransform == null) {
            Debug.LogWarning("parentGameObject for " + target.name + " not found! Maybe initalisation is not yet done.");
            characterJoint.connectedBody = null;
        } else {
            characterJoint.connectedBody = parentTransform.gameObject.GetComponent<Rigidbody>();
        }
        allCharacterJoints.Add(characterJoint);
        return characterJoint;
    }
    internal virtual Collider CreateCollider_D_R_LowerLeg (GameObject gameObject, string name, string path) {
        GameObject target = gameObject.transform.FindChild(path).gameObject;
        target.layer = LayerMask.NameToLayer("Ragdoll");
        Collider collider = target.GetComponent<Collider>();
        if(collider == null)
            collider = target.AddComponent<CapsuleCollider>();
        d_R_LowerLeg_CapsuleCollider = (CapsuleCollider)collider;
        // The right lower leg capsule is 0.5171122 high, centered at minus half that (0.2585561),
        // with a radius of a quarter of the height (0.129278).
        d_R_LowerLeg_CapsuleCollider.height = 0.5171122f;
        d_R_LowerLeg_CapsuleCollider.center = new Vector3(-0.2585561f, 0f, 0f);
        d_R_LowerLeg_CapsuleCollider.radius = 0.129278f;
        d_R_LowerLeg_CapsuleCollider.direction = 0;
        collider.isTrigger = false;
        collider.material = Resources.Load("02_materials/07_Physics Materials/DefaultPhysicsRagdoll", typeof(PhysicMaterial)) as PhysicMaterial;
        allColliders.Add(collider);
        return collider;
    }
    /// <summary>
    /// Right lower leg body, 3/32 of the total mass.
    /// </summary>
    internal virtual Rigidbody CreateRigidbody_D_R_LowerLeg (GameObject gameObject, string name, string path) {
        GameObject target = gameObject.transform.FindChild(path).gameObject;
        var rigidbody = target.GetComponent<Rigidbody>();
        if (rigidbody == null)
            rigidbody = target.AddComponent<Rigidbody>();
        d_R_LowerLeg_Rigidbody = rigidbody;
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
    /// Right knee, attaching the lower leg to the right thigh.
    /// </summary>
    internal virtual CharacterJoint CreateCharacterJoint_D_R_LowerLeg (GameObject gameObject, string name, string path) {
        GameObject target = gameObject.transform.FindChild(path).gameObject;
        CharacterJoint characterJoint = target.GetComponent<CharacterJoint>();
        if (characterJoint == null)
            characterJoint = target.AddComponent<CharacterJoint>();
        d_R_LowerLeg_CharacterJoint = (CharacterJoint)characterJoint;
        SoftJointLimitSpring swingLimitSpring = characterJoint.swingLimitSpring;
        SoftJointLimitSpring twistLimitSpring = characterJoint.twistLimitSpring;

        swingLimitSpring.spring = 0f;
        twistLimitSpring.damper = 0f;
        characterJoint.enableProjection = true;
        characterJoint.enablePreprocessing = false;
        characterJoint.breakForce = Mathf.Infinity;
        characterJoint.breakTorque = Mathf.Infinity;
        characterJoint.anchor = new Vector3(0f, 0f, 0f);
        characterJoint.axis = new Vector3(0f, -1f, 0f);
        characterJoint.swingAxis = new Vector3(0f, 0f, 1f);
        SoftJointLimit lowTwistLimit = characterJoint.lowTwistLimit;
        SoftJointLimit highTwistLimit = characterJoint.highTwistLimit;
        SoftJointLimit swing1Limit = characterJoint.swing1Limit;
        SoftJointLimit swing2Limit = characterJoint.swing2Limit;
        // Same one-way bend as the left knee: up to 80° around -Y, with no swing.
        lowTwistLimit.limit = -80f;
        lowTwistLimit.bounciness = 0f;
        characterJoint.lowTwistLimit = lowTwistLimit;
        highTwistLimit.limit = 0f;
        highTwistLimit.bounciness = 0f;
        characterJoint.highTwistLimit = highTwistLimit;
        swing1Limit.limit = 0f;
        swing1Limit.bounciness = 0f;
        characterJoint.swing1Limit = swing1Limit;
        swing2Limit.limit = 0f;
        swing2Limit.bounciness = 0f;
        characterJoint.swing2Limit = swing2Limit;
        // The right thigh's Rigidbody must already exist here, or the knee is anchored to the
        // world.
        Transform parentTransform = gameObject.transform.FindChild("Armature/RootJoint/D_R_Thigh");
        if (parentTransform == null) {
            Debug.LogWarning("parentGameObject for " + target.name + " not found! Maybe initalisation is not yet done.");
            characterJoint.connectedBody = null;
        } else {
            characterJoint.connectedBody = parentTransform.gameObject.GetComponent<Rigidbody>();
        }
        allCharacterJoints.Add(characterJoint);
        return characterJoint;
    }
    /// <summary>
    /// The spine uses a box rather than a capsule, offset along -X like the limb shapes.
    /// </summary>
    internal virtual Collider CreateCollider_D_Spine_Top (GameObject gameObject, string name, string path) {
        GameObject target = gameObject.transform.FindChild(path).gameObject;
        target.layer = LayerMask.NameToLayer("Ragdoll");
        Collider collider = target.GetComponent<Collider>();
        if(collider == null)
            collider = target.AddComponent<BoxCollider>();
        d_Spine_Top_BoxCollider = (BoxCollider)collider;
        // Center X -0.1177284 is almost exactly half of size X 0.2354595 (which is 0.1177298), so
        // the box runs from the bone origin to about x = -0.2355. Along Y it spans ±0.2542 around
        // 0.0019.
        d_Spine_Top_BoxCollider.size = new Vector3(0.2354595f, 0.5083976f, 0.2800819f);
        d_Spine_Top_BoxCollider.center = new Vector3(-0.1177284f, 0.001904964f, 0f);
        collider.isTrigger = false;
        collider.material = Resources.Load("02_materials/07_Physics Materials/DefaultPhysicsRagdoll", typeof(PhysicMaterial)) as PhysicMaterial;
        allColliders.Add(collider);
        return collider;
    }
    internal virtual Rigidbody CreateRigidbody_D_Spine_Top (GameObject gameObject, string name, string path) {
        GameObject target = gameObject.transform.FindChild(path).gameObject;
        var rigidbody = target.GetComponent<Rigidbody>();
        if (rigidbody == null)
            rigidbody = target.AddComponent<Rigidbody>();
        d_Spine_Top_Rigidbody = rigidbody;
        rigidbody.isKinematic = false;
        rigidbody.useGravity = true;
        // The spine carries 5/32 of the total mass, equal to the root and more than any limb.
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
    /// Spine joint that attaches the upper body to the root.
    /// </summary>
    internal virtual CharacterJoint CreateCharacterJoint_D_Spine_Top (GameObject gameObject, string name, string path) {
        GameObject target = gameObject.transform.FindChild(path).gameObject;
        CharacterJoint characterJoint = target.GetComponent<CharacterJoint>();
        if (characterJoint == null)
            characterJoint = target.AddComponent<CharacterJoint>();
        d_Spine_Top_CharacterJoint = (CharacterJoint)characterJoint;
        SoftJointLimitSpring swingLimitSpring = characterJoint.swingLimitSpring;
        SoftJointLimitSpring twistLimitSpring = characterJoint.twistLimitSpring;

        swingLimitSpring.spring = 0f;
        swingLimitSpring.damper = 0f;
        twistLimitSpring.spring = 0f;
        twistLimitSpring.damper = 0f;
        characterJoint.enableProjection = true;
        characterJoint.enablePreprocessing = false;
        characterJoint.breakForce = Mathf.Infinity;
        characterJoint.breakTorque = Mathf.Infinity;
        characterJoint.anchor = new Vector3(0f, 0f, 0f);
        // The twist axis here is +Y, whereas the hips and knees use -Y.
        characterJoint.axis = new Vector3(0f, 1f, 0f);
        characterJoint.swingAxis = new Vector3(0f, 0f, 1f);
        SoftJointLimit lowTwistLimit = characterJoint.lowTwistLimit;
        SoftJointLimit highTwistLimit = characterJoint.highTwistLimit;
        SoftJointLimit swing1Limit = characterJoint.swing1Limit;
        SoftJointLimit swing2Limit = characterJoint.swing2Limit;
        // Twist is symmetric, -20° to 20°, a 40° range and the narrowest twist range of any joint
        // in the ragdoll. Swing is capped at 10°.
        lowTwistLimit.limit = -20f;
        lowTwistLimit.bounciness = 0f;
        characterJoint.lowTwistLimit = lowTwistLimit;
        highTwistLimit.limit = 20f;
        highTwistLimit.bounciness = 0f;
        characterJoint.highTwistLimit = highTwistLimit;
        swing1Limit.limit = 10f;
        swing1Limit.bounciness = 0f;
        characterJoint.swing1Limit = swing1Limit;
        swing2Limit.limit = 0f;
        swing2Limit.bounciness = 0f;
        characterJoint.swing2Limit = swing2Limit;
        // The parent is the root body, set up first of all.
        Transform parentTransform = gameObject.transform.FindChild("Armature/RootJoint");
        if (parentTransform == null) {
            Debug.LogWarning("parentGameObject for " + target.name + " not found! Maybe initalisation is not yet done.");
            characterJoint.connectedBody = null;
        } else {
            characterJoint.connectedBody = parentTransform.gameObject.GetComponent<Rigidbody>();
        }
        allCharacterJoints.Add(characterJoint);
        return characterJoint;
    }
    internal virtual Collider CreateCollider_D_Head (GameObject gameObject, string name, string path) {
        GameObject target = gameObject.transform.FindChild(path).gameObject;
        target.layer = LayerMask.NameToLayer("Ragdoll");
        Collider collider = target.GetComponent<Collider>();
        if(collider == null)
            collider = target.AddComponent<SphereCollider>();
        d_Head_SphereCollider = (SphereCollider)collider;
        // Center X is minus the radius (0.1270995), so the sphere touches the bone origin and
        // reaches x = -0.254199 along -X.
        d_Head_SphereCollider.radius = 0.1270995f;
        d_Head_SphereCollider.center = new Vector3(-0.1270995f, 0f, 0f);
        collider.isTrigger = false;
        collider.material = Resources.Load("02_materials/07_Physics Materials/DefaultPhysicsRagdoll", typeof(PhysicMaterial)) as PhysicMaterial;
        allColliders.Add(collider);
        return collider;
    }
    internal virtual Rigidbody CreateRigidbody_D_Head (GameObject gameObject, string name, string path) {
        GameObject target = gameObject.transform.FindChild(path).gameObject;
        var rigidbody = target.GetComponent<Rigidbody>();
        if (rigidbody == null)
            rigidbody = target.AddComponent<Rigidbody>();
        d_Head_Rigidbody = rigidbody;
        rigidbody.isKinematic = false;
        rigidbody.useGravity = true;
        // The head has mass 0.0625 (2/32 of the total), the same as each arm segment.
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
    /// Neck joint that attaches the head to the spine.
    /// </summary>
    internal virtual CharacterJoint CreateCharacterJoint_D_Head (GameObject gameObject, string name, string path) {
        GameObject target = gameObject.transform.FindChild(path).gameObject;
        CharacterJoint characterJoint = target.GetComponent<CharacterJoint>();
        if (characterJoint == null)
            characterJoint = target.AddComponent<CharacterJoint>();
        d_Head_CharacterJoint = (CharacterJoint)characterJoint;
        SoftJointLimitSpring swingLimitSpring = characterJoint.swingLimitSpring;
        SoftJointLimitSpring twistLimitSpring = characterJoint.twistLimitSpring;

        swingLimitSpring.spring = 0f;
        swingLimitSpring.damper = 0f;
        twistLimitSpring.spring = 0f;
        twistLimitSpring.damper = 0f;
        characterJoint.enableProjection = true;
        characterJoint.enablePreprocessing = false;
        characterJoint.breakForce = Mathf.Infinity;
        characterJoint.breakTorque = Mathf.Infinity;
        characterJoint.anchor = new Vector3(0f, 0f, 0f);
        characterJoint.axis = new Vector3(0f, 1f, 0f);
        characterJoint.swingAxis = new Vector3(0f, 0f, 1f);
        SoftJointLimit lowTwistLimit = characterJoint.lowTwistLimit;
        SoftJointLimit highTwistLimit = characterJoint.highTwistLimit;
        SoftJointLimit swing1Limit = characterJoint.swing1Limit;
        SoftJointLimit swing2Limit = characterJoint.swing2Limit;
        // Twist runs from -40° to 25° around +Y, a 65° range that turns further one way than the
        // other. Swing is allowed up to 25°.
        lowTwistLimit.limit = -40f;
        lowTwistLimit.bounciness = 0f;
        characterJoint.lowTwistLimit = lowTwistLimit;
        highTwistLimit.limit = 25f;
        highTwistLimit.bounciness = 0f;
        characterJoint.highTwistLimit = highTwistLimit;
        swing1Limit.limit = 25f;
        swing1Limit.bounciness = 0f;
        characterJoint.swing1Limit = swing1Limit;
        swing2Limit.limit = 0f;
        swing2Limit.bounciness = 0f;
        characterJoint.swing2Limit = swing2Limit;
        // The parent is the spine, built just before the head.
        Transform parentTransform = gameObject.transform.FindChild("Armature/RootJoint/D_Spine_Top");
        if (parentTransform == null) {
            Debug.LogWarning("parentGameObject for " + target.name + " not found! Maybe initalisation is not yet done.");
            characterJoint.connectedBody = null;
        } else {
            characterJoint.connectedBody = parentTransform.gameObject.GetComponent<Rigidbody>();
        }
        allCharacterJoints.Add(characterJoint);
        return characterJoint;
    }
    internal virtual Collider CreateCollider_D_L_UpperArm (GameObject gameObject, string name, string path) {
        GameObject target = gameObject.transform.FindChild(path).gameObject;
        target.layer = LayerMask.NameToLayer("Ragdoll");
        Collider collider = target.GetComponent<Collider>();
        if(collider == null)
            collider = target.AddComponent<CapsuleCollider>();
        d_L_UpperArm_CapsuleCollider = (CapsuleCollider)collider;
        // Center 0.3704673 / 2 = 0.1852337 toward -X; the radius is a quarter of the height
        // (0.09261683).
        d_L_UpperArm_CapsuleCollider.height = 0.3704673f;
        d_L_UpperArm_CapsuleCollider.center = new Vector3(-0.1852337f, 0f, 0f);
        d_L_UpperArm_CapsuleCollider.radius = 0.09261683f;
        d_L_UpperArm_CapsuleCollider.direction = 0;
        collider.isTrigger = false;
        collider.material = Resources.Load("02_materials/07_Physics Materials/DefaultPhysicsRagdoll", typeof(PhysicMaterial)) as PhysicMaterial;
        allColliders.Add(collider);
        return collider;
    }
    internal virtual Rigidbody CreateRigidbody_D_L_UpperArm (GameObject gameObject, string name, string path) {
        GameObject target = gameObject.transform.FindChild(path).gameObject;
        var rigidbody = target.GetComponent<Rigidbody>();
        if (rigidbody == null)
            rigidbody = target.AddComponent<Rigidbody>();
        d_L_UpperArm_Rigidbody = rigidbody;
        rigidbody.isKinematic = false;
        rigidbody.useGravity = true;
        // Each arm segment carries 2/32 of the total mass.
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
    /// Left shoulder joint, attaching the upper arm to the spine.
    /// </summary>
    internal virtual CharacterJoint CreateCharacterJoint_D_L_UpperArm (GameObject gameObject, string name, string path) {
        GameObject target = gameObject.transform.FindChild(path).gameObject;
        CharacterJoint characterJoint = target.GetComponent<CharacterJoint>();
        if (characterJoint == null)
            characterJoint = target.AddComponent<CharacterJoint>();
        d_L_UpperArm_CharacterJoint = (CharacterJoint)characterJoint;
        SoftJointLimitSpring swingLimitSpring = characterJoint.swingLimitSpring;
        SoftJointLimitSpring twistLimitSpring = characterJoint.twistLimitSpring;

        swingLimitSpring.spring = 0f;
        swingLimitSpring.damper = 0f;
        twistLimitSpring.spring = 0f;
        twistLimitSpring.damper = 0f;
        characterJoint.enableProjection = true;
        characterJoint.enablePreprocessing = false;
        characterJoint.breakForce = Mathf.Infinity;
        characterJoint.breakTorque = Mathf.Infinity;
        characterJoint.anchor = new Vector3(0f, 0f, 0f);
        // The left shoulder twists around +Y and the right around -Y, with identical limits.
        // Reversing the axis reverses the sign of rotation, so the two shoulders mirror each
        // other.
        characterJoint.axis = new Vector3(0f, 1f, 0f);
        characterJoint.swingAxis = new Vector3(0f, 0f, 1f);
        SoftJointLimit lowTwistLimit = characterJoint.lowTwistLimit;
        SoftJointLimit highTwistLimit = characterJoint.highTwistLimit;
        SoftJointLimit swing1Limit = characterJoint.swing1Limit;
        SoftJointLimit swing2Limit = characterJoint.swing2Limit;
        // Twist runs from -70° to 10°, an 80° range. Swing is allowed up to 50°, the widest swing
        // limit of any joint here.
        lowTwistLimit.limit = -70f;
        lowTwistLimit.bounciness = 0f;
        characterJoint.lowTwistLimit = lowTwistLimit;
        highTwistLimit.limit = 10f;
        highTwistLimit.bounciness = 0f;
        characterJoint.highTwistLimit = highTwistLimit;
        swing1Limit.limit = 50f;
        swing1Limit.bounciness = 0f;
        characterJoint.swing1Limit = swing1Limit;
        swing2Limit.limit = 0f;
        swing2Limit.bounciness = 0f;
        characterJoint.swing2Limit = swing2Limit;
        // The parent is the spine; its body exists before either shoulder is made.
        Transform parentTransform = gameObject.transform.FindChild("Armature/RootJoint/D_Spine_Top");
        if (parentTransform == null) {
            Debug.LogWarning("parentGameObject for " + target.name + " not found! Maybe initalisation is not yet done.");
            characterJoint.connectedBody = null;
        } else {
            characterJoint.connectedBody = parentTransform.gameObject.GetComponent<Rigidbody>();
        }
        allCharacterJoints.Add(characterJoint);
        return characterJoint;
    }
    internal virtual Collider CreateCollider_D_L_Forearm (GameObject gameObject, string name, string path) {
        GameObject target = gameObject.transform.FindChild(path).gameObject;
        target.layer = LayerMask.NameToLayer("Ragdoll");
        Collider collider = target.GetComponent<Collider>();
        if(collider == null)
            collider = target.AddComponent<CapsuleCollider>();
        d_L_Forearm_CapsuleCollider = (CapsuleCollider)collider;
        // The center -0.1852078 is minus half of 0.3704155. The radius is a fifth of the height
        // (0.07408311), the slimmest ratio among the capsules.
        d_L_Forearm_CapsuleCollider.height = 0.3704155f;
        d_L_Forearm_CapsuleCollider.center = new Vector3(-0.1852078f, 0f, 0f);
        d_L_Forearm_CapsuleCollider.radius = 0.07408311f;
        d_L_Forearm_CapsuleCollider.direction = 0;
        collider.isTrigger = false;
        collider.material = Resources.Load("02_materials/07_Physics Materials/DefaultPhysicsRagdoll", typeof(PhysicMaterial)) as PhysicMaterial;
        allColliders.Add(collider);
        return collider;
    }
    internal virtual Rigidbody CreateRigidbody_D_L_Forearm (GameObject gameObject, string name, string path) {
        GameObject target = gameObject.transform.FindChild(path).gameObject;
        var rigidbody = target.GetComponent<Rigidbody>();
        if (rigidbody == null)
            rigidbody = target.AddComponent<Rigidbody>();
        d_L_Forearm_Rigidbody = rigidbody;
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
    /// Left elbow joint, attaching the forearm to the left upper arm.
    /// </summary>
    internal virtual CharacterJoint CreateCharacterJoint_D_L_Forearm (GameObject gameObject, string name, string path) {
        GameObject target = gameObject.transform.FindChild(path).gameObject;
        CharacterJoint characterJoint = target.GetComponent<CharacterJoint>();
        if (characterJoint == null)
            characterJoint = target.AddComponent<CharacterJoint>();
        d_L_Forearm_CharacterJoint = (CharacterJoint)characterJoint;
        SoftJointLimitSpring swingLimitSpring = characterJoint.swingLimitSpring;
        SoftJointLimitSpring twistLimitSpring = characterJoint.twistLimitSpring;

        swingLimitSpring.spring = 0f;
        twistLimitSpring.damper = 0f;
        characterJoint.enableProjection = true;
        characterJoint.enablePreprocessing = false;
        characterJoint.breakForce = Mathf.Infinity;
        characterJoint.breakTorque = Mathf.Infinity;
        characterJoint.anchor = new Vector3(0f, 0f, 0f);
        // The elbows twist around local +Z instead of Y, and swing around +Y. The right elbow
        // flips the swing axis to -Y.
        characterJoint.axis = new Vector3(0f, 0f, 1f);
        characterJoint.swingAxis = new Vector3(0f, 1f, 0f);
        SoftJointLimit lowTwistLimit = characterJoint.lowTwistLimit;
        SoftJointLimit highTwistLimit = characterJoint.highTwistLimit;
        SoftJointLimit swing1Limit = characterJoint.swing1Limit;
        SoftJointLimit swing2Limit = characterJoint.swing2Limit;
        // Twist runs only from -90° to 0°, a one-way bend of up to 90°, and both swing limits are
        // 0.
        lowTwistLimit.limit = -90f;
        lowTwistLimit.bounciness = 0f;
        characterJoint.lowTwistLimit = lowTwistLimit;
        highTwistLimit.limit = 0f;
        highTwistLimit.bounciness = 0f;
        characterJoint.highTwistLimit = highTwistLimit;
        swing1Limit.limit = 0f;
        swing1Limit.bounciness = 0f;
        characterJoint.swing1Limit = swing1Limit;
        swing2Limit.limit = 0f;
        swing2Limit.bounciness = 0f;
        characterJoint.swing2Limit = swing2Limit;
        // The parent is the left upper arm, whose body is set up just before this.
        Transform parentTransform = gameObject.transform.FindChild("Armature/RootJoint/D_Spine_Top/D_L_UpperArm");
        if (parentTransform == null) {
            Debug.LogWarning("parentGameObject for " + target.name + " not found! Maybe initalisation is not yet done.");
            characterJoint.connectedBody = null;
        } else {
            characterJoint.connectedBody = parentTransform.gameObject.GetComponent<Rigidbody>();
        }
        allCharacterJoints.Add(characterJoint);
        return characterJoint;
    }
    internal virtual Collider CreateCollider_D_R_UpperArm (GameObject gameObject, string name, string path) {
        GameObject target = gameObject.transform.FindChild(path).gameObject;
        target.layer = LayerMask.NameToLayer("Ragdoll");
        Collider collider = target.GetComponent<Collider>();
        if(collider == null)
            collider = target.AddComponent<CapsuleCollider>();
        d_R_UpperArm_CapsuleCollider = (CapsuleCollider)collider;
        // The right upper arm capsule is 0.3668885 high, centered at minus half that (0.1834442),
        // with a radius of a quarter of the height (0.09172212).
        d_R_UpperArm_CapsuleCollider.height = 0.3668885f;
        d_R_UpperArm_CapsuleCollider.center = new Vector3(-0.1834442f, 0f, 0f);
        d_R_UpperArm_CapsuleCollider.radius = 0.09172212f;
        d_R_UpperArm_CapsuleCollider.direction = 0;
        collider.isTrigger = false;
        collider.material = Resources.Load("02_materials/07_Physics Materials/DefaultPhysicsRagdoll", typeof(PhysicMaterial)) as PhysicMaterial;
        allColliders.Add(collider);
        return collider;
    }
    internal virtual Rigidbody CreateRigidbody_D_R_UpperArm (GameObject gameObject, string name, string path) {
        GameObject target = gameObject.transform.FindChild(path).gameObject;
        var rigidbody = target.GetComponent<Rigidbody>();
        if (rigidbody == null)
            rigidbody = target.AddComponent<Rigidbody>();
        d_R_UpperArm_Rigidbody = rigidbody;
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
    /// Right shoulder, attaching the upper arm to the spine with the same limits as the left.
    /// </summary>
    internal virtual CharacterJoint CreateCharacterJoint_D_R_UpperArm (GameObject gameObject, string name, string path) {
        GameObject target = gameObject.transform.FindChild(path).gameObject;
        CharacterJoint characterJoint = target.GetComponent<CharacterJoint>();
        if (characterJoint == null)
            characterJoint = target.AddComponent<CharacterJoint>();
        d_R_UpperArm_CharacterJoint = (CharacterJoint)characterJoint;
        SoftJointLimitSpring swingLimitSpring = characterJoint.swingLimitSpring;
        SoftJointLimitSpring twistLimitSpring = characterJoint.twistLimitSpring;

        swingLimitSpring.spring = 0f;
        swingLimitSpring.damper = 0f;
        twistLimitSpring.spring = 0f;
        twistLimitSpring.damper = 0f;
        characterJoint.enableProjection = true;
        characterJoint.enablePreprocessing = false;
        characterJoint.breakForce = Mathf.Infinity;
        characterJoint.breakTorque = Mathf.Infinity;
        characterJoint.anchor = new Vector3(0f, 0f, 0f);
        // The -Y twist axis mirrors the left shoulder's +Y.
        characterJoint.axis = new Vector3(0f, -1f, 0f);
        characterJoint.swingAxis = new Vector3(0f, 0f, 1f);
        SoftJointLimit lowTwistLimit = characterJoint.lowTwistLimit;
        SoftJointLimit highTwistLimit = characterJoint.highTwistLimit;
        SoftJointLimit swing1Limit = characterJoint.swing1Limit;
        SoftJointLimit swing2Limit = characterJoint.swing2Limit;
        lowTwistLimit.limit = -70f;
        lowTwistLimit.bounciness = 0f;
        characterJoint.lowTwistLimit = lowTwistLimit;
        highTwistLimit.limit = 10f;
        highTwistLimit.bounciness = 0f;
        characterJoint.highTwistLimit = highTwistLimit;
        swing1Limit.limit = 50f;
        swing1Limit.bounciness = 0f;
        characterJoint.swing1Limit = swing1Limit;
        swing2Limit.limit = 0f;
        swing2Limit.bounciness = 0f;
        characterJoint.swing2Limit = swing2Limit;
        // The parent is the spine, as for the left shoulder.
        Transform parentTransform = gameObject.transform.FindChild("Armature/RootJoint/D_Spine_Top");
        if (parentTransform == null) {
            Debug.LogWarning("parentGameObject for " + target.name + " not found! Maybe initalisation is not yet done.");
            characterJoint.connectedBody = null;
        } else {
            characterJoint.connectedBody = parentTransform.gameObject.GetComponent<Rigidbody>();
        }
        allCharacterJoints.Add(characterJoint);
        return characterJoint;
    }
    internal virtual Collider CreateCollider_D_R_Forearm (GameObject gameObject, string name, string path) {
        GameObject target = gameObject.transform.FindChild(path).gameObject;
        target.layer = LayerMask.NameToLayer("Ragdoll");
        Collider collider = target.GetComponent<Collider>();
        if(collider == null)
            collider = target.AddComponent<CapsuleCollider>();
        d_R_Forearm_CapsuleCollider = (CapsuleCollider)collider;
        // The right forearm capsule is 0.3668103 high, centered at -0.1834051, with a radius of a
        // fifth of the height (0.07336205).
        d_R_Forearm_CapsuleCollider.height = 0.3668103f;
        d_R_Forearm_CapsuleCollider.center = new Vector3(-0.1834051f, 0f, 0f);
        d_R_Forearm_CapsuleCollider.radius = 0.07336205f;
        d_R_Forearm_CapsuleCollider.direction = 0;
        collider.isTrigger = false;
        collider.material = Resources.Load("02_materials/07_Physics Materials/DefaultPhysicsRagdoll", typeof(PhysicMaterial)) as PhysicMaterial;
        allColliders.Add(collider);
        return collider;
    }
    internal virtual Rigidbody CreateRigidbody_D_R_Forearm (GameObject gameObject, string name, string path) {
        GameObject target = gameObject.transform.FindChild(path).gameObject;
        var rigidbody = target.GetComponent<Rigidbody>();
        if (rigidbody == null)
            rigidbody = target.AddComponent<Rigidbody>();
        d_R_Forearm_Rigidbody = rigidbody;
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
    /// Right elbow joint, attaching the forearm to the right upper arm.
    /// </summary>
    internal virtual CharacterJoint CreateCharacterJoint_D_R_Forearm (GameObject gameObject, string name, string path) {
        GameObject target = gameObject.transform.FindChild(path).gameObject;
        CharacterJoint characterJoint = target.GetComponent<CharacterJoint>();
        if (characterJoint == null)
            characterJoint = target.AddComponent<CharacterJoint>();
        d_R_Forearm_CharacterJoint = (CharacterJoint)characterJoint;
        SoftJointLimitSpring swingLimitSpring = characterJoint.swingLimitSpring;
        SoftJointLimitSpring twistLimitSpring = characterJoint.twistLimitSpring;

        swingLimitSpring.spring = 0f;
        swingLimitSpring.damper = 0f;
        twistLimitSpring.spring = 0f;
        twistLimitSpring.damper = 0f;
        characterJoint.enableProjection = true;
        characterJoint.enablePreprocessing = false;
        characterJoint.breakForce = Mathf.Infinity;
        characterJoint.breakTorque = Mathf.Infinity;
        characterJoint.anchor = new Vector3(0f, 0f, 0f);
        characterJoint.axis = new Vector3(0f, 0f, 1f);
        // The twist axis is +Z, as on the left, but the swing axis is -Y rather than +Y, mirroring
        // the left elbow.
        characterJoint.swingAxis = new Vector3(0f, -1f, 0f);
        SoftJointLimit lowTwistLimit = characterJoint.lowTwistLimit;
        SoftJointLimit highTwistLimit = characterJoint.highTwistLimit;
        SoftJointLimit swing1Limit = characterJoint.swing1Limit;
        SoftJointLimit swing2Limit = characterJoint.swing2Limit;
        // Same one-way bend as the left elbow, from -90° to 0°, with no swing.
        lowTwistLimit.limit = -90f;
        lowTwistLimit.bounciness = 0f;
        characterJoint.lowTwistLimit = lowTwistLimit;
        highTwistLimit.limit = 0f;
        highTwistLimit.bounciness = 0f;
        characterJoint.highTwistLimit = highTwistLimit;
        swing1Limit.limit = 0f;
        swing1Limit.bounciness = 0f;
        characterJoint.swing1Limit = swing1Limit;
        swing2Limit.limit = 0f;
        swing2Limit.bounciness = 0f;
        characterJoint.swing2Limit = swing2Limit;
        // The parent is the right upper arm, the last body built before this final joint.
        Transform parentTransform = gameObject.transform.FindChild("Armature/RootJoint/D_Spine_Top/D_R_UpperArm");
        if (parentTransform == null) {
            Debug.LogWarning("parentGameObject for " + target.name + " not found! Maybe initalisation is not yet done.");
            characterJoint.connectedBody = null;
        } else {
            characterJoint.connectedBody = parentTransform.gameObject.GetComponent<Rigidbody>();
        }
        allCharacterJoints.Add(characterJoint);
        return characterJoint;
    }
}
