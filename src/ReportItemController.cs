using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One day of the monthly report: the day's number and a mark for how many times the activity
/// was done. No data draws an empty cell.
/// </summary>
public class ReportItemController : MonoBehaviour {

	public Text dayLabel;
	public Image mark;

	public void Setup(DailyBonusData data, AssetsIndexController index) {
		if (data == null) {
			dayLabel.text = "";
			mark.enabled = false;
			return;
		}
		dayLabel.text = Util.TimestampToDate(data.day).Day.ToString();
		mark.enabled = data.count > 0;
		if (data.count > 0) {
			mark.sprite = index.GetSprite("report_" + Mathf.Min(data.count, 3));
		}
	}
}
