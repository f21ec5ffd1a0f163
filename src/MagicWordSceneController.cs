/*
 * Turns a magic word, typed by hand or read by the Vuforia text tracker, into a studio placed on
 * the island's current building slot. A word is first checked locally against the demo words and
 * then sent to the backend. Backend checks wait until GameController holds a non-empty studio
 * list, which Start either finds cached or fetches with retries; a word entered meanwhile is kept
 * in validationPending. A successful build locks the UI, writes the slot to persistence and
 * returns to the island after three seconds. A failed word shakes the text, and an already built
 * customer shows the new-words alert.
 */
using MovementEffects;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class MagicWordSceneController : SceneController
{
    public DepthHoleController hole;

    public Text message;

    public InputField magicWord;

    public Image switchImage;

    public Button confirm;

    public Button helpButton;

    public GameObject stars;

    public AlertDialogController helpAlert;

    public AlertDialogController newWordsAlert;

    public LoadingDialogController loading;

    /// <summary>
    /// Fetched from this GameObject in Awake, so both Start and the retrieval callback can call
    /// SetupMagicWords on it.
    /// </summary>
    private CustomWordsRecoController recognizer;

    /// <summary>
    /// True while the player types the word, false while the tracker reads it; it starts false.
    /// </summary>
    private bool manualMode;

    /// <summary>
    /// Word waiting for the studio list, or null when nothing waits. ValidateAndBuildStudio sets
    /// it, a successful retrieval consumes it, and the loading dialog's cancel clears it.
    /// </summary>
    private string validationPending;

    private void Awake()
    {
        recognizer = GetComponent<CustomWordsRecoController>();
    }

    // Use this for initialization
    private void Start()
    {
        InitScene();

        prevScene = GameController.instance.hero.Island();
        // Back goes to the island, not to the Totem whose Loading detour led here.
        GameController.instance.forceBackFrom = Scenes.None;

        StartTutorialIfNeeded();

        UpdateMode();

        StudiosIndex studios = GameController.instance.studios;
        // Only a missing or empty list triggers a fetch; the recognizer is set up here or in the
        // fetch callback once studios exist.
        if (studios == null || studios.studios.Length == 0)
        {
            Util.RunCoroutine(RetrieveActiveStudios(), this.gameObject);
        }
        else
        {
            recognizer.SetupMagicWords();
        }

        // Cancelling the loading dialog drops the pending word, so a studio list that arrives
        // later won't start a build.
        loading.cancelAction = CancelValidation;
    }

    protected override List<TutorialStep> BuildTutorialSteps()
    {
        List<TutorialStep> steps = new List<TutorialStep>();
        TutorialStep step;

        step = new TutorialStep();
        step.balloonSteps = new BalloonStep[] {
            BalloonStep.Build("tutorial_magicWord.message1", owlImage: "magicword_owl_1"),
            BalloonStep.Build("tutorial_magicWord.message2", owlImage: "magicword_owl_2"),
            BalloonStep.Build("tutorial_magicWord.message3", owlImage: "magicword_owl_3")
        };
        steps.Add(step);

        return steps;
    }

    /// <summary>
    /// Retries until the backend answers with code 0 and a studio, with no cap on attempts. The
    /// delay goes 0, 1, 2, 4, 8 seconds and keeps doubling.
    /// </summary>
    private IEnumerator<float> RetrieveActiveStudios(int backoff = 0)
    {
        Debug.Log("attempting to retrieve active studios");
        yield return Timing.WaitForSeconds(backoff);
        // Each failure schedules a new coroutine with the doubled delay instead of looping here,
        // so this coroutine ends after a single request.
        StartCoroutine(BackendController.ActiveStudios((StudiosIndex studios) =>
        {
            if (studios == null || studios.code != StudiosIndex.success || studios.studios.Length == 0)
            {
                backoff = (backoff == 0) ? 1 : backoff * 2;
                Debug.Log("attempting again in " + backoff + " seconds");
                Util.RunCoroutine(RetrieveActiveStudios(backoff), this.gameObject);
            }
            else
            {
                GameController.instance.studios = studios;
                recognizer.SetupMagicWords();
                // Trata el caso en que la magic word se digitó antes de que la lista de estudios estuviera disponible.
                if (validationPending != null)
                {
                    ValidateAndBuildStudio(validationPending);
                }
            }
        }));
    }

    public void ToggleMode()
    {
        // Ignoring taps during the animation keeps manualMode in step with the hole, since each
        // accepted tap toggles both.
        if (hole.animating)
        {
            return;
        }
        manualMode = !manualMode;
        hole.Toggle();
        // Manual entry stops the text tracker; going back to auto restarts it.
        ActivateTracker(!manualMode);
        UpdateMode();
    }

    private void UpdateMode()
    {
        UpdateConfirmButton();
        magicWord.interactable = manualMode;
        // The key ends in the mode, e.g. building_sign_message.manual while typing.
        string messageKey = "building_sign_message." + (manualMode ? "manual" : "auto");
        message.text = Util.Localize(messageKey);
        string buttonImage = "button_" + (manualMode ? "frame" : "pencil");
        switchImage.sprite = Util.FindAssetsIndex().GetSprite(buttonImage);
    }

    public void CheckMagicWord()
    {
        ValidateAndBuildStudio(magicWord.text);
    }

    public void OnMagicWordRecognized(string word)
    {
        magicWord.text = word;
        ValidateAndBuildStudio(word);
    }

    private void ValidateAndBuildStudio(string word)
    {
        // Cleared first, so a call from the retrieval callback doesn't stay queued unless the list
        // is still empty below.
        validationPending = null;
        // Primero lo busca entre las demo.
        StudioJson studioJson = CheckDemoStudio(word);
        if (studioJson != null)
        {
            StartConstruction(studioJson, true);
            return;
        }
        // Si no lo encuentra, entonces lo busca en el backend.
        StudiosIndex studios = GameController.instance.studios;
        // The backend is asked only once the studio list exists; until then the latest word
        // replaces any earlier pending one and the loading dialog stays up.
        if (studios == null || studios.studios.Length == 0)
        {
            loading.Appear();
            validationPending = word;
            return;
        }

        loading.Disappear();
        // The backend answer goes to StartConstructionBackend, which builds with demo set to
        // false.
        StartCoroutine(BackendController.BuildStudio(word, StartConstructionBackend));
    }

    public StudioJson CheckDemoStudio(string word)
    {
        DemoMagicWord palabra = new DemoMagicWord(word);
        // A negative creationDay marks a word that isn't a demo word, which sends the caller on to
        // the backend.
        if (palabra.creationDay < 0)
        {
            return null;
        }
        StudioJson studio = new StudioJson();
        // A demo studio takes creationDay as its id, which AlreadyBuilt and the slot's customerId
        // then use.
        studio.id = palabra.creationDay;
        studio.type = (int)palabra.building;
        return studio;
    }

    public void CancelValidation()
    {
        validationPending = null;
    }

    private bool AlreadyBuilt(StudioJson studio)
    {
        BuildingSlotSettingsBackend slotSettings = GameController.instance.persistence.buildingSlotSettings;
        foreach (BuildingSlotDataBackend slot in slotSettings.buildingSlots)
        {
            // Demo slots and empty ones (buildingType 0 or less) never count, so only a real
            // studio with the same customer id blocks the build.
            if (!slot.demo && slot.buildingType > 0 && slot.customerId == studio.id)
            {
                return true;
            }
        }
        return false;
    }

    private void StartConstructionBackend(StudioJson studio)
    {
        StartConstruction(studio, false);
    }

    private void StartConstruction(StudioJson studio, bool demo)
    {
        // A null answer or any code other than success shakes the word and leaves the UI editable
        // for another try.
        if (studio == null || studio.code != StudioJson.success)
        {
            ShakeText();
            return;
        }
        if (AlreadyBuilt(studio))
        {
            newWordsAlert.Appear();
            return;
        }
        // From here the build is committed: every control is disabled and the tracker stopped, so
        // no second word can start a build during the three-second exit.
        StopTutorial();
        helpAlert.Disappear();
        newWordsAlert.Disappear();
        confirm.interactable = false;
        manualMode = false;
        hole.Close();
        ActivateTracker(false);
        helpButton.gameObject.SetActive(false);
        switchImage.GetComponentInParent<Button>().interactable = false;
        magicWord.text = magicWord.text.ToUpperInvariant();
        magicWord.interactable = false;
        // The upper-cased word pulses between normal size and 1.2 times size every 0.75 s until
        // the scene is left.
        LeanTween.scale(magicWord.textComponent.gameObject, Vector3.one * 1.2f, 0.75f).setEaseInOutSine().setLoopPingPong();
        stars.GetComponent<ParticleSystem>().Play();
        LeanTween.moveX(stars, 9f, 2f).setFrom(-9f);

        BuildingSlotSettingsBackend slotSettings = GameController.instance.persistence.buildingSlotSettings;
        // It is the first studio only if no slot was occupied before this one; forceTutorial then
        // makes the next scene's StartTutorialIfNeeded run its tutorial.
        bool isFirstStudio = true;
        foreach (BuildingSlotDataBackend it in slotSettings.buildingSlots)
        {
            if (it.Occupied())
            {
                isFirstStudio = false;
                break;
            }
        }
        GameController.instance.forceTutorial = isFirstStudio;
        int currentSlot = GameController.instance.islandCurrentSlotId;
        // Fills the slot the island last chose, creating it if absent, and saves it before leaving
        // so the island reads the new studio.
        BuildingSlotDataBackend slot = slotSettings.GetBuildingSlotOrCreate(currentSlot);
        slot.buildingType = studio.type;
        slot.name = studio.name;
        slot.demo = demo;
        slot.logo = studio.logo;
        slot.customerId = studio.id;
        slot.workInProgress = true;
        SettingsMethods.Save(slotSettings);

        AnalyticsUtil.Track("studio built", new Dictionary<string, object> { { "customer id", studio.id } });
        // GoBack is invoked by name after 3 s, which leaves the stars and the pulse time to play.
        this.Invoke("GoBack", 3f);
    }

    private void ShakeText()
    {
        RectTransform rect = magicWord.textComponent.gameObject.GetComponent<RectTransform>();
        // Shakes the text 30 units along x in 0.25 s, repeated twice.
        LeanTween.moveX(rect, 30f, 0.25f).setEaseShake().setRepeat(2);
    }

    public void UpdateConfirmButton()
    {
        // E.g. an empty field, or auto mode with any text, keeps Confirm disabled.
        confirm.interactable = manualMode && magicWord.text.Length > 0;
    }

    private void ActivateTracker(bool active)
    {
        Vuforia.TextTracker tracker = Vuforia.TrackerManager.Instance.GetTracker<Vuforia.TextTracker>();
        if (active)
        {
            tracker.Start();
        }
        else
        {
            tracker.Stop();
        }
    }
}
