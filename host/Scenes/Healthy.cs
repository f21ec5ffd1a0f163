// Scene builders of the healthy activities: the hub (profiles, activities with their reports, the
// hero panel), brushing teeth, the activator's doctor, tutorial and powering up, and washing hands'
// doctor, germs and tutorial.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene builders for the healthy activities. Each method takes its controller from Builder.Scene,
/// hangs UI parts under the canvas, points prevScene at the hub, and calls Fill on the controller
/// once its fields are set.
/// </summary>
static class HealthyScenes
{
    /// <summary>
    /// These are the lowercase names of every Heroes member, in declaration order; for example,
    /// DocPotion becomes "docpotion". They are used to build the prefab names "hero &lt;name&gt;"
    /// and "activator_&lt;name&gt;".
    /// </summary>
    static readonly string[] heroes = Enum.GetNames(typeof(Heroes)).Select(n => n.ToLowerInvariant()).ToArray();

    /// <summary>
    /// The canvas is looked up again on every access, so each part goes under whichever UI object
    /// Util.FindUI finds at that moment.
    /// </summary>
    static Transform Ui => Util.FindUI().transform;

    /// <summary>A script on a UI object of its own under the canvas, its fields filled.</summary>
    static T UiPart<T>(string name, params Type[] more) where T : MonoBehaviour =>
        Builder.Fill(Builder.Create(name, Ui, more.Prepend(typeof(T)).Prepend(typeof(RectTransform)).ToArray()).GetComponent<T>());

    /// <summary>
    /// This appends to the index's prefabs rather than replacing them, and treats a null array as
    /// empty. Successive calls therefore stack up in call order. An AssetsIndexController must
    /// already be in the scene; otherwise FindObjectOfType returns null and the next line throws.
    /// </summary>
    static void Prefabs(params GameObject[] prefabs)
    {
        var index = UnityEngine.Object.FindObjectOfType<AssetsIndexController>();
        index.prefabs = (index.prefabs ?? new GameObject[0]).Concat(prefabs).ToArray();
    }

    static MagicStopwatchController Stopwatch() => UiPart<MagicStopwatchController>("Stopwatch");

    /// <summary>The scene camera's feed: the preview behind everything.</summary>
    static RawImage Feed(SceneController scene)
    {
        // The webcam component sits on the scene controller's object. Its preview is a RawImage
        // under the canvas, and it is returned so callers can place or reuse it.
        var cam = Builder.Add<ActivatorWebCamTexture>(scene.gameObject);
        cam.preview = Builder.Create("Preview", Ui, typeof(RawImage)).GetComponent<RawImage>();
        return cam.preview;
    }

    /// <summary>A talking doctor: body with blend shapes, the poof, a voice and its speech balloon.</summary>
    static T Doctor<T>() where T : MonoBehaviour
    {
        // The doctor stands at z = 4 from the world origin. Its components are listed in the call,
        // with T last.
        GameObject doctor = Builder.Create("Doctor", null, typeof(Animator), typeof(AudioSource), typeof(T));
        doctor.transform.position = new Vector3(0, 0, 4);
        Builder.Create("Body", doctor.transform, typeof(SkinnedMeshRenderer), typeof(BoxCollider));
        Builder.Create("Poof", doctor.transform, typeof(ParticleSystem), typeof(ParticleSystemRenderer));
        // The doctor has its own canvas as a child, so the speech balloon moves with the doctor
        // rather than with the screen UI.
        GameObject canvas = Builder.Create("Canvas", doctor.transform, typeof(RectTransform), typeof(Canvas));
        GameObject balloon = Builder.Create("Balloon", canvas.transform, typeof(BalloonController));
        Builder.Create("Message", balloon.transform, typeof(Text), typeof(CanvasGroup));
        // The balloon is filled only after its Message child has been created.
        Builder.Fill(balloon.GetComponent<BalloonController>());
        return doctor.GetComponent<T>();
    }

    /// <summary>
    /// Builds one activity row: a RectTransform, the item controller, and three Check toggles.
    /// </summary>
    static GameObject ActivityPrefab()
    {
        GameObject item = PlayerLoop.Prefab("Activity");
        Builder.Add<RectTransform>(item);
        // The controller is filled before checkMarks is assigned, so Fill runs without the toggles
        // in that field.
        var controller = Builder.Fill(Builder.Add<HealthyActivitiesItemController>(item));
        controller.checkMarks = Builder.Children(item.transform, "Check", 3, typeof(Toggle))
            .Select(c => c.GetComponent<Toggle>()).ToArray();
        // Each toggle's graphic is its own Mark image. A Toggle shows its graphic when on and
        // hides it when off.
        foreach (Toggle check in controller.checkMarks)
            check.graphic = Builder.Create("Mark", check.transform, typeof(Image)).GetComponent<Image>();
        return item;
    }

