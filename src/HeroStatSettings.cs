/*
 * Saved as herostats.json. A record is matched on user, hero key and stat index together.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The heroes' stats, per user, hero and stat slot.
/// </summary>
[Serializable]
public class HeroStatSettings : ISettings {
	public List<HeroStatData> stats = new List<HeroStatData>();

	public string fileName { get; set; } = "herostats.json";

	/// <summary>
	/// initialProgress only goes into the record built by the factory, whose level starts at 0.
	/// </summary>
	public HeroStatData GetStatOrCreate(int userId, int heroKey, int statIndex, float initialProgress) {
		return stats.FindOrAdd(s => s.userId == userId && s.heroKey == heroKey && s.statIndex == statIndex, () => new HeroStatData { userId = userId, heroKey = heroKey, statIndex = statIndex, progress = initialProgress });
	}
}
