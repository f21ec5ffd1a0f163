// Scene builders of the totem, magic word, studios, stories and PercheSi scenes.
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Vuforia;

static class StudioScenes
{
    /// <summary>
    /// The UI root is looked up again through Util.FindUI on every use of this property.
    /// </summary>
    static Transform UI => Util.FindUI().transform;

    /// <summary>
    /// With no extra types the object gets T alone. Any extra types replace T in the list, so the
    /// caller must include T itself, as the Canvas, Slider and CanvasGroup calls do, for
    /// GetComponent&lt;T&gt; to find it.
    /// </summary>
    static T Make<T>(string name, Transform parent, params System.Type[] more) where T : Component =>
        Builder.Create(name, parent, more.Length > 0 ? more : new[] { typeof(T) }).GetComponent<T>();

    [Scene("totem")]
    static void Totem()
    {
        var scene = Builder.Scene<TotemSceneController>(Scenes.Totem);
        // The AR target prompt sits on the UI with an image and a wiggle script; both doctors are
        // built after the scene is filled.
        scene.arTarget = Builder.Create("ArTarget", UI, typeof(Image), typeof(WiggleToGetAttention));
        Builder.Fill(scene);
        Doctor(Heroes.DocPotion);
        Doctor(Heroes.DocEnchantment);
    }

    /// <summary>A doctor and its image target (named after the doctor); the doctor is hidden until found.</summary>
    static void Doctor(Heroes hero)
    {
        GameObject doctor = Builder.Create(hero.ToString(), null, typeof(Animator), typeof(AudioSource), typeof(DoctorController));
        doctor.GetComponent<DoctorController>().doctor = hero;
        Builder.Create("Mesh", doctor.transform, typeof(SkinnedMeshRenderer));
        Builder.Create("Poof", doctor.transform, typeof(ParticleSystem), typeof(ParticleSystemRenderer));
        // The collider starts disabled, like every renderer below, so the hidden doctor cannot be
        // hit either.
        Builder.Create("Body", doctor.transform, typeof(BoxCollider)).GetComponent<Collider>().enabled = false;
        Canvas canvas = Make<Canvas>("Canvas", doctor.transform, typeof(RectTransform), typeof(Canvas));
        // The balloon's canvas starts disabled, so no line is shown before the doctor appears.
        canvas.enabled = false;
        GameObject balloon = Builder.Create("Balloon", canvas.transform, typeof(BalloonController));
        Builder.Create("Message", balloon.transform, typeof(Text), typeof(CanvasGroup));
        Builder.Fill(balloon.GetComponent<BalloonController>());
        // Passing true also reaches renderers under inactive children, so the mesh and the poof
        // particles are all hidden.
        foreach (Renderer r in doctor.GetComponentsInChildren<Renderer>(true)) r.enabled = false;

        // The trackable name uses hero.Name() rather than the enum's ToString, and the handler
        // gets the doctor and a 180° turn about Y.
        GameObject target = Builder.Create("Target " + hero.Name(), null, typeof(TrackableBehaviour), typeof(DoctorVuforiaEventHandler));
        target.GetComponent<TrackableBehaviour>().TrackableName = hero.Name();
        var handler = target.GetComponent<DoctorVuforiaEventHandler>();
        handler.doctor = doctor;
        handler.doctorRotation = new Vector3(0, 180, 0);
    }

    [Scene("magicword")]
    static void MagicWord()
    {
        var scene = Builder.Scene<MagicWordSceneController>(Scenes.MagicWord);
        Builder.Add<CustomWordsRecoController>(scene.gameObject);
        Builder.Create("TextRecognition", null, typeof(TextRecoBehaviour));
        Builder.Index("button_frame", "button_pencil");
        scene.hole = Builder.Fill(Make<DepthHoleController>("Hole", null));
        // The depth hole starts open with a stretch of 3.
        scene.hole.open = true;
        scene.hole.stretch = 3;
        scene.magicWord = Make<InputField>("MagicWord", UI);
        scene.magicWord.textComponent = Make<Text>("Text", scene.magicWord.transform);
        // Every edit of the word re-evaluates the confirm button.
        scene.magicWord.onValueChanged.AddListener(text => scene.UpdateConfirmButton());
        // Only the image inside the Switch button is kept on the scene.
        scene.switchImage = Make<Image>("Image", Builder.Create("Switch", UI, typeof(Button)).transform);
        scene.stars = Builder.Create("Stars", null, typeof(ParticleSystem));
        scene.helpAlert = Alert("HelpAlert", "alert_magicWordHelp");
        scene.newWordsAlert = Alert("NewWordsAlert", "alert_magicWordUsed");
        Builder.Fill(scene);
    }

