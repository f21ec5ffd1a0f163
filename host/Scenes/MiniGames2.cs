// Scene builders of the second mini-games: Ultra Jumper (a jetpack climb around a tree of platform
// layers), Itzel Temple (rings of pillars to turn until the crystals see the fire) and Wata Dojo
// (stars thrown at sliding targets), each with the game menu, bars, score label and "+N" prefab.
using System;
using System.Linq;
using DigitalRuby.LightningBolt;
using UnityEngine;
using UnityEngine.UI;

static class MiniGames2Scenes
{
    const int ringLayer = 8, ignoreRaycast = 2;

    static T Game<T>(Scenes scene) where T : GameSceneController
    {
        T sc = Builder.Scene<T>(scene);
        Builder.Add<AudioSource>(sc.gameObject);
        Camera.main.orthographic = false;
        Transform ui = Util.FindUI().transform;
        sc.gameMenu = Builder.Fill(Builder.Create("GameMenu", ui, typeof(GameMenuController)).GetComponent<GameMenuController>());
        sc.energyBar = Bar("EnergyBar", ui);
        sc.scoreLabel = Builder.Create("Score", ui, typeof(Text)).GetComponent<Text>();
        sc.plusOnePrefab = Prefab("PlusOne", typeof(RectTransform), typeof(PlusOneController)).GetComponent<PlusOneController>();
        return sc;
    }

    static EnergyBarController Bar(string name, Transform ui)
    {
        var bar = Builder.Fill(Builder.Create(name, ui, typeof(EnergyBarController)).GetComponent<EnergyBarController>());
        bar.colors = new[] { Color.red, Color.yellow, Color.green };
        return bar;
    }

    /// <summary>An object outside the scene with its components, for a spawner to instantiate.</summary>
    static GameObject Prefab(string name, params Type[] components)
    {
        GameObject go = PlayerLoop.Prefab(name);
        foreach (Type t in components) Builder.Add(go, t);
        return go;
    }

    static GameObject Child(string name, Transform parent, Vector3 at, params Type[] components)
    {
        GameObject go = Builder.Create(name, parent, components);
        go.transform.localPosition = at;
        return go;
    }

    static T Box<T>(GameObject go, Vector3 size, Vector3 center = default, bool trigger = false) where T : Collider
    {
        // A second box (a trigger beside the solid one) is a component of its own.
        Collider c = go.GetComponent<T>() is T had && !trigger ? had : go.AddComponent<T>();
        if (c is BoxCollider box) { box.size = size; box.center = center; }
        if (c is SphereCollider sphere) { sphere.radius = size.x / 2; sphere.center = center; }
        c.isTrigger = trigger;
        return (T)c;
    }

    // ---- Ultra Jumper --------------------------------------------------------------------------

    /// <summary>
    /// A platform prefab: a pivot on the tree's axis (the layer turns it) holding the platform 22
    /// units out, toward the player's orbit, with its solid box and the wider trigger by which it
    /// feels the player come near, out or pulled in.
    /// </summary>
    static GameObject Platform(string name, Type type, params Type[] parts)
    {
        GameObject pivot = PlayerLoop.Prefab(name);
        GameObject p = Child(name + "Platform", pivot.transform, new Vector3(0, -0.5f, -22), typeof(MeshRenderer), typeof(AudioSource), type);
        foreach (Type part in parts) Builder.Create(part.Name, p.transform, part);
        if (type == typeof(UltraJumperEnergySphere))
        {
            p.transform.localPosition = new Vector3(0, 3, -22);
            Box<SphereCollider>(p, Vector3.one * 4, default, true);
        }
        else
        {
            Box<BoxCollider>(p, new Vector3(4, 1, 4));
            Box<BoxCollider>(p, new Vector3(4, 8, 10), new Vector3(0, 0, -3), true);
        }
        Builder.Fill((MonoBehaviour)p.GetComponent(type));
        return pivot;
    }

