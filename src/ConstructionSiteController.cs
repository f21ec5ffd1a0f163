/*
 * On click, stores the enclosing building slot's id in the game state and then fades to the Totem
 * scene, so the id is set before the scene changes.
 */
using UnityEngine;

public class ConstructionSiteController : MonoBehaviour {

	public void OnClick() {
		var slot = GetComponentInParent<BuildingSlotController>();
		GameController.instance.islandCurrentSlotId = slot.slotId;

		var sceneController = Util.FindSceneController();
		sceneController.FadeToScene(Scenes.Totem);
	}
}
