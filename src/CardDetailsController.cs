/*
 * Fills a card's detail panel with its localized description, one ability row for each ability of
 * the card's type, and the controls that match its unlock state.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardDetailsController : MonoBehaviour {
	public Text description;
	public CardAbilityController[] cardAbilities;

	public GameObject unlock;
	public GameObject purchase;
	public GameObject view3d;
	public GameObject decorationText;
	public Image decoration;

	public void Setup(NewCard card) {
		description.text = Util.Localize("card_" + card.fullName + "_description");
		var abilities = card.type.Abilities();

		// Hides every row first so rows from a previous card don't stay visible; the loop below
		// re-enables only as many rows as the type has abilities, so cardAbilities must hold at
		// least that many.
		foreach (var ability in cardAbilities) {
			ability.gameObject.SetActive(false);
		}

		for (int i = 0; i < abilities.Length; i++) {
			cardAbilities[i].gameObject.SetActive(true);
			cardAbilities[i].Setup(abilities[i], card.hero);
		}

		// All optional controls start hidden, then the branch below turns on one group: the 3D
		// view or the decoration for unlocked cards, and unlock plus purchase for locked ones.
		unlock.SetActive(false);
		purchase.SetActive(false);
		view3d.SetActive(false);
		decorationText.SetActive(false);
		decoration.gameObject.SetActive(false);

		if (card.unlocked) {
			if (card.is3d) {
				view3d.SetActive(true);
			} else {
				decoration.gameObject.SetActive(true);
				decorationText.SetActive(true);
			}
		} else {
			unlock.SetActive(true);
			purchase.SetActive(true);
		}
	}
}
