// Mini-games I: Whack Germs, Brave Runner, Lilla Balloons, Lunetta Course, and the round, menu and
// top score of their common base.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// Plays the mini-games from fixed Random seeds so that holes, blocks and spawns repeat from run to
/// run, and checks score, energy, vibration count and the saved top score. Play loads a scene, ends
/// the tutorial, presses Play and waits 2.6 s before asserting that the round is running. Until
/// polls a condition in 0.1 s steps up to a limit, Touch sends a physics enter message between two
/// objects so hits are tested without steering the player, and Top reads the saved best score of a
/// scene. Energy changes are asserted as exact amounts, for example an owl costs 0.5 while a germ
/// adds 0.03 and scores 100.
/// </summary>
public class MiniGames1Tests : GameTest
{
    /// <summary>Loads the game, ends the owl's tutorial, presses Play and waits for the round to start.</summary>
    static T Play<T>(string scene, int seed) where T : GameSceneController
    {
        Game.Load(scene);
        // Seeded after the load and before Play, so the round's random draws follow the seed.
        Random.InitState(seed);
        Click("TutorialController.StopTutorial");
        Click(typeof(T).Name + ".Play");
        Wait(2.6f);
        var sc = Find<T>();
        Assert.True(sc.playing);
        return sc;
    }

    static bool Until(Func<bool> done, float seconds = 30)
    {
        for (float t = 0; t < seconds && !done(); t += 0.1f) Wait(0.1f);
        // Checked once more after the loop, so a condition that turns true on the last step still
        // counts.
        return done();
    }

    static int Top(string scene) => GameController.instance.persistence.scoreSettings.GetScoreOrCreate(scene).score;

    /// <summary>
    /// The flag chooses a trigger or a collision message; balloons are tested with collisions.
    /// </summary>
    static void Touch(Component a, Component b, bool trigger = true) => PhysicsMessages.Enter(a.gameObject, b.gameObject, trigger, Vector3.zero);

    /// <summary>
    /// Null when no such object exists.
    /// </summary>
    static T Spawned<T>() where T : Component => Object.FindObjectsOfType<T>().FirstOrDefault();

    [Fact]
    public void WhackGermsScoresHitsCostsOwlAndMissesAndSavesTopScore()
    {
        var sc = Play<WhackGermsSceneController>("whackgerms", 3);
        Assert.True(Until(() => sc.energy < 1));
        // The first drop in energy must be 0.1, down to 0.9.
        Assert.Equal(0.9f, sc.energy, 3);

        WhackGermHoleController owl = null, germ = null;
        Assert.True(Until(() => (owl = sc.holes.FirstOrDefault(h => h.showing && h.friendly)) != null));
        float energy = sc.energy;
        int vibrations = Handheld.vibrations;
        // A friendly owl costs 0.5 energy and one vibration, and scores nothing.
        owl.Hit();
        Assert.Equal(energy - 0.5f, sc.energy, 3);
        Assert.Equal(vibrations + 1, Handheld.vibrations);
        Assert.Equal(0, sc.score);

        Assert.True(Until(() => (germ = sc.holes.FirstOrDefault(h => h.showing && !h.friendly)) != null));
        energy = sc.energy;
        germ.Hit();
        Assert.Equal(100, sc.score);
        Assert.Equal(energy + 0.03f, sc.energy, 3);

        // The round may take up to 60 s to end; the menu with the record shows 1 s later.
        Assert.True(Until(() => !sc.playing, 60));
        Assert.Equal(100, Top("whackgerms"));
        Wait(1);
        Assert.True(sc.gameMenu.visible);
        Assert.Equal("Record: 100", sc.gameMenu.topScore.text);
        NoErrors();
    }

