using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One day of the monthly report: the day's number and the day's mark (sub-goal or goal). No
/// data draws an empty cell.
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
		mark.enabled = data.report > (int)ReportChild.None;
		if (mark.enabled) {
			mark.sprite = index.GetSprite("report_" + data.report);
		}
	}
}
