/*
 * Runs the two-minute tooth-brushing activity: Start tints the scene by hero, sizes the stopwatch
 * and plays the preparation animations, and StartBrushing drives a coroutine that brushes one
 * side, mirrors the hand, brushes the other and closes the teeth. At the end the previous music
 * returns and GrantBonus updates the user's daily record for this scene, saves it and shows a
 * transaction with a reward or an overdoing message. ActivityComplete and GoBack leave the scene,
 * restoring music and dismissing the owl.
 */
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;

public class BrushingTeethSceneController : SceneController {
    /// <summary>
    /// Brushings per day needed for report 1 and report 2; reaching goal exactly also gives the
    /// larger reward.
    /// </summary>
    public const int subGoal = 1;
    public const int goal = 3;

    public TeethController teeth;
    public ToothbrushController toothbrush;
    public Transform hand;
    public SpriteRenderer background;
    public ParticleSystemRenderer heroSymbols;
    public MagicStopwatchController stopwatch;
    public TransactionDialogController transaction;
    public OptionsMenuController optionsMenu;
    public AudioClip brushingBgm;

    private AudioClip prevBgm;
    private Animator camAnim;
    private AssetsIndexController assetsIndex;
    /// <summary>
    /// Set once and never cleared, so the brushing sequence runs at most once per scene.
    /// </summary>
    private bool animating = false;

    private void Awake() {
        camAnim = Camera.main.GetComponent<Animator>();
        assetsIndex = Util.FindAssetsIndex();
    }

    private void Start() {
        InitScene();
        StartTutorialIfNeeded();

        Heroes hero = GameController.instance.hero;
        background.color = Color.Lerp(Color.white, hero.AccentColor(), 0.35f);
        heroSymbols.material = assetsIndex.GetMaterial(hero.Name() + "_particle");
        stopwatch.Setup(
            (subGoal + (goal - subGoal) / 2) * 60,
            hero.PotionColor());
        Prepare();
    }

    protected override List<TutorialStep> BuildTutorialSteps() {
        var steps = new List<TutorialStep>();
        TutorialStep step;

        step = new TutorialStep {
            balloonSteps = new[] {
                BalloonStep.Build("tutorial_brushing.message1", "brushing_owl_1"),
                BalloonStep.Build("tutorial_brushing.message2", "brushing_owl_2"),
                BalloonStep.Build("tutorial_brushing.message3", "brushing_owl_3")
            }
        };
        steps.Add(step);

        step = new TutorialStep {
            spotlightTargetUi = stopwatch.transform.position,
            spotlightRadius = 220,
            balloonSteps = new[] {
                BalloonStep.Build("tutorial_brushing.message4", "brushing_owl_4")
            }
        };
        steps.Add(step);

        return steps;
    }

    #region Animation
    private void Prepare() {
        camAnim.SetTrigger("Prepare");
        teeth.anim.SetTrigger("Open");

        toothbrush.anim.SetTrigger("Prepare1");

        stopwatch.Appear(2);
    }

    public void StartBrushing() {
        if(animating)
            return;

        animating = true;
        Util.RunCoroutine(StartBrushingCr(), gameObject);
    }

    private IEnumerator<float> StartBrushingCr() {
        // Kept so the end of the coroutine and GoBack can fade back to it.
        prevBgm = GameController.instance.bgmSource.clip;
        GameController.instance.FadeBgmTo(brushingBgm, 2f);

        teeth.AnimatePolish();
        stopwatch.StartTimer();

        tutorial.owl.Enter();
        camAnim.SetTrigger("Orbit");
        toothbrush.anim.SetTrigger("Brush");

        float t = 59.5f;
        yield return Timing.WaitForSeconds(t);

        toothbrush.anim.SetTrigger("Prepare2");
        yield return Timing.WaitForSeconds(1f);

        // Negative y and z scale mirror the hand so the brush works the other side.
        hand.transform.localScale = new Vector3(1, -1, -1);
        toothbrush.anim.SetTrigger("Brush");

        yield return Timing.WaitForSeconds(t);

        tutorial.owl.Exit();
        toothbrush.anim.SetTrigger("Rest");

        teeth.anim.SetTrigger("Close");

        yield return Timing.WaitForSeconds(5f);

        GameController.instance.FadeBgmTo(prevBgm, 2f);
        GrantBonus();
    }
    #endregion

    private void GrantBonus(bool checkOverdoing = true) {
        // Grant bonus
        int user = GameController.instance.loggedUser;
        var dailyBonuses = GameController.instance.persistence.dailyBonusSettings;
        var brushingData = dailyBonuses.GetBonusOrCreate(
            user, ScenesMethods.Name(scene), true);

        // Five or more brushings, or a previous one less than 2 hours ago, counts as overdoing;
        // then nothing is recorded or saved and only the overdone message shows.
        bool overdoneByCount = brushingData.count >= 5; // after the 5th time, you're overdoing it
        long lastTimestamp = brushingData.timestamp;
        bool overdoneByTimestamp = brushingData.count > 0 && (Util.Now() - lastTimestamp) < (2 * (60 * 60 * 1000)); // less than 2 hours since the last time

        if(checkOverdoing && (overdoneByCount || overdoneByTimestamp))
            transaction.messageRes = "transaction_brushing.overdone";
        else {
            brushingData.count++;
            brushingData.UpdateTimestamp();

            // Update report
            if(brushingData.count >= subGoal)
                brushingData.report = 1;
            if(brushingData.count >= goal)
                brushingData.report = 2;

            SettingsMethods.Save(dailyBonuses);

            // Reward
            if(brushingData.count == goal) {
                transaction.messageRes = "transaction_brushing.goal";
                transaction.stars = 25;
                transaction.potions = 1;
                GameController.instance.healthyActivitiesGoToHero = true;
            } else {
                transaction.messageRes = "transaction_brushing.done";
                transaction.stars = 10;
            }
        }

        if(optionsMenu.visible)
            optionsMenu.Disappear();

        transaction.ShowBonus();
    }

    public void ActivityComplete() {
        Invoke("GoBack", 1f);
    }

    public override void GoBack() {
        // Null when brushing never started, so the music is left alone.
        if(prevBgm != null)
            GameController.instance.FadeBgmTo(prevBgm, 1f);

        tutorial.owl.Exit();

        base.GoBack();
    }

    #region Control overrides
    private void Update() {
        // In the editor, releasing S grants the bonus at once and skips the overdoing check.
        if(Application.isEditor && Input.GetKeyUp(KeyCode.S))
            GrantBonus(false);
    }
    #endregion
}
