// Totem, magic word (typed and scanned), studio, selection menus, stories and PercheSi.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;
using Vuforia;
using Xunit;

/// <summary>
/// Each test drives a scene through Game.Load, Click, touches and Wait, then checks persisted
/// building slots, and uses the scene name in built to see where a scene went.
/// </summary>
public class StudioTests : GameTest
{
    string built;

    /// <summary>Scenes of other areas stand in as empty scenes that note their loading.</summary>
    void Elsewhere(params string[] scenes)
    {
        // Each listed scene gets a builder that only records its name. A test can then assert
        // which scene was requested without building that scene.
        foreach (string s in scenes) PlayerLoop.sceneBuilders[s] = () => built = s;
    }

    /// <summary>
    /// Goes through GameController.instance.persistence on every call, so a read after Restart uses
    /// whatever persistence is current then.
    /// </summary>
    static BuildingSlotDataBackend Slot(int id) =>
        GameController.instance.persistence.buildingSlotSettings.GetBuildingSlotOrCreate(id);

    static void Type(string text) => Program.Type("MagicWordSceneController.magicWord", text);

    /// <summary>
    /// Steps frames one by one for about seconds / frameTime frames and returns the largest
    /// absolute value seen. If seconds is 0 or less, no frame runs and the result is 0.
    /// </summary>
    static float MaxOver(float seconds, Func<float> value)
    {
        float max = 0;
        for (float t = 0; t < seconds; t += PlayerLoop.frameTime) {
            PlayerLoop.Frame();
            // Abs lets a swing in either direction count. The magic-word shake below only needs
            // the text to move more than 1 unit sideways at some frame.
            max = Math.Max(max, Math.Abs(value()));
        }
        return max;
    }

    [Fact]
    public void TotemDoctorAppearsSpeaksAndGoesOnToMagicWord()
    {
        Game.Load("totem");
        GameObject doctor = GameObject.Find("DocPotion");
        var mesh = doctor.GetComponentInChildren<SkinnedMeshRenderer>();
        // Tracking is switched on and then set to extended tracking. The doctor must stay shown
        // through both.
        TrackableBehaviour.SetStatus("docpotion", true);
        TrackableBehaviour.SetStatus("docpotion", TrackableBehaviour.Status.EXTENDED_TRACKED);
        Wait(1.6f);
        Assert.True(doctor.GetComponent<Animator>().GetBool("Tracked"));
        Assert.True(mesh.enabled);
        // While the doctor is tracked, the arTarget prompt is hidden.
        Assert.False(Find<TotemSceneController>().arTarget.activeSelf);
        Assert.Equal("totem_docpotion_balloon.message1".Localize(), doctor.GetComponentInChildren<Text>().text);
        // Blend shape 2 must pass 50 at some frame within a second, so it has to be animated and
        // not left fixed.
        Assert.True(MaxOver(1f, () => mesh.GetBlendShapeWeight(2)) > 50);

        // Losing the target hides the mesh and brings the arTarget prompt back within 0.1 s.
        TrackableBehaviour.SetStatus("docpotion", false);
        Wait(0.1f);
        Assert.False(mesh.enabled);
        Assert.True(Find<TotemSceneController>().arTarget.activeSelf);

        // Found again, the doctor reaches message3 after 6 s, and about 3.5 s later the magic word
        // scene is loaded.
        TrackableBehaviour.SetStatus("docpotion", true);
        Wait(6f);
        Assert.Equal("totem_docpotion_balloon.message3".Localize(), doctor.GetComponentInChildren<Text>().text);
        Wait(3.5f);
        Assert.NotNull(Find<MagicWordSceneController>());

        // After Restart, the start button skips the doctor and goes straight to the magic word
        // scene.
        Restart("totem");
        Click("TotemSceneController.OnStartClick");
        Wait(2f);
        Assert.NotNull(Find<MagicWordSceneController>());
        NoErrors();
    }

