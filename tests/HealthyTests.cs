// Healthy activities: profiles, the activity list and its report, hero stats, brushing teeth, the
// activator and washing hands. The daily limits run on the real clock: records are saved with real
// timestamps, as the game saves them.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Runs the healthy-activities scenes through the same click and typing entry points the UI uses,
/// then checks dialogs, wallet, visible marks and saved settings. Login and Record write users and
/// daily records straight into persistence and save them, and Restart then starts the game again on
/// the same data folder so the scenes read that saved state. Wait runs the player loop for the
/// given seconds, while the daily limits compare record timestamps with Util.Now, so records are
/// built relative to the current time. Accept confirms the transaction dialog and lets 1.5 s pass
/// before the next step.
/// </summary>
public class HealthyTests : GameTest
{
    const string Hub = "HealthyActivitiesSceneController";
    /// <summary>
    /// An hour in milliseconds, the unit of the record timestamps; the tests add and subtract it
    /// from Util.Now and Util.DateToTimestamp directly.
    /// </summary>
    static readonly long hour = 3600 * 1000;
    /// <summary>
    /// Read on every access rather than cached, so each use goes through the current
    /// GameController.instance.
    /// </summary>
    static DailyBonusSettings Bonuses => GameController.instance.persistence.dailyBonusSettings;
    static TransactionDialogController Dialog => Find<TransactionDialogController>();

    /// <summary>
    /// Names users 0 to n-1, creating any that are missing, logs in user 0 and saves; the hero is
    /// set only in memory.
    /// </summary>
    static void Login(params string[] names)
    {
        var users = GameController.instance.persistence.userSettings;
        for (int i = 0; i < names.Length; i++) users.GetUserOrCreate(i).username = names[i];
        users.loggedUser = 0;
        users.Save();
        GameController.instance.hero = Heroes.Brave;
    }

    /// <summary>A day's record of user 0 as the activity leaves it.</summary>
    static DailyBonusData Record(string name, DateTime day, int count, long start, long end)
    {
        var data = Bonuses.GetBonusOrCreate(0, name, day, true);
        data.count = count;
        // Mirrors the count: 3 or more gives 2, 1 or 2 gives 1, none gives 0. For example, count 2
        // gives 1 and count 3 gives 2, which the report test expects to see as the report_1 and
        // report_2 sprites.
        data.report = count >= 3 ? 2 : count > 0 ? 1 : 0;
        // Brushing and activator records pass a start time, and washing records pass only an end
        // time, each being what that activity's limit is checked against.
        data.timestamp = start;
        data.timestampEnd = end;
        Bonuses.Save();
        return data;
    }

    static void Profile(string name, string day, string month, string year)
    {
        // Values go in as raw strings, so an entry such as "x" or a two-digit year reaches the
        // form's own parsing.
        Program.Type(Hub + ".userName", name);
        Program.Type(Hub + ".birthDay", day);
        Program.Type(Hub + ".birthMonth", month);
        Program.Type(Hub + ".birthYear", year);
        // One submit either creates or edits, depending on the mode last chosen with
        // CreateOrEditMode.
        Click(Hub + ".CreateOrEditUser");
    }

    static void Accept()
    {
        Click("TransactionDialogController.ApplyToWallet");
        Wait(1.5f);
    }

    static T WaitFor<T>() where T : UnityEngine.Object
    {
        // Polls at most 300 times at 0.1 s, which is 30 s of player-loop time, and returns null if
        // the object never appears.
        for (int i = 0; i < 300 && Find<T>() == null; i++) Wait(0.1f);
        return Find<T>();
    }

    /// <summary>
    /// Only the blue channel is checked: above 0.99 counts as brushed.
    /// </summary>
    static bool White(MeshRenderer tooth) => tooth.material.color.b > 0.99f;

    static string Message(Component speaker) => speaker.GetComponentInChildren<BalloonController>().GetComponentInChildren<Text>().text;