    [Fact]
    public void LowerScoreKeepsTopScoreAndBackKeyLeavesGame()
    {
        // Opened from a blood-sampling studio, whose building opens the hospital.
        GameController.instance.studio = new CustomStudioDescriptor(new BuildingSlotDataBackend { buildingType = (int)BuildingType.BloodSampling });
        var sc = Play<WhackGermsSceneController>("whackgerms", 3);
        Assert.True(Until(() => sc.holes.Any(h => h.showing && !h.friendly)));
        sc.holes.First(h => h.showing && !h.friendly).Hit();
        Assert.True(Until(() => !sc.playing, 60));
        Wait(1.5f);

        // A second round with no hits scores 0, and the top score stays at 100.
        Click("WhackGermsSceneController.Play");
        Wait(2.6f);
        Assert.True(sc.playing);
        Assert.Equal(0, sc.score);
        Assert.True(Until(() => !sc.playing, 60));
        Assert.Equal(100, Top("whackgerms"));

        Input.QueueKey(KeyCode.Escape);
        Touches.Settle();
        Wait(1.5f);
        Assert.Equal("hospital", SceneManager.GetActiveScene().name);
        NoErrors();
    }

    [Fact]
    public void OwlsKeepComingAfterOneHides()
    {
        var sc = Play<WhackGermsSceneController>("whackgerms", 3);
        WhackGermHoleController first = null;
        Assert.True(Until(() => (first = sc.holes.FirstOrDefault(h => h.showing && h.friendly)) != null));
        // Waits for the first owl to go back down before watching for another.
        Assert.True(Until(() => !first.showing));
        // Another owl comes up while the first one's hole is still down.
        Assert.True(Until(() => first.showing || sc.holes.Any(h => h.showing && h.friendly)));
        Assert.False(first.showing);
    }

    [Fact]
    public void BraveRunnerScrollsJumpsSlidesAndScoresHitsAndBoons()
    {
        var sc = Play<BraveRunnerSceneController>("braverunner", 1);
        var player = sc.player;
        var body = player.GetComponent<Rigidbody2D>();
        var first = sc.blocks.Select(b => b.config).ToArray();
        float energy = sc.energy;
        Wait(0.5f);
        // 0.005 energy lost in 0.5 s, a drain of 0.01 per second.
        Assert.Equal(energy - 0.005f, sc.energy, 4);
        Wait(3);
        // Within 3 s, at least one block has a config that was not there at the start.
        Assert.Contains(sc.blocks, b => !first.Contains(b.config));

        // A tap lifts the runner above -5, and it is back at ground height -6 a second later.
        Touches.Tap(new Vector2(500, 400));
        Wait(0.2f);
        Assert.True(player.transform.position.y > -5);
        Wait(1);
        Assert.Equal(-6, player.transform.position.y, 3);
        // A downward drag halves the collider height from 2 to 1, and it is back at 2 after 1.1 s.
        Touches.Drag(new Vector2(500, 400), new Vector2(500, 200), 0.2f);
        Assert.Equal(1, player.GetComponent<BoxCollider2D>().size.y);
        Wait(1.1f);
        Assert.Equal(2, player.GetComponent<BoxCollider2D>().size.y);

        Transform block = sc.blocks[0].transform;
        energy = sc.energy;
        int vibrations = Handheld.vibrations;
        // A hurdle costs 0.25 energy and a vibration and spawns a PlusOne clone; a star adds 100.
        Touch(player, block.Find("Hurdle"));
        Assert.Equal(energy - 0.25f, sc.energy, 3);
        Assert.Equal(vibrations + 1, Handheld.vibrations);
        Assert.Contains(Object.FindObjectsOfType<PlusOneController>(), p => p.name == "PlusOne(Clone)");
        int score = sc.score;
        Touch(player, block.Find("Star"));
        Assert.Equal(score + 100, sc.score);

        // The trampoline bounces only a runner coming down onto it.
        Touch(player, block.Find("Trampoline"));
        // Touching the trampoline while not falling leaves the vertical speed at 0.
        Assert.Equal(0, body.velocity.y);
        Touches.Tap(new Vector2(500, 400));
        Assert.True(Until(() => player.Falling(), 2));
        Touch(player, block.Find("Trampoline"));
        Assert.Equal(player.superJumpSpeed, body.velocity.y);

        // Together with the first hurdle and the running drain, five hurdles at 0.25 each cost
        // more than the full energy of 1, so the round ends.
        for (int i = 0; i < 4; i++) Touch(player, block.Find("Hurdle"));
        Wait(0.1f);
        Assert.False(sc.playing);
        Assert.Equal(sc.score, Top("braverunner"));
        Assert.InRange(sc.progress, 1, 4);
        NoErrors();
    }

