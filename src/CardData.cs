/*
 * The saved unlocked flag of one card, found by id.
 */
using System;

[Serializable]
public class CardData {
	public int id;
	public bool unlocked;
}
