// Scene builders of the world area: the island carousel, the six hero islands with their building
// slots, the hero's house, and the hero panel they share.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

static class WorldScenes
{
	/// <summary>The carousel's islands in the order IslandDetailSceneController.Setup indexes them.</summary>
	static readonly Heroes[] carousel = { Heroes.Wata, Heroes.Lunetta, Heroes.Brave, Heroes.Itzel, Heroes.Ultra, Heroes.Lilla };

	/// <summary>
	/// SpriteRenderer is always added first, then the given scripts in order.
	/// </summary>
	static GameObject Sprite(string name, Transform parent, params Type[] scripts) =>
		Builder.Create(name, parent, new[] { typeof(SpriteRenderer) }.Concat(scripts).ToArray());

	/// <summary>
	/// T is appended after the other types, so the list is SpriteRenderer, the others, then T.
	/// </summary>
	static T Script<T>(string name, Transform parent, params Type[] others) where T : Component =>
		Sprite(name, parent, others.Append(typeof(T)).ToArray()).GetComponent<T>();

	static AlertDialogController Alert() =>
		Builder.Fill(Builder.Create("Alert", Util.FindUI().transform, typeof(AlertDialogController)).GetComponent<AlertDialogController>());

	/// <summary>A hero's panel: three stat rows, each a trait text and a bar inside a 220-wide frame.</summary>
	public static HeroPanelController HeroPanel(Heroes hero, Transform parent)
	{
		var panel = Builder.Create("HeroPanel", parent, typeof(RectTransform), typeof(HeroPanelController)).GetComponent<HeroPanelController>();
		panel.hero = hero;
		// Exactly three stat children, each sized 220 by 30 and filled; ToArray keeps them in
		// creation order.
		panel.stats = Builder.Children(panel.transform, "stat", 3, typeof(RectTransform), typeof(HeroStatController)).Select(s => {
			((RectTransform)s.transform).sizeDelta = new Vector2(220, 30);
			return Builder.Fill(s.GetComponent<HeroStatController>());
		}).ToArray();
		return Builder.Fill(panel);
	}

	/// <summary>The ambient animations of a hero's island.</summary>
	static void Decorations(Heroes hero, Transform parent)
	{
		// Every hero gets waves and a wave fade; the switch adds the hero's extras, and a hero
		// without a case gets only these two.
		Sprite("waves", parent, typeof(IslandWavesController));
		Sprite("wavesFade", parent, typeof(IslandWavesFadeController));
		switch (hero) {
		case Heroes.Brave:
			Sprite("aerial", parent, typeof(IslandBraveAerialController));
			// The blades are a child of the helicopter sprite, so they follow it.
			Sprite("blades", Sprite("helicopter", parent, typeof(IslandBraveHelicopterController)).transform, typeof(HelicopterBladesController));
			break;
		case Heroes.Lilla:
			var grandma = Builder.Create("grandmaRoot", parent, typeof(Animator), typeof(GrandmaRootController));
			// The grandma's animator is put into its Idle state at build time, with the leaves
			// parented under her.
			grandma.GetComponent<Animator>().Play("Idle");
			Builder.Create("leaves", grandma.transform, typeof(ParticleSystem));
			break;
		case Heroes.Lunetta:
			Sprite("broom", parent, typeof(TrailRenderer), typeof(IslandLunettaBroomController));
			Sprite("lamp", parent, typeof(IslandLunettaLampController));
			Sprite("mobius", parent, typeof(TrailRenderer), typeof(IslandLunettaMobiusController));
			Sprite("moon", parent, typeof(IslandLunettaMoonController));
			Sprite("rainbow", parent, typeof(IslandLunettaRainbowController));
			break;
		case Heroes.Wata:
			Builder.Fill(Script<IslandWataKiteController>("kite", parent));
			break;
		case Heroes.Ultra:
			var bolt = Script<IslandUltraBoltController>("bolt", parent);
			// Two bolt sprites from the art and two glow children go to the bolt.
			bolt.boltSprites = new[] { Builder.Art<Sprite>("bolt_1"), Builder.Art<Sprite>("bolt_2") };
			bolt.glows = Builder.Children(bolt.transform, "glow", 2, typeof(SpriteRenderer));
			Builder.Fill(Script<IslandUltraBusController>("bus", parent));
			var city = Script<IslandUltraController>("city", parent);
			city.lights = Builder.Children(city.transform, "light", 3, typeof(SpriteRenderer));
			city.solars = Builder.Children(city.transform, "solar", 2, typeof(SpriteRenderer));
			// The neon trail gets three waypoints, symmetric about x = 0.
			Script<IslandUltraNeonController>("neon", parent, typeof(TrailRenderer)).waypoints = new[] { new Vector2(-6, 1), new Vector2(0, 3), new Vector2(6, 1) };
			break;
		case Heroes.Itzel:
			Sprite("lake", parent, typeof(IslandItzelLakeController));
			Script<IslandItzelPalmController>("palm", parent).oscillation = 5;
			break;
		}
	}

