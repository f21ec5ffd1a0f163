// Foundation jobs: the start with its intro and tutorial, island buttons, daily bonus, language,
// Loading and the backend.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CoreTests : GameTest
{
    /// <summary>
    /// The text of the balloon, which shows the current tutorial message.
    /// </summary>
    static string Balloon() => Find<BalloonController>().GetComponentInChildren<Text>().text;

    [Fact]
    public void StartPlaysIntroAndTutorialOnlyOnFirstVisit()
    {
        // On a first visit the camera starts high, at 22.5 after 0.5 seconds, and comes down to 0
        // before the first tutorial message appears.
        Game.Load("world");
        Wait(0.5f);
        Assert.Equal(22.5f, Camera.main.transform.position.y, 1);
        Wait(5f);
        Assert.Equal(0f, Camera.main.transform.position.y, 2);
        Assert.Equal("tutorial_world.message1".Localize(), Balloon());
        // Skipping moves to message 2. Stopping fades the black mask back to alpha 0.
        Click("TutorialController.SkipStep");
        Wait(0.6f);
        Assert.Equal("tutorial_world.message2".Localize(), Balloon());
        Click("TutorialController.StopTutorial");
        Wait(1f);
        Assert.Equal(0f, Find<BlackMaskController>().GetComponent<CanvasGroup>().alpha);
        // A tutorial started again within the second after a stop runs on.
        Click("WorldSceneController.StartTutorial", "true");
        Click("TutorialController.StopTutorial");
        Click("WorldSceneController.StartTutorial", "true");
        Wait(2f);
        Assert.True(Find<TutorialController>().skip.interactable);

        // After a restart the visit is no longer the first, so after 8 seconds no tutorial text is
        // showing.
        Restart("world");
        Wait(8f);
        Assert.Equal("", Balloon() ?? "");
        NoErrors();
    }

    [Fact]
    public void IslandButtonSelectsIslandAndFadesToDetail()
    {
        Game.Load("world");
        // The island button records the selected hero island, and the island detail scene is
        // active after 1.1 seconds.
        Click("WorldSceneController.GoToIslandLunetta");
        Wait(1.1f);
        Assert.Equal(Heroes.Lunetta, GameController.instance.selectedHeroIsland);
        Assert.Equal("islanddetail", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        // The carousel's broom flies from 3 s on, but not once its scene is left.
        Click("IslandDetailSceneController.GoToIslandLunetta");
        Wait(3f);
        Assert.Equal("silvania", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        NoErrors();
    }

    [Fact]
    public void DailyBonusIsOfferedOncePerDayToLoggedUser()
    {
        // The logged user is saved before the restart because the bonus is offered as the world
        // scene starts. The dialog offers 10 stars and greets the user by the capitalised name.
        Game.Load("world");
        var users = GameController.instance.persistence.userSettings;
        users.GetUserOrCreate(0).username = "anna";
        users.loggedUser = 0;
        users.Save();

        Restart("world");
        Wait(1f);
        var dialog = Find<TransactionDialogController>();
        Assert.True(dialog.visible);
        Assert.Equal(10, dialog.stars);
        Assert.Contains("Anna", dialog.text.text);
        Click("TransactionDialogController.ApplyToWallet");
        Wait(1f);
        Assert.Equal(10, Find<WalletController>().stars);
        // The daily record for user 0 then counts one claim, so the next restart offers nothing.
        Assert.Equal(1, GameController.instance.persistence.dailyBonusSettings.GetBonusOrCreate(0, "daily", false).count);

        Restart("world");
        Wait(2f);
        Assert.False(Find<TransactionDialogController>().visible);
        NoErrors();
    }

    [Fact]
    public void LanguageSwitchChangesTextsAndVoiceFolder()
    {
        Game.Load("world");
        string italian = "tutorial_world.message1".Localize();
        // Each switch toggles both the texts and the voice folder between Italian, "it/", and
        // English, "en/".
        Click("LanguageController.SwitchLanguage");
        Assert.Equal("en/", Util.LanguageDir());
        Assert.NotEqual(italian, "tutorial_world.message1".Localize());
        Click("LanguageController.SwitchLanguage");
        Assert.Equal("it/", Util.LanguageDir());
        Assert.Equal(italian, "tutorial_world.message1".Localize());
    }

    [Fact]
    public void LoadingActivatesDatasetFetchesBundlesThenLoadsTarget()
    {
        bool built = false;
        // This hook flags when the magicdetector scene gets built, which shows that Loading handed
        // over to its target.
        PlayerLoop.sceneBuilders["magicdetector"] = () => built = true;
        Game.Load("world");
        GameController.instance.forceBackTo = Scenes.World;
        GameController.instance.sceneToLoad = Scenes.MagicDetector;
        Game.Load("loading");
        // The fun fact shown must be one of the lines of the Italian fun facts file.
        string fact = Find<LoadingSceneController>().factText.text;
        Assert.Contains(fact, File.ReadAllLines(Path.Combine(System.AppContext.BaseDirectory, "Resources", "funfacts_it.txt")));
        Wait(3f);
        Assert.True(built);
        Assert.True(GameController.instance.assetBundleManagerInitialized);
        Assert.Contains("posters", Vuforia.TrackerManager.Instance.GetTracker<Vuforia.ObjectTracker>().GetActiveDataSets().Select(d => d.Name).FirstOrDefault() ?? "");
        NoErrors();
        // The target's bundles were fetched: they are there with the server gone.
        Game.Offline();
        Assert.All(Scenes.MagicDetector.AssetBundlesNeeded(), b => Assert.True(AssetBundles.AssetBundleManager.LoadAssetAsync(b, null, null).IsDone()));
    }

    [Fact]
    public void LoadingOfflineShowsNoConnectionAndGoesBack()
    {
        Game.Load("world");
        Game.Offline();
        // Offline, Loading reports no connection and enables its back button, which returns to the
        // World scene set in forceBackTo.
        GameController.instance.forceBackTo = Scenes.World;
        GameController.instance.sceneToLoad = Scenes.Album;
        Game.Load("loading");
        Wait(1.5f);
        var loading = Find<LoadingSceneController>();
        Assert.Equal("status_noConnection".Localize(), loading.loadingText.text);
        Assert.True(loading.backButton.interactable);
        Click("LoadingSceneController.GoBack");
        Wait(0.1f);
        Assert.NotNull(Find<WorldSceneController>());
    }

    [Fact]
    public void BackendListsStudiosAndBuildsKnownWordsOnly()
    {
        Game.Load("world");
        var runner = GameController.instance;
        StudiosIndex index = null;
        // The backend calls report through callbacks as coroutines, and each 0.1-second wait lets
        // one finish.
        runner.StartCoroutine(BackendController.ActiveStudios(r => index = r));
        Wait(0.1f);
        Assert.Equal(StudiosIndex.success, index.code);
        Assert.NotEmpty(index.studios);

        StudioJson studio = index.studios[0], built = null;
        // The lower-cased magic word of a listed studio builds that same studio.
        runner.StartCoroutine(BackendController.BuildStudio(studio.magicWord.ToLowerInvariant(), r => built = r));
        Wait(0.1f);
        Assert.Equal(studio.id, built.id);

        // The result is preset to a non-null value, so the null seen afterwards shows that the
        // callback ran and passed null. The same holds for the index below.
        built = new StudioJson();
        runner.StartCoroutine(BackendController.BuildStudio("NOSUCHWORD", r => built = r));
        Wait(0.1f);
        Assert.Null(built);

        string pass = Constants.backendPass;
        // A wrong password yields a null index. The real password is restored before asserting so
        // that later tests get it back even if the assertion fails.
        Constants.backendPass = "wrong";
        index = new StudiosIndex();
        runner.StartCoroutine(BackendController.ActiveStudios(r => index = r));
        Wait(0.1f);
        Constants.backendPass = pass;
        Assert.Null(index);

        Game.Offline();
        index = new StudiosIndex();
        runner.StartCoroutine(BackendController.ActiveStudios(r => index = r));
        Wait(0.1f);
        Assert.Null(index);
    }
}
