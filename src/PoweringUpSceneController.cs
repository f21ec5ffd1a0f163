/*
 * Runs one timed healthy-activity session for the current hero. It plays an intro of voiced clips
 * and magic words, then charges a stopwatch and power bar from a start timestamp saved in the
 * player's daily bonus data, then grants a star or potion reward. Start resumes a session whose
 * start is newer than its end while it is within its duration plus ten minutes; otherwise it plays
 * the intro. Because progress is measured from the saved timestamp, leaving and reopening the
 * scene continues the same session. Stopwatch completion and power-bar level-ups reach this class
 * through events wired in OnEnable.
 */
using MovementEffects;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PoweringUpSceneController : SceneController
{

    // PROTO: El número esperado de videos
    private const int subGoal = 1;
    /// <summary>
    /// Count of completed sessions that earns the potion reward and report level 2; subGoal sets
    /// report level 1.
    /// </summary>
    private const int goal = 3;

    /// <summary>
    /// One minute in the millisecond units the timestamps are compared in.
    /// </summary>
    private const int oneMin = 60 * 1000;

    private int durationSecs;

    public SpriteRenderer background;

    public ParticleSystemRenderer heroSymbols;

    public ParticleSystem aura;

    private AudioSource auraSound;

    public MagicStopwatchController stopwatch;

    public TransactionDialogController transaction;

    public PoweringUpBarController powerBar;

    private GameObject heroActivator;

    public GameObject world;

    private DailyBonusData activityData;

    private Animator heroAnim;

	private AssetsIndexController assetsIndex;

    private bool started;

    /// <summary>
    /// Set once the session's time is up; from then on Update stops moving the power bar.
    /// </summary>
    private bool complete;

    /// <summary>
    /// Makes OnLevelUp skip its next call once; it is set only when a running session is resumed.
    /// </summary>
    private bool avoidLevelUp;

    private AudioSource audioSource;

    public Text magicWord;

    private void Awake()
    {
		audioSource = GetComponent<AudioSource>();
		assetsIndex = Util.FindAssetsIndex();
        auraSound = aura.GetComponent<AudioSource>();
	}

    // Use this for initialization
    void Start()
    {
        InitScene();

        StartTutorialIfNeeded();
        
        Heroes hero = GameController.instance.hero;
        background.color = hero.AccentColor();
        heroSymbols.material = assetsIndex.GetMaterial(hero.Name() + "_particle");
        
        powerBar.Setup();
        
        string auraMaterialName = "aura_" + hero.Name();
        aura.GetComponent<ParticleSystemRenderer>().material = assetsIndex.GetMaterial(auraMaterialName);
        
        string activatorPrefabName = "activator_" + hero.Name();
        GameObject activatorPrefab = assetsIndex.GetPrefab(activatorPrefabName);
        GameObject heroObject = Util.Instantiate(activatorPrefab);
        heroObject.transform.parent = world.transform;
        // The Activator object is looked up by name after instantiation; Prepare shrinks it, and
        // both branches of Start destroy it.
        heroActivator = GameObject.Find("Activator");        
        heroAnim = heroObject.GetComponent<Animator>();

        // PROTO: Limitación de tiempo de los videos
        activityData = GetActivityData();
        durationSecs = ActivityDuration();

        stopwatch.Setup(durationSecs, hero.PotionColor());

        long startTimestamp = activityData.timestamp;
        long endTimestamp = activityData.timestampEnd;
        // Example: a session started at T with 300 s runs to T + 300000 ms and stays resumable
        // until T + 900000 ms.
        long videoEndTimestamp = startTimestamp + durationSecs * 1000;
        long magicWordEndTimestamp = videoEndTimestamp + 10 * oneMin;
        long now = Util.Now();
        // A start newer than the last end means a session is open. Before its end time the session
        // resumes, and within the ten minutes after it, it completes at once. Later than that, or
        // with no open session, the intro starts a new session.
        if (startTimestamp > endTimestamp && now < magicWordEndTimestamp)
        {
            if (now < videoEndTimestamp)
            {
                avoidLevelUp = true;
                RestartPowering();
            }
            else
            {
                Complete();
            }
            Destroy(heroActivator);
        }
        else
        {
            Prepare();
        }
    }

    public static int ActivityDuration()
    {
        int profileId = GameController.instance.loggedUser;
        DailyBonusSettings settings = GameController.instance.persistence.dailyBonusSettings;
        int count = settings.Count(profileId, HealthyActivities.Activator.Name());
        // Duration grows with past sessions: under 10 gives 300 s, 10 to 19 gives 600 s, and 20 or
        // more gives 900 s.
        if (count < 10)
        {
            return 300;
        }
        if (count < 20)
        {
            return 600;
        }
        return 900;
    }

    private void Prepare()
    {
        Transform cameraTransform = Camera.main.transform;
        float cameraFinalAngle = cameraTransform.localEulerAngles.x;
        // The camera starts tilted 20 degrees and placed at (0, 4, -2), then after 2 s eases back
        // over 2 s to the pose it had in the scene.
        cameraTransform.localEulerAngles = new Vector3(20, 0, 0);
        LeanTween.rotateX(cameraTransform.gameObject, cameraFinalAngle, 2f).setDelay(2f).setEaseInOutSine();
        Vector3 cameraFinalPosition = cameraTransform.localPosition;
        cameraTransform.localPosition = new Vector3(0, 4, -2);
        LeanTween.moveLocal(cameraTransform.gameObject, cameraFinalPosition, 2f).setDelay(2f).setEaseInOutSine();
        heroAnim.SetTrigger("Prepare");
        // The activator shrinks from 1.75 s on and is destroyed at 2 s, as the stopwatch appears.
        LeanTween.scale(heroActivator, Vector3.zero, 0.25f).setDelay(1.75f);
        Destroy(heroActivator, 2);
        stopwatch.Appear(2);
        Util.RunCoroutine(PlayIntro(), gameObject);
    }

    private void Complete()
    {
        started = complete = true;
        // Unsubscribing first keeps the stopwatch from calling Complete again; the timer and the
        // bar are then set to the full duration.
        stopwatch.onComplete -= Complete;
        stopwatch.StartTimer(durationSecs);
        powerBar.SetChargeTime(durationSecs);
        audioSource.PlayOneShot(assetsIndex.GetSound("whistle_end"));
        // GrantBonus() is invoked by name a second later, so the whistle plays before the reward
        // dialog.
        this.Invoke("GrantBonus", 1);
    }

    void OnEnable()
	{
        powerBar.onLevelUp += OnLevelUp;
        stopwatch.onComplete += Complete;
    }

    void OnDisable()
	{
        powerBar.onLevelUp -= OnLevelUp;
        stopwatch.onComplete -= Complete;
    }

    protected override List<TutorialStep> BuildTutorialSteps()
    {
        return null;
    }

    IEnumerator<float> PlayIntro()
    {
        yield return Timing.WaitForSeconds(1);
        float duration = PlayClip("activator_" + GameController.instance.hero.Name());
        yield return Timing.WaitForSeconds(duration + 0.5f);
        duration = PlayClip("activator_prepare");
        yield return Timing.WaitForSeconds(duration + 1f);
        // Each word shows with its voiced clip and is followed by a one-second pause.
        duration = ShowMagicWord("activator_", "vomer");
        yield return Timing.WaitForSeconds(duration + 1f);
        duration = ShowMagicWord("activator_", "sabancaya");
        yield return Timing.WaitForSeconds(duration + 1f);
        duration = ShowMagicWord("activator_", "excalibur");
        yield return Timing.WaitForSeconds(duration + 1f);
        duration = ShowMagicWord("activator_", "anayawaka");
        yield return Timing.WaitForSeconds(duration + 1f);
        duration = ShowMagicWord("activator_", "yod");
        yield return Timing.WaitForSeconds(duration + 1f);
        duration = PlayClip("activator_start");
        yield return Timing.WaitForSeconds(duration);
        StartPowering();
    }

    float ShowMagicWord(string prefix, string word)
    {
        // The text comes from the localized activator_ key, while the clip uses prefix + word.
        magicWord.text = Util.Localize("activator_" + word);
        magicWord.transform.localScale = Vector3.zero;
        magicWord.color = Color.white;
        Vector3 targetScale = Vector3.one * 0.8f;
        // Scales from 0 to 0.8 over 1 s, then to 1 over 0.5 s while fading to clear, so each word
        // pops up and vanishes.
        LeanTween.scale(magicWord.gameObject, targetScale, 1f).setEaseOutSine();
        LeanTween.scale(magicWord.gameObject, Vector3.one, 0.5f).setFrom(targetScale).setDelay(1f);
        LeanTween.colorText(magicWord.rectTransform, Constants.clear, 0.5f).setDelay(1f).setEaseInSine();
        return PlayClip(prefix + word);
    }

    float PlayClip(string clipName)
    {
        string dir = Util.LanguageDir();
        // Clips are loaded from the activator folder of Resources, with the language directory
        // before the name; the returned length paces PlayIntro.
        AudioClip clip = Resources.Load<AudioClip>("activator/" + dir + clipName);
        audioSource.clip = clip;
        audioSource.Play();
        return clip.length;
    }

    private void OnLevelUp()
    {
        if (avoidLevelUp)
        {
            avoidLevelUp = false;
            return;
        }
        audioSource.PlayOneShot(assetsIndex.GetSound("card_magic"));
        // Emission and pitch grow with the level: level 4 gives emission 5 and pitch 0.84.
        aura.Emission(powerBar.powerLevel + 1);
        auraSound.pitch = 0.8f + powerBar.powerLevel / 100f;
        heroAnim.SetTrigger("LevelUp");
        GameObject symbol;
        // Any hero without its own case uses prefabs[0]; the five named heroes map to prefabs 1 to
        // 5.
        switch (GameController.instance.hero)
        {
            default:
                symbol = assetsIndex.prefabs[0];
                break;
            case Heroes.Lilla:
                symbol = assetsIndex.prefabs[1];
                break;
            case Heroes.Lunetta:
                symbol = assetsIndex.prefabs[2];
                break;
            case Heroes.Wata:
                symbol = assetsIndex.prefabs[3];
                break;
            case Heroes.Ultra:
                symbol = assetsIndex.prefabs[4];
                break;
            case Heroes.Itzel:
                symbol = assetsIndex.prefabs[5];
                break;
        }
        // Each level-up spawns the hero's symbol at the prefab's own pose and removes it after 5
        // s.
        symbol = Instantiate<GameObject>(symbol, symbol.transform.localPosition, symbol.transform.localRotation);
        Destroy(symbol, 5);
    }

    public void StartPowering()
    {
        // Skips when a session is already running or complete, so the saved start timestamp isn't
        // reset.
        if (started)
        {
            return;
        }
        audioSource.PlayOneShot(assetsIndex.GetSound("whistle_start"));
        // Saving the new start timestamp is what lets Start resume this session later.
        activityData.UpdateTimestamp();
        SaveActivityData();
        RestartPowering();
    }

    private void RestartPowering()
    {
        started = true;
        world.GetComponent<ObjectSpinner>().StartAnimation();
        // Seconds already elapsed since the saved start, so a resumed session's stopwatch
        // continues instead of restarting at 0.
        long elapsed = (Util.Now() - activityData.timestamp) / 1000;
        stopwatch.StartTimer(elapsed);
        aura.Emission(powerBar.powerLevel + 1);
        auraSound.pitch = 0.8f + powerBar.powerLevel / 100f;
        auraSound.Play();
    }

    void Update()
    {
        // In the editor, the S key grants the bonus at once, without the overdoing check.
        if (Application.isEditor && Input.GetKeyUp(KeyCode.S))
        {
            GrantBonus(false);
        }
        if (!started || complete)
        {
            return;
        }
        long elapsedMs = Util.Now() - activityData.timestamp;
        // Feeds the bar fractional seconds every frame until Complete sets complete.
        powerBar.SetChargeTime(elapsedMs / 1000f);
    }

    private void GrantBonus()
    {
        GrantBonus(true);
    }

    private void GrantBonus(bool checkOverdoing)
    {
        // The overdone message replaces the reward once 5 sessions are counted, or when the last
        // one ended less than 60 minutes ago.
        bool reachedGoal = activityData.count >= 5;
        long prevTimestampEnd = activityData.timestampEnd;
        bool recentlyDone = activityData.count > 0 && Util.Now() - prevTimestampEnd < 60 * oneMin;
        if (checkOverdoing && (reachedGoal || recentlyDone))
        {
            transaction.messageRes = "transaction_activator.overdone";
        }
        else
        {
            activityData.count++;
            activityData.UpdateTimestampEnd();
            // count is at least 1 after the increment, so report becomes 1, or 2 from the third
            // session on.
            if (activityData.count >= goal)
            {
                activityData.report = 2;
            }
            else if (activityData.count >= subGoal)
            {
                activityData.report = 1;
            }
            SaveActivityData();
            // Only exactly the third session earns 100 stars and a potion and sets
            // healthyActivitiesGoToHero; every other counted session earns 50 stars.
            if (activityData.count == goal)
            {
                transaction.messageRes = "transaction_activator.goal";
                transaction.stars = 100;
                transaction.potions = 1;
                GameController.instance.healthyActivitiesGoToHero = true;
                PlayClip("activator_prizePotion");
            }
            else
            {
                transaction.messageRes = "transaction_activator.done";
                transaction.stars = 50;
                PlayClip("activator_prizeStars");
            }
        }
        transaction.ShowBonus();
    }

    public void ActivityComplete()
    {
        this.Invoke("GoBack", 1);
    }

    private DailyBonusData GetActivityData()
    {
        int profileId = GameController.instance.loggedUser;
        DailyBonusSettings settings = GameController.instance.persistence.dailyBonusSettings;
        // Fetches or creates the current profile's Activator entry; changes to it persist only
        // through SaveActivityData.
        return settings.GetBonusOrCreate(profileId, HealthyActivities.Activator.Name(), true);
    }

    private void SaveActivityData()
    {
        SettingsMethods.Save(GameController.instance.persistence.dailyBonusSettings);
    }
}