    [Scene("healthyactivities")]
    static void HealthyActivities()
    {
        var scene = Builder.Scene<HealthyActivitiesSceneController>(Scenes.HealthyActivities);
        // The colorizer's four lists start empty and are filled later.
        var board = Builder.Add<BoardColorizer>(scene.gameObject);
        board.titles = new List<Text>();
        board.subtitles = new List<Text>();
        board.inputs = new List<Text>();
        board.images = new List<Image>();
        Builder.Fill(board);

        // Three stat bars, Stat0 to Stat2, each 320 by 30. The cast to RectTransform holds because
        // UiPart always adds a RectTransform first.
        scene.stats = Enumerable.Range(0, 3).Select(i =>
        {
            var stat = UiPart<HeroStatController>("Stat" + i);
            ((RectTransform)stat.transform).sizeDelta = new Vector2(320, 30);
            return stat;
        }).ToArray();
        // The hero panel gets the same array object as scene.stats, so both refer to the same
        // three bars.
        Builder.Fill(Builder.Add<HeroPanelController>(scene.gameObject)).stats = scene.stats;

        scene.transaction = UiPart<TransactionDialogController>("Transaction");
        scene.alert = UiPart<AlertDialogController>("Alert");
        scene.levelUp = UiPart<PlusOneController>("LevelUp");
        scene.report = UiPart<ReportMenuController>("Report");
        // The report row prefab is built outside the scene and handed to the report menu, which
        // instantiates it.
        GameObject reportItem = PlayerLoop.Prefab("ReportItem");
        Builder.Add<RectTransform>(reportItem);
        Builder.Fill(Builder.Add<ReportItemController>(reportItem));
        scene.report.itemPrefab = reportItem;
        scene.activityPrefab = ActivityPrefab();
        scene.activityList = Builder.Create("Activities", Ui, typeof(RectTransform)).transform;
        // HeroSpot is created at the root with no components beyond its transform. The level-up
        // particles are parented to it.
        scene.heroSpot = Builder.Create("HeroSpot").transform;
        Builder.Create("LevelUpParticles", scene.heroSpot, typeof(ParticleSystem));
        Builder.Fill(scene);

        // Five sprite names are put in the index: three activity icons and two report images.
        Builder.Index(new[] { "activities_brushingteeth", "activities_activator", "activities_washinghands", "report_1", "report_2" });
        // Appends one "hero <name>" prefab for each Heroes member, in the order of the heroes
        // array.
        Prefabs(heroes.Select(h => PlayerLoop.Prefab("hero " + h)).ToArray());
    }