    static AlertDialogController Alert(string name, string message)
    {
        // Setup runs after messageRes is assigned, so it sees the message key.
        var alert = Builder.Fill(Make<AlertDialogController>(name, UI));
        alert.messageRes = message;
        alert.Setup();
        return alert;
    }

    /// <summary>
    /// The four studios share one builder and differ only in the Scenes value, whose name becomes
    /// the sole story prefix.
    /// </summary>
    [Scene("dentist")] static void Dentist() => Studio(Scenes.Dentist);
    [Scene("pediatrician")] static void Pediatrician() => Studio(Scenes.Pediatrician);
    [Scene("hospital")] static void Hospital() => Studio(Scenes.Hospital);
    [Scene("vaccinecenter")] static void VaccineCenter() => Studio(Scenes.VaccineCenter);

    static void Studio(Scenes studio)
    {
        var scene = Builder.Scene<StudioSceneController>(studio);
        Builder.Add<AudioSource>(scene.gameObject);
        scene.storyPrefixes = new[] { studio.Name() };
        scene.buttonsPanel = Make<RectTransform>("Buttons", UI);
        // Every menu button is parented to the buttons panel with a Button and an Image.
        GameObject Button(string name) => Builder.Create(name, scene.buttonsPanel, typeof(Button), typeof(Image));
        scene.storiesButton = Button("Stories");
        scene.detectorButton = Button("Detector");
        scene.gamesButton = Button("Games");
        scene.transformButton = Button("Transform");
        scene.certificateButton = Button("Certificate");

        SelectionMenuController menu = scene.menu = Make<SelectionMenuController>("Menu", UI);
        menu.itemPrefab = PlayerLoop.Prefab("SelectionItem");
        // The item prefab gets its SelectionItemController filled before the menu itself is
        // filled.
        Builder.Fill(Builder.Add<SelectionItemController>(menu.itemPrefab));
        menu.spinner = Builder.Create("Spinner", menu.transform, typeof(ObjectSpinner));
        Builder.Fill(menu);

        scene.emblem = Builder.Fill(Make<StudioEmblemController>("Emblem", null));
        // The emblem's logo starts fully transparent and the owl's blink object inactive.
        scene.emblem.logo.color = Color.clear;
        var owl = Builder.Fill(Make<StudioOwlController>("Owl", null));
        owl.blink.SetActive(false);
        Builder.Fill(scene);
    }

    [Scene("stories")]
    static void Stories()
    {
        var scene = Builder.Scene<StoriesSceneController>(Scenes.Stories, false);
        Builder.Add<VideoPlayer>(scene.gameObject);
        Builder.Index("button_play", "button_pause");
        scene.playPauseButton = Make<Button>("PlayPause", UI);
        Builder.Create("Image", scene.playPauseButton.transform, typeof(Image));
        // The slider carries the drag handler on the same object, so both are listed explicitly.
        scene.slider = Make<Slider>("Slider", UI, typeof(Slider), typeof(StoriesSliderDragEventHandler));
        Builder.Fill(scene);
    }

    [Scene("perchesi")]
    static void PercheSi()
    {
        var scene = Builder.Scene<PercheSiSceneController>(Scenes.PercheSi, false);
        // Going back from this scene leads to the healthy activities scene.
        scene.prevScene = Scenes.HealthyActivities;
        scene.bibliography = Make<CanvasGroup>("Bibliography", UI, typeof(CanvasGroup), typeof(Text));
        scene.percheSi = Builder.Create("PercheSi", UI, typeof(Image));
        // The PercheSi image starts transparent and inactive.
        scene.percheSi.GetComponent<Image>().color = Color.clear;
        scene.percheSi.SetActive(false);
    }
}
