/*
 * Before the shared building click runs, sets the game's studio to the enclosing slot's custom
 * building, so the base handler sees it already set.
 */
using UnityEngine;

public class CustomBuildingController : BuildingController {

	public override void OnClick() {
		BuildingSlotController slot = transform.GetComponentInParent<BuildingSlotController>();
		GameController.instance.studio = slot.customBuilding;
		base.OnClick();
	}

}
