using System;
using System.Collections.Generic;

/// <summary>
/// The upgrades bought, per user: an entry means owned.
/// </summary>
[Serializable]
public class UpgradeSettings : ISettings {
	public List<UpgradeData> upgrades = new List<UpgradeData>();

	public string fileName { get; set; } = "upgrades.json";

	public UpgradeData GetUpgradeOrCreate(int ownerId, string upgrade) {
		return upgrades.FindOrAdd(u => u.ownerId == ownerId && u.upgrade == upgrade, () => new UpgradeData { ownerId = ownerId, upgrade = upgrade });
	}
}