    [Scene("brushingteeth")]
    static void BrushingTeeth()
    {
        var scene = Builder.Scene<BrushingTeethSceneController>(Scenes.BrushingTeeth);
        // The hub is the back target here, as in every later scene in this class.
        scene.prevScene = Scenes.HealthyActivities;
        Builder.Add<Animator>(Camera.main.gameObject);

        GameObject teeth = Builder.Create("Teeth", null, typeof(Animator), typeof(TeethController));
        Builder.Create("Sparks", teeth.transform, typeof(ParticleSystem));
        scene.teeth = teeth.GetComponent<TeethController>();
        // Twenty Tooth children are created, and only their MeshRenderers are kept.
        scene.teeth.teeth = Builder.Children(teeth.transform, "Tooth", 20, typeof(MeshRenderer))
            .Select(t => t.GetComponent<MeshRenderer>()).ToArray();
        scene.teeth.dirtyColor = new Color(0.8f, 0.7f, 0.3f);

        GameObject brush = Builder.Create("Toothbrush", null, typeof(Animator), typeof(ToothbrushController));
        var body = Builder.Create("Brush", brush.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
        // Gives the brush renderer two material slots.
        body.materials = new[] { new Material((Shader)null), new Material((Shader)null) };
        scene.toothbrush = Builder.Fill(brush.GetComponent<ToothbrushController>());

        scene.stopwatch = Stopwatch();
        scene.transaction = UiPart<TransactionDialogController>("Transaction");
        scene.optionsMenu = UiPart<OptionsMenuController>("Options");
        Builder.Fill(scene);
    }

    [Scene("activatordoctor")]
    static void ActivatorDoctor()
    {
        // The activator doctor, activator tutorial, powering-up, washing-hands doctor and
        // washing-hands tutorial scenes all pass tutorial: false. Brushing teeth and germs use the
        // default.
        var scene = Builder.Scene<ActivatorDoctorSceneController>(Scenes.ActivatorDoctor, tutorial: false);
        scene.prevScene = Scenes.HealthyActivities;
        Feed(scene);
        scene.doctor = Doctor<ActivatorDoctorController>();
        Builder.Fill(scene);
    }

    [Scene("activatortutorial")]
    static void ActivatorTutorial()
    {
        var scene = Builder.Scene<ActivatorTutorialSceneController>(Scenes.ActivatorTutorial, tutorial: false);
        scene.prevScene = Scenes.HealthyActivities;
        Builder.Add<AudioSource>(scene.gameObject);
        scene.optionsMenu = UiPart<OptionsMenuController>("Options");
        Builder.Fill(scene);
    }

    [Scene("activatorpoweringup")]
    static void PoweringUp()
    {
        var scene = Builder.Scene<PoweringUpSceneController>(Scenes.ActivatorPoweringUp, tutorial: false);
        scene.prevScene = Scenes.HealthyActivities;
        Builder.Add<AudioSource>(scene.gameObject);
        // The aura is a particle system with its own AudioSource, separate from the one on the
        // scene object.
        scene.aura = Builder.Create("Aura", null, typeof(ParticleSystem), typeof(ParticleSystemRenderer), typeof(AudioSource)).GetComponent<ParticleSystem>();
        scene.world = Builder.Create("World", null, typeof(ObjectSpinner));
        scene.stopwatch = Stopwatch();
        scene.transaction = UiPart<TransactionDialogController>("Transaction");
        scene.powerBar = UiPart<PoweringUpBarController>("PowerBar");
        Builder.Fill(scene);

        // The level-up symbols come first in the index, then each hero's activator with its animator.
        Prefabs(Enumerable.Range(0, 6).Select(i => PlayerLoop.Prefab("symbol" + i)).ToArray());
        // The activators are appended after the six symbols. If the index held no prefabs before
        // this, symbol i is prefabs[i] and the activator of the k-th hero is prefabs[6 + k].
        Prefabs(heroes.Select(h =>
        {
            GameObject prefab = PlayerLoop.Prefab("activator_" + h);
            Builder.Add<Animator>(prefab);
            Builder.Create("Activator", prefab.transform, typeof(MeshRenderer));
            return prefab;
        }).ToArray());
        // Sounds are replaced, not appended, in this order: whistle_start at 0, whistle_end at 1,
        // card_magic at 2.
        UnityEngine.Object.FindObjectOfType<AssetsIndexController>().sounds =
            new[] { "whistle_start", "whistle_end", "card_magic" }.Select(Builder.Art<AudioClip>).ToArray();
    }

    [Scene("washinghandsdoctor")]
    static void WashingHandsDoctor()
    {
        var scene = Builder.Scene<WashingHandsDoctorSceneController>(Scenes.WashingHandsDoctor, tutorial: false);
        scene.prevScene = Scenes.HealthyActivities;
        Feed(scene);
        scene.doctor = Doctor<WashingHandsDoctorController>();
        Builder.Fill(scene);
    }

    [Scene("washinghandsgerms")]
    static void WashingHandsGerms()
    {
        var scene = Builder.Scene<WashingHandsGermsSceneController>(Scenes.WashingHandsGerms);
        scene.prevScene = Scenes.HealthyActivities;
        Builder.Add<AudioSource>(scene.gameObject);
        // Feed returns the RawImage. Because it was created under the canvas, its transform can be
        // cast to RectTransform.
        scene.preview = (RectTransform)Feed(scene).transform;
        // The germs' container lies on the preview: the zoom and the germs' voices act on both.
        scene.container = (RectTransform)Builder.Create("Container", scene.preview, typeof(RectTransform)).transform;
        // The background is a CanvasGroup under the canvas with two Skin images, Skin0 and Skin1.
        scene.background = Builder.Create("Background", Ui, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
        Builder.Children(scene.background.transform, "Skin", 2, typeof(Image));

        GameObject germ = PlayerLoop.Prefab("Germ");
        Builder.Add<RectTransform>(germ);
        // The germ prefab keeps its controller and its own AudioSource, so each spawned germ plays
        // its own voice.
        scene.prefab = Builder.Add<WashingHandsGermController>(germ);
        scene.prefab.audioSource = Builder.Add<AudioSource>(germ);
        Builder.Fill(scene.prefab);
        Builder.Fill(scene);

        // Six germ sprites, germ0 to germ5, and eighteen clips, germ_sound0 to germ_sound17.
        Builder.Index(Enumerable.Range(0, 6).Select(i => "germ" + i).ToArray());
        UnityEngine.Object.FindObjectOfType<AssetsIndexController>().sounds =
            Enumerable.Range(0, 18).Select(i => Builder.Art<AudioClip>("germ_sound" + i)).ToArray();
    }

    [Scene("washinghandstutorial")]
    static void WashingHandsTutorial()
    {
        var scene = Builder.Scene<WashingHandsTutorialSceneController>(Scenes.WashingHandsTutorial, tutorial: false);
        scene.prevScene = Scenes.HealthyActivities;
        Feed(scene);
        scene.timeBar = UiPart<EnergyBarController>("TimeBar");
        // The two colour entries start as transparent black (0, 0, 0, 0).
        scene.timeBar.colors = new Color[2];
        scene.transaction = UiPart<TransactionDialogController>("Transaction");
        Builder.Fill(scene);
    }
}
