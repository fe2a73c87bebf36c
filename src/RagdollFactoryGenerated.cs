/*
 * Turns a character's bone hierarchy into a physics ragdoll by giving eleven bones a collider and
 * a rigidbody, and giving every bone except the root a CharacterJoint tied to another bone's
 * rigidbody. CreateRagdollComponents is the single entry point. It calls one collider builder, one
 * rigidbody builder and one joint builder per bone, ordered so that each joint's connected body
 * already exists when the joint looks it up. Every builder finds its bone by a slash path under
 * the GameObject it is given, reuses a matching component already on that bone or adds one, and
 * writes fixed sizes, masses and angle limits. It then stores the component in a named field and
 * appends it to one of three shared lists. Those fields and lists are instance state: later runs
 * overwrite the fields and keep appending to the lists.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds one field per generated component so callers can reach a particular bone's collider,
/// rigidbody or joint after CreateRagdollComponents has run. The builders are internal virtual, so
/// a subclass in the same assembly can change how any single bone is built without touching the
/// others.
/// </summary>
public class RagdollFactoryGenerated
{
    /// <summary>
    /// Per-bone references, each null until its builder runs and replaced on every later run. The
    /// suffix names the concrete type the collider builders cast to, so a bone's existing collider
    /// must be of that type.
    /// </summary>
    public Rigidbody rootJoint_Rigidbody;
    public BoxCollider rootJoint_BoxCollider;
    public BoxCollider spine_Bot_BoxCollider;
    public Rigidbody spine_Bot_Rigidbody;
    public CharacterJoint spine_Bot_CharacterJoint;
    /// <summary>
    /// Limb bones (thighs, lower legs, upper arms, forearms) use capsules, RootJoint and Spine_Bot
    /// use boxes, and the head uses a sphere.
    /// </summary>
    public CapsuleCollider l_Thigh_CapsuleCollider;
    public Rigidbody l_Thigh_Rigidbody;
    public CharacterJoint l_Thigh_CharacterJoint;
    public CapsuleCollider l_LowerLeg_CapsuleCollider;
    public Rigidbody l_LowerLeg_Rigidbody;
    public CharacterJoint l_LowerLeg_CharacterJoint;
    public CapsuleCollider r_Thigh_CapsuleCollider;
    public Rigidbody r_Thigh_Rigidbody;
    public CharacterJoint r_Thigh_CharacterJoint;
    public CapsuleCollider r_LowerLeg_CapsuleCollider;
    public Rigidbody r_LowerLeg_Rigidbody;
    public CharacterJoint r_LowerLeg_CharacterJoint;
    public SphereCollider head_SphereCollider;
    public Rigidbody head_Rigidbody;
    public CharacterJoint head_CharacterJoint;
    public CapsuleCollider l_UpperArm_CapsuleCollider;
    public Rigidbody l_UpperArm_Rigidbody;
    public CharacterJoint l_UpperArm_CharacterJoint;
    public CapsuleCollider l_Forearm_CapsuleCollider;
    public Rigidbody l_Forearm_Rigidbody;
    public CharacterJoint l_Forearm_CharacterJoint;
    public CapsuleCollider r_UpperArm_CapsuleCollider;
    public Rigidbody r_UpperArm_Rigidbody;
    public CharacterJoint r_UpperArm_CharacterJoint;
    public CapsuleCollider r_Forearm_CapsuleCollider;
    public Rigidbody r_Forearm_Rigidbody;
    public CharacterJoint r_Forearm_CharacterJoint;
    /// <summary>
    /// Loaded from Resources when the instance is constructed, because field initializers run then;
    /// Resources.Load returns null if no PhysicMaterial asset sits at that path.
    /// </summary>
    internal PhysicMaterial physicMaterial = Resources.Load<PhysicMaterial>("Materials/Physic/PlayerPhysicMaterial");
    /// <summary>
    /// Flat lists of every configured component, in the call order of CreateRagdollComponents: one
    /// full run adds 11 colliders, 11 rigidbodies and 10 joints. Nothing here clears them, so a
    /// second run appends another 11/11/10. On the same GameObject those are the same reused
    /// components again, so each then appears twice.
    /// </summary>
    public List<Collider> allColliders = new List<Collider>();
    public List<Rigidbody> allRigidbodies = new List<Rigidbody>();
    public List<CharacterJoint> allCharacterJoints = new List<CharacterJoint>();
    /// <summary>
    /// Same path that CreateRagdollComponents passes to both RootJoint builders.
    /// </summary>
    public string rootBoneName = "Armature/RootJoint";

    /// <summary>
    /// Builds the whole ragdoll on gameObject, whose hierarchy must contain every path below. A
    /// missing path makes FindChild return null, and the .gameObject access that follows throws, so
    /// bones earlier in the list stay built and later ones are untouched. The order matters: each
    /// joint reads its parent bone's Rigidbody with GetComponent when it is built. On a model with
    /// no rigidbodies yet, a joint built before its parent's rigidbody would get a null
    /// connectedBody.
    /// </summary>
    public virtual void CreateRagdollComponents(GameObject gameObject)
    {
        // RootJoint gets a rigidbody and a collider but no joint, so it is the one free body that
        // the other bodies hang from, directly or through a chain. Its rigidbody is built first
        // because three joints (Spine_Bot and both thighs) connect to it.
        CreateRigidbody_RootJoint(gameObject, "RootJoint", "Armature/RootJoint");
        CreateCollider_RootJoint(gameObject, "RootJoint", "Armature/RootJoint");
        // From here on, each bone is built as collider, then rigidbody, then joint. The joint step
        // only needs the parent bone's rigidbody, which an earlier group of calls has already
        // made.
        CreateCollider_Spine_Bot(gameObject, "Spine_Bot", "Armature/RootJoint/Pelvis/Spine_Bot");
        CreateRigidbody_Spine_Bot(gameObject, "Spine_Bot", "Armature/RootJoint/Pelvis/Spine_Bot");
        CreateCharacterJoint_Spine_Bot(gameObject, "Spine_Bot", "Armature/RootJoint/Pelvis/Spine_Bot");
        // Both thighs are children of Spine_Bot in the path, but their joints connect to
        // RootJoint, not Spine_Bot.
        CreateCollider_L_Thigh(gameObject, "L_Thigh", "Armature/RootJoint/Pelvis/Spine_Bot/L_Thigh");
        CreateRigidbody_L_Thigh(gameObject, "L_Thigh", "Armature/RootJoint/Pelvis/Spine_Bot/L_Thigh");
        CreateCharacterJoint_L_Thigh(gameObject, "L_Thigh", "Armature/RootJoint/Pelvis/Spine_Bot/L_Thigh");
        // Each lower leg comes after its thigh because its joint connects to that thigh's
        // rigidbody.
        CreateCollider_L_LowerLeg(gameObject, "L_LowerLeg", "Armature/RootJoint/Pelvis/Spine_Bot/L_Thigh/L_LowerLeg");
        CreateRigidbody_L_LowerLeg(gameObject, "L_LowerLeg", "Armature/RootJoint/Pelvis/Spine_Bot/L_Thigh/L_LowerLeg");
        CreateCharacterJoint_L_LowerLeg(gameObject, "L_LowerLeg", "Armature/RootJoint/Pelvis/Spine_Bot/L_Thigh/L_LowerLeg");
        CreateCollider_R_Thigh(gameObject, "R_Thigh", "Armature/RootJoint/Pelvis/Spine_Bot/R_Thigh");
        CreateRigidbody_R_Thigh(gameObject, "R_Thigh", "Armature/RootJoint/Pelvis/Spine_Bot/R_Thigh");
        CreateCharacterJoint_R_Thigh(gameObject, "R_Thigh", "Armature/RootJoint/Pelvis/Spine_Bot/R_Thigh");
        CreateCollider_R_LowerLeg(gameObject, "R_LowerLeg", "Armature/RootJoint/Pelvis/Spine_Bot/R_Thigh/R_LowerLeg");
        CreateRigidbody_R_LowerLeg(gameObject, "R_LowerLeg", "Armature/RootJoint/Pelvis/Spine_Bot/R_Thigh/R_LowerLeg");
        CreateCharacterJoint_R_LowerLeg(gameObject, "R_LowerLeg", "Armature/RootJoint/Pelvis/Spine_Bot/R_Thigh/R_LowerLeg");
        // The head path runs through Spine_Top, two controller bones, Spine_Chest and Neck, none
        // of which get components here. The head joint skips them and connects to Spine_Bot, which
        // was built earlier.
        CreateCollider_Head(gameObject, "Head", "Armature/RootJoint/Pelvis/Spine_Bot/Spine_Top/spineVerticalController/spineHorizontalControlle/Spine_Chest/Neck/Head");
        CreateRigidbody_Head(gameObject, "Head", "Armature/RootJoint/Pelvis/Spine_Bot/Spine_Top/spineVerticalController/spineHorizontalControlle/Spine_Chest/Neck/Head");
        CreateCharacterJoint_Head(gameObject, "Head", "Armature/RootJoint/Pelvis/Spine_Bot/Spine_Top/spineVerticalController/spineHorizontalControlle/Spine_Chest/Neck/Head");
        // The arm paths pass through a clavicle bone that gets no components. The upper arm joints
        // connect to Spine_Bot, and each forearm comes after its upper arm so it can connect to
        // it.
        CreateCollider_L_UpperArm(gameObject, "L_UpperArm", "Armature/RootJoint/Pelvis/Spine_Bot/Spine_Top/spineVerticalController/spineHorizontalControlle/Spine_Chest/Neck/L_Clavicle/L_UpperArm");
        CreateRigidbody_L_UpperArm(gameObject, "L_UpperArm", "Armature/RootJoint/Pelvis/Spine_Bot/Spine_Top/spineVerticalController/spineHorizontalControlle/Spine_Chest/Neck/L_Clavicle/L_UpperArm");
        CreateCharacterJoint_L_UpperArm(gameObject, "L_UpperArm", "Armature/RootJoint/Pelvis/Spine_Bot/Spine_Top/spineVerticalController/spineHorizontalControlle/Spine_Chest/Neck/L_Clavicle/L_UpperArm");
        CreateCollider_L_Forearm(gameObject, "L_Forearm", "Armature/RootJoint/Pelvis/Spine_Bot/Spine_Top/spineVerticalController/spineHorizontalControlle/Spine_Chest/Neck/L_Clavicle/L_UpperArm/L_Forearm");
        CreateRigidbody_L_Forearm(gameObject, "L_Forearm", "Armature/RootJoint/Pelvis/Spine_Bot/Spine_Top/spineVerticalController/spineHorizontalControlle/Spine_Chest/Neck/L_Clavicle/L_UpperArm/L_Forearm");
        CreateCharacterJoint_L_Forearm(gameObject, "L_Forearm", "Armature/RootJoint/Pelvis/Spine_Bot/Spine_Top/spineVerticalController/spineHorizontalControlle/Spine_Chest/Neck/L_Clavicle/L_UpperArm/L_Forearm");
        CreateCollider_R_UpperArm(gameObject, "R_UpperArm", "Armature/RootJoint/Pelvis/Spine_Bot/Spine_Top/spineVerticalController/spineHorizontalControlle/Spine_Chest/Neck/R_Clavicle/R_UpperArm");
        CreateRigidbody_R_UpperArm(gameObject, "R_UpperArm", "Armature/RootJoint/Pelvis/Spine_Bot/Spine_Top/spineVerticalController/spineHorizontalControlle/Spine_Chest/Neck/R_Clavicle/R_UpperArm");
        CreateCharacterJoint_R_UpperArm(gameObject, "R_UpperArm", "Armature/RootJoint/Pelvis/Spine_Bot/Spine_Top/spineVerticalController/spineHorizontalControlle/Spine_Chest/Neck/R_Clavicle/R_UpperArm");
        CreateCollider_R_Forearm(gameObject, "R_Forearm", "Armature/RootJoint/Pelvis/Spine_Bot/Spine_Top/spineVerticalController/spineHorizontalControlle/Spine_Chest/Neck/R_Clavicle/R_UpperArm/R_Forearm");
        CreateRigidbody_R_Forearm(gameObject, "R_Forearm", "Armature/RootJoint/Pelvis/Spine_Bot/Spine_Top/spineVerticalController/spineHorizontalControlle/Spine_Chest/Neck/R_Clavicle/R_UpperArm/R_Forearm");
        CreateCharacterJoint_R_Forearm(gameObject, "R_Forearm", "Armature/RootJoint/Pelvis/Spine_Bot/Spine_Top/spineVerticalController/spineHorizontalControlle/Spine_Chest/Neck/R_Clavicle/R_UpperArm/R_Forearm");
    }
    /// <summary>
    /// Builds the root body: it finds the bone, moves it to the Ragdoll layer, reuses its Rigidbody
    /// or adds one, and then overwrites every listed setting. A body that existed before ends up
    /// with the same values as a freshly added one.
    /// </summary>
    internal virtual Rigidbody CreateRigidbody_RootJoint(GameObject gameObject, string name, string path)
    {
        // FindChild resolves a slash-separated path relative to gameObject's transform. If any
        // segment is missing it returns null, and the next line throws NullReferenceException.
        Transform transform = gameObject.transform.FindChild(path);
        GameObject tempGameObject_Rigidbody = transform.gameObject;
        // NameToLayer returns -1 when the project defines no layer called Ragdoll, and -1 is
        // outside the 0 to 31 range a layer can hold, so that layer must exist in the project's
        // layer settings. The root's collider builder does not set the layer itself and relies on
        // this line.
        tempGameObject_Rigidbody.layer = LayerMask.NameToLayer("Ragdoll");
        // Looking up the component before adding one means running the builder twice leaves a
        // single Rigidbody on the bone, not two.
        Rigidbody tempRigidbody = tempGameObject_Rigidbody.GetComponent<Rigidbody>();
        if (tempRigidbody == null) {
            tempRigidbody = tempGameObject_Rigidbody.AddComponent<Rigidbody>();
        }

        {
            // The field is set before the body is configured, but both refer to the same
            // component, so the order of these two steps makes no difference to the result.
            rootJoint_Rigidbody = tempRigidbody;
            // Non-kinematic with gravity means the physics engine drives this bone's transform
            // from now on, not animation.
            tempRigidbody.isKinematic = false;
            tempRigidbody.useGravity = true;
            // Masses are multiples of 1/32: 5/32 here and for Spine_Bot, 3/32 for each leg
            // segment, and 2/32 for the head and each arm segment. The eleven bodies therefore sum
            // to 2·5 + 4·3 + 5·2 = 32/32 = 1.0. Changing one mass changes that total and the
            // parent-to-child mass ratios the joints work between.
            tempRigidbody.mass = 0.15625f;
            tempRigidbody.drag = 0;
            tempRigidbody.angularDrag = 0.05f;
            // No interpolation, so the rendered pose jumps from one physics step to the next with
            // no smoothing in between.
            tempRigidbody.interpolation = RigidbodyInterpolation.None;
            tempRigidbody.detectCollisions = true;
            // No position or rotation axes are frozen; the joints built later are the only limits
            // on this chain.
            tempRigidbody.constraints = RigidbodyConstraints.None;
        }

        // Appended on every call with no duplicate check, so repeated runs list the same body more
        // than once.
        allRigidbodies.Add(tempRigidbody);

        return tempRigidbody;
    }

    /// <summary>
    /// Builds the root's box collider. Unlike the other ten collider builders it leaves the layer
    /// alone; the root bone gets the Ragdoll layer from CreateRigidbody_RootJoint, which
    /// CreateRagdollComponents calls just before this.
    /// </summary>
    internal virtual Collider CreateCollider_RootJoint(GameObject gameObject, string name, string path)
    {
        Transform transform = gameObject.transform.FindChild(path);
        GameObject tempGameObject_Collider = transform.gameObject;
        // GetComponent<Collider> matches any collider type. If the bone already carries, for
        // example, a CapsuleCollider, it is reused and the BoxCollider cast below throws
        // InvalidCastException. Only a bone with no collider, or one with an existing BoxCollider,
        // gets past the cast.
        Collider tempCollider = tempGameObject_Collider.GetComponent<Collider>();
        if (tempCollider == null) {
            tempCollider = tempGameObject_Collider.AddComponent<BoxCollider>();
        }

        {
            rootJoint_BoxCollider = (BoxCollider)tempCollider;
            // center.z is half of size.z (0.1060596 / 2 ≈ 0.05303), so along local Z the box runs
            // from the bone origin to 0.106. On X and Y it is centred on the origin to within
            // 0.0001 units.
            rootJoint_BoxCollider.size = (new Vector3(0.2785449f, 0.5064259f, 0.1060596f));
            rootJoint_BoxCollider.center = (new Vector3(9.155273E-05f, 1.811981E-05f, 0.05302942f));
            // Not a trigger, so the box takes part in contacts and pushes against other colliders
            // instead of only reporting overlaps.
            tempCollider.isTrigger = false;
            // A null material makes the collider use the project's default physic material.
            tempCollider.material = null;
        }

        // The root collider is the first entry in allColliders after a fresh run, matching the
        // call order in CreateRagdollComponents.
        allColliders.Add(tempCollider);

        return tempCollider;
    }

    /// <summary>
    /// Builds Spine_Bot's box collider, reusing any existing collider on the bone, which must then
    /// be a BoxCollider for the cast to succeed.
    /// </summary>
    internal virtual Collider CreateCollider_Spine_Bot(GameObject gameObject, string name, string path)
    {
        Transform transform = gameObject.transform.FindChild(path);
        GameObject tempGameObject_Collider = transform.gameObject;
        // This layer assignment also covers Spine_Bot's rigidbody, because
        // CreateRigidbody_Spine_Bot works on the same GameObject and does not set a layer itself.
        tempGameObject_Collider.layer = LayerMask.NameToLayer("Ragdoll");
        Collider tempCollider = tempGameObject_Collider.GetComponent<Collider>();
        if (tempCollider == null) {
            tempCollider = tempGameObject_Collider.AddComponent<BoxCollider>();
        }

        {
            spine_Bot_BoxCollider = (BoxCollider)tempCollider;
            // center.x is minus half of size.x (0.4510297 / 2 ≈ 0.2255149), so the box runs along
            // local X from the bone origin out to -0.451, while Y and Z are centred. Its Y and Z
            // sizes repeat the root box's X and Y sizes.
            spine_Bot_BoxCollider.size = (new Vector3(0.4510297f, 0.2785445f, 0.5064259f));
            spine_Bot_BoxCollider.center = (new Vector3(-0.2255149f, -5.249679E-05f, 1.734495E-05f));
            tempCollider.isTrigger = false;
            tempCollider.material = null;
        }

        allColliders.Add(tempCollider);

        return tempCollider;
    }
    /// <summary>
    /// Builds Spine_Bot's rigidbody. The head and both upper arm joints connect to this body, so it
    /// must exist before those joints are built.
    /// </summary>
    internal virtual Rigidbody CreateRigidbody_Spine_Bot(GameObject gameObject, string name, string path)
    {
        Transform transform = gameObject.transform.FindChild(path);
        GameObject tempGameObject_Rigidbody = transform.gameObject;
        Rigidbody tempRigidbody = tempGameObject_Rigidbody.GetComponent<Rigidbody>();
        if (tempRigidbody == null) {
            tempRigidbody = tempGameObject_Rigidbody.AddComponent<Rigidbody>();
        }

        {
            spine_Bot_Rigidbody = tempRigidbody;
            tempRigidbody.isKinematic = false;
            tempRigidbody.useGravity = true;
            // Same mass as the root, 5/32, so the two torso bodies together carry 10/32 of the
            // ragdoll's total of 1.0.
            tempRigidbody.mass = 0.15625f;
            tempRigidbody.drag = 0;
            tempRigidbody.angularDrag = 0.05f;
            tempRigidbody.interpolation = RigidbodyInterpolation.None;
            tempRigidbody.detectCollisions = true;
            tempRigidbody.constraints = RigidbodyConstraints.None;
        }

        allRigidbodies.Add(tempRigidbody);

        return tempRigidbody;
    }

    /// <summary>
    /// Ties Spine_Bot to the RootJoint rigidbody with a narrow range of motion: twist from -20° to
    /// 20° around -Z, up to 10° of swing about +Y, and none about the second swing axis. It adds
    /// the joint only if the bone has none, so a rerun reconfigures the existing joint.
    /// </summary>
    internal virtual CharacterJoint CreateCharacterJoint_Spine_Bot(GameObject gameObject, string name, string path)
    {
        Transform transform = gameObject.transform.FindChild(path);
        GameObject tempGameObject_CharactorJoint = transform.gameObject;
        CharacterJoint tempCharacterJoint = tempGameObject_CharactorJoint.GetComponent<CharacterJoint>();
        if (tempCharacterJoint == null) {
            tempCharacterJoint = tempGameObject_CharactorJoint.AddComponent<CharacterJoint>();
        }

        //source character joints
        SoftJointLimitSpring tempSwingLimitSpring = tempCharacterJoint.swingLimitSpring;
        SoftJointLimitSpring tempTwistLimitSpring = tempCharacterJoint.twistLimitSpring;
        tempSwingLimitSpring.spring = 0;
        tempSwingLimitSpring.damper = 0;
        tempTwistLimitSpring.spring = 0;
        tempTwistLimitSpring.damper = 0;

        {
            // Stored before the limits are written, which makes no difference to the result
            // because the field and the local variable refer to the same joint.
            spine_Bot_CharacterJoint = tempCharacterJoint;
            // Projection makes the physics engine pull a body back into line when the solver
            // leaves the joint stretched past its tolerance. This keeps chains of light bodies
            // from visibly coming apart.
            tempCharacterJoint.enableProjection = true;
            // !true evaluates to false, so preprocessing is off for this joint, as it is for every
            // joint below.
            tempCharacterJoint.enablePreprocessing = !true;
            // Infinite break force and torque mean no impact can tear this joint apart; the
            // ragdoll stays in one piece.
            tempCharacterJoint.breakForce = float.PositiveInfinity;
            tempCharacterJoint.breakTorque = float.PositiveInfinity;
            // An anchor of zero places the pivot at the bone's own origin, the end from which its
            // collider extends.
            tempCharacterJoint.anchor = new Vector3(0, 0, 0);
            // Twist is measured around this axis, and its sign decides which rotation direction
            // counts as low or high twist. Spine_Bot, the head and the right upper arm use -Z, the
            // thighs, lower legs and left upper arm use +Z, and the forearms use -Y.
            tempCharacterJoint.axis = new Vector3(0, 0, -1);
            // swing1Limit applies to rotation about this axis. The second swing axis is
            // perpendicular to both axis and swingAxis, which here makes it the X axis.
            tempCharacterJoint.swingAxis = new Vector3(0, 1, 0);

            // SoftJointLimit is a struct, so the property returns a copy. The copy is changed and
            // then assigned back; without that assignment the new limit would be lost. The same
            // read-modify-write pattern repeats for every limit below.
            SoftJointLimit tempLowTwistLimit = tempCharacterJoint.lowTwistLimit;
            // Limits are in degrees. A low of -20 and a high of 20 give a symmetric 40° twist
            // range around the -Z axis.
            tempLowTwistLimit.limit = -20;
            tempLowTwistLimit.bounciness = 0;
            tempCharacterJoint.lowTwistLimit = tempLowTwistLimit;

            SoftJointLimit tempHighTwistLimit = tempCharacterJoint.highTwistLimit;
            tempHighTwistLimit.limit = 20;
            tempHighTwistLimit.bounciness = 0;
            tempCharacterJoint.highTwistLimit = tempHighTwistLimit;

            SoftJointLimit tempSwing1Limit = tempCharacterJoint.swing1Limit;
            // Up to 10° of swing about the +Y swing axis, the only swing this bone allows.
            tempSwing1Limit.limit = 10;
            tempSwing1Limit.bounciness = 0;
            tempCharacterJoint.swing1Limit = tempSwing1Limit;

            SoftJointLimit tempSwing2Limit = tempCharacterJoint.swing2Limit;
            // A limit of 0 leaves no swing about the second axis, so the lower spine only twists
            // and bends in one plane.
            tempSwing2Limit.limit = 0;
            tempSwing2Limit.bounciness = 0;
            tempCharacterJoint.swing2Limit = tempSwing2Limit;

            // The connected body is found by a fixed path from the character root, not from this
            // bone's parent transform. A bone that is found but has no Rigidbody makes
            // GetComponent return null with no warning. A null connectedBody ties the joint to a
            // fixed point in world space instead of to another body.
            Transform tempPath_anchor = gameObject.transform.FindChild("Armature/RootJoint");
            if (tempPath_anchor == null) {
                // Only a missing path produces this warning; the joint is still kept, added to the
                // list and returned.
                Debug.LogWarning("parentGameObject for " + tempGameObject_CharactorJoint.name + " not found! Maybe initalisation is not yet done.");
                tempCharacterJoint.connectedBody = null;
            } else {
                tempCharacterJoint.connectedBody = tempPath_anchor.gameObject.GetComponent<Rigidbody>();
            }
        }


        // Joints are appended in build order, so allCharacterJoints never contains the root, which
        // has no joint.
        allCharacterJoints.Add(tempCharacterJoint);

        return tempCharacterJoint;
    }

    /// <summary>
    /// Builds the left thigh's capsule, which must be a CapsuleCollider if one is already on the
    /// bone, since the cast below requires it.
    /// </summary>
    internal virtual Collider CreateCollider_L_Thigh(GameObject gameObject, string name, string path)
    {
        Transform transform = gameObject.transform.FindChild(path);
        GameObject tempGameObject_Collider = transform.gameObject;
        tempGameObject_Collider.layer = LayerMask.NameToLayer("Ragdoll");
        Collider tempCollider = tempGameObject_Collider.GetComponent<Collider>();
        if (tempCollider == null) {
            tempCollider = tempGameObject_Collider.AddComponent<CapsuleCollider>();
        }

        {
            l_Thigh_CapsuleCollider = (CapsuleCollider)tempCollider;
            // center.x is minus half the height, so the capsule runs along local X from -0.5148506
            // to the bone origin; Unity's capsule height includes both rounded ends. The radius is
            // 0.3 × height (0.5148506 × 0.3 ≈ 0.15446), the thickest ratio of the four limb
            // capsule kinds.
            l_Thigh_CapsuleCollider.height = 0.5148506f;
            l_Thigh_CapsuleCollider.center = (new Vector3(-0.2574253f, 0, 0));
            l_Thigh_CapsuleCollider.radius = 0.1544552f;
            // Direction 0 lays the capsule along local X; 1 would be Y and 2 would be Z. This
            // matches the X offset of the center.
            l_Thigh_CapsuleCollider.direction = 0;
            tempCollider.isTrigger = false;
            tempCollider.material = null;
        }

        allColliders.Add(tempCollider);

        return tempCollider;
    }
    /// <summary>
    /// Builds the left thigh's rigidbody. It does not set the layer, because the collider builder
    /// called just before has already set it on the same bone.
    /// </summary>
    internal virtual Rigidbody CreateRigidbody_L_Thigh(GameObject gameObject, string name, string path)
    {
        Transform transform = gameObject.transform.FindChild(path);
        GameObject tempGameObject_Rigidbody = transform.gameObject;
        Rigidbody tempRigidbody = tempGameObject_Rigidbody.GetComponent<Rigidbody>();
        if (tempRigidbody == null) {
            tempRigidbody = tempGameObject_Rigidbody.AddComponent<Rigidbody>();
        }

        {
            l_Thigh_Rigidbody = tempRigidbody;
            tempRigidbody.isKinematic = false;
            tempRigidbody.useGravity = true;
            // 3/32 of the total mass, shared by all four leg segments, so the legs together weigh
            // 12/32 = 0.375.
            tempRigidbody.mass = 0.09375f;
            tempRigidbody.drag = 0;
            tempRigidbody.angularDrag = 0.05f;
            tempRigidbody.interpolation = RigidbodyInterpolation.None;
            tempRigidbody.detectCollisions = true;
            tempRigidbody.constraints = RigidbodyConstraints.None;
        }

        allRigidbodies.Add(tempRigidbody);

        return tempRigidbody;
    }

    /// <summary>
    /// Hip joint for the left leg: twist from -20° to 70° around +Z, up to 30° of swing about +Y
    /// and none about the second swing axis. It connects straight to RootJoint, skipping the
    /// Spine_Bot body above the thigh in the path.
    /// </summary>
    internal virtual CharacterJoint CreateCharacterJoint_L_Thigh(GameObject gameObject, string name, string path)
    {
        Transform transform = gameObject.transform.FindChild(path);
        GameObject tempGameObject_CharactorJoint = transform.gameObject;
        CharacterJoint tempCharacterJoint = tempGameObject_CharactorJoint.GetComponent<CharacterJoint>();
        if (tempCharacterJoint == null) {
            tempCharacterJoint = tempGameObject_CharactorJoint.AddComponent<CharacterJoint>();
        }

        {
            // Unlike the Spine_Bot builder, this one stores the field before the limits are
            // written. The field ends up holding the same joint either way.
            l_Thigh_CharacterJoint = tempCharacterJoint;
        }

        //source character joints
        SoftJointLimitSpring tempSwingLimitSpring = tempCharacterJoint.swingLimitSpring;
        SoftJointLimitSpring tempTwistLimitSpring = tempCharacterJoint.twistLimitSpring;
        tempSwingLimitSpring.spring = 0;
        tempSwingLimitSpring.damper = 0;
        tempTwistLimitSpring.spring = 0;
        tempTwistLimitSpring.damper = 0;

        {
            // !false evaluates to true, the same value the Spine_Bot builder writes directly.
            tempCharacterJoint.enableProjection = !false;
            tempCharacterJoint.enablePreprocessing = !true;
            tempCharacterJoint.breakForce = float.PositiveInfinity;
            tempCharacterJoint.breakTorque = float.PositiveInfinity;
            tempCharacterJoint.anchor = new Vector3(0, 0, 0);
            tempCharacterJoint.axis = new Vector3(0, 0, 1);
            tempCharacterJoint.swingAxis = new Vector3(0, 1, 0);

            SoftJointLimit tempLowTwistLimit = tempCharacterJoint.lowTwistLimit;
            // An asymmetric twist: a 90° range in total, 70° of it on the positive side of the +Z
            // axis and 20° on the negative side.
            tempLowTwistLimit.limit = -20;
            tempLowTwistLimit.bounciness = 0;
            tempCharacterJoint.lowTwistLimit = tempLowTwistLimit;

            SoftJointLimit tempHighTwistLimit = tempCharacterJoint.highTwistLimit;
            tempHighTwistLimit.limit = 70;
            tempHighTwistLimit.bounciness = 0;
            tempCharacterJoint.highTwistLimit = tempHighTwistLimit;

            SoftJointLimit tempSwing1Limit = tempCharacterJoint.swing1Limit;
            // Up to 30° of swing about +Y, three times the lower spine's allowance.
            tempSwing1Limit.limit = 30;
            tempSwing1Limit.bounciness = 0;
            tempCharacterJoint.swing1Limit = tempSwing1Limit;

            SoftJointLimit tempSwing2Limit = tempCharacterJoint.swing2Limit;
            // No swing about the second axis.
            tempSwing2Limit.limit = 0;
            tempSwing2Limit.bounciness = 0;
            tempCharacterJoint.swing2Limit = tempSwing2Limit;

            // RootJoint's rigidbody was the first body CreateRagdollComponents built, so on a
            // normal run this lookup finds it.
            Transform tempPath_anchor = gameObject.transform.FindChild("Armature/RootJoint");
            if (tempPath_anchor == null) {
                Debug.LogWarning("parentGameObject for " + tempGameObject_CharactorJoint.name + " not found! Maybe initalisation is not yet done.");
                tempCharacterJoint.connectedBody = null;
            } else {
                tempCharacterJoint.connectedBody = tempPath_anchor.gameObject.GetComponent<Rigidbody>();
            }
        }

        // The same joint goes into both l_Thigh_CharacterJoint and this list.
        allCharacterJoints.Add(tempCharacterJoint);

        return tempCharacterJoint;
    }

    /// <summary>
    /// Builds the left lower leg's capsule on the Ragdoll layer, following the same reuse-or-add
    /// and cast rules as the thigh builder.
    /// </summary>
    internal virtual Collider CreateCollider_L_LowerLeg(GameObject gameObject, string name, string path)
    {
        Transform transform = gameObject.transform.FindChild(path);
        GameObject tempGameObject_Collider = transform.gameObject;
        tempGameObject_Collider.layer = LayerMask.NameToLayer("Ragdoll");
        Collider tempCollider = tempGameObject_Collider.GetComponent<Collider>();
        if (tempCollider == null) {
            tempCollider = tempGameObject_Collider.AddComponent<CapsuleCollider>();
        }

        {
            l_LowerLeg_CapsuleCollider = (CapsuleCollider)tempCollider;
            // The capsule spans local X from -0.6292683 to 0, and the radius is a quarter of the
            // height (0.6292683 / 4 ≈ 0.1573171), slimmer in proportion than the thigh's 0.3.
            l_LowerLeg_CapsuleCollider.height = 0.6292683f;
            l_LowerLeg_CapsuleCollider.center = (new Vector3(-0.3146341f, 0, 0));
            l_LowerLeg_CapsuleCollider.radius = 0.1573171f;
            l_LowerLeg_CapsuleCollider.direction = 0;
            tempCollider.isTrigger = false;
            tempCollider.material = null;
        }

        allColliders.Add(tempCollider);

        return tempCollider;
    }
    /// <summary>
    /// Builds the left lower leg's rigidbody, at the same 3/32 mass as the thigh above it.
    /// </summary>
    internal virtual Rigidbody CreateRigidbody_L_LowerLeg(GameObject gameObject, string name, string path)
    {
        Transform transform = gameObject.transform.FindChild(path);
        GameObject tempGameObject_Rigidbody = transform.gameObject;
        Rigidbody tempRigidbody = tempGameObject_Rigidbody.GetComponent<Rigidbody>();
        if (tempRigidbody == null) {
            tempRigidbody = tempGameObject_Rigidbody.AddComponent<Rigidbody>();
        }

        {
            l_LowerLeg_Rigidbody = tempRigidbody;
            tempRigidbody.isKinematic = false;
            tempRigidbody.useGravity = true;
            tempRigidbody.mass = 0.09375f;
            tempRigidbody.drag = 0;
            tempRigidbody.angularDrag = 0.05f;
            tempRigidbody.interpolation = RigidbodyInterpolation.None;
            tempRigidbody.detectCollisions = true;
            tempRigidbody.constraints = RigidbodyConstraints.None;
        }

        allRigidbodies.Add(tempRigidbody);

        return tempRigidbody;
    }

    /// <summary>
    /// Knee joint: both swing limits are 0, so the lower leg can only turn around +Z, through 80°
    /// to the negative side and not at all to the positive side. It connects to the left thigh's
    /// rigidbody.
    /// </summary>
    internal virtual CharacterJoint CreateCharacterJoint_L_LowerLeg(GameObject gameObject, string name, string path)
    {
        Transform transform = gameObject.transform.FindChild(path);
        GameObject tempGameObject_CharactorJoint = transform.gameObject;
        CharacterJoint tempCharacterJoint = tempGameObject_CharactorJoint.GetComponent<CharacterJoint>();
        if (tempCharacterJoint == null) {
            tempCharacterJoint = tempGameObject_CharactorJoint.AddComponent<CharacterJoint>();
        }

        {
            l_LowerLeg_CharacterJoint = tempCharacterJoint;
        }

        //source character joints
        SoftJointLimitSpring tempSwingLimitSpring = tempCharacterJoint.swingLimitSpring;
        SoftJointLimitSpring tempTwistLimitSpring = tempCharacterJoint.twistLimitSpring;
        tempSwingLimitSpring.spring = 0;
        tempSwingLimitSpring.damper = 0;
        tempTwistLimitSpring.spring = 0;
        tempTwistLimitSpring.damper = 0;

        {
            tempCharacterJoint.enableProjection = !false;
            tempCharacterJoint.enablePreprocessing = !true;
            tempCharacterJoint.breakForce = float.PositiveInfinity;
            tempCharacterJoint.breakTorque = float.PositiveInfinity;
            tempCharacterJoint.anchor = new Vector3(0, 0, 0);
            tempCharacterJoint.axis = new Vector3(0, 0, 1);
            tempCharacterJoint.swingAxis = new Vector3(0, 1, 0);

            SoftJointLimit tempLowTwistLimit = tempCharacterJoint.lowTwistLimit;
            // A range from -80° to 0: the lower leg folds one way only.
            tempLowTwistLimit.limit = -80;
            tempLowTwistLimit.bounciness = 0;
            tempCharacterJoint.lowTwistLimit = tempLowTwistLimit;

            SoftJointLimit tempHighTwistLimit = tempCharacterJoint.highTwistLimit;
            tempHighTwistLimit.limit = 0;
            tempHighTwistLimit.bounciness = 0;
            tempCharacterJoint.highTwistLimit = tempHighTwistLimit;

            SoftJointLimit tempSwing1Limit = tempCharacterJoint.swing1Limit;
            // Both swing limits are 0, so no swing is allowed about either swing axis.
            tempSwing1Limit.limit = 0;
            tempSwing1Limit.bounciness = 0;
            tempCharacterJoint.swing1Limit = tempSwing1Limit;

            SoftJointLimit tempSwing2Limit = tempCharacterJoint.swing2Limit;
            tempSwing2Limit.limit = 0;
            tempSwing2Limit.bounciness = 0;
            tempCharacterJoint.swing2Limit = tempSwing2Limit;

            // The full path to the left thigh. That thigh's rigidbody was built three calls
            // earlier in CreateRagdollComponents, which is what makes this lookup non-null on a
            // fresh model.
            Transform tempPath_anchor = gameObject.transform.FindChild("Armature/RootJoint/Pelvis/Spine_Bot/L_Thigh");
            if (tempPath_anchor == null) {
                Debug.LogWarning("parentGameObject for " + tempGameObject_CharactorJoint.name + " not found! Maybe initalisation is not yet done.");
                tempCharacterJoint.connectedBody = null;
            } else {
                tempCharacterJoint.connectedBody = tempPath_anchor.gameObject.GetComponent<Rigidbody>();
            }
        }

        // Appended after the left hip joint, following the call order.
        allCharacterJoints.Add(tempCharacterJoint);

        return tempCharacterJoint;
    }

    /// <summary>
    /// Builds the right thigh's capsule with the same layer and reuse-or-add rules as the left
    /// thigh builder.
    /// </summary>
    internal virtual Collider CreateCollider_R_Thigh(GameObject gameObject, string name, string path)
    {
        Transform transform = gameObject.transform.FindChild(path);
        GameObject tempGameObject_Collider = transform.gameObject;
        tempGameObject_Collider.layer = LayerMask.NameToLayer("Ragdoll");
        Collider tempCollider = tempGameObject_Collider.GetComponent<Collider>();
        if (tempCollider == null) {
            tempCollider = tempGameObject_Collider.AddComponent<CapsuleCollider>();
        }

        {
            r_Thigh_CapsuleCollider = (CapsuleCollider)tempCollider;
            // The height differs from the left thigh only in the seventh decimal place; the center
            // and radius are identical, again a 0.3 radius-to-height ratio.
            r_Thigh_CapsuleCollider.height = 0.5148507f;
            r_Thigh_CapsuleCollider.center = (new Vector3(-0.2574253f, 0, 0));
            r_Thigh_CapsuleCollider.radius = 0.1544552f;
            r_Thigh_CapsuleCollider.direction = 0;
            tempCollider.isTrigger = false;
            tempCollider.material = null;
        }

        allColliders.Add(tempCollider);

        return tempCollider;
    }
    /// <summary>
    /// Builds the right thigh's rigidbody, at 3/32 mass like every leg segment.
    /// </summary>
    internal virtual Rigidbody CreateRigidbody_R_Thigh(GameObject gameObject, string name, string path)
    {
        Transform transform = gameObject.transform.FindChild(path);
        GameObject tempGameObject_Rigidbody = transform.gameObject;
        Rigidbody tempRigidbody = tempGameObject_Rigidbody.GetComponent<Rigidbody>();
        if (tempRigidbody == null) {
            tempRigidbody = tempGameObject_Rigidbody.AddComponent<Rigidbody>();
        }

        {
            r_Thigh_Rigidbody = tempRigidbody;
            tempRigidbody.isKinematic = false;
            tempRigidbody.useGravity = true;
            tempRigidbody.mass = 0.09375f;
            tempRigidbody.drag = 0;
            tempRigidbody.angularDrag = 0.05f;
            tempRigidbody.interpolation = RigidbodyInterpolation.None;
            tempRigidbody.detectCollisions = true;
            tempRigidbody.constraints = RigidbodyConstraints.None;
        }

        allRigidbodies.Add(tempRigidbody);

        return tempRigidbody;
    }

    /// <summary>
    /// Right hip joint with exactly the same axis, swing axis, twist range, swing limits and
    /// connection as the left hip: -20° to 70° around +Z, 30° of swing, connected to RootJoint.
    /// </summary>
    internal virtual CharacterJoint CreateCharacterJoint_R_Thigh(GameObject gameObject, string name, string path)
    {
        Transform transform = gameObject.transform.FindChild(path);
        GameObject tempGameObject_CharactorJoint = transform.gameObject;
        CharacterJoint tempCharacterJoint = tempGameObject_CharactorJoint.GetComponent<CharacterJoint>();
        if (tempCharacterJoint == null) {
            tempCharacterJoint = tempGameObject_CharactorJoint.AddComponent<CharacterJoint>();
        }

        {
            r_Thigh_CharacterJoint = tempCharacterJoint;
        }

        //source character joints
        SoftJointLimitSpring tempSwingLimitSpring = tempCharacterJoint.swingLimitSpring;
        SoftJointLimitSpring tempTwistLimitSpring = tempCharacterJoint.twistLimitSpring;
        tempSwingLimitSpring.spring = 0;
        tempSwingLimitSpring.damper = 0;
        tempTwistLimitSpring.spring = 0;
        tempTwistLimitSpring.damper = 0;

        {
            tempCharacterJoint.enableProjection = !false;
            tempCharacterJoint.enablePreprocessing = !true;
            tempCharacterJoint.breakForce = float.PositiveInfinity;
            tempCharacterJoint.breakTorque = float.PositiveInfinity;
            tempCharacterJoint.anchor = new Vector3(0, 0, 0);
            tempCharacterJoint.axis = new Vector3(0, 0, 1);
            tempCharacterJoint.swingAxis = new Vector3(0, 1, 0);

            SoftJointLimit tempLowTwistLimit = tempCharacterJoint.lowTwistLimit;
            // Twist runs from -20° to 70°, the same values as the left hip.
            tempLowTwistLimit.limit = -20;
            tempLowTwistLimit.bounciness = 0;
            tempCharacterJoint.lowTwistLimit = tempLowTwistLimit;

            SoftJointLimit tempHighTwistLimit = tempCharacterJoint.highTwistLimit;
            tempHighTwistLimit.limit = 70;
            tempHighTwistLimit.bounciness = 0;
            tempCharacterJoint.highTwistLimit = tempHighTwistLimit;

            SoftJointLimit tempSwing1Limit = tempCharacterJoint.swing1Limit;
            tempSwing1Limit.limit = 30;
            tempSwing1Limit.bounciness = 0;
            tempCharacterJoint.swing1Limit = tempSwing1Limit;

            SoftJointLimit tempSwing2Limit = tempCharacterJoint.swing2Limit;
            tempSwing2Limit.limit = 0;
            tempSwing2Limit.bounciness = 0;
            tempCharacterJoint.swing2Limit = tempSwing2Limit;

            // Like the left hip, this joint connects to RootJoint rather than to Spine_Bot.
            Transform tempPath_anchor = gameObject.transform.FindChild("Armature/RootJoint");
            if (tempPath_anchor == null) {
                Debug.LogWarning("parentGameObject for " + tempGameObject_CharactorJoint.name + " not found! Maybe initalisation is not yet done.");
                tempCharacterJoint.connectedBody = null;
            } else {
                tempCharacterJoint.connectedBody = tempPath_anchor.gameObject.GetComponent<Rigidbody>();
            }
        }

        allCharacterJoints.Add(tempCharacterJoint);

        return tempCharacterJoint;
    }

    /// <summary>
    /// Builds the right lower leg's capsule on the Ragdoll layer; any existing collider on the bone
    /// must be a CapsuleCollider.
    /// </summary>
    internal virtual Collider CreateCollider_R_LowerLeg(GameObject gameObject, string name, string path)
    {
        Transform transform = gameObject.transform.FindChild(path);
        GameObject tempGameObject_Collider = transform.gameObject;
        tempGameObject_Collider.layer = LayerMask.NameToLayer("Ragdoll");
        Collider tempCollider = tempGameObject_Collider.GetComponent<Collider>();
        if (tempCollider == null) {
            tempCollider = tempGameObject_Collider.AddComponent<CapsuleCollider>();
        }

        {
            r_LowerLeg_CapsuleCollider = (CapsuleCollider)tempCollider;
            // Slightly longer than the left lower leg (0.6300982 against 0.6292683). The center is
            // still minus half the height, and the radius a quarter of it (0.6300982 / 4 ≈
            // 0.1575246).
            r_LowerLeg_CapsuleCollider.height = 0.6300982f;
            r_LowerLeg_CapsuleCollider.center = (new Vector3(-0.3150491f, 0, 0));
            r_LowerLeg_CapsuleCollider.radius = 0.1575246f;
            r_LowerLeg_CapsuleCollider.direction = 0;
            tempCollider.isTrigger = false;
            tempCollider.material = null;
        }

        allColliders.Add(tempCollider);

        return tempCollider;
    }
    /// <summary>
    /// Builds the right lower leg's rigidbody. With it, all four leg bodies exist, at 3/32 each.
    /// </summary>
    internal virtual Rigidbody CreateRigidbody_R_LowerLeg(GameObject gameObject, string name, string path)
    {
        Transform transform = gameObject.transform.FindChild(path);
        GameObject tempGameObject_Rigidbody = transform.gameObject;
        Rigidbody tempRigidbody = tempGameObject_Rigidbody.GetComponent<Rigidbody>();
        if (tempRigidbody == null) {
            tempRigidbody = tempGameObject_Rigidbody.AddComponent<Rigidbody>();
        }

        {
            r_LowerLeg_Rigidbody = tempRigidbody;
            tempRigidbody.isKinematic = false;
            tempRigidbody.useGravity = true;
            tempRigidbody.mass = 0.09375f;
            tempRigidbody.drag = 0;
            tempRigidbody.angularDrag = 0.05f;
            tempRigidbody.interpolation = RigidbodyInterpolation.None;
            tempRigidbody.detectCollisions = true;
            tempRigidbody.constraints = RigidbodyConstraints.None;
        }

        allRigidbodies.Add(tempRigidbody);

        return tempRigidbody;
    }

    /// <summary>
    /// Right knee with the same hinge-like limits as the left: twist from -80° to 0 around +Z and
    /// no swing. It connects to the right thigh.
    /// </summary>
    internal virtual CharacterJoint CreateCharacterJoint_R_LowerLeg(GameObject gameObject, string name, string path)
    {
        Transform transform = gameObject.transform.FindChild(path);
        GameObject tempGameObject_CharactorJoint = transform.gameObject;
        CharacterJoint tempCharacterJoint = tempGameObject_CharactorJoint.GetComponent<CharacterJoint>();
        if (tempCharacterJoint == null) {
            tempCharacterJoint = tempGameObject_CharactorJoint.AddComponent<CharacterJoint>();
        }

        {
            r_LowerLeg_CharacterJoint = tempCharacterJoint;
        }

        //source character joints
        SoftJointLimitSpring tempSwingLimitSpring = tempCharacterJoint.swingLimitSpring;
        SoftJointLimitSpring tempTwistLimitSpring = tempCharacterJoint.twistLimitSpring;
        tempSwingLimitSpring.spring = 0;
        tempSwingLimitSpring.damper = 0;
        tempTwistLimitSpring.spring = 0;
        tempTwistLimitSpring.damper = 0;

        {
            tempCharacterJoint.enableProjection = !false;
            tempCharacterJoint.enablePreprocessing = !true;
            tempCharacterJoint.breakForce = float.PositiveInfinity;
            tempCharacterJoint.breakTorque = float.PositiveInfinity;
            tempCharacterJoint.anchor = new Vector3(0, 0, 0);
            tempCharacterJoint.axis = new Vector3(0, 0, 1);
            tempCharacterJoint.swingAxis = new Vector3(0, 1, 0);

            SoftJointLimit tempLowTwistLimit = tempCharacterJoint.lowTwistLimit;
            // The same 80° one-sided range as the left knee.
            tempLowTwistLimit.limit = -80;
            tempLowTwistLimit.bounciness = 0;
            tempCharacterJoint.lowTwistLimit = tempLowTwistLimit;

            SoftJointLimit tempHighTwistLimit = tempCharacterJoint.highTwistLimit;
            tempHighTwistLimit.limit = 0;
            tempHighTwistLimit.bounciness = 0;
            tempCharacterJoint.highTwistLimit = tempHighTwistLimit;

            SoftJointLimit tempSwing1Limit = tempCharacterJoint.swing1Limit;
            tempSwing1Limit.limit = 0;
            tempSwing1Limit.bounciness = 0;
            tempCharacterJoint.swing1Limit = tempSwing1Limit;

            SoftJointLimit tempSwing2Limit = tempCharacterJoint.swing2Limit;
            tempSwing2Limit.limit = 0;
            tempSwing2Limit.bounciness = 0;
            tempCharacterJoint.swing2Limit = tempSwing2Limit;

            // The right thigh's rigidbody was built three calls earlier, so this lookup finds it
            // on a normal run.
            Transform tempPath_anchor = gameObject.transform.FindChild("Armature/RootJoint/Pelvis/Spine_Bot/R_Thigh");
            if (tempPath_anchor == null) {
                Debug.LogWarning("parentGameObject for " + tempGameObject_CharactorJoint.name + " not found! Maybe initalisation is not yet done.");
                tempCharacterJoint.connectedBody = null;
            } else {
                tempCharacterJoint.connectedBody = tempPath_anchor.gameObject.GetComponent<Rigidbody>();
            }
        }

        allCharacterJoints.Add(tempCharacterJoint);

        return tempCharacterJoint;
    }

    /// <summary>
    /// Builds the head's sphere. Any existing collider on the head must be a SphereCollider for the
    /// cast to succeed.
    /// </summary>
    internal virtual Collider CreateCollider_Head(GameObject gameObject, string name, string path)
    {
        Transform transform = gameObject.transform.FindChild(path);
        GameObject tempGameObject_Collider = transform.gameObject;
        tempGameObject_Collider.layer = LayerMask.NameToLayer("Ragdoll");
        Collider tempCollider = tempGameObject_Collider.GetComponent<Collider>();
        if (tempCollider == null) {
            tempCollider = tempGameObject_Collider.AddComponent<SphereCollider>();
        }

        {
            head_SphereCollider = (SphereCollider)tempCollider;
            // center.x equals minus the radius, so the sphere touches the bone origin and lies
            // entirely on the negative X side, the same way the capsules sit.
            head_SphereCollider.radius = 0.1266065f;
            head_SphereCollider.center = new Vector3(-0.1266065f, 0, 0);
            tempCollider.isTrigger = false;
            tempCollider.material = null;
        }

        allColliders.Add(tempCollider);

        return tempCollider;
    }
    /// <summary>
    /// Builds the head's rigidbody at 2/32, the same mass as each arm segment.
    /// </summary>
    internal virtual Rigidbody CreateRigidbody_Head(GameObject gameObject, string name, string path)
    {
        Transform transform = gameObject.transform.FindChild(path);
        GameObject tempGameObject_Rigidbody = transform.gameObject;
        Rigidbody tempRigidbody = tempGameObject_Rigidbody.GetComponent<Rigidbody>();
        if (tempRigidbody == null) {
            tempRigidbody = tempGameObject_Rigidbody.AddComponent<Rigidbody>();
        }

        {
            head_Rigidbody = tempRigidbody;
            tempRigidbody.isKinematic = false;
            tempRigidbody.useGravity = true;
            tempRigidbody.mass = 0.0625f;
            tempRigidbody.drag = 0;
            tempRigidbody.angularDrag = 0.05f;
            tempRigidbody.interpolation = RigidbodyInterpolation.None;
            tempRigidbody.detectCollisions = true;
            tempRigidbody.constraints = RigidbodyConstraints.None;
        }

        allRigidbodies.Add(tempRigidbody);

        return tempRigidbody;
    }

    /// <summary>
    /// Neck joint: twist from -40° to 25° around -Z, up to 25° of swing about +Y and none about the
    /// second swing axis. It connects to Spine_Bot, skipping the chest and neck bones that lie
    /// between them in the path.
    /// </summary>
    internal virtual CharacterJoint CreateCharacterJoint_Head(GameObject gameObject, string name, string path)
    {
        Transform transform = gameObject.transform.FindChild(path);
        GameObject tempGameObject_CharactorJoint = transform.gameObject;
        CharacterJoint tempCharacterJoint = tempGameObject_CharactorJoint.GetComponent<CharacterJoint>();
        if (tempCharacterJoint == null) {
            tempCharacterJoint = tempGameObject_CharactorJoint.AddComponent<CharacterJoint>();
        }

        {
            head_CharacterJoint = tempCharacterJoint;
        }

        //source character joints
        SoftJointLimitSpring tempSwingLimitSpring = tempCharacterJoint.swingLimitSpring;
        SoftJointLimitSpring tempTwistLimitSpring = tempCharacterJoint.twistLimitSpring;
        tempSwingLimitSpring.spring = 0;
        tempSwingLimitSpring.damper = 0;
        tempTwistLimitSpring.spring = 0;
        tempTwistLimitSpring.damper = 0;

        {
            tempCharacterJoint.enableProjection = !false;
            tempCharacterJoint.enablePreprocessing = !true;
            tempCharacterJoint.breakForce = float.PositiveInfinity;
            tempCharacterJoint.breakTorque = float.PositiveInfinity;
            tempCharacterJoint.anchor = new Vector3(0, 0, 0);
            tempCharacterJoint.axis = new Vector3(0, 0, -1);
            tempCharacterJoint.swingAxis = new Vector3(0, 1, 0);

            SoftJointLimit tempLowTwistLimit = tempCharacterJoint.lowTwistLimit;
            // A 65° twist range, with 40° on the negative side and 25° on the positive side.
            tempLowTwistLimit.limit = -40;
            tempLowTwistLimit.bounciness = 0;
            tempCharacterJoint.lowTwistLimit = tempLowTwistLimit;

            SoftJointLimit tempHighTwistLimit = tempCharacterJoint.highTwistLimit;
            tempHighTwistLimit.limit = 25;
            tempHighTwistLimit.bounciness = 0;
            tempCharacterJoint.highTwistLimit = tempHighTwistLimit;

            SoftJointLimit tempSwing1Limit = tempCharacterJoint.swing1Limit;
            // The 25° swing equals the high twist limit.
            tempSwing1Limit.limit = 25;
            tempSwing1Limit.bounciness = 0;
            tempCharacterJoint.swing1Limit = tempSwing1Limit;

            SoftJointLimit tempSwing2Limit = tempCharacterJoint.swing2Limit;
            tempSwing2Limit.limit = 0;
            tempSwing2Limit.bounciness = 0;
            tempCharacterJoint.swing2Limit = tempSwing2Limit;

            // The same Spine_Bot path the upper arm joints use; its rigidbody was built before the
            // head group runs.
            Transform tempPath_anchor = gameObject.transform.FindChild("Armature/RootJoint/Pelvis/Spine_Bot");
            if (tempPath_anchor == null) {
                Debug.LogWarning("parentGameObject for " + tempGameObject_CharactorJoint.name + " not found! Maybe initalisation is not yet done.");
                tempCharacterJoint.connectedBody = null;
            } else {
                tempCharacterJoint.connectedBody = tempPath_anchor.gameObject.GetComponent<Rigidbody>();
            }
        }

        // After the head, allCharacterJoints holds five joints: the spine, both hips and both
        // knees come first.
        allCharacterJoints.Add(tempCharacterJoint);

        return tempCharacterJoint;
    }

    /// <summary>
    /// Builds the left upper arm's capsule on the Ragdoll layer, with the same reuse-or-add and
    /// cast rules as the leg builders.
    /// </summary>
    internal virtual Collider CreateCollider_L_UpperArm(GameObject gameObject, string name, string path)
    {
        Transform transform = gameObject.transform.FindChild(path);
        GameObject tempGameObject_Collider = transform.gameObject;
        tempGameObject_Collider.layer = LayerMask.NameToLayer("Ragdoll");
        Collider tempCollider = tempGameObject_Collider.GetComponent<Collider>();
        if (tempCollider == null) {
            tempCollider = tempGameObject_Collider.AddComponent<CapsuleCollider>();
        }

        {
            l_UpperArm_CapsuleCollider = (CapsuleCollider)tempCollider;
            // The capsule spans local X from -0.371983 to 0, with a radius of a quarter of the
            // height (0.371983 / 4 ≈ 0.0929958).
            l_UpperArm_CapsuleCollider.height = 0.371983f;
            l_UpperArm_CapsuleCollider.center = (new Vector3(-0.1859915f, 0, 0));
            l_UpperArm_CapsuleCollider.radius = 0.09299576f;
            l_UpperArm_CapsuleCollider.direction = 0;
            tempCollider.isTrigger = false;
            tempCollider.material = null;
        }

        allColliders.Add(tempCollider);

        return tempCollider;
    }
    /// <summary>
    /// Builds the left upper arm's rigidbody at 2/32. The left forearm joint connects to this body,
    /// so it must exist before that joint is built.
    /// </summary>
    internal virtual Rigidbody CreateRigidbody_L_UpperArm(GameObject gameObject, string name, string path)
    {
        Transform transform = gameObject.transform.FindChild(path);
        GameObject tempGameObject_Rigidbody = transform.gameObject;
        Rigidbody tempRigidbody = tempGameObject_Rigidbody.GetComponent<Rigidbody>();
        if (tempRigidbody == null) {
            tempRigidbody = tempGameObject_Rigidbody.AddComponent<Rigidbody>();
        }

        {
            l_UpperArm_Rigidbody = tempRigidbody;
            tempRigidbody.isKinematic = false;
            tempRigidbody.useGravity = true;
            tempRigidbody.mass = 0.0625f;
            tempRigidbody.drag = 0;
            tempRigidbody.angularDrag = 0.05f;
            tempRigidbody.interpolation = RigidbodyInterpolation.None;
            tempRigidbody.detectCollisions = true;
            tempRigidbody.constraints = RigidbodyConstraints.None;
        }

        allRigidbodies.Add(tempRigidbody);

        return tempRigidbody;
    }

    /// <summary>
    /// Shoulder joint: twist from -70° to 10° around +Z, up to 50° of swing, the widest swing in
    /// the ragdoll, and none about the second axis. It connects to Spine_Bot.
    /// </summary>
    internal virtual CharacterJoint CreateCharacterJoint_L_UpperArm(GameObject gameObject, string name, string path)
    {
        Transform transform = gameObject.transform.FindChild(path);
        GameObject tempGameObject_CharactorJoint = transform.gameObject;
        CharacterJoint tempCharacterJoint = tempGameObject_CharactorJoint.GetComponent<CharacterJoint>();
        if (tempCharacterJoint == null) {
            tempCharacterJoint = tempGameObject_CharactorJoint.AddComponent<CharacterJoint>();
        }

        {
            l_UpperArm_CharacterJoint = tempCharacterJoint;
        }

        //source character joints
        SoftJointLimitSpring tempSwingLimitSpring = tempCharacterJoint.swingLimitSpring;
        SoftJointLimitSpring tempTwistLimitSpring = tempCharacterJoint.twistLimitSpring;
        tempSwingLimitSpring.spring = 0;
        tempSwingLimitSpring.damper = 0;
        tempTwistLimitSpring.spring = 0;
        tempTwistLimitSpring.damper = 0;

        {
            tempCharacterJoint.enableProjection = !false;
            tempCharacterJoint.enablePreprocessing = !true;
            tempCharacterJoint.breakForce = float.PositiveInfinity;
            tempCharacterJoint.breakTorque = float.PositiveInfinity;
            tempCharacterJoint.anchor = new Vector3(0, 0, 0);
            tempCharacterJoint.axis = new Vector3(0, 0, 1);
            // The swing axis is -Y, the opposite sign from the spine, legs and head. The second
            // swing axis, derived from axis and swingAxis, flips with it.
            tempCharacterJoint.swingAxis = new Vector3(0, -1, 0);

            SoftJointLimit tempLowTwistLimit = tempCharacterJoint.lowTwistLimit;
            // An 80° twist range, almost all of it (70°) on the negative side of +Z.
            tempLowTwistLimit.limit = -70;
            tempLowTwistLimit.bounciness = 0;
            tempCharacterJoint.lowTwistLimit = tempLowTwistLimit;

            SoftJointLimit tempHighTwistLimit = tempCharacterJoint.highTwistLimit;
            tempHighTwistLimit.limit = 10;
            tempHighTwistLimit.bounciness = 0;
            tempCharacterJoint.highTwistLimit = tempHighTwistLimit;

            SoftJointLimit tempSwing1Limit = tempCharacterJoint.swing1Limit;
            // 50° of swing about -Y.
            tempSwing1Limit.limit = 50;
            tempSwing1Limit.bounciness = 0;
            tempCharacterJoint.swing1Limit = tempSwing1Limit;

            SoftJointLimit tempSwing2Limit = tempCharacterJoint.swing2Limit;
            tempSwing2Limit.limit = 0;
            tempSwing2Limit.bounciness = 0;
            tempCharacterJoint.swing2Limit = tempSwing2Limit;

            // Connects to Spine_Bot, skipping the clavicle and chest bones between them in the
            // path.
            Transform tempPath_anchor = gameObject.transform.FindChild("Armature/RootJoint/Pelvis/Spine_Bot");
            if (tempPath_anchor == null) {
                Debug.LogWarning("parentGameObject for " + tempGameObject_CharactorJoint.name + " not found! Maybe initalisation is not yet done.");
                tempCharacterJoint.connectedBody = null;
            } else {
                tempCharacterJoint.connectedBody = tempPath_anchor.gameObject.GetComponent<Rigidbody>();
            }
        }

        allCharacterJoints.Add(tempCharacterJoint);

        return tempCharacterJoint;
    }

    /// <summary>
    /// Builds the left forearm's capsule; any existing collider on the bone must be a
    /// CapsuleCollider.
    /// </summary>
    internal virtual Collider CreateCollider_L_Forearm(GameObject gameObject, string name, string path)
    {
        Transform transform = gameObject.transform.FindChild(path);
        GameObject tempGameObject_Collider = transform.gameObject;
        tempGameObject_Collider.layer = LayerMask.NameToLayer("Ragdoll");
        Collider tempCollider = tempGameObject_Collider.GetComponent<Collider>();
        if (tempCollider == null) {
            tempCollider = tempGameObject_Collider.AddComponent<CapsuleCollider>();
        }

        {
            l_Forearm_CapsuleCollider = (CapsuleCollider)tempCollider;
            // The capsule spans local X from -0.3996094 to 0, with a radius of 0.2 × height
            // (0.3996094 × 0.2 ≈ 0.0799219), the slimmest of the limb ratios.
            l_Forearm_CapsuleCollider.height = 0.3996094f;
            l_Forearm_CapsuleCollider.center = (new Vector3(-0.1998047f, 0, 0));
            l_Forearm_CapsuleCollider.radius = 0.07992189f;
            l_Forearm_CapsuleCollider.direction = 0;
            tempCollider.isTrigger = false;
            tempCollider.material = null;
        }

        allColliders.Add(tempCollider);

        return tempCollider;
    }
    /// <summary>
    /// Builds the left forearm's rigidbody at 2/32, the same as the upper arm above it.
    /// </summary>
    internal virtual Rigidbody CreateRigidbody_L_Forearm(GameObject gameObject, string name, string path)
    {
        Transform transform = gameObject.transform.FindChild(path);
        GameObject tempGameObject_Rigidbody = transform.gameObject;
        Rigidbody tempRigidbody = tempGameObject_Rigidbody.GetComponent<Rigidbody>();
        if (tempRigidbody == null) {
            tempRigidbody = tempGameObject_Rigidbody.AddComponent<Rigidbody>();
        }

        {
            l_Forearm_Rigidbody = tempRigidbody;
            tempRigidbody.isKinematic = false;
            tempRigidbody.useGravity = true;
            tempRigidbody.mass = 0.0625f;
            tempRigidbody.drag = 0;
            tempRigidbody.angularDrag = 0.05f;
            tempRigidbody.interpolation = RigidbodyInterpolation.None;
            tempRigidbody.detectCollisions = true;
            tempRigidbody.constraints = RigidbodyConstraints.None;
        }

        allRigidbodies.Add(tempRigidbody);

        return tempRigidbody;
    }

    /// <summary>
    /// Elbow joint: twist from -90° to 0 with both swing limits at 0, so it acts like a one-way
    /// hinge. It connects to the left upper arm's rigidbody.
    /// </summary>
    internal virtual CharacterJoint CreateCharacterJoint_L_Forearm(GameObject gameObject, string name, string path)
    {
        Transform transform = gameObject.transform.FindChild(path);
        GameObject tempGameObject_CharactorJoint = transform.gameObject;
        CharacterJoint tempCharacterJoint = tempGameObject_CharactorJoint.GetComponent<CharacterJoint>();
        if (tempCharacterJoint == null) {
            tempCharacterJoint = tempGameObject_CharactorJoint.AddComponent<CharacterJoint>();
        }

        {
            l_Forearm_CharacterJoint = tempCharacterJoint;
        }

        //source character joints
        SoftJointLimitSpring tempSwingLimitSpring = tempCharacterJoint.swingLimitSpring;
        SoftJointLimitSpring tempTwistLimitSpring = tempCharacterJoint.twistLimitSpring;
        tempSwingLimitSpring.spring = 0;
        tempSwingLimitSpring.damper = 0;
        tempTwistLimitSpring.spring = 0;
        tempTwistLimitSpring.damper = 0;

        {
            tempCharacterJoint.enableProjection = !false;
            tempCharacterJoint.enablePreprocessing = !true;
            tempCharacterJoint.breakForce = float.PositiveInfinity;
            tempCharacterJoint.breakTorque = float.PositiveInfinity;
            tempCharacterJoint.anchor = new Vector3(0, 0, 0);
            // The only twist axis along Y rather than Z, with the swing axis moved to +Z. Without
            // swing limits, only this axis and the twist range shape the motion.
            tempCharacterJoint.axis = new Vector3(0, -1, 0);
            tempCharacterJoint.swingAxis = new Vector3(0, 0, 1);

            SoftJointLimit tempLowTwistLimit = tempCharacterJoint.lowTwistLimit;
            // A 90° one-sided range, 10° more than the knees allow.
            tempLowTwistLimit.limit = -90;
            tempLowTwistLimit.bounciness = 0;
            tempCharacterJoint.lowTwistLimit = tempLowTwistLimit;

            SoftJointLimit tempHighTwistLimit = tempCharacterJoint.highTwistLimit;
            tempHighTwistLimit.limit = 0;
            tempHighTwistLimit.bounciness = 0;
            tempCharacterJoint.highTwistLimit = tempHighTwistLimit;

            SoftJointLimit tempSwing1Limit = tempCharacterJoint.swing1Limit;
            tempSwing1Limit.limit = 0;
            tempSwing1Limit.bounciness = 0;
            tempCharacterJoint.swing1Limit = tempSwing1Limit;

            SoftJointLimit tempSwing2Limit = tempCharacterJoint.swing2Limit;
            tempSwing2Limit.limit = 0;
            tempSwing2Limit.bounciness = 0;
            tempCharacterJoint.swing2Limit = tempSwing2Limit;

            // The full path to the left upper arm, whose rigidbody was built three calls earlier.
            Transform tempPath_anchor = gameObject.transform.FindChild("Armature/RootJoint/Pelvis/Spine_Bot/Spine_Top/spineVerticalController/spineHorizontalControlle/Spine_Chest/Neck/L_Clavicle/L_UpperArm");
            if (tempPath_anchor == null) {
                Debug.LogWarning("parentGameObject for " + tempGameObject_CharactorJoint.name + " not found! Maybe initalisation is not yet done.");
                tempCharacterJoint.connectedBody = null;
            } else {
                tempCharacterJoint.connectedBody = tempPath_anchor.gameObject.GetComponent<Rigidbody>();
            }
        }

        allCharacterJoints.Add(tempCharacterJoint);

        return tempCharacterJoint;
    }

    /// <summary>
    /// Builds the right upper arm's capsule on the Ragdoll layer with the same rules as the left.
    /// </summary>
    internal virtual Collider CreateCollider_R_UpperArm(GameObject gameObject, string name, string path)
    {
        Transform transform = gameObject.transform.FindChild(path);
        GameObject tempGameObject_Collider = transform.gameObject;
        tempGameObject_Collider.layer = LayerMask.NameToLayer("Ragdoll");
        Collider tempCollider = tempGameObject_Collider.GetComponent<Collider>();
        if (tempCollider == null) {
            tempCollider = tempGameObject_Collider.AddComponent<CapsuleCollider>();
        }

        {
            r_UpperArm_CapsuleCollider = (CapsuleCollider)tempCollider;
            // Matches the left upper arm to within about 0.0000002 units in height, center and
            // radius; the radius is again a quarter of the height.
            r_UpperArm_CapsuleCollider.height = 0.3719832f;
            r_UpperArm_CapsuleCollider.center = (new Vector3(-0.1859916f, 0, 0));
            r_UpperArm_CapsuleCollider.radius = 0.09299579f;
            r_UpperArm_CapsuleCollider.direction = 0;
            tempCollider.isTrigger = false;
            tempCollider.material = null;
        }

        allColliders.Add(tempCollider);

        return tempCollider;
    }
    /// <summary>
    /// Builds the right upper arm's rigidbody at 2/32; the right forearm joint connects to it.
    /// </summary>
    internal virtual Rigidbody CreateRigidbody_R_UpperArm(GameObject gameObject, string name, string path)
    {
        Transform transform = gameObject.transform.FindChild(path);
        GameObject tempGameObject_Rigidbody = transform.gameObject;
        Rigidbody tempRigidbody = tempGameObject_Rigidbody.GetComponent<Rigidbody>();
        if (tempRigidbody == null) {
            tempRigidbody = tempGameObject_Rigidbody.AddComponent<Rigidbody>();
        }

        {
            r_UpperArm_Rigidbody = tempRigidbody;
            tempRigidbody.isKinematic = false;
            tempRigidbody.useGravity = true;
            tempRigidbody.mass = 0.0625f;
            tempRigidbody.drag = 0;
            tempRigidbody.angularDrag = 0.05f;
            tempRigidbody.interpolation = RigidbodyInterpolation.None;
            tempRigidbody.detectCollisions = true;
            tempRigidbody.constraints = RigidbodyConstraints.None;
        }

        allRigidbodies.Add(tempRigidbody);

        return tempRigidbody;
    }

    /// <summary>
    /// Right shoulder: the same twist range, swing limits, swing axis and Spine_Bot connection as
    /// the left shoulder, but with the twist axis reversed.
    /// </summary>
    internal virtual CharacterJoint CreateCharacterJoint_R_UpperArm(GameObject gameObject, string name, string path)
    {
        Transform transform = gameObject.transform.FindChild(path);
        GameObject tempGameObject_CharactorJoint = transform.gameObject;
        CharacterJoint tempCharacterJoint = tempGameObject_CharactorJoint.GetComponent<CharacterJoint>();
        if (tempCharacterJoint == null) {
            tempCharacterJoint = tempGameObject_CharactorJoint.AddComponent<CharacterJoint>();
        }

        {
            r_UpperArm_CharacterJoint = tempCharacterJoint;
        }

        //source character joints
        SoftJointLimitSpring tempSwingLimitSpring = tempCharacterJoint.swingLimitSpring;
        SoftJointLimitSpring tempTwistLimitSpring = tempCharacterJoint.twistLimitSpring;
        tempSwingLimitSpring.spring = 0;
        tempSwingLimitSpring.damper = 0;
        tempTwistLimitSpring.spring = 0;
        tempTwistLimitSpring.damper = 0;

        {
            tempCharacterJoint.enableProjection = !false;
            tempCharacterJoint.enablePreprocessing = !true;
            tempCharacterJoint.breakForce = float.PositiveInfinity;
            tempCharacterJoint.breakTorque = float.PositiveInfinity;
            tempCharacterJoint.anchor = new Vector3(0, 0, 0);
            // -Z here against +Z on the left shoulder. With the same -70° to 10° limits, this
            // gives the same-sized twist range on mirrored sides.
            tempCharacterJoint.axis = new Vector3(0, 0, -1);
            tempCharacterJoint.swingAxis = new Vector3(0, -1, 0);

            SoftJointLimit tempLowTwistLimit = tempCharacterJoint.lowTwistLimit;
            tempLowTwistLimit.limit = -70;
            tempLowTwistLimit.bounciness = 0;
            tempCharacterJoint.lowTwistLimit = tempLowTwistLimit;

            SoftJointLimit tempHighTwistLimit = tempCharacterJoint.highTwistLimit;
            tempHighTwistLimit.limit = 10;
            tempHighTwistLimit.bounciness = 0;
            tempCharacterJoint.highTwistLimit = tempHighTwistLimit;

            SoftJointLimit tempSwing1Limit = tempCharacterJoint.swing1Limit;
            tempSwing1Limit.limit = 50;
            tempSwing1Limit.bounciness = 0;
            tempCharacterJoint.swing1Limit = tempSwing1Limit;

            SoftJointLimit tempSwing2Limit = tempCharacterJoint.swing2Limit;
            tempSwing2Limit.limit = 0;
            tempSwing2Limit.bounciness = 0;
            tempCharacterJoint.swing2Limit = tempSwing2Limit;

            // Like the left shoulder, this joint connects to Spine_Bot.
            Transform tempPath_anchor = gameObject.transform.FindChild("Armature/RootJoint/Pelvis/Spine_Bot");
            if (tempPath_anchor == null) {
                Debug.LogWarning("parentGameObject for " + tempGameObject_CharactorJoint.name + " not found! Maybe initalisation is not yet done.");
                tempCharacterJoint.connectedBody = null;
            } else {
                tempCharacterJoint.connectedBody = tempPath_anchor.gameObject.GetComponent<Rigidbody>();
            }
        }

        allCharacterJoints.Add(tempCharacterJoint);

        return tempCharacterJoint;
    }

    /// <summary>
    /// Builds the right forearm's capsule. It is the last collider built, so it ends allColliders
    /// after a full run.
    /// </summary>
    internal virtual Collider CreateCollider_R_Forearm(GameObject gameObject, string name, string path)
    {
        Transform transform = gameObject.transform.FindChild(path);
        GameObject tempGameObject_Collider = transform.gameObject;
        tempGameObject_Collider.layer = LayerMask.NameToLayer("Ragdoll");
        Collider tempCollider = tempGameObject_Collider.GetComponent<Collider>();
        if (tempCollider == null) {
            tempCollider = tempGameObject_Collider.AddComponent<CapsuleCollider>();
        }

        {
            r_Forearm_CapsuleCollider = (CapsuleCollider)tempCollider;
            // 0.0799242 is 0.2 × 0.399621, the same radius ratio as the left forearm; the center
            // is minus half the height.
            r_Forearm_CapsuleCollider.height = 0.399621f;
            r_Forearm_CapsuleCollider.center = (new Vector3(-0.1998105f, 0, 0));
            r_Forearm_CapsuleCollider.radius = 0.0799242f;
            r_Forearm_CapsuleCollider.direction = 0;
            tempCollider.isTrigger = false;
            tempCollider.material = null;
        }

        allColliders.Add(tempCollider);

        return tempCollider;
    }
    /// <summary>
    /// Builds the right forearm's rigidbody. It is the eleventh body, bringing the mass total to
    /// 1.0.
    /// </summary>
    internal virtual Rigidbody CreateRigidbody_R_Forearm(GameObject gameObject, string name, string path)
    {
        Transform transform = gameObject.transform.FindChild(path);
        GameObject tempGameObject_Rigidbody = transform.gameObject;
        Rigidbody tempRigidbody = tempGameObject_Rigidbody.GetComponent<Rigidbody>();
        if (tempRigidbody == null) {
            tempRigidbody = tempGameObject_Rigidbody.AddComponent<Rigidbody>();
        }

        {
            r_Forearm_Rigidbody = tempRigidbody;
            tempRigidbody.isKinematic = false;
            tempRigidbody.useGravity = true;
            tempRigidbody.mass = 0.0625f;
            tempRigidbody.drag = 0;
            tempRigidbody.angularDrag = 0.05f;
            tempRigidbody.interpolation = RigidbodyInterpolation.None;
            tempRigidbody.detectCollisions = true;
            tempRigidbody.constraints = RigidbodyConstraints.None;
        }

        allRigidbodies.Add(tempRigidbody);

        return tempRigidbody;
    }

    /// <summary>
    /// Right elbow: a -90° to 0 twist around -Y with no swing, connected to the right upper arm. It
    /// differs from the left elbow only in the sign of the swing axis.
    /// </summary>
    internal virtual CharacterJoint CreateCharacterJoint_R_Forearm(GameObject gameObject, string name, string path)
    {
        Transform transform = gameObject.transform.FindChild(path);
        GameObject tempGameObject_CharactorJoint = transform.gameObject;
        CharacterJoint tempCharacterJoint = tempGameObject_CharactorJoint.GetComponent<CharacterJoint>();
        if (tempCharacterJoint == null) {
            tempCharacterJoint = tempGameObject_CharactorJoint.AddComponent<CharacterJoint>();
        }

        {
            r_Forearm_CharacterJoint = tempCharacterJoint;
        }

        //source character joints
        SoftJointLimitSpring tempSwingLimitSpring = tempCharacterJoint.swingLimitSpring;
        SoftJointLimitSpring tempTwistLimitSpring = tempCharacterJoint.twistLimitSpring;
        tempSwingLimitSpring.spring = 0;
        tempSwingLimitSpring.damper = 0;
        tempTwistLimitSpring.spring = 0;
        tempTwistLimitSpring.damper = 0;

        {
            tempCharacterJoint.enableProjection = !false;
            tempCharacterJoint.enablePreprocessing = !true;
            tempCharacterJoint.breakForce = float.PositiveInfinity;
            tempCharacterJoint.breakTorque = float.PositiveInfinity;
            tempCharacterJoint.anchor = new Vector3(0, 0, 0);
            tempCharacterJoint.axis = new Vector3(0, -1, 0);
            // -Z where the left elbow uses +Z. With both swing limits at 0, the sign changes only
            // how the swing axes are oriented, not the range of motion.
            tempCharacterJoint.swingAxis = new Vector3(0, 0, -1);

            SoftJointLimit tempLowTwistLimit = tempCharacterJoint.lowTwistLimit;
            tempLowTwistLimit.limit = -90;
            tempLowTwistLimit.bounciness = 0;
            tempCharacterJoint.lowTwistLimit = tempLowTwistLimit;

            SoftJointLimit tempHighTwistLimit = tempCharacterJoint.highTwistLimit;
            tempHighTwistLimit.limit = 0;
            tempHighTwistLimit.bounciness = 0;
            tempCharacterJoint.highTwistLimit = tempHighTwistLimit;

            SoftJointLimit tempSwing1Limit = tempCharacterJoint.swing1Limit;
            tempSwing1Limit.limit = 0;
            tempSwing1Limit.bounciness = 0;
            tempCharacterJoint.swing1Limit = tempSwing1Limit;

            SoftJointLimit tempSwing2Limit = tempCharacterJoint.swing2Limit;
            tempSwing2Limit.limit = 0;
            tempSwing2Limit.bounciness = 0;
            tempCharacterJoint.swing2Limit = tempSwing2Limit;

            // The full path to the right upper arm, whose rigidbody was built three calls earlier.
            Transform tempPath_anchor = gameObject.transform.FindChild("Armature/RootJoint/Pelvis/Spine_Bot/Spine_Top/spineVerticalController/spineHorizontalControlle/Spine_Chest/Neck/R_Clavicle/R_UpperArm");
            if (tempPath_anchor == null) {
                Debug.LogWarning("parentGameObject for " + tempGameObject_CharactorJoint.name + " not found! Maybe initalisation is not yet done.");
                tempCharacterJoint.connectedBody = null;
            } else {
                tempCharacterJoint.connectedBody = tempPath_anchor.gameObject.GetComponent<Rigidbody>();
            }
        }

        // The last append of a full run, which leaves allCharacterJoints with ten entries.
        allCharacterJoints.Add(tempCharacterJoint);

        // Returned for callers that build a single bone through this builder;
        // CreateRagdollComponents ignores the return values and relies on the fields and lists.
        return tempCharacterJoint;
    }
}