	[Scene("islanddetail")]
	static void IslandDetail()
	{
		var scene = Builder.Scene<IslandDetailSceneController>(Scenes.IslandDetail);
		scene.prevScene = Scenes.World;
		Builder.Add<SceneSwipeController>(scene.gameObject);
		// Two sea layers, each with offset 0.5 and duration 4.
		scene.seas = Builder.Children(null, "sea", 2, typeof(SpriteRenderer), typeof(IslandSeaMoveController)).Select(s => {
			var sea = s.GetComponent<IslandSeaMoveController>();
			sea.offset = 0.5f;
			sea.duration = 4;
			return sea;
		}).ToArray();
		// One island per carousel hero, in carousel order. Each is placed at x = island.right,
		// read before Fill, and gets its hero panel and decorations as children.
		scene.islands = carousel.Select(hero => {
			var island = Script<IslandSlideController>("island_" + hero.Name(), null);
			island.transform.position = new Vector3(island.right, 0, 0);
			HeroPanel(hero, island.transform);
			Decorations(hero, island.transform);
			return Builder.Fill(island);
		}).ToArray();
		Transform ui = Util.FindUI().transform;
		scene.prev = (RectTransform)Builder.Create("Prev", ui, typeof(Button)).transform;
		scene.next = (RectTransform)Builder.Create("Next", ui, typeof(Button)).transform;
		// The tutorial hand goes on the UI next to the prev and next buttons.
		Builder.Create("Hand", ui, typeof(TutorialHandController));
		Builder.Fill(scene);
	}

	/// <summary>
	/// Each island scene pairs one hero with its scene id.
	/// </summary>
	[Scene("capitalisland")] static void CapitalIsland() => Island(Heroes.Brave, Scenes.CapitalIsland);
	[Scene("enchantedwoods")] static void EnchantedWoods() => Island(Heroes.Lilla, Scenes.EnchantedWoods);
	[Scene("silvania")] static void Silvania() => Island(Heroes.Lunetta, Scenes.Silvania);
	[Scene("kootakka")] static void Kootakka() => Island(Heroes.Wata, Scenes.Kootakka);
	[Scene("omicron")] static void Omicron() => Island(Heroes.Ultra, Scenes.Omicron);
	[Scene("isladorada")] static void IslaDorada() => Island(Heroes.Itzel, Scenes.IslaDorada);

	/// <summary>A building: its sprite, the script that opens its scene, and its label on a holder.</summary>
	static GameObject Building(GameObject go, Type script, Scenes target)
	{
		Builder.Add<SpriteRenderer>(go);
		// The script is added by type and cast, so it must derive from BuildingController, or the
		// cast throws InvalidCastException.
		var building = (BuildingController)Builder.Add(go, script);
		building.targetScene = target;
		// The label image sits under its own RectTransform holder rather than directly on the
		// building.
		Transform holder = Builder.Create("labelHolder", go.transform, typeof(RectTransform)).transform;
		building.label = Builder.Create("label", holder, typeof(Image)).GetComponent<Image>();
		return go;
	}

