// World jobs: the island carousel, a hero island's building slots, the house and the hero panel.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class WorldTests : GameTest
{
	/// <summary>
	/// Builds a slot in memory only; wip and demo default to false. Nothing is persisted until
	/// Save.
	/// </summary>
	static BuildingSlotDataBackend Slot(int id, BuildingType type, int customer, bool wip = false, bool demo = false) =>
		new BuildingSlotDataBackend { slotId = id, buildingType = (int)type, customerId = customer, workInProgress = wip, demo = demo };

	/// <summary>
	/// Appends to the live slot list. It has to run before the island scene loads for the island to
	/// see the slots.
	/// </summary>
	static void Save(params BuildingSlotDataBackend[] slots) =>
		GameController.instance.persistence.buildingSlotSettings.buildingSlots.AddRange(slots);

	/// <summary>
	/// includeInactive is true so a hidden in-progress building is still found. It returns null
	/// when the slot has no such child.
	/// </summary>
	static T In<T>(BuildingSlotController slot) where T : Component => slot.GetComponentInChildren<T>(true);

	/// <summary>
	/// The centred island is the one within 0.01 of x = 0. Single throws if none or two are
	/// centred, so call it only after the carousel has settled.
	/// </summary>
	static HeroPanelController Shown() =>
		Find<IslandDetailSceneController>().islands.Single(i => Mathf.Abs(i.transform.position.x) < 0.01f).GetComponentInChildren<HeroPanelController>();

	static string[] Traits(HeroPanelController panel) => panel.stats.Select(s => s.trait.text).ToArray();

	/// <summary>
	/// Localises keys stat_&lt;hero&gt;.1 to .3 in order, matching the panel's three trait texts.
	/// </summary>
	static string[] Stats(Heroes hero) => Enumerable.Range(1, 3).Select(i => ("stat_" + hero.Name() + "." + i).Localize()).ToArray();

	[Fact]
	public void CarouselOpensOnTheMapsIslandMovesRoundAndOpensTheTappedIsland()
	{
		Game.Load("world");
		Click("WorldSceneController.GoToIslandLilla");
		Wait(1.1f);
		Click("TutorialController.StopTutorial");
		Assert.Equal(Heroes.Lilla, Shown().hero);
		Assert.Equal(Stats(Heroes.Lilla), Traits(Shown()));

		// Two GoToNext clicks from Lilla reach Wata. A right-to-left drag moves one island on to
		// Lunetta, and a left-to-right drag moves back.
		Click("IslandDetailSceneController.GoToNext");
		Click("IslandDetailSceneController.GoToNext");
		Wait(1.1f);
		Assert.Equal(Heroes.Wata, Shown().hero);
		Assert.Equal(Stats(Heroes.Wata), Traits(Shown()));
		Touches.Drag(new Vector2(800, 400), new Vector2(300, 400), 0.3f);
		Wait(1.1f);
		Assert.Equal(Heroes.Lunetta, Shown().hero);
		Assert.Equal(Stats(Heroes.Lunetta), Traits(Shown()));
		Touches.Drag(new Vector2(300, 400), new Vector2(800, 400), 0.3f);
		Wait(1.1f);
		Assert.Equal(Heroes.Wata, Shown().hero);

		Click("IslandDetailSceneController.GoToIslandWata");
		Wait(1.1f);
		Assert.Equal(Heroes.Wata, GameController.instance.hero);
		Assert.Equal("kootakka", SceneManager.GetActiveScene().name);
		NoErrors();
	}

	[Fact]
	public void HeroIslandBuildsDemolishesAndOpensItsSlots()
	{
		// Slot 1 is in progress, and slot 3 is left unsaved so it shows a construction site.
		Save(Slot(0, BuildingType.Dentist, 252), Slot(1, BuildingType.Hospital, 301, wip: true), Slot(2, BuildingType.Pediatrician, 999));
		Game.Load("capitalisland");
		Click("TutorialController.StopTutorial");
		var island = Find<IslandSceneController>();
		var slots = island.slots;
		var saved = GameController.instance.persistence.buildingSlotSettings;
		Wait(0.5f);
		Assert.Equal("dentist(Clone)", In<CustomBuildingController>(slots[0]).name);
		Assert.NotNull(In<ConstructionSiteController>(slots[3]));
		Assert.False(In<CustomBuildingController>(slots[1]).gameObject.activeSelf);
		Assert.Contains(slots[1].transform.Cast<Transform>(), t => t.name == "workInProgress(Clone)");
		// The expired-studio alert comes with slot 2's customer 999. After the wait, that slot is
		// cleared to customerId -1 and shows a construction site.
		Assert.True(island.alert.visible);
		Assert.Equal("alert_studioExpired".Localize(), island.alert.text.text);

		Wait(6.5f);
		// When work ends, the in-progress marker is removed, the building is shown as the slot's
		// only child, and workInProgress is saved as false.
		Assert.True(In<CustomBuildingController>(slots[1]).gameObject.activeSelf);
		Assert.Equal(1, slots[1].transform.childCount);
		Assert.False(saved.GetBuildingSlotOrCreate(1).workInProgress);
		Assert.NotNull(In<ConstructionSiteController>(slots[2]));
		Assert.Equal(-1, saved.GetBuildingSlotOrCreate(2).customerId);
		Click("AlertDialogController.Disappear");

		In<CustomBuildingController>(slots[0]).OnLongClick();
		Assert.Equal("alert_demolishStudio".Localize(), island.alert.text.text);
		Assert.True(island.alert.confirmButton.activeSelf);
		Click("IslandSceneController.DemolishStudio");
		Wait(6.5f);
		Assert.Null(In<CustomBuildingController>(slots[0]));
		Assert.NotNull(In<ConstructionSiteController>(slots[0]));
		// Loading settings from storage confirms the demolition was saved, not just shown.
		Assert.False(SettingsMethods.Load<BuildingSlotSettingsBackend>().GetBuildingSlotOrCreate(0).Occupied());

		In<CustomBuildingController>(slots[1]).OnClick();
		Wait(1.1f);
		Assert.Equal(301, GameController.instance.studio.customerId);
		Assert.True(Requested("hospital"));

		Game.Load("capitalisland");
		// Tapping an empty site records the slot id and requests the totem scene.
		In<ConstructionSiteController>(Find<IslandSceneController>().slots[3]).OnClick();
		Wait(3f);
		Assert.Equal(3, GameController.instance.islandCurrentSlotId);
		Assert.True(Requested("totem"));
	}

	[Fact]
	public void DemoStudiosExpireByTheDayAndAFailedFetchDemolishesNothing()
	{
		int today = DateTime.Today.Day % 10;
		// On day 3, slot 0 gets customer 21 and slot 1 gets 34. The test expects the first demo
		// studio to stay and the second to be removed.
		Save(Slot(0, BuildingType.Dentist, 20 + (today + 8) % 10, demo: true),
			Slot(1, BuildingType.Hospital, 30 + (today + 1) % 10, demo: true),
			Slot(2, BuildingType.Pediatrician, 999));
		// Offline, slot 2's fetch fails, yet it keeps its building and no alert appears.
		Game.Offline();
		Game.Load("omicron");
		Wait(7f);
		var slots = Find<IslandSceneController>().slots;
		Assert.NotNull(In<CustomBuildingController>(slots[0]));
		Assert.Null(In<CustomBuildingController>(slots[1]));
		Assert.NotNull(In<CustomBuildingController>(slots[2]));
		Assert.False(Find<IslandSceneController>().alert.visible);
	}

	[Fact]
	public void HouseBookOpensTheAlbumOnlyWithAStudioScrollAndBoardOpenTheirScenes()
	{
		Game.Load("kootakka");
		Game.Load("house");
		Click("TutorialController.StopTutorial");
		Click("HouseSceneController.OnBookClick");
		Wait(1.1f);
		// Without any saved studio, the book shows the album-locked alert and stays in the house.
		// Once a slot is saved, the book requests the album.
		var alert = Find<HouseSceneController>().alert;
		Assert.True(alert.visible);
		Assert.Equal("alert_albumLocked".Localize(), alert.text.text);
		Assert.Equal("house", SceneManager.GetActiveScene().name);
		Click("AlertDialogController.Disappear");

		Click("HouseSceneController.OnScrollClick");
		Wait(1.1f);
		Assert.True(Requested("gallery"));
		Game.Load("house");
		Click("HouseSceneController.OnBoardClick");
		Wait(1.1f);
		Assert.True(Requested("healthyactivities"));

		Save(Slot(5, BuildingType.VaccineCenter, 58));
		Game.Load("house");
		Click("HouseSceneController.OnBookClick");
		Wait(3f);
		Assert.True(Requested("album"));
	}

	[Fact]
	public void HeroPanelShowsTheHerosStatsAndIncreaseLevelsUpAndSaves()
	{
		GameController.instance.selectedHeroIsland = Heroes.Lunetta;
		Game.Load("islanddetail");
		var panel = Shown();
		Assert.Equal(Stats(Heroes.Lunetta), Traits(panel));
		// Lunetta's three bars start at widths 140, 160 and 180 after rounding.
		Assert.Equal(new[] { 140f, 160f, 180f }, panel.stats.Select(s => Mathf.Round(s.bar.rectTransform.sizeDelta.x)));
		int levelUps = 0;
		panel.stats[2].onLevelUp += () => levelUps++;
		panel.IncreaseStat(2);
		Wait(3.1f);
		Assert.Equal(1, levelUps);
		// One IncreaseStat on stat 2 fires one level-up and leaves a 100-wide bar. Progress 0.5 at
		// level 1 is saved.
		Assert.Equal(100f, panel.stats[2].bar.rectTransform.sizeDelta.x, 1);

		Restart("world");
		var saved = GameController.instance.persistence.heroStatSettings.stats.Single(s => s.heroKey == (int)Heroes.Lunetta && s.statIndex == 2);
		Assert.Equal(0.5f, saved.progress, 3);
		Assert.Equal(1, saved.level);
		NoErrors();
	}

	[Fact]
	public void StatLevelsUpOnlyWhenTheBarFillsAndShowsLevelsFromTwo()
	{
		Game.Load("islanddetail");
		var panel = Shown();
		var stat = panel.stats[0];
		int levelUps = 0;
		stat.onLevelUp += () => levelUps++;
		panel.IncreaseStat(0);
		Wait(3.1f);
		// After the first increase, the trait text still shows no level number.
		Assert.Equal(Stats(panel.hero)[0], stat.trait.text);
		panel.IncreaseStat(0);
		Wait(3.1f);
		Assert.Equal(2, levelUps);
		// The second increase brings the level-ups to 2 and adds " 2" to the trait, with progress
		// at 1/3.
		Assert.Equal(Stats(panel.hero)[0] + " 2", stat.trait.text);
		Assert.Equal(1f / 3, stat.progress, 3);
		panel.IncreaseStat(0);
		Wait(3.1f);
		// The third increase fires no level-up and only raises progress to 2/3.
		Assert.Equal(2, levelUps);
		Assert.Equal(2f / 3, stat.progress, 3);
	}
}
