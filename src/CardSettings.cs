using System;
using System.Collections.Generic;

/// <summary>
/// The cards the player has unlocked, by card id.
/// </summary>
[Serializable]
public class CardSettings : ISettings {
	public List<CardData> cards = new List<CardData>();

	public string fileName { get; set; } = "cards.json";

	public CardData GetCardOrCreate(int id) {
		return cards.FindOrAdd(c => c.id == id, () => new CardData { id = id });
	}
}
