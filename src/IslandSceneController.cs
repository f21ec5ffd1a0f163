/*
 * Runs the island scene: it fills each building slot from persisted slot data, removes demo
 * studios whose allowed days have passed and regular studios missing from the server's
 * active-studios index, and builds one of three tutorials. Start's order matters because
 * SetupBuildings sets targetSlot and buildingFound, which the tutorial steps read. Demolishing on
 * request goes through a confirmable alert whose confirm handler uses the slot remembered by
 * AskToDemolishStudio.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IslandSceneController : SceneController {
	public BuildingSlotController[] slots;
	public AlertDialogController alert;

	/// <summary>
	/// Where tutorial spotlights point: the first occupied slot, else the second slot.
	/// </summary>
	private Transform targetSlot;
	/// <summary>
	/// Remembered between AskToDemolishStudio and the confirm handler DemolishStudio.
	/// </summary>
	private int slotToDemolish;
	private bool buildingFound;

	/// <summary>
	/// Number of consecutive day digits on which a demo studio may exist.
	/// </summary>
	private const int demoDaysAllowed = 3;

	private void Start() {
		InitScene();
		SetupBuildings();
		UpdateActiveStudios();
		StartTutorialIfNeeded();
	}

	private void SetupBuildings() {
		BuildingSlotSettingsBackend settings = GameController.instance.persistence.buildingSlotSettings;

		foreach (BuildingSlotController slot in slots) {
			BuildingSlotDataBackend data = settings.GetBuildingSlotOrCreate(slot.slotId);
			CustomStudioDescriptor studio = null;
			if (data.Occupied()) {
				studio = new CustomStudioDescriptor(data);
				if (!buildingFound) {
					buildingFound = true;
					targetSlot = slot.transform;
				}
			}
			slot.Setup(studio);
			CheckDemoExpiration(slot, studio);
		}
		if (!buildingFound) {
			// With nothing built the second slot is the default target, so at least two slots must
			// be assigned.
			targetSlot = slots[1].transform;
		}
	}

	/// <summary>
	/// Keeps a demo studio only on days whose last digit is within demoDaysAllowed of its
	/// customerId's last digit. With customerId 27 the allowed digits are 7, 8 and 9, so the 18th
	/// keeps it and the 20th demolishes it.
	/// </summary>
	private void CheckDemoExpiration(BuildingSlotController slot, CustomStudioDescriptor studio) {
		if (studio == null || !studio.demo) {
			return;
		}
		int today = DateTime.Today.Day % 10;
		for (int i = 0; i < demoDaysAllowed; i++) {
			var day = (studio.customerId + i) % 10;
			if (today == day) {
				return;
			}
		}
		slot.DemolishStudio();
	}

	private void UpdateActiveStudios() {
		StudiosIndex studios = GameController.instance.studios;
		// A missing or empty cached index triggers a server request; otherwise the cached one is
		// reused.
		if (studios == null || studios.studios.Length == 0) {
			// retrieve studios index from server
			StartCoroutine(BackendController.ActiveStudios((result) => {
				// On a failed request nothing is demolished and the scene continues with existing
				// studios.
				if (result == null || result.code != 0) {
					Debug.LogWarning("failed to update studios index");
				} else {
					GameController.instance.studios = result;
					DemolishInactiveStudios();					
				}
			}));
		} else {
			DemolishInactiveStudios();
		}
	}

	private void DemolishInactiveStudios() {
		var settings= GameController.instance.persistence.buildingSlotSettings;
		var hasExpired = false;
		foreach (BuildingSlotController slot in slots) {
			BuildingSlotDataBackend data = settings.GetBuildingSlotOrCreate(slot.slotId);
			// Empty slots are skipped, and demo studios are left to the date check in
			// CheckDemoExpiration.
			if (!data.Occupied() || data.demo) continue;
			bool found = false;
			foreach (StudioJson studio in GameController.instance.studios.studios) {
				if (studio.id == data.customerId) {
					found = true;
					break;
				}
			}
			// A studio absent from the active index is removed, and one alert covers any number of
			// removals.
			if (!found) {
				hasExpired = true;
				slot.DemolishStudio();
			}
		}
		if (hasExpired) {
			alert.messageRes = "alert_studioExpired";
			alert.confirmable = false;
			alert.Setup();
			alert.Appear();
		}
	}

	protected override List<TutorialStep> BuildTutorialSteps() {
		var steps = new List<TutorialStep>();

		var step0 = new TutorialStep();
		// A forced tutorial is consumed here so it runs only once, pointing at the target slot.
		if (GameController.instance.forceTutorial) {
			GameController.instance.forceTutorial = false;
			// The offset shifts the spotlight slightly left and up from the slot's origin.
			step0.spotlightTarget = targetSlot.position + new Vector3(-0.3f, 1.0f, 0.0f);
			step0.spotlightRadius = 220.0f;
			step0.balloonSteps = new [] {
				BalloonStep.Build("tutorial_islandAlt.message1", "islandAlt_owl_1"),
				BalloonStep.Build("tutorial_islandAlt.message2", "islandAlt_owl_2")
			};
			steps.Add(step0);

			var stepForced = new TutorialStep();
			stepForced.spotlightTarget = targetSlot.position + new Vector3(-0.3f, 1.0f, 0.0f);
			// A zero radius keeps the focus on the slot while showing a final message without a
			// visible hole.
			stepForced.spotlightRadius = 0.0f;
			stepForced.balloonSteps = new [] {
				BalloonStep.Build("tutorial_islandAlt.message3", "islandAlt_owl_3")
			};
			steps.Add(stepForced);
		}
		else if (buildingFound) {
			var islandName = HeroesMethods.Name(GameController.instance.hero);
			step0.balloonSteps = new [] {
				BalloonStep.Build("tutorial_island." + islandName, "island_owl_" + islandName),
				BalloonStep.Build("tutorial_islandAlt.message3", "islandAlt_owl_3")
			};
			steps.Add(step0);
		}
		else {
			var islandName = HeroesMethods.Name(GameController.instance.hero);
			step0.balloonSteps = new [] {
				BalloonStep.Build("tutorial_island." + islandName, "island_owl_" + islandName)
			};
			steps.Add(step0);

			var step1 = new TutorialStep();
			step1.spotlightTarget = new Vector2(0.3f, -0.2f);
			step1.spotlightRadius = 220.0f;
			step1.balloonSteps = new [] {
				BalloonStep.Build("tutorial_island.message1", "island_owl_1")
			};
			steps.Add(step1);

			var step2 = new TutorialStep();
			step2.spotlightTarget = targetSlot.position + new Vector3(-0.3f, 1.0f, 0.0f);
			step2.spotlightRadius = 130.0f;
			step2.balloonSteps = new [] {
				BalloonStep.Build("tutorial_island.message2", "island_owl_2")
			};
			steps.Add(step2);

			var helpStep = new TutorialStep();
			helpStep.spotlightTarget = targetSlot.position + new Vector3(-0.3f, 1.0f, 0.0f);
			helpStep.spotlightRadius = 0.0f;
			helpStep.balloonSteps = new [] {
				BalloonStep.Build("tutorial_island.message3", "island_owl_3")
			};
			steps.Add(helpStep);
		}

		return steps;
	}

	public void AskToDemolishStudio(int slotId) {
		slotToDemolish = slotId;
		alert.messageRes = "alert_demolishStudio";
		alert.confirmable = true;
		alert.Setup();
		alert.Appear();
	}

	public void DemolishStudio() {
		alert.Disappear();
		// The stored slot id is used directly as an index into slots.
		slots[slotToDemolish].DemolishStudio();
	}
}
