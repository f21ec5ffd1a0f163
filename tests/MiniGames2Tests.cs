// Mini-games II: Ultra Jumper, Itzel Temple and Wata Dojo, played through their scene builders
// with touches and physics; layouts are seeded so that each run is the same.
using System.Linq;
using UnityEngine;
using Xunit;

public class MiniGames2Tests : GameTest
{
    static readonly Vector2 left = new Vector2(200, 384), centre = new Vector2(512, 384);

    static T Play<T>(string scene, int seed) where T : GameSceneController
    {
        Random.InitState(seed);
        Game.Load(scene);
        Click("TutorialController.StopTutorial");
        Click(typeof(T).Name + ".Play");
        Wait(3);
        return Find<T>();
    }

    static Vector2 ScreenPoint(Vector3 world) => Camera.main.WorldToScreenPoint(world);

    static void Hold(Vector2 at) => Input.QueueTouch(0, at, TouchPhase.Began);

    static void Release(Vector2 at)
    {
        Input.QueueTouch(0, at, TouchPhase.Moved);
        Input.QueueTouch(0, at, TouchPhase.Ended);
        Touches.Settle();
    }

    int TopScore(Scenes scene) => GameController.instance.persistence.scoreSettings.GetScoreOrCreate(scene.Name()).score;

    [Fact]
    public void UltraJumperFliesOnBoostersLandsScoresAndEnds()
    {
        var sc = Play<UltraJumperSceneController>("ultrajumper", 42);
        var player = sc.player;
        var body = player.GetComponent<Rigidbody>();
        Assert.Equal(5, sc.score);

        // Both boosters: straight up past the starting platform, which lets the player through,
        // then down onto it; the lift-off's fuel comes back.
        Touches.Pinch(centre, 200, 200, 0, 0.4f);
        Assert.True(sc.power < 0.8f);
        Wait(4);
        Assert.Equal(new Vector3(0, 11, -22), player.transform.position);
        Assert.Equal(1f, sc.power);
        Assert.Equal(15, sc.score);

        // A higher flight lands on a solar panel: its layer and the panel.
        Touches.Pinch(centre, 200, 200, 0, 0.6f);
        Wait(4);
        Assert.Equal(31f, player.transform.position.y, 2);
        Assert.Equal(120, sc.score);
        Assert.Equal(1f, sc.energy);

        // One finger on the left half fires the left booster and turns the player round the tree.
        Hold(left);
        Wait(0.3f);
        Assert.True(player.boosters[0].isPlaying);
        Assert.False(player.boosters[1].isPlaying);
        Assert.True(body.angularVelocity.y < 0);
        Release(left);
        Wait(6);
        Assert.NotEqual(0f, player.transform.position.x, 1);

        // Hard landings cost energy until the round ends and keeps its score.
        while (sc.playing && Time.time < 120)
        {
            float energy = sc.energy;
            Touches.Pinch(centre, 200, 200, 0, 1.2f);
            Wait(6);
            Assert.True(sc.energy < energy);
        }
        Assert.False(sc.playing);
        Assert.Equal(sc.score, TopScore(Scenes.UltraJumper));
        NoErrors();
    }

    /// <summary>A finger put on the front of the ring's pillars and swept round the temple's centre.</summary>
    static void Twist(ItzelTempleRingController ring, float degrees)
    {
        Vector2 c = ScreenPoint(Vector3.up), from = ScreenPoint(new Vector3(0, -0.45f, -ring.radius));
        Vector2 to = c + (Vector2)(Quaternion.Euler(0, 0, -degrees) * (Vector3)(from - c));
        Touches.Drag(from, to, 0.5f);
    }

    [Fact]
    public void ItzelTempleTurnsRingsUntilCrystalsChargeAndClearsStages()
    {
        Game.Load("itzeltemple");
        Random.InitState(11);
        Game.Load("itzeltemple");
        Click("ItzelTempleSceneController.Play");
        Wait(3);
        var sc = Find<ItzelTempleSceneController>();
        var crystals = sc.crystals.Where(c => c.gameObject.activeSelf).ToArray();
        Assert.Equal(4, crystals.Length);
        Wait(1.5f);
        Assert.Contains(crystals, c => !c.charged);

        float[] angles = sc.rings.Select(r => r.transform.eulerAngles.y).ToArray();
        Twist(sc.rings[1], -10);
        Assert.Equal(angles[0], sc.rings[0].transform.eulerAngles.y);
        Assert.Equal(angles[2], sc.rings[2].transform.eulerAngles.y);
        Assert.InRange(Mathf.DeltaAngle(angles[1], sc.rings[1].transform.eulerAngles.y), 9f, 10f);
        sc.energy = 0.3f;
        Twist(sc.rings[2], 10);
        Wait(2);
        Assert.Equal(100, sc.score);
        Assert.InRange(sc.energy, 0.7f, 0.8f);
        Assert.False(sc.playing);

        // The doors close and open on a new stage, with the rings set anew.
        angles = sc.rings.Select(r => r.transform.eulerAngles.y).ToArray();
        Wait(2.5f);
        Assert.True(sc.playing);
        Assert.NotEqual(angles, sc.rings.Select(r => r.transform.eulerAngles.y).ToArray());

        Wait(35);
        Assert.False(sc.playing);
        Assert.Equal(100, TopScore(Scenes.ItzelTemple));
        NoErrors();
    }