    [Fact]
    public void LillaBalloonsFollowFingerScoreCureHarmAndMiss()
    {
        var sc = Play<LillaBalloonsSceneController>("lillaballoons", 2);
        var player = sc.player;
        // Holding a finger at x 800 for 2 s draws the player right, past x 5.
        Touches.Drag(new Vector2(800, 384), new Vector2(800, 384), 2);
        Assert.True(player.transform.position.x > 5, player.transform.position.ToString());

        // Balloons as the waves make them, of the kind wanted.
        LillaBalloonController Balloon(bool friendly, bool content)
        {
            // Placed out of view, at (-10, -15), and set up with timing 1.
            var b = Object.Instantiate(sc.balloonPrefab, new Vector3(-10, -15, 0), Quaternion.identity, sc.transform);
            b.friendly = friendly;
            b.hasContent = content;
            b.timing = 1;
            b.Setup();
            return b;
        }

        var plain = Balloon(true, false);
        int score = sc.score;
        float energy = sc.energy;
        Touch(plain, player, false);
        // A plain friendly balloon scores 5 and adds 0.02 energy, capped at 1.
        Assert.Equal(score + 5, sc.score);
        Assert.Equal(Mathf.Min(1, energy + 0.02f), sc.energy, 3);

        var dark = Balloon(false, false);
        energy = sc.energy;
        int vibrations = Handheld.vibrations;
        Touch(dark, player, false);
        // A dark balloon costs 0.5 and a vibration, and 0.6 s later the player has shrunk to 2/3
        // scale.
        Assert.Equal(energy - 0.5f, sc.energy, 3);
        Assert.Equal(vibrations + 1, Handheld.vibrations);
        Wait(0.6f);
        Assert.Equal(2 / 3f, player.transform.localScale.x, 2);
        var gift = Balloon(true, true);
        score = sc.score;
        energy = sc.energy;
        Touch(gift, player, false);
        // A gift scores 100, adds 0.1 and brings the scale back to 1.
        Assert.Equal(score + 100, sc.score);
        Assert.Equal(energy + 0.1f, sc.energy, 3);
        Wait(0.6f);
        Assert.Equal(1, player.transform.localScale.x, 2);

        // A friendly balloon that gets away costs energy, three times as much with content; a dark one costs nothing.
        foreach (var (friendly, content, cost) in new[] { (true, false, 0.05f), (true, true, 0.15f), (false, false, 0f) })
        {
            var b = Balloon(friendly, content);
            float before = sc.energy;
            Touch(sc.topDestroyer, b);
            Assert.Equal(before - cost, sc.energy, 3);
        }

        // Up to 200 s for the round to run out.
        Assert.True(Until(() => !sc.playing, 200));
        Assert.Equal(sc.score, Top("lillaballoons"));
        NoErrors();
    }

