using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class CharacterTests : EngineTest
{
    /// <summary>Children along the path under the parent (made where missing); returns the last.</summary>
    static Transform Child(Transform parent, string path)
    {
        foreach (string name in path.Split('/'))
        {
            Transform next = parent.Find(name);
            if (next == null)
            {
                next = new GameObject(name).transform;
                next.SetParent(parent);
            }
            parent = next;
        }
        return parent;
    }

    /// <summary>The local player's armature as the network would have spawned it, held inactive.</summary>
    static GameObject Player(Vector3 position)
    {
        var root = new GameObject("Player");
        root.SetActive(false);
        Transform armature = Child(root.transform, "Armature");
        armature.position = position;
        PlayerMovement.current = armature.gameObject.AddComponent<PlayerMovement>();
        armature.gameObject.AddComponent<CapsuleCollider>();
        return armature.gameObject;
    }

    /// <summary>What the scenes hold for every armed agent: the weapon registry and the marker manager.</summary>
    static void Scene()
    {
        NetworkServer.Listen(7777);
        Make<WeaponRegistry>().weaponArray = new[] { new Weapon { weaponName = "pistol", weaponClass = WeaponType.pistol, projectile = new WeaponProjectile() } };
        var marker = new GameObject("EmotionMarker");
        marker.AddComponent<Animator>();
        marker.AddComponent<GuiMarker>();
        var markers = Make<OnScreenMarkerManager>();
        markers.emotionGuiMarkerPrefab = marker;
        markers.bottomMarkerParent = new GameObject("Markers").transform;
    }

    /// <summary>A guard prefab's parts on an Armature under a networked root, escorting the target.</summary>
    static T Guard<T>(string name, GameObject target, Vector3 position) where T : BodyGuardPathing
    {
        var root = new GameObject(name);
        root.SetActive(false);
        root.AddComponent<NetworkIdentity>();
        root.AddComponent<AgentEnforcerSync>();
        GameObject arm = Child(root.transform, "Armature").gameObject;
        arm.transform.position = position;
        arm.AddComponent<NavMeshAgent>();
        arm.AddComponent<Rigidbody>();
        arm.AddComponent<CapsuleCollider>();
        arm.AddComponent<Animator>();
        arm.AddComponent<AgentEnforcerAnimationController>();
        arm.AddComponent<FactionDetails>();
        arm.AddComponent<WeaponInventory>().possibleWeaponNames = new[] { "pistol" };
        arm.AddComponent<AgentEnforcerWeaponSwitch>();
        arm.AddComponent<BodyGuardBehaviour>();
        arm.AddComponent<CoverScript>();
        arm.AddComponent<BodyGuardBallistics>();
        arm.AddComponent<BodyGuardReactions>();
        Child(arm.transform, "EmotionalMarker").gameObject.AddComponent<Animator>();
        Child(arm.transform, "RootJoint/RD_SpineVert/RD_SpineTop/RD_Head/HeadNub");
        arm.AddComponent<EmotionalController>();
        var guard = arm.AddComponent<T>();
        guard.target = target;
        root.SetActive(true);
        NetworkServer.Spawn(root);
        return guard;
    }

    static GameObject Boss(Vector3 position)
    {
        GameObject arm = Child(new GameObject("Boss").transform, "Armature").gameObject;
        arm.transform.position = position;
        arm.AddComponent<NavMeshAgent>();
        arm.AddComponent<CoverScript>();
        arm.AddComponent<TargetPathing>();
        return arm;
    }

    static float Flat(Vector3 a, Vector3 b) { a.y = b.y = 0f; return (a - b).magnitude; }

    // Job 40: guards take their ring slots around their target; a guard who sees the player turns
    // the whole group on him, the shield closing between target and player; a shot guard dies;
    // a cover zone streamer switches its zones off and on, one a frame.
    [Fact]
    public void GuardsTakePositionsProtectAndDie()
    {
        Scene();
        GameObject boss = Boss(Vector3.zero);
        var first = Guard<BodyGuardPathing>("Guard0", boss, new Vector3(-3f, 0f, 0f));
        var second = Guard<BodyGuardPathing>("Guard1", boss, new Vector3(3f, 0f, 0f));
        Engine.RunFor(3f);
        Assert.Equal(new[] { 0, 1 }, new[] { first.index, second.index });
        Assert.True(Flat(second.transform.position, new Vector3(0f, 0f, 2f)) < 0.1f);

        GameObject player = Player(new Vector3(0f, 0f, 8f));
        Child(player.transform, "PlayerPassivePanicBubble").gameObject.AddComponent<SphereCollider>();
        second.transform.rotation = Quaternion.identity;
        second.SendMessage("OnTriggerEnter", player.transform.Find("PlayerPassivePanicBubble").GetComponent<Collider>());
        Assert.True(first.threatDetected && second.threatDetected);
        Assert.Equal(player, first.bodyBallistics.target);
        Engine.RunFor(3f);
        Assert.True(Flat(first.transform.position, new Vector3(0f, 0f, 2f)) < 0.1f);

        first.GetComponent<BodyGuardReactions>().hitByBullet(first.transform.position, Vector3.forward, 1f, NetworkInstanceId.Invalid, false);
        Assert.True(first.getIsRagdolling());
        Assert.Equal(GuardBehaviourState.dead, first.behavior.currentState);
        Assert.Equal(LayerMask.NameToLayer("PanicAgent"), first.gameObject.layer);

        var zones = new GameObject("CoverZones");
        zones.SetActive(false);
        Make<CoverZone>("Wall").transform.SetParent(zones.transform);
        Make<CoverZone>("Crates").transform.SetParent(zones.transform);
        var streamer = zones.AddComponent<CoverZoneStreamer>();
        zones.SetActive(true);
        streamer.startDisable();
        Assert.Single(streamer.disabledZones);
        Engine.Step();
        Assert.Equal(2, streamer.disabledZones.Count);
        Assert.False(streamer.zonesInChildren[1].gameObject.activeSelf);
        streamer.startEnable();
        Engine.Step();
        Assert.True(streamer.zonesInChildren[0].gameObject.activeSelf && streamer.zonesInChildren[1].gameObject.activeSelf);
        Assert.Empty(log);
    }
}
