/*
 * Tracks how many AR cards are in view and shows the AR target prompt only when none are; any
 * tracked card also stops the tutorial.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardsSceneController : SceneController {
    public GameObject arTarget;

    private int _trackedCards;
    public int trackedCards {
        get { return _trackedCards; }
        set {
            // Negative counts clamp to 0, and the update runs only on a real change, so setting
            // the same value again does nothing.
            int newValue = (value < 0) ? 0 : value;

            if(newValue != _trackedCards) {
                _trackedCards = newValue;
                UpdateArTarget();
            }
        }
    }

    private void Start() {
        InitScene();
        StartTutorialIfNeeded();

        GameController.instance.deck.SetupIfNeeded();
    }

    protected override List<TutorialStep> BuildTutorialSteps() {
        var steps = new List<TutorialStep>();

        var step = new TutorialStep();
        step.balloonSteps = new BalloonStep[] {
            BalloonStep.Build("tutorial_arCards.message1", "cards_owl_1")
        };
        steps.Add(step);

        return steps;
    }

    private void UpdateArTarget() {
        if(trackedCards > 0) {
            // Stop tutorial
            SceneController ctl = Util.FindSceneController();
            ctl.StopTutorial();
        }
    
        // Visible exactly when no card is tracked.
        arTarget.SetActive(trackedCards == 0);
    }
}