    [Scene("ultrajumper")]
    static void UltraJumper()
    {
        var sc = Game<UltraJumperSceneController>(Scenes.UltraJumper);
        sc.powerBar = Bar("PowerBar", Util.FindUI().transform);

        GameObject player = Child("Player", null, new Vector3(0, 1.5f, -22), typeof(AudioSource));
        player.AddComponent<AudioSource>();
        player.AddComponent<Rigidbody>().mass = 0.5f;
        Box<BoxCollider>(player, new Vector3(1, 2, 1));
        Builder.Create("Hero", player.transform, typeof(Animator), typeof(SpriteRenderer));
        var pc = player.AddComponent<UltraJumperPlayerController>();
        pc.boosters = Builder.Children(player.transform, "Booster", 2, typeof(ParticleSystem)).Select(b => b.GetComponent<ParticleSystem>()).ToArray();

        // The camera rides with the player around the tree, looking at the trunk.
        Transform cam = Camera.main.transform;
        cam.SetParent(player.transform, false);
        cam.localPosition = new Vector3(0, 5, -18);
        cam.localEulerAngles = new Vector3(10, 0, 0);
        Builder.Add<UltraJumperCameraController>(cam.gameObject).player = pc;

        var tree = Builder.Create("Tree", null, typeof(UltraJumperTreeController)).GetComponent<UltraJumperTreeController>();
        // The ring that catches falls, as wide as the tree, is the ground the player starts on (it
        // has no sound, since nothing calls its Setup).
        GameObject ring = Child("SafetyRing", null, Vector3.zero, typeof(UltraJumperSafetyPlatform));
        Box<BoxCollider>(ring, new Vector3(60, 1, 60));
        tree.safetyRing = ring.GetComponent<UltraJumperSafetyPlatform>();

        // Platform ids as the layers draw them: retractable (the starting one too, so the player
        // can pass it from below), energy sphere, solar panel, switch, trap and booster pad.
        GameObject layer = PlayerLoop.Prefab("Layer");
        Builder.Create("Trunk", layer.transform, typeof(MeshFilter), typeof(MeshRenderer));
        var lc = Builder.Add<UltraJumperTreeLayerController>(layer);
        lc.meshes = new[] { "trunk_1", "trunk_2", "trunk_3" }.Select(Builder.Art<Mesh>).ToArray();
        lc.platformPrefabs = new[]
        {
            Platform("Retractable", typeof(UltraJumperRetractablePlatform)),
            Platform("EnergySphere", typeof(UltraJumperEnergySphere), typeof(ParticleSystem), typeof(LightningBoltScript), typeof(LineRenderer)),
            Platform("Solar", typeof(UltraJumperSolarPlatform), typeof(ParticleSystem)),
            Platform("Switch", typeof(UltraJumperSwitchPlatform)),
            Platform("Trap", typeof(UltraJumperTrapPlatform)),
            Platform("Booster", typeof(UltraJumperBoosterPlatform), typeof(ParticleSystem)),
        };
        tree.layerPrefab = lc;
        tree.player = pc;
        pc.tree = tree;
        Builder.Fill(pc);
        Builder.Fill(Builder.Create("Background", null, typeof(UltraJumperBackgroundController)).GetComponent<UltraJumperBackgroundController>());
        sc.tree = tree;
        sc.player = pc;
        Builder.Fill(sc);
    }

    // ---- Itzel Temple --------------------------------------------------------------------------

