/*
 * Plays the activator tutorial: the camera glides in, the teeth open, and the activator slides
 * toward the mouth, where it is parented to the lower jaw so it follows the chewing animation.
 * Alongside, a coroutine plays two localized voice clips, waits for each clip's length plus a
 * pause, then fades to the powering-up scene. Start also tints the background and particles by the
 * selected hero and enables skip when the user already has an activator record.
 */
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;
using UnityEngine.UI;

public class ActivatorTutorialSceneController : SceneController {
    public Animator teethAnim;
    public SpriteRenderer background;
    public ParticleSystemRenderer heroSymbols;
    public OptionsMenuController optionsMenu;
    public GameObject activator;
    public Transform lowerJaw;
    public Button skip;

    private AudioSource audioSource;
    private Camera cam;

    private AssetsIndexController assetsIndex;

    private void Awake() {
        cam = Camera.main;
        audioSource = GetComponent<AudioSource>();
        assetsIndex = Util.FindAssetsIndex();
    }

    private void Start() {
        InitScene();
        StartTutorialIfNeeded();

        Heroes hero = GameController.instance.hero;
        background.color = hero.AccentColor();
        heroSymbols.material = assetsIndex.GetMaterial(hero.Name() + "_particle");

        // Enable skip button if the user already has a record of this activity
        int user = GameController.instance.loggedUser;
        var dailyBonuses = GameController.instance.persistence.dailyBonusSettings;
        foreach(var bonus in dailyBonuses.bonuses) {
            if(bonus.userId == user && bonus.bonusName == HealthyActivitiesMethods.Name(HealthyActivities.Activator)) {
                skip.interactable = true;
                break;
            }
        }

        // Initial state
        Prepare();
    }

    protected override List<TutorialStep> BuildTutorialSteps() {
        // No tutorial needed
        return null;
    }

    #region Animation
    private void Prepare() {
        LeanTween.moveLocal(cam.gameObject, new Vector3(0, 2, 3.5f), 3).setEaseOutSine();
        teethAnim.SetTrigger("Byte");

        // Starts after a 2 second delay and lasts 3 seconds, so Chew runs about 5 seconds after
        // Prepare.
        LeanTween.moveLocalX(activator, -1.2f, 3).setDelay(2).setEaseInOutSine()
                 .setOnComplete(Chew);

        Util.RunCoroutine(PlayIntro(), gameObject);
    }

    private IEnumerator<float> PlayIntro() {
        yield return Timing.WaitForSeconds(1.5f);

        float duration = PlayClip("activator_chew");
        // A 4 second chew clip means the second clip starts 1.5 + 4 + 1 = 6.5 seconds into the
        // intro.
        yield return Timing.WaitForSeconds(duration + 1.0f);

        duration = PlayClip("activator_threeTimes");
        yield return Timing.WaitForSeconds(duration + 3.0f);

        GoToNextScene();
    }

    private float PlayClip(string clipName) {
        string langDir = Util.LanguageDir();
        // The path is "activator/" followed by the language folder and the clip name.
        AudioClip clip = Resources.Load<AudioClip>("activator/" + langDir + clipName);

        audioSource.clip = clip;
        audioSource.Play();

        // Returned so PlayIntro can wait until the clip has finished.
        return clip.length;
    }

    private void Chew() {
        // Reparenting makes the activator move with the jaw while the chew animation plays.
        activator.transform.SetParent(lowerJaw);
        teethAnim.SetTrigger("Chew");
    }
    #endregion

    public void GoToNextScene() {
        FadeToScene(Scenes.ActivatorPoweringUp);
    }
}
