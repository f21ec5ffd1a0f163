/// <summary>
/// A day's report mark for an activity: nothing, the sub-goal reached, or the day's goal.
/// </summary>
public enum ReportChild {
	None,
	Complete,
	Final
}
