using System;
using System.Collections.Generic;

/// <summary>
/// One record per user, bonus or activity, and day.
/// </summary>
[Serializable]
public class DailyBonusSettings : ISettings {
	public List<DailyBonusData> bonuses = new List<DailyBonusData>();

	public string fileName { get; set; } = "dailybonuses.json";

	public void SetupIfNeeded() {
		if (bonuses == null) {
			bonuses = new List<DailyBonusData>();
		}
	}

	public DailyBonusData GetBonusOrCreate(int userId, string bonusName, bool fillWhenNew) {
		return GetBonusOrCreate(userId, bonusName, DateTime.Today, fillWhenNew);
	}

	/// <summary>
	/// The record of that day. A missing one is made afresh, and stored only when fillWhenNew is
	/// set.
	/// </summary>
	public DailyBonusData GetBonusOrCreate(int userId, string bonusName, DateTime day, bool fillWhenNew) {
		SetupIfNeeded();
		long dayStamp = Util.DateToTimestamp(day.Date);
		DailyBonusData data = bonuses.Find(b => b.userId == userId && b.bonusName == bonusName && b.day == dayStamp);
		if (data == null) {
			data = new DailyBonusData { userId = userId, bonusName = bonusName, day = dayStamp };
			if (fillWhenNew) {
				bonuses.Add(data);
			}
		}
		return data;
	}

	/// <summary>
	/// How many times the user took it, all days together.
	/// </summary>
	public int Count(int userId, string bonusName) {
		SetupIfNeeded();
		int count = 0;
		foreach (DailyBonusData data in bonuses) {
			if (data.userId == userId && data.bonusName == bonusName) {
				count += data.count;
			}
		}
		return count;
	}
}
