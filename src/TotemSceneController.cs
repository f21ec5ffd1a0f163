/*
 * Runs the AR totem scene. Start sets the back target to the hero's island and starts a one-step
 * tutorial of two owl balloons. Hiding the AR target also stops the tutorial and the target's
 * wiggle. Moving on charges a visible transaction to the wallet, then fades to the magic word
 * scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class TotemSceneController : SceneController
{
    public GameObject arTarget;
    public TransactionDialogController transaction; 

    void Start() 
    {
        InitScene();

        prevScene = HeroesMethods.Island(GameController.instance.hero);

        StartTutorialIfNeeded();
    }

    protected override List<TutorialStep> BuildTutorialSteps()
    {
        List<TutorialStep> tutoSteps = new List<TutorialStep>();

        TutorialStep step = new TutorialStep();
        step.balloonSteps = new BalloonStep[] 
        { 
            BalloonStep.Build("tutorial_arTotem.message2", "totem_owl_2"),
            BalloonStep.Build("tutorial_arTotem.message3", "totem_owl_3")
        };
        tutoSteps.Add(step);

        return tutoSteps;
    }

    public void OnStartClick()
    {
        GoToNextScene();
    }

    public void ShowArTarget(bool visible)
    {
        // Without an assigned target, both showing and hiding do nothing.
        if (arTarget == null) return;
        if (!visible)
        {
            StopTutorial();
            arTarget.GetComponentInChildren<WiggleToGetAttention>().StopWigglingForAttention();
        }
        arTarget.SetActive(visible);
    }

    public void GoToNextScene()
    {
        if (this.transaction.visible)
        {
            transaction.ApplyToWallet();
        }
        FadeToScene(Scenes.MagicWord);
    }
}