    [Fact]
    public void TypedMagicWordBuildsStudioInChosenSlotAndReturnsToIsland()
    {
        Elsewhere("enchantedwoods");
        GameController.instance.hero = Heroes.Lilla;
        GameController.instance.islandCurrentSlotId = 2;
        Game.Load("magicword");
        var scene = Find<MagicWordSceneController>();
        Click("TutorialController.StopTutorial");
        // Three ToggleMode clicks, 0.6 s apart, leave the typed-word field interactable, with
        // confirm disabled until something is typed.
        scene.hole.SetStretch(0);
        Click("MagicWordSceneController.ToggleMode");
        Wait(0.6f);
        Click("MagicWordSceneController.ToggleMode");
        Wait(0.6f);
        Click("MagicWordSceneController.ToggleMode");
        Assert.True(scene.magicWord.interactable);
        Assert.False(scene.confirm.interactable);
        // A standalone hole with stretch 3 is built to check that, once toggled, its centre scales
        // to exactly 3 after 1.1 s.
        var closed = Builder.Fill(Builder.Create("ClosedHole", null, typeof(DepthHoleController)).GetComponent<DepthHoleController>());
        closed.stretch = 3;
        Wait(0.1f);
        closed.Toggle();
        Wait(1.1f);
        Assert.Equal(3f, closed.center.transform.localScale.x);

        // An unknown word enables confirm, but checking it only shakes the text and leaves slot 2
        // empty.
        Type("pippo");
        Assert.True(scene.confirm.interactable);
        Click("MagicWordSceneController.CheckMagicWord");
        Assert.True(MaxOver(0.5f, () => scene.magicWord.textComponent.rectTransform.anchoredPosition.x) > 1);
        Assert.False(Slot(2).Occupied());

        Type("Sorriso");
        Click("MagicWordSceneController.CheckMagicWord");
        Wait(0.1f);
        Assert.Equal("SORRISO", scene.magicWord.text);
        Assert.False(scene.confirm.interactable);
        Wait(4.1f);
        Assert.Equal("enchantedwoods", built);
        // After Restart, slot 2 holds a Dentist studio for customer 252. It is in progress, not a
        // demo, and its logo is the word in lower case.
        Restart("world");
        BuildingSlotDataBackend slot = Slot(2);
        Assert.Equal((int)BuildingType.Dentist, slot.buildingType);
        Assert.Equal(252, slot.customerId);
        Assert.True(slot.workInProgress && !slot.demo);
        Assert.Equal("sorriso", slot.logo);
    }

    [Fact]
    public void DemoWordsNeedTodaysDigitAndBuiltStudiosAskForNewWord()
    {
        Elsewhere("capitalisland");
        GameController.instance.hero = Heroes.Brave;
        GameController.instance.islandCurrentSlotId = 1;
        // A demo word ends in the day of the month mod 10. On the 23rd, today is 3, the wrong
        // digit tried first is 4, and on a day ending in 9 it wraps to 0.
        int today = DateTime.Today.Day % 10;
        Game.Load("magicword");
        var scene = Find<MagicWordSceneController>();
        Click("TutorialController.StopTutorial");
        Click("MagicWordSceneController.ToggleMode");
        Type("Hospital-" + (today + 1) % 10);
        Click("MagicWordSceneController.CheckMagicWord");
        Wait(0.5f);
        // The wrong digit logs a line containing build_studio and builds nothing.
        Assert.Contains(log, l => l.Contains("build_studio"));
        Assert.False(Slot(1).Occupied());

        // The log is cleared so the DoesNotContain below sees only lines from the right-digit
        // attempt.
        log.Clear();
        Type("hospital-" + today);
        Click("MagicWordSceneController.CheckMagicWord");
        Wait(3.5f);
        Assert.Equal("capitalisland", built);
        Assert.DoesNotContain(log, l => l.Contains("build_studio"));
        Assert.Equal((int)BuildingType.Hospital, Slot(1).buildingType);
        // A demo word builds a studio marked both demo and work in progress.
        Assert.True(Slot(1).demo && Slot(1).workInProgress);

        // Slot 0 is filled by hand with a Pediatrician for customer 113. Then orsetto, tried for
        // slot 3, brings up the new-words alert, leaves slot 3 empty and keeps confirm usable.
        Slot(0).buildingType = (int)BuildingType.Pediatrician;
        Slot(0).customerId = 113;
        GameController.instance.islandCurrentSlotId = 3;
        Game.Load("magicword");
        scene = Find<MagicWordSceneController>();
        Click("TutorialController.StopTutorial");
        Click("MagicWordSceneController.ToggleMode");
        Type("orsetto");
        Click("MagicWordSceneController.CheckMagicWord");
        Wait(1f);
        Assert.True(scene.newWordsAlert.visible);
        Assert.False(Slot(3).Occupied());
        Assert.True(scene.confirm.interactable);
    }

