using System;

/// <summary>
/// Times are milliseconds since the Unix epoch; a timestamp of 0 or less means never taken.
/// </summary>
[Serializable]
public class DailyBonusData {
	public int userId;
	public string bonusName;
	public long day;
	public int count;
	public int report;
	public long timestamp;
	public long timestampEnd;

	public void UpdateTimestamp() {
		timestamp = Util.Now();
	}

	public void UpdateTimestampEnd() {
		timestampEnd = Util.Now();
	}
}
