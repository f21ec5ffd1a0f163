/*
 * Runs the studio hub screen. On Start it initialises the scene, records the hero's island as the
 * previous scene, starts the tutorial if needed, sets up or removes the emblem and slides the
 * button panel in. Button handlers either fade to another scene or fill the shared selection menu
 * with games or stories and show it. The stories list is read from
 * GameController.instance.stories; when that index is missing or empty, a coroutine downloads it
 * first and then fills the menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;

public class StudioSceneController : SceneController
{
    public SelectionMenuController menu;
    public GameObject storiesButton;
    public GameObject detectorButton;
    public GameObject gamesButton;
    public GameObject transformButton;
    public GameObject certificateButton;
    public RectTransform buttonsPanel;
    public StudioEmblemController emblem;
    /// <summary>
    /// Each prefix picks one group of stories for the current hero, and the groups are added to the
    /// menu in the order of this array.
    /// </summary>
    public string[] storyPrefixes;

    /// <summary>
    /// Fetched in Awake from this GameObject, so it is ready before any greeting plays it.
    /// </summary>
    AudioSource audioSource;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    void Start()
    {	
        InitScene();
        prevScene = GameController.instance.hero.Island();
        StartTutorialIfNeeded();
        CustomizeEmblem();

        // The panel is first snapped to x = 0 so the slide always starts from the same place. It
        // then eases to x = -280 over 2 seconds, after a 0.25 second delay.
        var pos = buttonsPanel.anchoredPosition;
        pos.x = 0;
        buttonsPanel.anchoredPosition = pos;
        LeanTween.moveX(buttonsPanel, -280, 2.0f).setDelay(0.25f).setEaseOutQuart();
    }

    /// <summary>
    /// The owl step is always added first. After it comes one spotlight step for each button that
    /// is assigned and active in the hierarchy, in this order: stories, detector, games, transform,
    /// certificate. The message numbers do not follow that order, since message5 is the second
    /// button step. The spotlight size is sizeDelta times localScale.x times 1.3, with the x scale
    /// used for both axes. For example, a 200x100 button at scale 1 gets a 260x130 spotlight.
    /// </summary>
    protected override List<TutorialStep> BuildTutorialSteps()
    {
        var list = new List<TutorialStep>();
        //first spot the talking owl
        TutorialStep step = new TutorialStep();
        step.balloonSteps = new BalloonStep[] { BalloonStep.Build("tutorial_studio.message1", "studio_owl_1") };
        list.Add(step);
        //offer daily story reading
        if (storiesButton != null && storiesButton.activeInHierarchy) {
            step = new TutorialStep();
            RectTransform rt = storiesButton.GetComponent<RectTransform> ();
            step.spotlightTargetUi = rt.position;
            float scale = rt.localScale.x * 1.3f;
            step.spotlightSize = rt.sizeDelta * scale;
            step.balloonSteps = new BalloonStep[] { BalloonStep.Build ("tutorial_studio.message2", "studio_owl_2") };
            list.Add (step);
        }
        //teach magic detection
        if (detectorButton != null && detectorButton.activeInHierarchy)
        {
            step = new TutorialStep();
            RectTransform rt = detectorButton.GetComponent<RectTransform>();
            step.spotlightTargetUi = rt.position;
            float scale = rt.localScale.x * 1.3f;
            step.spotlightSize = rt.sizeDelta * scale;
            step.balloonSteps = new BalloonStep[] { BalloonStep.Build("tutorial_studio.message5", "studio_owl_5") };
            list.Add(step);
        }
        //show games
        if (gamesButton != null && gamesButton.activeInHierarchy) {
            step = new TutorialStep();
            RectTransform rt = gamesButton.GetComponent<RectTransform> ();
            step.spotlightTargetUi = rt.position;
            float scale = rt.localScale.x * 1.3f;
            step.spotlightSize = rt.sizeDelta * scale;
            step.balloonSteps = new BalloonStep[] { BalloonStep.Build ("tutorial_studio.message3", "studio_owl_3") };
            list.Add (step);
        }
        //teach using the transformation font
        if (transformButton != null && transformButton.activeInHierarchy) {
            step = new TutorialStep();
            RectTransform rt = transformButton.GetComponent<RectTransform> ();
            step.spotlightTargetUi = rt.position;
            float scale = rt.localScale.x * 1.3f;
            step.spotlightSize = rt.sizeDelta * scale;
            step.balloonSteps = new BalloonStep[] { BalloonStep.Build ("tutorial_studio.message4", "studio_owl_4") };
            list.Add (step);
        }
        //teach certificate button
        if (certificateButton != null && certificateButton.activeInHierarchy) {
            step = new TutorialStep();
            RectTransform rt = certificateButton.GetComponent<RectTransform> ();
            step.spotlightTargetUi = rt.position;
            float scale = rt.localScale.x * 1.3f;
            step.spotlightSize = rt.sizeDelta * scale;
            step.balloonSteps = new BalloonStep[] { BalloonStep.Build ("tutorial_studio.message6.alt", "studio_owl_6") };
            list.Add (step);
        }
        return list;
    }

    void CustomizeEmblem()
    {
        var studio = GameController.instance.studio;
        // With no studio, or a studio with an empty logo, the emblem object is destroyed and
        // nothing else is set up. The emblem field must therefore be assigned in every case.
        if (studio == null || Util.EmptyString(studio.logo)) {
            Destroy(emblem.gameObject);
            return;
        }

        // On 4:3 screens the emblem is moved to world y = 7.5 before it loads its image.
        if (Util.ScreenHas43Aspect())
        {
            Vector3 pos = emblem.transform.position;
            pos.y = 7.5f;
            emblem.transform.position = pos;
        }

        var imageFile = studio.logo + ".jpg";
        emblem.Setup(imageFile);
    }

    public void OnStoriesClick() {
        // Items are added only when Setup returns true; Appear runs either way. On the first
        // stories click the menu can appear empty, and the downloaded stories are added to it
        // after the coroutine finishes.
        if (menu.Setup (SelectionMenuType.Stories)) {
            var storiesIndex = GameController.instance.stories;
            // An index that exists but has no stories is treated the same as no index, so it is
            // downloaded again.
            if (storiesIndex == null || storiesIndex.stories.Length == 0) {
                Util.RunCoroutine(RetrieveStoriesIndex(), gameObject);
            } else {
                PopulateStories ();
            }
        }
        menu.Appear ();
    }

    public void OnDetectorClick()
    {
        AnalyticsUtil.Track("detector clicked");
        FadeToScene(Scenes.MagicDetector);
    }

    public void OnCertificateClick()
    {
        FadeToScene(Scenes.Certificate);
    }

    public void OnGamesClick() {
        // The menu always gets the germs game first and then one game chosen by the current hero.
        if (menu.Setup (SelectionMenuType.Games)) {
            //add germs
            var item = new SelectionItemDescriptor ();
            item.text = "game_germs";
            item.imageRes = "game_germs";
            item.targetScene = Scenes.WhackGerms;
            menu.AddItem (item);
            //add hero's game
            item = new SelectionItemDescriptor();
            // Any hero not listed below, including the first case written here, falls through to
            // the Brave Runner entry.
            switch (GameController.instance.hero) {
            default:
                item.text = item.imageRes = "game_brave_runner";
                item.targetScene = Scenes.BraveRunner;
                break;
            case Heroes.Lilla:
                item.text = item.imageRes = "game_lilla_balloons";
                item.targetScene = Scenes.LillaBalloons;
                break;
            case Heroes.Lunetta:
                item.text = item.imageRes = "game_lunetta_course";
                item.targetScene = Scenes.LunettaCourse;
                break;
            case Heroes.Wata:
                item.text = item.imageRes = "game_wata_dojo";
                item.targetScene = Scenes.WataDojo;
                break;
            case Heroes.Ultra:
                item.text = item.imageRes = "game_ultra_jumper";
                item.targetScene = Scenes.UltraJumper;
                break;
            case Heroes.Itzel:
                item.text = item.imageRes = "game_itzel_temple";
                item.targetScene = Scenes.ItzelTemple;
                break;
            }
            // The target scene's name is passed as the item parameter, so the hero game's item
            // carries its own scene name.
            item.param = item.targetScene.Name();
            menu.AddItem (item);
        }
        menu.Appear ();
    }

    public void OnTransformClick() {
        AnalyticsUtil.Track("transformation clicked");
        FadeToScene(Scenes.Transformation);
    }

    /// <summary>
    /// Runs on the Timing scheduler and waits for the download of index.json under the stories URL.
    /// </summary>
    IEnumerator<float> RetrieveStoriesIndex() {
        WWW www = new WWW(Constants.storiesUrl + "index.json");
        yield return Timing.WaitUntilDone(www);
        // A failed download leaves the index missing, so the next click downloads it again.
        if (!Util.EmptyString(www.error)) {
            www.Dispose();
            yield break;
        }
        // Whitespace is trimmed before the JSON is parsed. The index is stored before
        // PopulateStories runs, because that method reads it from GameController.
        var index = JsonUtility.FromJson<StoriesIndex>(www.text.Trim());
        www.Dispose();
        GameController.instance.stories = index;
        PopulateStories ();
    }

    /// <summary>
    /// Assumes GameController.instance.stories is set. For each prefix, the stories filtered for
    /// the current hero become menu items. One language index picks both the title and the url, so
    /// each item's text and link are in the same language.
    /// </summary>
    void PopulateStories() {
        var hero = GameController.instance.hero;
        var language = I2.Loc.LocalizationManager.CurrentLanguageCode;
        foreach (var prefix in storyPrefixes) {
            var stories = GameController.instance.stories.FilterStories (prefix, hero);
            foreach (StoryJson story in stories) {
                var langIndex = story.LanguageIndex (language);
                var item = new SelectionItemDescriptor ();
                item.text = story.title [langIndex];
                item.imageRes = story.thumb;
                item.targetScene = Scenes.Stories;
                item.param = story.url [langIndex];
                menu.AddItem (item);
            }
        }
    }

    public void GreetDocPotion () {
        GreetDoctor (Heroes.DocPotion);
    }

    void GreetDoctor (Heroes doctor) {
        // The clip path joins the language folder, "totem_", the doctor's name and "_1". The clip
        // is assigned and played at once on the shared audio source, which replaces any clip
        // already playing.
        string voiceoverFile = Util.LanguageDir () + "totem_" + doctor.Name () + "_1";
        audioSource.clip = Resources.Load<AudioClip> (voiceoverFile);
        audioSource.Play ();
    }

    public void GreetDocEnchantment () {
        GreetDoctor (Heroes.DocEnchantment);
    }
}