    [Fact]
    public void ScannedWordOnWhitelistBuildsStudioAndReturnsToIsland()
    {
        Elsewhere("silvania");
        GameController.instance.hero = Heroes.Lunetta;
        GameController.instance.islandCurrentSlotId = 4;
        Game.Load("totem");
        Click("TotemSceneController.OnStartClick");
        Wait(2f);
        Click("TutorialController.StopTutorial");
        // SeeWord returns false for a word the scene rejects and true for an accepted one. On
        // acceptance the slot is written at once, before the 4.5 s wait that ends on the island.
        Assert.False(TextRecoBehaviour.SeeWord("orso"));
        Assert.True(TextRecoBehaviour.SeeWord("ARCOBALENO"));
        Wait(0.1f);
        Assert.Equal("ARCOBALENO", Find<MagicWordSceneController>().magicWord.text);
        Assert.Equal(301, Slot(4).customerId);
        Assert.Equal((int)BuildingType.Hospital, Slot(4).buildingType);
        Wait(4.5f);
        Assert.Equal("silvania", built);
        NoErrors();
    }

    /// <summary>
    /// The studio descriptor is built from a slot that is never saved, with customerId fixed at 1;
    /// only type and logo vary per test.
    /// </summary>
    static void SetStudio(BuildingType type, string logo)
    {
        var data = new BuildingSlotDataBackend { buildingType = (int)type, logo = logo, customerId = 1 };
        GameController.instance.studio = new CustomStudioDescriptor(data);
    }

    /// <summary>
    /// Reads the items under the open menu's list in hierarchy order, which the [0] and [1] OnClick
    /// calls below rely on.
    /// </summary>
    static string[] Items(Func<SelectionItemController, string> value) =>
        Find<SelectionMenuController>().list.GetComponentsInChildren<SelectionItemController>().Select(value).ToArray();

    [Fact]
    public void StudioShowsLogoAndMenusOpenTheirItems()
    {
        Elsewhere("lillaballoons");
        GameController.instance.hero = Heroes.Lilla;
        GameController.instance.InitializeAssetBundleManager();
        SetStudio(BuildingType.Dentist, "sorriso");
        // English is set so the story titles compare as plain strings and the chosen video name
        // ends in _en.
        I2.Loc.LocalizationManager.CurrentLanguageCode = "en";
        Game.Load("dentist");
        Wait(0.6f);
        // The logo loads as an 8-pixel-wide texture, and a jpg named after the logo word is
        // written to logosDir.
        Assert.Equal(8, Find<StudioEmblemController>().logo.sprite.texture.width);
        Assert.True(File.Exists(Path.Combine(Constants.logosDir, "sorriso.jpg")));

        Click("StudioSceneController.OnStoriesClick");
        Wait(0.1f);
        Assert.Equal(new[] { "The brave tooth", "The magic toothbrush" }, Items(i => i.title.text));
        Assert.Equal(new[] { "story_dentist_1", "story_dentist_2" }, Items(i => i.image.sprite.name));

        Click("StudioSceneController.OnGamesClick");
        Wait(0.1f);
        Assert.Equal(new[] { "game_germs".Localize(), "game_lilla_balloons".Localize() }, Items(i => i.title.text));
        // The second game item stores its scene name as selectionParam and opens it.
        Find<SelectionMenuController>().list.GetComponentsInChildren<SelectionItemController>()[1].OnClick();
        Wait(1.1f);
        Assert.Equal("lillaballoons", GameController.instance.selectionParam);
        Assert.Equal("lillaballoons", built);

        Game.Load("dentist");
        Click("StudioSceneController.OnStoriesClick");
        Find<SelectionMenuController>().list.GetComponentsInChildren<SelectionItemController>()[0].OnClick();
        Wait(1.1f);
        // The story file name is built from building, hero, story number and language: dentist,
        // lilla, 1, en.
        Assert.Equal("dentist_lilla_1_en.mp4", GameController.instance.selectionParam);
        Assert.NotNull(Find<StoriesSceneController>());
        NoErrors();
    }

