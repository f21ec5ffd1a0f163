/*
 * Shows the selected hero's activator model on a certificate: Awake instantiates the matching
 * prefab under the container, turns off the scene object named Activator and records the particle
 * scale. Start hides the hero; ShowHero reveals or hides it with scale tweens and a spinner, and a
 * tap on the container's collider triggers the level-up animation. ShowArTarget toggles the AR
 * target and stops the tutorial whenever the target is hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class CertificateSceneController : SceneController {
    public GameObject arTarget;
    public GameObject heroContainer;
    public TutorialHandController hand;

    private bool handTutorialDone = false;

    private AssetsIndexController assetsIndex;
    private Animator heroAnim;
    private Collider heroColl;
    private ObjectSpinner heroSpinner;
    private Camera cam;
    private GameObject hero;
    private Vector3 particleScale;
    
    private void Awake() {
        assetsIndex = Util.FindAssetsIndex();
        cam = Camera.main;

        string assetName = "activator_" + GameController.instance.hero.Name();
        var heroPrefab = assetsIndex.GetPrefab(assetName);
        hero = Instantiate(heroPrefab);
        hero.transform.SetParent(heroContainer.transform, false);

        GameObject.Find("Activator").SetActive(false);

        heroAnim = hero.GetComponent<Animator>();
        heroColl = heroContainer.GetComponent<Collider>();
        heroSpinner = heroContainer.GetComponent<ObjectSpinner>();

        var heroParticle = hero.GetComponentInChildren<ParticleSystem>();
        if(heroParticle)
            particleScale = heroParticle.transform.localScale;
    }

    private void Start() {
        InitScene();
        StartTutorialIfNeeded();

        prevScene = Util.PrevStudioScene();
        ShowHero(false);
    }

    protected override List<TutorialStep> BuildTutorialSteps() {
        var steps = new List<TutorialStep>();

        var step = new TutorialStep();
        step.balloonSteps = new BalloonStep[] {
            BalloonStep.Build("tutorial_certificate.message1")
        };
        steps.Add(step);

        return steps;
    }

    private void Update() {
        if(CheckTapOnObject())
            heroAnim.SetTrigger("LevelUp");
    }

    #region Interaction and animation
    private bool CheckTapOnObject() {
        if(Input.GetMouseButtonDown(0)) { // Did the user just tap the screen?
            Ray ray = cam.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // Only the nearest collider hit counts; the tap succeeds when it is the container's
            // collider.
            if(Physics.Raycast(ray, out hit)) // Did the user tap a hero?
                return hit.collider == heroColl;
        }

        return false;
    }

    public void ShowArTarget(bool visible) {
        if(arTarget == null)
            return;

        if(!visible)
            StopTutorial();
        
        arTarget.SetActive(visible);
    }

    public void ShowHero(bool show) {
        // Show/hide hero and effects
        foreach(var obj in heroContainer.GetComponentsInChildren<Canvas>(true))
            obj.enabled = show;
        foreach(var obj in heroContainer.GetComponentsInChildren<Renderer>(true))
            obj.enabled = show;
        foreach(var obj in heroContainer.GetComponentsInChildren<Collider>(true))
            obj.enabled = show;

        var heroParticle = hero.GetComponentInChildren<ParticleSystem>();

        if(show) {
            if(heroParticle)
                LeanTween.scale(heroParticle.gameObject, particleScale, 1f).setEaseOutSine();

            heroSpinner.StopAnimation();
            LeanTween.scale(heroContainer, Vector3.one * 0.2f, 1f).setEaseOutSine();
            // Rotation is zeroed between stopping and restarting the spinner so each reveal starts
            // from the same angle.
            heroContainer.transform.eulerAngles = Vector3.zero;
            heroSpinner.StartAnimation();

            Invoke("ShowTapTutorial", 3);
        } else {
            heroContainer.transform.localScale = Vector3.zero;

            if(heroParticle)
                heroParticle.transform.localScale = Vector3.zero;
        }
    }

    private void ShowTapTutorial() {
        // The hand tap hint shows 3 seconds after a reveal, and only the first time.
        if(!handTutorialDone) {
            handTutorialDone = true;
            hand.Tap();
        }
    }
    #endregion
}