    [Fact]
    public void ProfilesAreCreatedEditedAndSwitched()
    {
        Game.Load("healthyactivities");
        Click("TutorialController.StopTutorial");
        var users = GameController.instance.persistence.userSettings;
        // A blank name must raise the alert without creating any user.
        Profile(" ", "5", "3", "2016");
        Assert.True(Find<AlertDialogController>().visible);
        Assert.Empty(users.users);

        Profile("Anna", "5", "3", "2016");
        Assert.Equal(0, GameController.instance.loggedUser);
        // The name is stored lowercased, and the first profile brings a 100-star reward that
        // Accept moves into the wallet.
        Assert.Equal("anna", users.users[0].username);
        Assert.Equal(100, Dialog.stars);
        Accept();
        Assert.Equal(100, Find<WalletController>().stars);

        // With the mode set to edit, saving renames the logged user in place, and no reward dialog
        // appears.
        Click(Hub + ".CreateOrEditMode", "false");
        Profile("Anna Maria", "5", "3", "2016");
        Assert.Single(users.users);
        Assert.Equal("anna maria", users.users[0].username);
        Assert.False(Dialog.visible);

        Click(Hub + ".CreateOrEditMode", "true");
        Profile("Luca", "1", "1", "15");
        Assert.Equal(1, GameController.instance.loggedUser);
        // The year "15" is read as 2015.
        Assert.Equal(new DateTime(2015, 1, 1), Util.TimestampToDate(users.users[1].birthdate));
        Accept();
        // The second child's reward adds another 100 stars, for a total of 200.
        Assert.Equal(200, Find<WalletController>().stars);

        Click(Hub + ".SwitchUsers");
        Assert.Equal(0, GameController.instance.loggedUser);
        Assert.Equal("anna maria", Find<HealthyActivitiesSceneController>().userName.text);
        // SettingsMethods.Load reads the saved settings, so this checks the file, not only memory.
        Assert.Equal(2, SettingsMethods.Load<UserSettings>().users.Count);
        Assert.Equal(0, SettingsMethods.Load<UserSettings>().loggedUser);
        NoErrors();
    }

    [Fact]
    public void ProfileRejectsImpossibleDatesAndReusesTheSameChild()
    {
        Game.Load("healthyactivities");
        Click("TutorialController.StopTutorial");
        var users = GameController.instance.persistence.userSettings;
        // February 31, a date one year ahead and a non-numeric day are each rejected.
        Profile("Anna", "31", "2", "2016");
        Profile("Anna", "1", "1", DateTime.Today.AddYears(1).Year.ToString());
        Profile("Anna", "x", "1", "2016");
        Assert.Empty(users.users);

        Profile("Anna", "5", "3", "2016");
        Accept();
        Click(Hub + ".CreateOrEditMode", "true");
        Profile("Luca", "1", "1", "2015");
        Accept();
        Click(Hub + ".CreateOrEditMode", "true");
        // The same name in another case, with the same birth date, logs back into the existing
        // child instead of adding a third one or paying a reward.
        Profile("ANNA", "5", "3", "2016");
        Assert.Equal(2, users.users.Count);
        Assert.Equal(0, GameController.instance.loggedUser);
        Assert.False(Dialog.visible);
    }

    [Fact]
    public void ActivitiesShowTodaysMarksAndMonthlyReport()
    {
        Login("anna");
        // AddDays(1 - Day) goes to the 1st of this month, AddMonths(-1) to the 1st of last month,
        // and AddDays(9) to the 10th.
        DateTime lastMonth = DateTime.Today.AddDays(1 - DateTime.Today.Day).AddMonths(-1).AddDays(9);
        // Two brushings today, so two of the three marks are on; the washing record lies only in
        // last month, so its row stays empty.
        Record("brushingteeth", DateTime.Today, 2, Util.Now() - 3 * hour, 0);
        Record("brushingteeth", lastMonth, 3, Util.DateToTimestamp(lastMonth) + 20 * hour, 0);
        Record("washinghands", lastMonth, 1, 0, Util.DateToTimestamp(lastMonth) + 20 * hour);
        Restart("healthyactivities");
        Click("TutorialController.StopTutorial");
        var items = Find<HealthyActivitiesSceneController>().activityList.GetComponentsInChildren<HealthyActivitiesItemController>();
        Assert.Equal(2, items.Length);
        Assert.Equal(new[] { true, true, false }, items[0].checkMarks.Select(c => c.isOn));
        Assert.Equal(new[] { false, false, false }, items[1].checkMarks.Select(c => c.isOn));

        var report = Find<ReportMenuController>();
        Click("HealthyActivitiesItemController.ShowReport");
        Wait(1.5f);
        Assert.True(report.visible);
        Assert.Equal("Anna - Lavarsi i denti", report.title.text);
        // Cells with an empty day label are padding and are left out.
        Func<ReportItemController[]> days = () => report.list.GetComponentsInChildren<ReportItemController>().Where(d => d.dayLabel.text != "").ToArray();
        Assert.Equal("report_1", days().Last().mark.sprite.name);
        Assert.True(report.prev.interactable);
        Assert.False(report.next.interactable);
        Click("ReportMenuController.PrevMonth");
        // Last month is shown from the 10th, the day of its first record, to its end: a 30-day
        // month gives 30 - 9 = 21 cells.
        Assert.Equal(DateTime.DaysInMonth(lastMonth.Year, lastMonth.Month) - 9, days().Length);
        Assert.Equal("report_2", days()[0].mark.sprite.name);
        Assert.False(days()[1].mark.enabled);
        Assert.False(report.prev.interactable);
        Assert.True(report.next.interactable);

        // For washinghands, whose only record also lies in last month, Prev is available again.
        report.Setup("washinghands");
        Assert.True(report.prev.interactable);

        // Only the effect is checked: after a restart, the second list entry shows the activator
        // image.
        GameController.instance.persistence.buildingSlotSettings.GetBuildingSlotOrCreate(3).customerId = 252;
        GameController.instance.persistence.buildingSlotSettings.Save();
        Restart("healthyactivities");
        Assert.Equal("activities_activator", Find<HealthyActivitiesSceneController>().activityList.GetChild(1).GetComponent<HealthyActivitiesItemController>().image.sprite.name);
        NoErrors();
    }