    [Fact]
    public void LogoComesFromDiskCacheOfflineAndOnlyJpegIsCached()
    {
        SetStudio(BuildingType.Hospital, "arcobaleno");
        Game.Load("hospital");
        Wait(0.6f);
        // The first load stores the logo on disk, so offline the second load still shows it at
        // full opacity.
        Game.Offline();
        Game.Load("hospital");
        Wait(0.6f);
        Assert.Equal(8, Find<StudioEmblemController>().logo.sprite.texture.width);
        Assert.Equal(1f, Find<StudioEmblemController>().logo.color.a);
        Click("StudioSceneController.OnStoriesClick");
        Wait(0.1f);
        NoErrors();

        Restart("world");
        SetStudio(BuildingType.Pediatrician, "nologo");
        Game.Load("pediatrician");
        Wait(0.6f);
        // A logo that cannot be fetched stays transparent, a spinner is shown, and no jpg is
        // written for it.
        Assert.Equal(0f, Find<StudioEmblemController>().logo.color.a);
        Assert.NotNull(Find<StudioEmblemController>().spinner);
        Assert.False(File.Exists(Path.Combine(Constants.logosDir, "nologo.jpg")));
    }

    [Fact]
    public void StoryPlaysLocalFileWithControlsSeekAndGoesBackAtEnd()
    {
        Elsewhere("pediatrician");
        SetStudio(BuildingType.Pediatrician, "orsetto");
        // A copy in localStoriesUrl is played from its local path. The lilla story below has no
        // copy, so it is played from storiesUrl plus its name.
        Directory.CreateDirectory(Constants.localStoriesUrl);
        string local = Path.Combine(Constants.localStoriesUrl, "pediatrician_brave_2_it.mp4");
        File.Copy(Path.Combine(AppContext.BaseDirectory, "BackendData", "streaming", "pediatrician_brave_2_it.mp4"), local);
        GameController.instance.selectionParam = "pediatrician_brave_2_it.mp4";
        Game.Load("stories");
        var scene = Find<StoriesSceneController>();
        var video = scene.GetComponent<VideoPlayer>();
        Wait(0.2f);
        Assert.Equal(local, video.url);
        Assert.True(video.isPlaying);
        Assert.InRange(video.length, 19, 22);

        // The first tap shows the controls and enables back; a second tap hides them.
        Touches.Tap(new Vector2(500, 400));
        Assert.True(scene.backButton.interactable);
        Touches.Tap(new Vector2(500, 400));
        Assert.False(scene.backButton.interactable);

        Click("StoriesSceneController.TogglePlayPause");
        Assert.False(video.isPlaying);
        var drag = scene.slider.GetComponent<StoriesSliderDragEventHandler>();
        // Setting the slider between begin and end drag seeks to that fraction of the length. At
        // 0.5 of a 20 s video, time becomes 10 s, within 0.1.
        drag.OnBeginDrag(new PointerEventData());
        scene.slider.value = 0.5f;
        drag.OnEndDrag(new PointerEventData());
        Assert.Equal(video.length / 2, video.time, 0.1);
        Click("StoriesSceneController.TogglePlayPause");
        Assert.True(video.isPlaying);
        Wait((float)video.length / 2 + 1.2f);
        Assert.Equal("pediatrician", built);

        GameController.instance.selectionParam = "pediatrician_lilla_2_it.mp4";
        Game.Load("stories");
        Wait(0.2f);
        Assert.Equal(Constants.storiesUrl + "pediatrician_lilla_2_it.mp4", Find<VideoPlayer>().url);
        Assert.InRange(Find<VideoPlayer>().length, 19, 22);
        NoErrors();
    }

    [Fact]
    public void PercheSiFadesBibliographyThenTitleThenGoesBack()
    {
        Elsewhere("healthyactivities");
        Game.Load("perchesi");
        var scene = Find<PercheSiSceneController>();
        // At 2.9 s the bibliography is fully shown and the title inactive. By 3.5 s the
        // bibliography is gone and the title active, and by 4.1 s the title is opaque. The scene
        // leaves only after 7.1 s.
        Wait(2.9f);
        Assert.Equal(1f, scene.bibliography.alpha);
        Assert.False(scene.percheSi.activeSelf);
        Wait(0.6f);
        Assert.Equal(0f, scene.bibliography.alpha);
        Assert.True(scene.percheSi.activeSelf);
        Wait(0.6f);
        Assert.Equal(1f, scene.percheSi.GetComponent<Image>().color.a);
        Assert.Null(built);
        Wait(3f);
        Assert.Equal("healthyactivities", built);
    }
}
