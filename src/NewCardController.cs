using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The face of a card of the new deck: title, hero, category, its three attributes and a padlock
/// while it is locked.
/// </summary>
public class NewCardController : MonoBehaviour {
	public int id;

	public Text title;
	public Text hero;
	public Text category;
	public Text[] attributes;
	public GameObject padlock;

	public void Setup(NewCard card) {
		id = card.id;
		title.text = ("card_" + card.fullName + "_title").Localize();
		hero.text = ("card_hero_" + card.hero.Name()).Localize();
		category.text = ("card_category_" + card.category.Name()).Localize();
		for (int i = 0; i < attributes.Length; i++) {
			attributes[i].text = Util.Format(card.attributes[i]);
		}
		padlock.SetActive(!card.unlocked);
	}

	public void Select() {
		Util.FindScene<NewAlbumSceneController>().SelectCard(id);
	}
}