    [Fact]
    public void PotionRaisesStatAndLevelUpGivesStars()
    {
        Login("anna");
        Game.Load("healthyactivities");
        Click("TutorialController.StopTutorial");
        Click(Hub + ".Navigate", "false");
        // With no potions, the dialog offers no confirm button.
        Click(Hub + ".AttemptToIncreaseStat", "0");
        Assert.False(Dialog.confirmButton.activeSelf);
        Click("TransactionDialogController.Disappear");

        var wallet = Find<WalletController>();
        wallet.AddPotions(1);
        Click(Hub + ".AttemptToIncreaseStat", "0");
        Assert.True(Dialog.confirmButton.activeSelf);
        Click("TransactionDialogController.ApplyToWallet");
        Click(Hub + ".ApplyStatIncrement");
        // Level, saved stat and level-up dialog are checked only after 3.5 s have run.
        Wait(3.5f);
        Assert.Equal(0, wallet.potions);
        Assert.Equal(1, Find<HeroPanelController>().stats[0].level);
        Assert.Equal(1, GameController.instance.persistence.heroStatSettings.GetStatOrCreate(0, (int)Heroes.Brave, 0, 0).level);
        Assert.Equal(50, Dialog.stars);
        Assert.Equal(global::Bonuses.LevelUp, Dialog.bonus);
        Accept();
        Assert.Equal(50, wallet.stars);

        // Two potions in a row: the first one's level-up still shows.
        wallet.AddPotions(2);
        // Both increments are applied before any waiting, so level 2 and a pending level-up dialog
        // must both come through.
        for (int i = 0; i < 2; i++) { Click(Hub + ".AttemptToIncreaseStat", "0"); Click("TransactionDialogController.ApplyToWallet"); Click(Hub + ".ApplyStatIncrement"); }
        Wait(3.5f);
        Assert.EndsWith(" 2", Find<HeroPanelController>().stats[0].trait.text);
        Accept();

        // A new child's hero starts afresh.
        Click(Hub + ".Navigate", "true");
        Click(Hub + ".CreateOrEditMode", "true");
        Profile("Luca", "1", "1", "2015");
        Accept();
        Click(Hub + ".Navigate", "false");
        // Stats are kept per user, so the new child's hero is back at level 0.
        Assert.Equal(0, Find<HeroPanelController>().stats[0].level);
        NoErrors();
    }

    [Fact]
    public void BrushingRunsTwoPassesThenGivesTheDailyBonusOnce()
    {
        Login("anna");
        Game.Load("brushingteeth");
        Click("TutorialController.StopTutorial");
        var teeth = Find<TeethController>().teeth;
        Click("BrushingTeethSceneController.StartBrushing");
        // After 60 s, only teeth 0 to 9 are white; 66 s more whitens the rest, 126 s in total, the
        // wait the next test uses for a full session.
        Wait(60);
        Assert.True(White(teeth[0]) && White(teeth[9]));
        Assert.False(White(teeth[10]) || White(teeth[19]));
        Wait(66);
        Assert.All(teeth, t => Assert.True(White(t)));
        Assert.Equal("0", Find<MagicStopwatchController>().remainingTime.text);
        Assert.Equal(1, Find<MagicStopwatchController>().fill.fillAmount);
        Assert.Equal(10, Dialog.stars);
        // The first brushing of the day gives 10 stars and a count of 1.
        Assert.Equal(1, Bonuses.GetBonusOrCreate(0, "brushingteeth", false).count);
        Accept();
        Click("BrushingTeethSceneController.ActivityComplete");
        Wait(2.5f);
        Assert.NotNull(Find<HealthyActivitiesSceneController>());
        Assert.True(Find<HealthyActivitiesItemController>().checkMarks[0].isOn);
        NoErrors();
    }