    [Scene("itzeltemple")]
    static void ItzelTemple()
    {
        var sc = Game<ItzelTempleSceneController>(Scenes.ItzelTemple);
        Transform cam = Camera.main.transform;
        cam.position = new Vector3(0, 9, -9);
        cam.eulerAngles = new Vector3(45, 0, 0);

        // The fire's light flickers above the hearth; the crystals look at the hearth, level with
        // the lowest blocks.
        Builder.Create("Fire", null, typeof(Light), typeof(ItzelTempleFireController));
        Transform hearth = Builder.Create("Hearth").transform;

        GameObject block = Prefab("Block", typeof(MeshRenderer));
        Box<BoxCollider>(block, Vector3.one * 0.6f);
        // Three rings of radius 2, 3 and 4 (20, 30 and 40 pillars); a pillar's base, under its
        // blocks, is what a finger grabs the ring by.
        sc.rings = new[] { 2, 3, 4 }.Select(r =>
        {
            var ring = Builder.Create("Ring" + r, null, typeof(AudioSource), typeof(ItzelTempleRingController)).GetComponent<ItzelTempleRingController>();
            ring.GetComponent<AudioSource>().clip = Builder.Art<AudioClip>("grinding");
            ring.radius = r;
            ring.layerMask = 1 << ringLayer;
            GameObject pillar = Prefab("Pillar" + r, typeof(ItzelTemplePillarController));
            pillar.layer = ringLayer;
            Box<BoxCollider>(pillar, new Vector3(0.6f, 0.3f, 0.6f), new Vector3(0, -0.45f, -r));
            ring.pillarPrefab = pillar.GetComponent<ItzelTemplePillarController>();
            ring.pillarPrefab.blockPrefab = block;
            return ring;
        }).ToArray();

        // Seven crystals 45 degrees apart from 45 to 315; the slot at 0, toward the camera, is empty.
        sc.crystals = Enumerable.Range(0, 7).Select(i =>
        {
            GameObject go = Builder.Create("Crystal" + i, null, typeof(AudioSource), typeof(ItzelTempleTargetController));
            go.transform.position = Quaternion.Euler(0, (i + 1) * 45, 0) * new Vector3(0, 0, -6);
            go.GetComponent<AudioSource>().clip = Builder.Art<AudioClip>("charging");
            Builder.Create("EnergyField", go.transform, typeof(ParticleSystem));
            Builder.Create("PlusOne", go.transform, typeof(RectTransform), typeof(PlusOneController));
            var crystal = go.GetComponent<ItzelTempleTargetController>();
            crystal.gem = Builder.Create("Gem", go.transform, typeof(MeshRenderer)).transform;
            crystal.fire = hearth;
            return crystal;
        }).ToArray();

        Transform ui = Util.FindUI().transform;
        sc.doorLeft = (RectTransform)Builder.Create("DoorLeft", ui, typeof(Image)).transform;
        sc.doorRight = (RectTransform)Builder.Create("DoorRight", ui, typeof(Image)).transform;
        var crown = Builder.Create("Crown", null, typeof(ItzelCrownFlameController)).GetComponent<ItzelCrownFlameController>();
        crown.flames = Builder.Children(crown.transform, "Flame", 3, typeof(SpriteRenderer)).Select(f => f.GetComponent<SpriteRenderer>()).ToArray();
        crown.flameSprites = Enumerable.Range(1, 4).Select(i => Builder.Art<Sprite>("flame_" + i)).ToArray();
        Builder.Fill(sc);
    }

    // ---- Wata Dojo -----------------------------------------------------------------------------

    static WataDojoPanelController Panel(string name, bool friendly)
    {
        GameObject go = Prefab(name, typeof(MeshRenderer), typeof(WataDojoPanelController));
        var panel = go.GetComponent<WataDojoPanelController>();
        panel.leftMoveLimit = new Vector3(-6, 0, 0);
        panel.rightMoveLimit = new Vector3(6, 0, 0);
        GameObject target = Builder.Create("Target", go.transform, typeof(WataDojoTargetController));
        Box<BoxCollider>(target, new Vector3(2, 2, 2));
        var tc = target.GetComponent<WataDojoTargetController>();
        tc.friendly = friendly;
        tc.sign = Builder.Create("Sign", target.transform, typeof(SpriteRenderer)).transform;
        if (!friendly) Builder.Create("PlusOne", target.transform, typeof(RectTransform), typeof(PlusOneController));
        return panel;
    }

    [Scene("watadojo")]
    static void WataDojo()
    {
        var sc = Game<WataDojoSceneController>(Scenes.WataDojo);
        Camera.main.transform.position = new Vector3(0, 2, -10);

        sc.hand = Child("Hand", null, new Vector3(1.5f, -1, -7)).transform;
        // Three rows of panels at the back of the dojo, two spots for logs halfway.
        sc.panelRows = Enumerable.Range(0, 3).Select(i => Child("Row" + i, null, new Vector3(0, i * 3, 10 + i * 2)).transform).ToArray();
        sc.logSpots = new[] { new Vector3(-3, 1, 3), new Vector3(3, 4, 3) }.Select((p, i) => Child("LogSpot" + i, null, p).transform).ToArray();
        sc.panelPrefab = Panel("Panel", false);
        sc.friendlyPanelPrefab = Panel("FriendlyPanel", true);

        GameObject log = Prefab("Log", typeof(WataDojoLogController));
        GameObject wood = Builder.Create("Wood", log.transform, typeof(MeshRenderer));
        Box<BoxCollider>(wood, new Vector3(6, 1.2f, 1.2f));
        sc.logPrefab = log.GetComponent<WataDojoLogController>();
        sc.logPrefab.log = wood.transform;

        // A star waits in the hand, kinematic, and out of the aiming rays.
        GameObject star = Prefab("Star", typeof(Rigidbody), typeof(TrailRenderer), typeof(ParticleSystem), typeof(AudioSource), typeof(WataDojoStarController));
        Box<BoxCollider>(star, Vector3.one * 0.5f);
        star.GetComponent<Rigidbody>().isKinematic = true;
        star.layer = ignoreRaycast;
        sc.starPrefab = star.GetComponent<WataDojoStarController>();
        Builder.Fill(sc);
    }
}
