/*
 * Decides on entry whether to bypass the doctor: if the logged user's activator record shows a
 * session that was started but not finished and is still inside its time window, it loads the
 * powering-up scene at once. Otherwise it sets up the scene and the webcam texture, then plays the
 * doctor's entrance: the doctor is hidden, the poof sound and particles play, and a coroutine
 * reveals the doctor 1.5 seconds later. On reveal, the user's stored activator records pick which
 * doctor animation plays and enable the skip button.
 */
using System;
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ActivatorDoctorSceneController : SceneController {
    public ActivatorDoctorController doctor;
    public Button skip;

    private Camera cam;

    private void Awake() {
        cam = Camera.main;
    }

    private void Start() {
        // Checked before InitScene so a skipped visit loads the next scene without setting this
        // one up.
        if(SkipIfNeeded())
            return;

        InitScene();

        GetComponent<ActivatorWebCamTexture>().Setup(false);
        Appear();
    }

    // Skip this scene if the user already went here today
    #region Skip if needed
    private bool SkipIfNeeded() {
        int user = GameController.instance.loggedUser;
        var dailyBonuses = GameController.instance.persistence.dailyBonusSettings;
        var activatorData = dailyBonuses.GetBonusOrCreate(
            user, HealthyActivitiesMethods.Name(HealthyActivities.Activator), true);

        int activityDuration = PoweringUpSceneController.ActivityDuration();
        long tsStart = activatorData.timestamp;
        long tsEnd = activatorData.timestampEnd;
        // Timestamps count milliseconds, as the ten-minute term shows; if ActivityDuration returns
        // 120 and the start is T, the activity ends at T + 120000 and the doctor window at T +
        // 720000.
        long tsActivityTimeout = tsStart + (activityDuration * 1000);
        long tsDoctorTimeout = tsActivityTimeout + (10 * 60 * 1000); // 10 minutes
        long now = Util.Now();

        // A start stamp later than the end stamp means the last session was begun but never ended,
        // and it only counts while the doctor window is still open.
        bool userPlayingToday = (tsStart > tsEnd && now < tsDoctorTimeout);

        if(userPlayingToday) {
            // The activator isn't done, go straight to powering up
            SceneManager.LoadScene(ScenesMethods.Name(Scenes.ActivatorPoweringUp));
            return true;
        }

        return false;
    }
    #endregion

    protected override List<TutorialStep> BuildTutorialSteps() {
        // No tutorial needed
        return null;
    }

    #region Appear animation
    private bool GyroAvailable() {
        return SystemInfo.supportsGyroscope;
    }

    private void Appear() {
        // Position doctor on screen
        var pos = doctor.transform.position;
        // Depth is divided by the camera aspect ratio, so a wider screen brings the doctor nearer
        // along z.
        pos.z /= cam.aspect;
        if(!GyroAvailable())
            pos.x = 0.5f;
        doctor.transform.position = pos;

        // Hidden first so only the poof shows until the delayed reveal.
        ShowDoctor(false);
        ShowPoof();

        Util.RunCoroutine(ShowDoctorDelayed(), gameObject);
    }

    private void ShowPoof() {
        // Show particles
        var audioSource = doctor.GetComponent<AudioSource>();
        audioSource.PlayDelayed(0.5f);
        foreach(var particles in doctor.GetComponentsInChildren<ParticleSystem>(true)) {
            particles.GetComponent<Renderer>().enabled = true;
            particles.Play();
        }
    }

    private IEnumerator<float> ShowDoctorDelayed() {
        yield return Timing.WaitForSeconds(1.5f);

        ShowDoctor(true);
    }

    private void ShowDoctor(bool show) {
        // Show/hide objects
        foreach(var obj in doctor.GetComponentsInChildren<Canvas>(true))
            obj.enabled = show;
        foreach(var obj in doctor.GetComponentsInChildren<Renderer>(true))
            obj.enabled = show;
        foreach(var obj in doctor.GetComponentsInChildren<Collider>(true))
            obj.enabled = show;

        if(show) {
            // Check user's last result
            int user = GameController.instance.loggedUser;
            var dailyBonuses = GameController.instance.persistence.dailyBonusSettings;

            var yesterday = DateTime.Today.AddDays(-1);
            int animation = 0;
            // Animation 0 is the default, any record that ended before today sets 1, and one that
            // ended yesterday with report 2 sets 2 and stops the search, so 2 wins over 1; any
            // matching record enables the skip button whatever its values.
            foreach(var bonus in dailyBonuses.bonuses) {
                if(bonus.userId == user && bonus.bonusName == HealthyActivitiesMethods.Name(HealthyActivities.Activator)) {
                    skip.interactable = true;
                    if(0 < bonus.timestampEnd && bonus.timestampEnd < Util.Today()) {
                        animation = 1;
                    }
                    if(Util.SameDay(yesterday, bonus.timestampEnd) && bonus.report == 2) {
                        animation = 2;
                        break;
                    }
                }
            }

            doctor.StartAnimating(animation);
        } else {
            doctor.StopAnimating();
        }
    }
    #endregion

    public void GoToNextScene() {
        FadeToScene(Scenes.ActivatorTutorial);
    }
}