    [Fact]
    public void BrushingGivesPotionOnTheThirdAndRefusesTooSoonOrTooMany()
    {
        Login("anna");
        // Each case is (prior count, time since last start, expected stars, expected count): two
        // brushings 3 hours ago make this the third, worth 25 stars and a potion; one just an hour
        // ago is refused; five is already too many. Both refused cases leave the count unchanged.
        foreach (var (count, ago, stars, expected) in new[] { (2, 3 * hour, 25, 3), (1, hour, 0, 1), (5, 3 * hour, 0, 5) })
        {
            Record("brushingteeth", DateTime.Today, count, Util.Now() - ago, 0);
            Restart("brushingteeth");
            Click("TutorialController.StopTutorial");
            Click("BrushingTeethSceneController.StartBrushing");
            Wait(126);
            Assert.Equal(stars, Dialog.stars);
            Assert.Equal(expected, Bonuses.GetBonusOrCreate(0, "brushingteeth", false).count);
            Assert.Equal(stars > 0 ? 1 : 0, Dialog.potions);
            Assert.Equal(stars > 0, GameController.instance.healthyActivitiesGoToHero);
        }
        // Only the last case's refusal text is checked, since the dialog is reused.
        Assert.Equal("transaction_brushing.overdone".Localize(), Dialog.text.text);
    }

    [Fact]
    public void ActivatorGreetsTeachesPowersUpAndResumes()
    {
        Login("anna");
        Game.Load("activatordoctor");
        // A user with no activator records gets the greeting.
        Wait(2);
        Assert.Equal("activatorDoctor_greetings".Localize(), Message(Find<ActivatorDoctorController>()));
        Assert.NotNull(WaitFor<ActivatorTutorialSceneController>());
        var scene = WaitFor<PoweringUpSceneController>();
        Wait(5.5f);
        Assert.Equal("VOMER!", scene.magicWord.text);
        Wait(11);
        var data = Bonuses.GetBonusOrCreate(0, "activator", false);
        // The session start is stamped within a minute of now.
        Assert.InRange(Util.Now() - data.timestamp, 0, 60000);
        Assert.Equal("5", Find<MagicStopwatchController>().remainingTime.text);
        // Back after 36 minutes away: the bar keeps its top level.
        data.timestamp -= 36 * 60000;
        Wait(0.1f);
        Assert.Equal(30, Find<PoweringUpBarController>().powerLevel);
        data.timestamp += 36 * 60000;

        Game.Load("activatordoctor");
        Wait(0.5f);
        Assert.Equal("", Find<PoweringUpSceneController>().magicWord.text);
        // On reload, the session goes on rather than starting over: after 302 s more, one
        // completion is stored with an end no earlier than its start.
        Wait(302);
        Assert.Equal(15, Find<PoweringUpBarController>().powerLevel);
        Assert.Equal(50, Dialog.stars);
        Assert.Equal(1, data.count);
        Assert.True(data.timestampEnd >= data.timestamp);
        NoErrors();
    }

