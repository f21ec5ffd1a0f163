/*
 * Gives each Bonuses value a lowercase name string taken from its enum text.
 */
using System;

public static class BonusesMethods {

	public static string Name(this Bonuses bonus) {
		return bonus.ToString().ToLowerInvariant();
	}
}
