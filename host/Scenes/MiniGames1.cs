// Scene builders of the first mini-games: Whack Germs, Brave Runner, Lilla Balloons, Lunetta Course,
// each with the game menu, energy bar, score label and "+N" prefab of the mini-game base.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Scene builders for the first mini-games. Each scene starts from Game&lt;T&gt;, adds its player,
/// prefabs and triggers, and calls Fill on the controller last.
/// </summary>
static class MiniGames1Scenes
{
    /// <summary>
    /// Shared setup for every mini-game: an AudioSource on the scene object, then the menu, energy
    /// bar, score label and "+N" prefab, all under the canvas.
    /// </summary>
    static T Game<T>(Scenes scene) where T : GameSceneController
    {
        T sc = Builder.Scene<T>(scene);
        Builder.Add<AudioSource>(sc.gameObject);
        Transform ui = Util.FindUI().transform;
        sc.gameMenu = Builder.Fill(Builder.Create("GameMenu", ui, typeof(GameMenuController)).GetComponent<GameMenuController>());
        sc.energyBar = Builder.Fill(Builder.Create("EnergyBar", ui, typeof(EnergyBarController)).GetComponent<EnergyBarController>());
        // Three colours in order: red, yellow, green.
        sc.energyBar.colors = new[] { Color.red, Color.yellow, Color.green };
        sc.scoreLabel = Builder.Create("Score", ui, typeof(Text)).GetComponent<Text>();
        // The "+N" is a prefab built outside the scene, not a child of the canvas.
        sc.plusOnePrefab = Prefab("PlusOne", typeof(RectTransform), typeof(PlusOneController)).GetComponent<PlusOneController>();
        return sc;
    }

    /// <summary>An object outside the scene with its components, for a spawner to instantiate.</summary>
    static GameObject Prefab(string name, params Type[] components)
    {
        GameObject go = PlayerLoop.Prefab(name);
        // Components are added in the order given.
        foreach (Type t in components) Builder.Add(go, t);
        return go;
    }

    /// <summary>
    /// T is appended last, so the other listed components exist on the object before T is added.
    /// The filled T is returned.
    /// </summary>
    static T Prefab<T>(string name, params Type[] components) where T : MonoBehaviour =>
        Builder.Fill(Prefab(name, components.Append(typeof(T)).ToArray()).GetComponent<T>());