    [Fact]
    public void LunettaCourseLiftsShootsScoresAndCostsEnergy()
    {
        var sc = Play<LunettaCourseSceneController>("lunettacourse", 4);
        var player = sc.player;
        var body = player.GetComponent<Rigidbody2D>();
        float vy = body.velocity.y;
        Touches.Drag(new Vector2(500, 400), new Vector2(500, 400), 0.5f);
        // Holding a finger for 0.5 s raises the upward speed by more than 2.
        Assert.True(body.velocity.y > vy + 2);

        Click("LunettaCourseEnemySpawner.SpawnBats", "1");
        // A pinch fires exactly one shot, and the shot hitting a bat scores 25.
        Touches.Pinch(new Vector2(500, 400), 50, 50, 0, 0.2f);
        Assert.Single(Object.FindObjectsOfType<LunettaCourseShotController>());
        Touch(Spawned<LunettaCourseBatController>(), Spawned<LunettaCourseShotController>());
        Assert.Equal(25, sc.score);

        float energy = sc.energy;
        Click("LunettaCourseEnemySpawner.SpawnGateThorns", "0.5");
        Touch(player, Spawned<LunettaCourseThornController>());
        Assert.Equal(energy - 0.1f, sc.energy, 3);
        energy = sc.energy;
        vy = body.velocity.y;
        Touch(player, sc.transform.Find("Floor"));
        // The floor costs the landing speed over 50: a speed of -10 costs 0.2.
        Assert.Equal(energy - Mathf.Abs(vy) / 50, sc.energy, 3);

        // Coin spawns are retried until one appears, since a single call need not place one.
        Assert.True(Until(() => { Click("LunettaCourseEnemySpawner.SpawnCoins"); return Spawned<LunettaCourseCoinController>() != null; }));
        energy = sc.energy;
        Touch(player, Spawned<LunettaCourseCoinController>());
        // The coin brings the score from 25 to 125 and adds 0.15 energy, capped at 1.
        Assert.Equal(125, sc.score);
        Assert.Equal(Mathf.Min(1, energy + 0.15f), sc.energy, 3);

        // A bolt cloud that the destroyer passes goes whole, and nothing strikes with its bolt.
        var cloud = Object.Instantiate(sc.GetComponent<LunettaCourseEnemySpawner>().boltPrefab, sc.transform.Find("Destroyer").position, Quaternion.identity);
        Wait(3);
        Assert.True(cloud == null);

        // Held under a bolt cloud, the player is struck again at the cloud's next strike.
        player.speed = body.gravityScale = 0;
        body.velocity = Vector2.zero;
        Object.Instantiate(sc.GetComponent<LunettaCourseEnemySpawner>().boltPrefab, player.transform.position + new Vector3(0, 8), Quaternion.identity);
        sc.energy = 1;
        Wait(3);
        Assert.Equal(0f, sc.energy, 3);

        Assert.True(Until(() => !sc.playing, 120));
        Assert.Equal(125, Top("lunettacourse"));
        // The round's spawn loops end with it.
        Object.FindObjectsOfType<LunettaCourseBatController>().ToList().ForEach(b => Object.Destroy(b.gameObject));
        Wait(0.1f);
        // Bats destroyed after the round ends must not be replaced within 20 s.
        Assert.False(Until(() => Spawned<LunettaCourseBatController>() != null, 20));
        NoErrors();
    }

    [Fact]
    public void FishBoneRowIsAngledOrShortenedNeverBoth()
    {
        Game.Load("lunettacourse");
        Random.InitState(5);
        // Twenty rows at progress 0.5 from seed 5, enough to yield both lengths.
        for (int i = 0; i < 20; i++) Click("LunettaCourseEnemySpawner.SpawnFishBoneThorns", "0.5");
        var thorns = Object.FindObjectsOfType<LunettaCourseThornController>();
        Assert.Contains(thorns, t => t.length == 2);
        Assert.Contains(thorns, t => t.length == 1);
        // Progress 0.5 gives rows of 2: an angled row keeps both, a flat one loses one.
        foreach (var t in thorns)
            Assert.Equal(Mathf.Abs(Mathf.DeltaAngle(0, t.transform.localEulerAngles.z)) > 1 ? 2 : 1, t.length);
    }
}
