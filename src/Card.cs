using System;
using UnityEngine;

/// <summary>
/// A card of the legacy deck: its face (frame sprites, illustration, texts, magic and strength
/// pips), its AR target and whether the player has it.
/// </summary>
[Serializable]
public class Card {
	public int id;
	public int number;
	public int magic;
	public int strenght;
	public Heroes hero;
	public CardType type;
	public string trackable;
	public string title;
	public string description;
	public string imgName;
	public Sprite top;
	public Sprite left;
	public Sprite right;
	public Sprite bottom;
	public Sprite magicSymbol;
	public Sprite strenghtSymbol;
	public bool unlocked;

	public Card(int id) {
		this.id = id;
	}
}