    /// <summary>
    /// Sets the local position with z = 0 and returns the same object, so calls can be chained.
    /// </summary>
    static GameObject At(GameObject go, float x, float y)
    {
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// Adds a 2D collider of type T and makes it a trigger. size is read per shape: box and capsule
    /// use it whole, and a circle uses half of x as its radius, so (1.5, 1.5) gives a radius of
    /// 0.75. Any other collider type only gets isTrigger.
    /// </summary>
    static T Trigger<T>(GameObject go, Vector2 size) where T : Collider2D
    {
        T c = Builder.Add<T>(go);
        c.isTrigger = true;
        if (c is BoxCollider2D box) box.size = size;
        if (c is CapsuleCollider2D capsule) capsule.size = size;
        if (c is CircleCollider2D circle) circle.radius = size.x / 2;
        return c;
    }

    [Scene("whackgerms")]
    static void WhackGerms()
    {
        var sc = Game<WhackGermsSceneController>(Scenes.WhackGerms);
        Transform ui = Util.FindUI().transform;
        // Six holes in two rows of three. x = (i % 3 − 1) · 250 gives −250, 0 or 250. y = i / 3 ·
        // 300 − 150 gives −150 for holes 0 to 2 and 150 for holes 3 to 5. For example, hole 4 sits
        // at (0, 150).
        sc.holes = Builder.Children(ui, "Hole", 6, typeof(WhackGermHoleController)).Select((h, i) =>
        {
            var hole = At(h, (i % 3 - 1) * 250, i / 3 * 300 - 150).GetComponent<WhackGermHoleController>();
            hole.plusOne = Builder.Create("plusOne", h.transform, typeof(PlusOneController)).GetComponent<PlusOneController>();
            return Builder.Fill(hole);
        }).ToArray();
        // Hole 1 is the middle hole of the y = −150 row.
        sc.tutorialHole = sc.holes[1];
        // Holds one germ_<hero> sprite name for every Heroes member.
        Builder.Index(Enum.GetNames(typeof(Heroes)).Select(h => "germ_" + h.ToLowerInvariant()).ToArray());
        Object.FindObjectOfType<AssetsIndexController>().sounds = new[] { "whack_1", "whack_2", "whack_3" }.Select(Builder.Art<AudioClip>).ToArray();
        Builder.Fill(sc);
    }

    [Scene("braverunner")]
    static void BraveRunner()
    {
        var sc = Game<BraveRunnerSceneController>(Scenes.BraveRunner);
        // The player starts at (−6, −6), with a gravity scale of 3.
        GameObject player = At(Builder.Create("Player", null, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(BraveRunnerPlayerController)), -6, -6);
        player.tag = Tags.Player.ToString();
        player.GetComponent<Rigidbody2D>().gravityScale = 3;
        var body = player.GetComponent<BoxCollider2D>();
        body.size = new Vector2(1, 2);
        // A box 2 tall offset up by 1 spans y = 0 to 2 locally, so the player's pivot sits at its
        // feet.
        body.offset = new Vector2(0, 1);
        Builder.Create("Hero", player.transform, typeof(Animator));
        sc.player = player.GetComponent<BraveRunnerPlayerController>();

        // Seven blocks side by side from the left edge; each has a hurdle to jump, a bar to slide
        // under, a star up high and a trampoline.
        Transform track = At(Builder.Create("Blocks"), 0, -6).transform;
        // Blocks sit at x = −15 + 7.5 i, giving −15, −7.5, 0, 7.5, 15, 22.5 and 30 on the track at
        // y = −6.
        sc.blocks = Builder.Children(track, "Block", 7, typeof(BraveRunnerBlockController)).Select((b, i) =>
        {
            At(b, -15 + i * 7.5f, 0);
            // The hurdle spans y = 0 to 1 in its block. The bar is 2 tall at 2.5, so it spans 1.5
            // to 3.5.
            Trigger<BoxCollider2D>(At(Builder.Create("Hurdle", b.transform, typeof(SpriteRenderer), typeof(BraveRunnerObstacle)), 0, 0.5f), new Vector2(1, 1));
            Trigger<BoxCollider2D>(At(Builder.Create("Bar", b.transform, typeof(SpriteRenderer), typeof(BraveRunnerObstacle)), 0, 2.5f), new Vector2(1.5f, 2));
            var star = At(Builder.Create("Star", b.transform, typeof(SpriteRenderer), typeof(BraveRunnerObstacle)), 2.5f, 3.5f);
            Trigger<BoxCollider2D>(star, new Vector2(1, 1));
            // The star is marked as a boon. The trampoline, 3 units left of the block's origin, is
            // both a boon and special.
            star.GetComponent<BraveRunnerObstacle>().boon = true;
            var trampoline = At(Builder.Create("Trampoline", b.transform, typeof(SpriteRenderer), typeof(BraveRunnerTrampolineObstacle)), -3, 0.25f);
            Trigger<BoxCollider2D>(trampoline, new Vector2(1.5f, 0.5f));
            var t = trampoline.GetComponent<BraveRunnerTrampolineObstacle>();
            t.boon = t.special = true;
            return b.GetComponent<BraveRunnerBlockController>();
        }).ToArray();
        sc.skyline = Builder.Fill(Builder.Create("Skyline", null, typeof(SpriteRenderer), typeof(BackgroundScrollController)).GetComponent<BackgroundScrollController>());
        sc.sea = Builder.Fill(Builder.Create("Sea", null, typeof(SpriteRenderer), typeof(BackgroundScrollController)).GetComponent<BackgroundScrollController>());
        Builder.Fill(sc);
    }

    [Scene("lillaballoons")]
    static void LillaBalloons()
    {
        var sc = Game<LillaBalloonsSceneController>(Scenes.LillaBalloons);
        GameObject player = Builder.Create("Player", null, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(LillaBalloonsPlayerController));
        player.tag = Tags.Player.ToString();
        var body = player.GetComponent<Rigidbody2D>();
        // No gravity and a drag of 5, so the player slows down quickly once pushing stops.
        body.gravityScale = 0;
        body.drag = 5;
        player.GetComponent<CircleCollider2D>().radius = 1;
        sc.player = Builder.Fill(player.GetComponent<LillaBalloonsPlayerController>());

        // The balloon prefab is filled inside Prefab<T>. The bang and content objects used below
        // are read only after that.
        var balloon = Prefab<LillaBalloonController>("Balloon", typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(CircleCollider2D));
        balloon.GetComponent<CircleCollider2D>().radius = 1;
        balloon.bang.AddComponent<LillaBalloonBangController>();
        Builder.Add<SpriteRenderer>(balloon.bang);
        Builder.Add<AudioSource>(balloon.bang);
        // The bang starts inactive in the prefab.
        balloon.bang.SetActive(false);
        Builder.Add<SpriteRenderer>(balloon.content);
        sc.balloonPrefab = balloon;

        // Friendly balloons that get away at the top cost energy; what falls off the bottom just goes.
        sc.topDestroyer = At(Builder.Create("TopDestroyer", null, typeof(LillaBalloonsDestroyer)), 0, 15).GetComponent<LillaBalloonsDestroyer>();
        // Only the top strip sets notifyMiss; the bottom one keeps the field's default.
        sc.topDestroyer.notifyMiss = true;
        // Both strips are 40 by 2. The top one is at y = 15 and the bottom one at y = −20.
        Trigger<BoxCollider2D>(sc.topDestroyer.gameObject, new Vector2(40, 2));
        Trigger<BoxCollider2D>(At(Builder.Create("BottomDestroyer", null, typeof(LillaBalloonsDestroyer)), 0, -20), new Vector2(40, 2));
        // Four content sprite names go into the index.
        Builder.Index("content_dark", "content_gift_1", "content_gift_2", "content_gift_3");
        Builder.Fill(sc);
    }

    [Scene("lunettacourse")]
    static void LunettaCourse()
    {
        var sc = Game<LunettaCourseSceneController>(Scenes.LunettaCourse);
        GameObject player = Builder.Create("Player", null, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(LunettaCoursePlayerController));
        player.tag = Tags.Player.ToString();
        // No gravity, and a 1.5 by 1 box.
        player.GetComponent<Rigidbody2D>().gravityScale = 0;
        player.GetComponent<BoxCollider2D>().size = new Vector2(1.5f, 1);
        Builder.Create("Hero", player.transform, typeof(Animator), typeof(TrailRenderer));
        var shot = Prefab<LunettaCourseShotController>("Shot", typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(TrailRenderer), typeof(ParticleSystem));
        // Shots have speed 30 and no gravity, with a 1 by 0.5 trigger.
        shot.speed = 30;
        shot.GetComponent<Rigidbody2D>().gravityScale = 0;
        Trigger<BoxCollider2D>(shot.gameObject, new Vector2(1, 0.5f));
        // The player is filled before shotPrefab is set.
        sc.player = Builder.Fill(player.GetComponent<LunettaCoursePlayerController>());
        sc.player.shotPrefab = shot.gameObject;
        sc.bg = Builder.Create("Background", null, typeof(SpriteRenderer)).transform;

        // The ceiling and floor bounce the player back; the destroyer, a strip behind the left edge
        // of the view, removes what has gone past it. All three move with the scene controller,
        // which follows the player.
        Trigger<BoxCollider2D>(At(Builder.Create("Ceiling", sc.transform, typeof(LunettaCourseBouncer)), 0, 11), new Vector2(80, 1));
        // The floor at y = −11 mirrors the ceiling at 11. That leaves 22 units between two strips,
        // each 80 wide.
        Trigger<BoxCollider2D>(At(Builder.Create("Floor", sc.transform, typeof(LunettaCourseBouncer)), 0, -11), new Vector2(80, 1));
        // The destroyer sits 20 units left of the scene controller. 2D trigger callbacks need a
        // Rigidbody2D on at least one side, and a kinematic one is not moved by gravity.
        GameObject destroyer = At(Builder.Create("Destroyer", sc.transform, typeof(LunettaCourseDestroyer), typeof(Rigidbody2D)), -20, 0);
        destroyer.GetComponent<Rigidbody2D>().isKinematic = true;
        Trigger<BoxCollider2D>(destroyer, new Vector2(2, 40));

        // The spawner sits on the scene object, and each enemy prefab below is assigned to one of
        // its fields.
        var spawner = Builder.Add<LunettaCourseEnemySpawner>(sc.gameObject);
        spawner.batPrefab = Prefab<LunettaCourseBatController>("Bat", typeof(SpriteRenderer));
        // The bat gets a 1.5 by 1 trigger and a Puff particle child.
        Trigger<BoxCollider2D>(spawner.batPrefab.gameObject, new Vector2(1.5f, 1));
        Builder.Create("Puff", spawner.batPrefab.transform, typeof(ParticleSystem));
        spawner.shockPrefab = Prefab<LunettaCourseShockCloud>("ShockCloud", typeof(SpriteRenderer));
        Trigger<BoxCollider2D>(spawner.shockPrefab.gameObject, new Vector2(4, 3));
        spawner.boltPrefab = Prefab<LunettaCourseBoltCloud>("BoltCloud", typeof(SpriteRenderer), typeof(AudioSource));
        // The bolt is read from the cloud after Fill. Moved to y = −5 with a trigger 10 tall, it
        // spans local y −10 to 0 below the cloud.
        var bolt = spawner.boltPrefab.bolt;
        At(bolt, 0, -5).AddComponent<LunettaCourseBoltController>();
        Trigger<BoxCollider2D>(bolt, new Vector2(1, 10));
        spawner.blowPrefab = Prefab<LunettaCourseBlowerController>("Blower", typeof(SpriteRenderer));
        Trigger<BoxCollider2D>(spawner.blowPrefab.gameObject, new Vector2(3, 8));
        spawner.thornPrefab = Prefab<LunettaCourseThornController>("Thorns", typeof(SpriteRenderer));
        // The thorns use a capsule 1.5 by 9.6.
        Trigger<CapsuleCollider2D>(spawner.thornPrefab.gameObject, new Vector2(1.5f, 9.6f));
        spawner.coinPrefab = Prefab<LunettaCourseCoinController>("Coin", typeof(SpriteRenderer));
        // The circle's radius is half of 1.5, which is 0.75.
        Trigger<CircleCollider2D>(spawner.coinPrefab.gameObject, new Vector2(1.5f, 1.5f));
        // The scene is filled last, after every field has been set.
        Builder.Fill(sc);
    }
}
