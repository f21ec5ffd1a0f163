/*
 * Keeps two scores between 0 and 10, changed by button handlers, reset to 10 and written to their
 * texts every frame; the screen stays awake while the component is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CardsBattleSceneController : SceneController {
    public Text scoreText1;
    public Text scoreText2;

    private int score1 = 10;
    private int score2 = 10;

    private void Start() {
        InitScene();
        StartTutorialIfNeeded();
    }

    private void OnEnable() {
        // Put back to the system setting in OnDisable.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    private void OnDisable() {
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    protected override List<TutorialStep> BuildTutorialSteps() {
        // No tutorial needed
        return null;
    }

    public void IncreasePlayer1() {
        if(score1 < 10)
            score1++;
    }

    public void DecreasePlayer1() {
        if(score1 > 0)
            score1--;
    }

    public void IncreasePlayer2() {
        if(score2 < 10)
            score2++;
    }

    public void DecreasePlayer2() {
        if(score2 > 0)
            score2--;
    }

    public void Reset() {
        score1 = score2 = 10;
    }

    private void Update() {
        // Rewritten each frame, so the handlers only change the integers.
        scoreText1.text = score1.ToString();
        scoreText2.text = score2.ToString();
    }
}
