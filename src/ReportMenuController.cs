/*
 * Builds a monthly calendar of one user's records for one activity: Setup sets the title, finds
 * the oldest record day and opens on the current month, and the month buttons step through months.
 * RefreshItems clears the list, adds blank cells so the first day lands in its weekday column,
 * adds one item per day in the visible range, and enables each button only when earlier or later
 * report days exist.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ReportMenuController : MenuController {
    public GameObject itemPrefab;
    public RectTransform list;
    public Text title;
    public Text period;
    public Button prev;
    public Button next;

    private int user;
    private string bonus;

    private DateTime firstDayOfMonth, lastDayOfMonth; // Month being shown
    private DateTime oldestReport, newestReport;      // Report days available

    private AssetsIndexController assetsIndex;

    private void Start() {
        BaseSetup();
        assetsIndex = Util.FindAssetsIndex();
    }

    public void Setup(string bonus) {
        this.bonus = bonus;

        // Title
        string activity = Util.Localize("healthyActivities_" + bonus);
        user = GameController.instance.loggedUser;
        var userData = GameController.instance.persistence.userSettings.GetUserOrCreate(user);
        title.text = Util.TitleCase(userData.username) + " - " + activity;

        // Determine the current month and the oldest report date
        var bonuses = GameController.instance.persistence.dailyBonusSettings;
        // Starting from now makes the oldest report today when the user has no dated records.
        long minTimestamp = Util.Now();
        foreach(var bonusData in bonuses.bonuses) {
            if(bonusData.userId == user && bonusData.bonusName == bonus) {
                // The record's day: not every activity stamps the start (washing hands stamps the end).
                long ts = bonusData.day;
                if(ts > 0 && ts < minTimestamp)
                    minTimestamp = ts;
            }
        }
        oldestReport = Util.TimestampToDate(minTimestamp);
        newestReport = DateTime.Today;
        firstDayOfMonth = new DateTime(newestReport.Year, newestReport.Month, 1);
        UpdateLastDayOfMonth();

        RefreshItems();
    }

    #region Button Actions

    public void PrevMonth() {
        firstDayOfMonth = firstDayOfMonth.AddMonths(-1);
        UpdateLastDayOfMonth();

        RefreshItems();
    }

    public void NextMonth() {
        firstDayOfMonth = firstDayOfMonth.AddMonths(+1);
        UpdateLastDayOfMonth();

        RefreshItems();
    }

    #endregion

    private void UpdateLastDayOfMonth() {
        // One month ahead minus a day: the first of February gives the 28th or 29th.
        lastDayOfMonth = firstDayOfMonth.AddMonths(+1).AddDays(-1);
    }

    private void RefreshItems() {
        ClearItems();

        var bonuses = GameController.instance.persistence.dailyBonusSettings;

        // Auxiliary variables to show the days of the month
        var dateStart = (oldestReport > firstDayOfMonth) ? oldestReport : firstDayOfMonth;
        var dateEnd = (newestReport < lastDayOfMonth) ? newestReport : lastDayOfMonth;

        // Add empty reports at the beginning of the week
        int itemsAtBeginning = ((int)dateStart.DayOfWeek + 6) % 7;
        for(int i = 0; i < itemsAtBeginning; i++)
            AddItem(null, assetsIndex);

        // Add reports
        for(var date = dateStart; date.Date <= dateEnd.Date; date = date.AddDays(+1)) {
            var data = bonuses.GetBonusOrCreate(user, bonus, date, false);
            AddItem(data, assetsIndex);
        }

        // Update texts and buttons state
        period.text = dateEnd.ToString("y");
        // Earlier months open only when the oldest report falls before this month, later ones only
        // when today falls after its last day.
        prev.interactable = oldestReport < firstDayOfMonth;
        next.interactable = newestReport > lastDayOfMonth;
    }

    private void AddItem(DailyBonusData data, AssetsIndexController index) {
        var obj = Instantiate(itemPrefab);
        obj.GetComponent<ReportItemController>().Setup(data, index);
        obj.transform.SetParent(list, false);
    }

    private void ClearItems() {
        foreach(Transform child in list.transform)
        {
            Destroy(child.gameObject);
        }
    }
}
