/*
 * Gives each CardType value a lowercase name string taken from its enum text.
 */
using System;

public static class CardTypeMethods {

	public static string Name(this CardType type) {
		return type.ToString().ToLowerInvariant();
	}
}
