/*
 * Colors this object's Image with the current hero's accent color.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroTint : MonoBehaviour {

	private void Start () {
		Heroes currentHero = GameController.instance.hero;
		Color heroColour = HeroesMethods.AccentColor(currentHero);
		GetComponent<Image>().color = heroColour;
	}

}
