/*
 * Cycles a card preview and its detail panel through random cards from a fresh deck, one every
 * three seconds, after the shared menu setup.
 */
using System.Collections;
using UnityEngine;

public class CardDetailMenuController : MenuController {
	private NewCardController card;
	private CardDetailsController details;

	private void Start() {
		BaseSetup();

		card = GetComponentInChildren<NewCardController>();
		details = GetComponentInChildren<CardDetailsController>();

		// The loop never exits; it stops only when Unity stops this object's coroutines.
		StartCoroutine(Showcase());
	}

	private IEnumerator Showcase() {
		var deck = new NewCardsDeck();
		deck.SetupIfNeeded();

		while (true) {
			var c = deck.cards[Util.RandomInt(50)];
			card.Setup(c);
			details.Setup(c);

			yield return new WaitForSeconds(3.0f);
		}
	}
}