    [Fact]
    public void WataDojoChargesThrowsAndScoresOnHits()
    {
        var sc = Play<WataDojoSceneController>("watadojo", 1);
        var targets = Object.FindObjectsOfType<WataDojoTargetController>();
        Assert.Equal(3, targets.Length);

        // Held, the star waits in the hand and charges; let go, it flies at the touched target.
        var target = targets.OrderBy(t => t.transform.position.y).First();
        Hold(ScreenPoint(target.transform.position));
        Wait(0.5f);
        var star = Find<WataDojoStarController>();
        Assert.True(star.GetComponent<Rigidbody>().isKinematic);
        Assert.InRange(star.GetComponent<ParticleSystem>().emission.rateOverTime.constant, 9f, 10f);
        Wait(0.5f);
        sc.energy = 0.5f;
        Release(ScreenPoint(target.transform.position));
        Assert.False(star.GetComponent<Rigidbody>().isKinematic);
        Wait(0.5f);
        Assert.Equal(target.transform, star.transform.parent);
        Assert.Equal(100, sc.score);
        Assert.InRange(sc.energy, 0.75f, 0.8f);
        Vector3 panel = target.transform.parent.position;
        Wait(0.5f);
        Assert.Equal(panel, target.transform.parent.position);

        Wait(35);
        Assert.False(sc.playing);
        Assert.Equal(100, TopScore(Scenes.WataDojo));
        NoErrors();
    }

    [Fact]
    public void UltraJumperBoosterPadLaunchesAndSwitchesToggleOnLiftOff()
    {
        var sc = Play<UltraJumperSceneController>("ultrajumper", 42);
        var body = sc.player.GetComponent<Rigidbody>();
        var layer = Object.FindObjectsOfType<UltraJumperTreeLayerController>().First(l => l.transform.position.y == 20);
        float facing = -layer.transform.localEulerAngles.y;
        layer.SpawnPlatform(5, facing);
        layer.SpawnPlatform(3, facing + 180);
        var pad = layer.GetComponentInChildren<UltraJumperBoosterPlatform>();
        var toggle = layer.GetComponentInChildren<UltraJumperSwitchPlatform>();
        bool retracted = toggle.retracted;

        // Up through the pad, which pulls in, then down onto it: it launches at 35.
        Touches.Pinch(centre, 200, 200, 0, 0.4f);
        Assert.NotEqual(retracted, toggle.retracted);
        while (body.velocity.y >= 0) Wait(0.1f);
        float launch = 0;
        for (int i = 0; i < 60; i++, PlayerLoop.Frame()) launch = Mathf.Max(launch, body.velocity.y);
        Assert.InRange(launch, 34f, 35f);
        Assert.Equal(retracted, toggle.retracted);
        NoErrors();
    }

    [Fact]
    public void ItzelCrystalsChargeByTheirKind()
    {
        // The first visit's stages are scripted: the first has one crystal behind two blocks.
        var sc = Play<ItzelTempleSceneController>("itzeltemple", 1);
        var keep = sc.crystals[1];
        var once = sc.crystals[5];
        var dark = sc.crystals[3];
        Assert.Equal(ItzelTempleTargetType.Keep, keep.type);
        foreach (var (crystal, type) in new[] { (once, ItzelTempleTargetType.Once), (dark, ItzelTempleTargetType.Dark) })
        {
            crystal.gameObject.SetActive(true);
            crystal.Setup(type);
        }
        Wait(2);
        Assert.True(once.charged);
        Assert.False(dark.charged);
        Assert.False(keep.charged);

        // Blocks all round the middle ring: the dark crystal lights, the once crystal stays lit.
        sc.rings[1].SetupTutorial(true);
        Wait(2);
        Assert.True(once.charged);
        Assert.True(dark.charged);
        Assert.False(keep.charged);
        Assert.True(sc.playing);
        NoErrors();
    }

    [Fact]
    public void WataDojoWavesGrowHarderAndRoundsStartClean()
    {
        var sc = Play<WataDojoSceneController>("watadojo", 3);
        var first = Object.FindObjectsOfType<WataDojoPanelController>();
        Assert.Empty(Object.FindObjectsOfType<WataDojoLogController>());

        // Later waves bring logs and friendly targets, which give nothing when hit.
        sc.progress = 0.9f;
        Wait(10);
        Assert.DoesNotContain(first, p => p != null);
        Assert.Equal(2, Object.FindObjectsOfType<WataDojoLogController>().Length);
        var friendly = Object.FindObjectsOfType<WataDojoTargetController>().Where(t => t.friendly).ToArray();
        Assert.NotEmpty(friendly);
        Hold(left);
        Wait(0.2f);
        var star = Find<WataDojoStarController>();
        PhysicsMessages.Enter(friendly[0].gameObject, star.gameObject, false, Vector3.forward * 40);
        Assert.Equal(0, sc.score);

        // The round ends with the star still in hand; the next starts with a fresh wave.
        Wait(30);
        Assert.False(sc.playing);
        Release(left);
        Click("WataDojoSceneController.Play");
        Wait(3);
        Assert.True(star == null);
        Assert.Equal(3, Object.FindObjectsOfType<WataDojoPanelController>().Length);
        Hold(left);
        Wait(0.2f);
        Assert.NotNull(Find<WataDojoStarController>());

        // Back mid-round: the round's waves end with the scene.
        Release(left);
        Input.QueueKey(KeyCode.Escape);
        Touches.Settle();
        Wait(10);
        Assert.NotNull(Find<WorldSceneController>());
        NoErrors();
    }
}