	/// <summary>A hero's island: the house, four building slots (0 and 1 on the ground, 2 and 3 closer) and the
	/// studios' prefabs in the assets index, named after their building type. Blood sampling has no scene
	/// of its own: its building opens the hospital.</summary>
	static void Island(Heroes hero, Scenes id)
	{
		var scene = Builder.Scene<IslandSceneController>(id);
		scene.prevScene = Scenes.IslandDetail;
		// Every BuildingType except the one that Enum.GetValues lists first (the lowest value)
		// becomes a prefab named after it. Each gets a CustomBuildingController opening that
		// type's scene, and the array keeps enum order.
		Util.FindAssetsIndex().prefabs = Enum.GetValues(typeof(BuildingType)).Cast<BuildingType>().Skip(1)
			.Select(t => Building(PlayerLoop.Prefab(t.Name()), typeof(CustomBuildingController), t.GetScene()))
			.ToArray();
		// One construction-site prefab and one work-in-progress prefab are shared by all four
		// slots.
		GameObject site = PlayerLoop.Prefab("constructionSite");
		Builder.Add<SpriteRenderer>(site);
		Builder.Add<ConstructionSiteController>(site);
		GameObject wip = PlayerLoop.Prefab("workInProgress");
		Builder.Add<SpriteRenderer>(wip);
		Builder.Create("dust", wip.transform, typeof(ParticleSystem));
		scene.slots = Enumerable.Range(0, 4).Select(i => {
			var slot = Builder.Create("slot" + i, null, typeof(BuildingSlotController)).GetComponent<BuildingSlotController>();
			slot.slotId = i;
			slot.constructionSitePrefab = site;
			slot.workInProgressPrefab = wip;
			// Even slots go left (x −5) and odd slots right (x 5); slots 0 and 1 sit at y 1, slots
			// 2 and 3 at y −3. So slot 3 is at (5, −3).
			slot.transform.position = new Vector3(i % 2 == 0 ? -5 : 5, i < 2 ? 1 : -3, 0);
			return slot;
		}).ToArray();
		// The house uses the base BuildingController, opens the House scene and is placed at (0.3,
		// −1.2).
		Building(Builder.Create("house"), typeof(BuildingController), Scenes.House).transform.position = new Vector3(0.3f, -1.2f, 0);
		scene.alert = Alert();
		// Here the decorations have no parent, unlike the carousel, where they hang under each
		// island.
		Decorations(hero, null);
		var chibi = Builder.Create("chibi_" + hero.Name(), null, typeof(Animator), typeof(IslandChibiHeroController)).GetComponent<IslandChibiHeroController>();
		// The chibi walks between three points along the bottom, the middle one slightly lower.
		chibi.waypoints = new[] { new Vector2(-4, -4), new Vector2(0, -4.5f), new Vector2(4, -4) };
		Builder.Create("sparkles", chibi.transform, typeof(ParticleSystem));
		Builder.Fill(scene);
	}

	/// <summary>The hero's house: the book (album), the scroll (gallery) and the board (healthy activities),
	/// their tinted labels, creaks and the locked-album alert.</summary>
	[Scene("house")]
	static void House()
	{
		var scene = Builder.Scene<HouseSceneController>(Scenes.House);
		Builder.Add<AudioSource>(scene.gameObject);
		// Range(1, 3) yields 1, 2 and 3, loading creak_1 to creak_3.
		scene.creaks = Enumerable.Range(1, 3).Select(i => Builder.Art<AudioClip>("creak_" + i)).ToArray();
		Transform ui = Util.FindUI().transform;
		// The labels follow the order book, scroll, board.
		scene.labels = new[] { "bookLabel", "scrollLabel", "boardLabel" }.Select(n => Builder.Create(n, ui, typeof(Image)).GetComponent<Image>()).ToArray();
		scene.alert = Alert();
		Sprite("book", null, typeof(BookController)).transform.position = new Vector3(1, -4.85f, 0);
		// The scroll is a bare sprite with no script of its own.
		Sprite("scroll", null).transform.position = new Vector3(-9.1f, 0, 0);
		Sprite("board", null, typeof(HeroPanelColorizer)).transform.position = new Vector3(9.1f, -1, 0);
		Builder.Fill(scene);
	}
}
