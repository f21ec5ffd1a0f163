/*
 * An owned upgrade, by owner's user id and upgrade name, in upgrades.json.
 */
using System;

[Serializable]
public class UpgradeData {
	public int ownerId;
	public string upgrade;
}
