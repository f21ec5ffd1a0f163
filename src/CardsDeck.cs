/*
 * Holds a fixed set of eighteen cards, which SetupIfNeeded builds once from a sprite table and
 * saved unlock flags. It also maps an image-tracker name back to a card id. Each card's id is also
 * its index in cards, and UnlockCard relies on that. SetupIfNeeded replaces cards, so it must run
 * before the lookup or unlock methods. It reads GameController.instance, so that must exist first.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardsDeck : MonoBehaviour {
	private bool setup;

	public Sprite[] allSprites;
	public Card[] cards;
	/// <summary>
	/// Sprite lookup by asset name, filled in SetupIfNeeded; a duplicate name in allSprites makes
	/// Dictionary.Add throw.
	/// </summary>
	private Dictionary<string, Sprite> sprites;

	/// <summary>
	/// Linear search by trackable name, which is hero.Name() plus an underscore plus the card name;
	/// for example, Wata's "dragon" card has id 10. Returns -1 when nothing matches.
	/// </summary>
	public int GetIdFromTrackable(string trackable) {
		foreach (var card in cards) {
			if (card.trackable == trackable) {
				return card.id;
			}
		}

		return -1;
	}

	/// <summary>
	/// The id is used directly as an array index, so it must lie in 0..17; a card that is already
	/// unlocked returns before touching storage, so no extra save happens.
	/// </summary>
	public void UnlockCard(int id) {
		// already unlocked
		if (cards[id].unlocked) {
			return;
		}

		// set unlocked
		cards[id].unlocked = true;

		// cache
		var cardsSettings = GameController.instance.persistence.cardSettings;
		// Copies the flag into the saved card settings and saves at once, so CreateCard restores
		// it on the next setup.
		var cardData = cardsSettings.GetCardOrCreate(id);
		cardData.unlocked = true;
		cardsSettings.Save();
	}

	public void SetupIfNeeded() {
		if (setup) {
			return;
		}
		setup = true;

		// populate sprites
		sprites = new Dictionary<string, Sprite>();
		foreach (var sprite in allSprites) {
			sprites.Add(sprite.name, sprite);
		}

		// create cards
		cards = new Card[18];
		var index = 0;

		CreateCard(index++, Heroes.Brave, 0, "beam", CardType.Power, 3, 4);
		CreateCard(index++, Heroes.Brave, 1, "tornado", CardType.Power, 3, 3);
		CreateCard(index++, Heroes.Brave, 2, "armor", CardType.Item, 2, 3);

		CreateCard(index++, Heroes.Lilla, 0, "smile", CardType.Power, 3, 2);
		CreateCard(index++, Heroes.Lilla, 1, "blooming", CardType.Power, 2, 4);
		CreateCard(index++, Heroes.Lilla, 2, "crown", CardType.Item, 5, 2);

		CreateCard(index++, Heroes.Lunetta, 0, "kiss", CardType.Power, 3, 2);
		CreateCard(index++, Heroes.Lunetta, 1, "shine", CardType.Power, 2, 4);
		CreateCard(index++, Heroes.Lunetta, 2, "wand", CardType.Item, 5, 2);

		CreateCard(index++, Heroes.Wata, 0, "haste", CardType.Power, 3, 3);
		CreateCard(index++, Heroes.Wata, 1, "dragon", CardType.Power, 4, 3);
		CreateCard(index++, Heroes.Wata, 2, "stars", CardType.Item, 1, 4);

		CreateCard(index++, Heroes.Itzel, 0, "fruits", CardType.Power, 0, 0);
		CreateCard(index++, Heroes.Itzel, 2, "ring", CardType.Power, 0, 0);
		CreateCard(index++, Heroes.Itzel, 3, "crystal", CardType.Power, 0, 0);

		CreateCard(index++, Heroes.Ultra, 0, "algebra", CardType.Power, 0, 0);
		CreateCard(index++, Heroes.Ultra, 1, "jetpack", CardType.Power, 0, 0);
		CreateCard(index++, Heroes.Ultra, 2, "repair", CardType.Power, 0, 0);
	}

	/// <summary>
	/// The title and description keys wrap the trackable name, so a trackable T gives the keys
	/// card_T_title and card_T_description.
	/// </summary>
	private void CreateCard(int id, Heroes hero, int number, string cardName, CardType type, int magic, int strenght) {
		var heroPrefix = hero.Name();
		var trackable = heroPrefix + "_" + cardName;

		var card = new Card(id);
		card.hero = hero;
		card.number = number;
		card.type = type;
		card.trackable = trackable;
		card.title = "card_" + trackable + "_title";
		card.description = "card_" + trackable + "_description";
		card.magic = magic;
		card.strenght = strenght;

		// Only heroes other than Itzel and Ultra get frame sprites and symbols; Itzel and Ultra
		// cards leave those fields unset. For the other heroes, every sprite key looked up here
		// must exist, or the dictionary indexer throws.
		if (hero != Heroes.Itzel && hero != Heroes.Ultra) {
			card.top = sprites["card_" + heroPrefix + "_top"];
			card.left = sprites["card_" + heroPrefix + "_left"];
			card.right = sprites["card_" + heroPrefix + "_right"];
			card.bottom = sprites["card_" + heroPrefix + "_bottom"];
			card.imgName = trackable;
			card.magicSymbol = sprites["card_" + heroPrefix + "_magic"];
			card.strenghtSymbol = sprites["card_" + heroPrefix + "_strenght"];
		}

		// set unlocked from cache
		var cardsSettings = GameController.instance.persistence.cardSettings;
		// Restores the unlocked flag from the saved settings, matched by card id.
		var cardData = cardsSettings.GetCardOrCreate(id);
		card.unlocked = cardData.unlocked;

		cards[id] = card;
	}
}