    [Fact]
    public void ActivatorFollowsHistory()
    {
        Login("anna");
        DateTime yesterday = DateTime.Today.AddDays(-1);
        // Midnight of yesterday plus 12 hours.
        long yesterdayNoon = Util.DateToTimestamp(yesterday) + 12 * hour;
        // Nine sessions two days ago and one yesterday earn welcomeBack; three yesterday earn
        // wellDone.
        Record("activator", yesterday.AddDays(-1), 9, yesterdayNoon - 24 * hour, yesterdayNoon - 24 * hour);
        Record("activator", yesterday, 1, yesterdayNoon, yesterdayNoon);
        Restart("activatordoctor");
        Wait(2);
        Assert.Equal("activatorDoctor_welcomeBack".Localize(), Message(Find<ActivatorDoctorController>()));
        Record("activator", yesterday, 3, yesterdayNoon, yesterdayNoon);
        Restart("activatordoctor");
        Wait(2);
        Assert.Equal("activatorDoctor_wellDone".Localize(), Message(Find<ActivatorDoctorController>()));
        Assert.Equal(600, PoweringUpSceneController.ActivityDuration());

        // Sessions that ran out while away are completed on return: the third of the day gives the
        // potion, one ending within the hour after the last is refused.
        long started = Util.Now() - 11 * 60000;
        // Started 11 minutes ago, past the 600-unit duration, with the last end 2 hours before
        // that start, so it completes as the third session of the day: 100 stars and a potion.
        Record("activator", DateTime.Today, 2, started, started - 2 * hour);
        Restart("activatorpoweringup");
        Wait(1.5f);
        Assert.Equal(100, Dialog.stars);
        Assert.Equal(1, Dialog.potions);
        // The last end is only 10 minutes before the start, which is inside the hour, so the count
        // stays at 3.
        Record("activator", DateTime.Today, 3, started, started - 10 * 60000);
        Restart("activatorpoweringup");
        Wait(1.5f);
        Assert.Equal("transaction_activator.overdone".Localize(), Dialog.text.text);
        Assert.Equal(3, Bonuses.GetBonusOrCreate(0, "activator", false).count);

        // Back in the last minute of a session: it runs to its end.
        Record("activator", DateTime.Today, 1, Util.Now() - 570000, 0);
        Restart("activatorpoweringup");
        Wait(20);
        Assert.False(Dialog.visible);
        Wait(15);
        Assert.True(Dialog.visible);
    }

    [Fact]
    public void WashingHandsShowsGermsThenTimesTheWash()
    {
        bool percheSi = false;
        // A builder for "perchesi" records that the scene was loaded, which the last step checks.
        PlayerLoop.sceneBuilders["perchesi"] = () => percheSi = true;
        Login("anna");
        Game.Load("washinghandsdoctor");
        Wait(2);
        Assert.Equal("washingHands_greetings".Localize(), Message(Find<WashingHandsDoctorController>()));
        var germs = WaitFor<WashingHandsGermsSceneController>();
        Click("TutorialController.StopTutorial");
        // The fake camera's frame colour, which should tint the background.
        WebCamTexture.frameColor = new Color32(200, 150, 100, 255);
        Click("WashingHandsGermsSceneController.Magnify");
        Assert.False(((WebCamTexture)germs.preview.GetComponent<RawImage>().texture).isPlaying);
        // Lerp towards (200,150,100) by 0.85 gives a green of 1 - (1 - 150/255) × 0.85 ≈ 0.65,
        // compared to 3 places.
        Assert.Equal(Color.Lerp(Color.white, new Color32(200, 150, 100, 255), 0.85f).g, germs.background.GetComponentInChildren<Image>().color.g, 3);
        Assert.Equal(40, germs.container.GetComponentsInChildren<WashingHandsGermController>().Length);
        Wait(5);
        Assert.Equal(100, germs.container.localScale.x, 1);

        Click("WashingHandsGermsSceneController.GoToNextScene");
        // A wash of 78 s gives 10 stars, count 1 and a Complete report.
        Wait(78);
        Assert.Equal(10, Dialog.stars);
        var data = Bonuses.GetBonusOrCreate(0, "washinghands", false);
        Assert.Equal(1, data.count);
        Assert.Equal((int)ReportChild.Complete, data.report);
        Accept();
        Click("WashingHandsTutorialSceneController.ActivityComplete");
        Wait(1.5f);
        Assert.True(percheSi);
    }

    [Fact]
    public void WashingHandsGivesPotionOnTheThirdAndRefusesTooSoonOrTooMany()
    {
        Login("anna");
        // Each case is (prior count, time since last end, stars): two an hour ago earns the
        // third-wash reward; one 20 minutes ago is too soon; ten is too many.
        foreach (var (count, ago, stars) in new[] { (2, hour, 25), (1, 20 * 60000L, 0), (10, hour, 0) })
        {
            Record("washinghands", DateTime.Today, count, 0, Util.Now() - ago);
            Restart("washinghandstutorial");
            Wait(77);
            Assert.Equal(stars, Dialog.stars);
            Assert.Equal(stars > 0 ? 1 : 0, Dialog.potions);
            // On success the count becomes 3; when refused, it keeps the recorded count.
            Assert.Equal(stars > 0 ? 3 : count, Bonuses.GetBonusOrCreate(0, "washinghands", false).count);
        }
        Assert.Equal("transaction_washingHands.overdone".Localize(), Dialog.text.text);
    }
}
