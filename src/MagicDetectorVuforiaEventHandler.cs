/*
 * Shows a hero on a tracked sticker, chosen from the clock each time the sticker is found. The
 * hero is shown either as a card model or as a posed hero model loaded from asset bundles, with a
 * matching sound. The choice changes every minutesInterval minutes, and selectionOffset shifts the
 * sequence. models gives each hero its pose, card and clip counts and is filled before tracking is
 * registered. model and modelGo are shared between the loading coroutines, so a repeated find of
 * the same model reuses it instead of loading it again. Found and lost states are also passed to
 * the scene controller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vuforia;

public class MagicDetectorVuforiaEventHandler : MonoBehaviour, ITrackableEventHandler
{
    private TrackableBehaviour trackable;

    /// <summary>
    /// Its GameObject name is compared with the wanted model name to decide whether the model can
    /// be reused.
    /// </summary>
    private CardModelController model; //current presented model
    private GameObject modelGo;

    private AudioSource audioSource;
    private AssetsIndexController assetsIndex;

    public bool cylinderTarget;
    public int selectionOffset;

    /// <summary>
    /// Length in minutes of each selection period.
    /// </summary>
    public int minutesInterval = 5;

    /// <summary>
    /// The order sets the rotation: heroNumber modulo 7 picks the entry.
    /// </summary>
    private Heroes[] heroes =
    {
        Heroes.DocPotion,
        Heroes.Wata,
        Heroes.Lunetta,
        Heroes.Brave,
        Heroes.Itzel,
        Heroes.Ultra,
        Heroes.Lilla
    };

    /// <summary>
    /// For each hero: [0] pose count, [1] card count, [2] count of voice clips used by SelectAudio.
    /// </summary>
    private Dictionary<Heroes, int[]> models;

    //-------

    private void Setup()
    {
        models = new Dictionary<Heroes, int[]>();
        // DocPotion has no cards, so it is always shown posed.
        models[Heroes.DocPotion] = new[] {6, 0, 3};
        models[Heroes.Brave] = new[] {6, 4, 6};
        models[Heroes.Lilla] = new[] {6, 4, 6};
        models[Heroes.Lunetta] = new[] {6, 4, 6};
        models[Heroes.Wata] = new[] {6, 4, 6};
        // Itzel and Ultra have no poses, so they are always shown as cards. Their clip count is
        // never read, because SelectAudio runs only on the pose path.
        models[Heroes.Itzel] = new[] {0, 4, 0};
        models[Heroes.Ultra] = new[] {0, 4, 0};
    }

    private void Start()
    {
        // Setup must run before registration so that models is filled before Appear can look up a
        // hero.
        Setup();

        audioSource = GetComponent<AudioSource>();
        assetsIndex = Util.FindAssetsIndex();

        trackable = GetComponent<TrackableBehaviour>();
        if (trackable)
        {
            trackable.RegisterTrackableEventHandler(this);
        }
    }

    public void OnTrackableStateChanged(
        TrackableBehaviour.Status previousStatus,
        TrackableBehaviour.Status newStatus)
    {
        // Every found status runs Appear, including found-to-found changes. SelectCard and
        // SelectPose then skip reloading when the model name already matches.
        if (Util.IsFound(newStatus))
        {
            OnTrackingFound();
        }
        else
        {
            OnTrackingLost();
        }
    }

    private void OnTrackingFound()
    {
        NotifyTracking(true);

        Appear();

        Debug.Log("Trackable " + trackable.TrackableName + " found");
    }

    private void NotifyTracking(bool tracked)
    {
        var scene = Util.FindScene<MagicDetectorSceneController>();
        // While a transition is running, the scene is not told of tracking changes.
        if (!scene.transitionInProgress)
        {
            scene.stickerTracked = tracked;
            scene.UpdateTracking();
        }
    }

    private void OnTrackingLost()
    {
        NotifyTracking(false);

        Disappear();

        Debug.Log("Trackable " + trackable.TrackableName + " lost");
    }

    //-------

    private void Appear()
    {
        // The interval is in milliseconds; 5 minutes gives 300000.
        long timeInterval = minutesInterval*60*1000;

        long intervalNumber = (Util.Now()/timeInterval);
        long heroNumber = intervalNumber + selectionOffset;
        // Worked example: if Now/300000 is 1000 and the offset is 2, heroNumber is 1002, and 1002
        // % 7 = 1 picks Wata.
        int heroIndex = (int) (heroNumber%heroes.Length);
        Heroes hero = heroes[heroIndex];

        int[] modelData = models[hero];
        bool modelHasPoses = modelData[0] > 0;
        bool modelHasCards = modelData[1] > 0;
        // Continuing the example: Wata has both poses and cards, and 1002 % 3 == 0, so a card is
        // shown, with card number 1002 % 4 = 2. Heroes that have both are shown as cards for one
        // heroNumber in three.
        bool isCard = !modelHasPoses || (modelHasCards && heroNumber%3 == 0);
        if (isCard)
        {
            var cardNumber = (int) (heroNumber%modelData[1]);
            StartCoroutine(SelectCard(hero, cardNumber));
            audioSource.PlayOneShot(assetsIndex.GetSound("card_magic"));
        }
        else
        {
            var poseNumber = (int) (heroNumber%modelData[0]);
            StartCoroutine(SelectPose(hero, poseNumber));
            // The pose number also selects the voice clip.
            SelectAudio(hero, poseNumber);
        }
    }

    private void Disappear()
    {
        audioSource.Stop();
        if (model != null)
        {
            // The model is not destroyed here, so a later find that selects the same name can
            // reuse it.
            model.Disappear();
        }
    }

    private IEnumerator SelectCard(Heroes hero, int cardNumber)
    {
        var modelName = hero.Name() + "_card_" + cardNumber;
        if (model != null && model.gameObject.name == modelName)
        {
            yield break; //recurring tracking found event
        }

        // The previous model is destroyed before the new one starts loading.
        if (modelGo != null) Destroy(modelGo);

        var request = AssetBundles.AssetBundleManager.LoadAssetAsync("cards/models", modelName, typeof (GameObject));
        if (request == null) yield break;
        yield return StartCoroutine(request);

        var prefab = request.GetAsset<GameObject>();
        modelGo = Instantiate(prefab);
        modelGo.transform.parent = transform;

        if (!cylinderTarget)
        {
            // Flat targets get an offset and a tilt. Cylinder targets get only a side offset, and
            // their rotation is not set here.
            modelGo.transform.localPosition = new Vector3(0f, 0.33333334f, -0.33333334f);
            modelGo.transform.localEulerAngles = new Vector3(90f, 0f, 0f);
        }
        else
        {
            modelGo.transform.localPosition = new Vector3(0.5f, 0.2f, 0f);
        }

        // These two cards ignore both placements and sit at the target's origin without rotation.
        if (modelName == "lilla_card_0" || modelName == "lunetta_card_0")
        {
            modelGo.transform.localPosition = Vector3.zero;
            modelGo.transform.localEulerAngles = Vector3.zero;
        }

        // Cards use half scale, while hero models use one third.
        modelGo.transform.localScale = Vector3.one*0.5f;

        model = modelGo.GetComponent<CardModelController>();
        model.Appear();
    }

    private IEnumerator SelectPose(Heroes hero, int poseNumber)
    {
        var modelName = hero.Name() + "_card_hero";
        // One hero model serves all of that hero's poses, so it is loaded only when a different
        // model is showing.
        if (model == null || model.gameObject.name != modelName)
        {
            if (modelGo != null) Destroy(modelGo);

            GameObject prefab;
            if (hero == Heroes.DocPotion)
            {
                // DocPotion's hero is loaded from Resources without waiting. The other heroes come
                // from the cards/heroes bundle.
                prefab = Resources.Load<GameObject>(modelName);
            }
            else
            {
                var request = AssetBundles.AssetBundleManager.LoadAssetAsync("cards/heroes", modelName,
                    typeof (GameObject));
                if (request == null) yield break;
                yield return StartCoroutine(request);
                prefab = request.GetAsset<GameObject>();
            }

            modelGo = Instantiate(prefab);
            modelGo.transform.parent = transform;

            if (!cylinderTarget)
            {
                modelGo.transform.localPosition = new Vector3(0f, 0.33333334f, -0.33333334f);
                modelGo.transform.localEulerAngles = new Vector3(-90f, 180f, 0f);
            }
            else
            {
                modelGo.transform.localPosition = new Vector3(0.5f, 0.2f, 0f);
            }

            modelGo.transform.localScale = Vector3.one*1f/3f;

            model = modelGo.GetComponent<CardModelController>();
            model.Appear();
        }

        // The pose is applied whether the model was just loaded or reused.
        var poseController = modelGo.GetComponentInChildren<HeroPoseController>();
        poseController.AssumePose(poseNumber);
    }

    private void SelectAudio(Heroes hero, int audioNumber)
    {
        int audioCount = models[hero][2];
        // Clips whose names contain the hero name are counted in the order soundsIndex.Values
        // yields them. For example, pose 4 with 6 clips plays the fifth matching clip. If fewer
        // clips match, nothing plays.
        int audioIndex = audioNumber%audioCount;
        var index = 0;
        var name = hero.Name();

        foreach (AudioClip clip in assetsIndex.soundsIndex.Values)
        {
            if (clip.name.Contains(name))
            {
                if (index == audioIndex)
                {
                    audioSource.PlayOneShot(clip);
                    return;
                }
                index++;
            }
        }
    }
}
