/*
 * At start, tints this object's Image, its SpriteRenderer, or both with the current hero's panel
 * color at half opacity, skipping whichever is absent.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroPanelColorizer : MonoBehaviour {

	private void Start () {
		Heroes currentHero = GameController.instance.hero;
		Color heroColour = HeroesMethods.PanelColor(currentHero);
		heroColour.a = 0.5f;

		Image image = GetComponent<Image>();
		if (image != null) {
			image.color = heroColour;
		}

		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
		if (spriteRenderer != null) {
			spriteRenderer.color = heroColour;
		}
	}

}
