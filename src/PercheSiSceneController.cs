/*
 * Plays a fixed timed sequence: after 3 s the bibliography fades out over 0.5 s, then percheSi
 * appears and fades in, and 2.5 s later the scene goes back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PercheSiSceneController : SceneController
{

    public CanvasGroup bibliography;

    public GameObject percheSi;
    
    protected override List<TutorialStep> BuildTutorialSteps()
    {
        return null;
    }
    
    IEnumerator Start ()
    {
        InitScene();

        RectTransform rectT = percheSi.GetComponent<RectTransform>();

        yield return new WaitForSeconds(3f);
        LeanTween.alphaCanvas(bibliography, 0f, 0.5f);

        yield return new WaitForSeconds(0.5f);
        percheSi.SetActive(true);
        LeanTween.alpha(rectT, 1f, 0.5f);

        yield return new WaitForSeconds(2.5f);
        GoBack();
    }
}
