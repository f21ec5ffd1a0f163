/*
 * Drives a card's augmented-reality display from Vuforia tracking events. A found card bumps the
 * scene's tracked-card count, then Appear looks up the card id and loads the model if needed. An
 * unlocked card then shows its model with a sound. A locked card instead shows the padlock, and a
 * Timing coroutine unlocks the card after three seconds and runs Appear again. Losing tracking
 * lowers the count and Disappear hides everything, stopping both Unity coroutines and the Timing
 * unlock coroutine.
 */
using UnityEngine;
using Vuforia;
using System.Collections;
using System.Collections.Generic;
using MovementEffects;

using Prime31;

public class CardVuforiaEventHandler : MonoBehaviour, ITrackableEventHandler {
	
	private CardsSceneController scene;
	private CardsDeck deck;
	private CardModelController model;
	public GameObject padlock;
	
	private TrackableBehaviour trackable;
	private AudioSource audioSource;

	public AudioClip magicSound;
	public AudioClip unlockSound;

	private CoroutineHandle unlockHandle;

	void Start() {

		audioSource = GetComponent<AudioSource>();

		scene = Util.FindScene<CardsSceneController>();
		deck = GameController.instance.deck;
		model = GetComponentInChildren<CardModelController>();

		trackable = GetComponent<TrackableBehaviour>();

        if (trackable) {
        	trackable.RegisterTrackableEventHandler(this);
        }

		// Starts hidden so nothing shows before the first found event; model may still be null
		// here, which Disappear tolerates.
		Disappear();
	}

	public void OnTrackableStateChanged(
		TrackableBehaviour.Status previousStatus,
		TrackableBehaviour.Status newStatus) {

		// Only found/not-found transitions act, so status changes within the same side are
		// ignored.
		bool wasFound = Util.IsFound(previousStatus);

		if (Util.IsFound(newStatus)) {
			if (!wasFound) {
				OnTrackingFound();
			}
		}
		else if (wasFound) {
			OnTrackingLost();
		}
	}

    private void OnTrackingFound() {

		// The counter is only adjusted outside scene transitions, in both found and lost.
		if (scene.transitionInProgress == false) {
			scene.trackedCards++;
		}

		StartCoroutine(Appear());
		Debug.Log("Trackable " + trackable.TrackableName + " found");
    }

    private void OnTrackingLost() {

		if (scene.transitionInProgress == false) {
			scene.trackedCards--;
		}

		Disappear();
		Debug.Log("Trackable " + trackable.TrackableName + " lost");
    }

    private IEnumerator Appear() {

    	// Get the id for this trackable
    	int cardId = deck.GetIdFromTrackable(trackable.TrackableName);

    	if (cardId < 0) {
    		Debug.LogWarning("Unknown id for trackable " + trackable.TrackableName);
    		yield break;	
    	}

    	// Yielding the nested coroutine waits until the model is loaded or loading gives up.
    	yield return LoadModelIfNeeded(cardId);

    	if (deck.cards[cardId].unlocked) {

    		// Set the scene up to display this card in detail
    		GameController.instance.albumSelectedCard = cardId;

			AnalyticsUtil.Track("card tracked", new Dictionary<string, object> {
				{ "id", cardId }
			});

	    	// Animate and play the sound
	    	model.Appear();
	    	audioSource.clip = magicSound;
	    	audioSource.Play();
    	}
    	else {

    		// The padlock is reparented under this card with fixed local placement unless it
    		// already sits here.
    		if (padlock.transform.parent != gameObject.transform) {
    			padlock.transform.parent = gameObject.transform;
		    	padlock.transform.localScale = new Vector3(0.35f, 0.35f, 0.35f);
		    	padlock.transform.localPosition = new Vector3(0.0f, 0.25f, -0.5f);
		    	padlock.transform.localEulerAngles = new Vector3(-90.0f, 180.0f, 0.0f);
		    }

	    	padlock.GetComponent<CardLockController>().Appear();

	    	// Runs on Timing rather than StartCoroutine, so StopAllCoroutines does not stop it;
	    	// its handle is kept for Disappear.
	    	unlockHandle = Util.RunCoroutine(UnlockAndReappear(cardId), gameObject);

	    	audioSource.clip = unlockSound;
	    	audioSource.PlayDelayed(1.0f);
    	}
    }

    private void Disappear() {
    	
    	StopAllCoroutines();

    	audioSource.Stop();

       	if (model != null) {
			model.Disappear();
		}

		padlock.GetComponent<CardLockController>().Disappear();

        // Cancels a pending unlock so a card lost within the three seconds stays locked.
        Timing.KillCoroutines(unlockHandle);
    }

    private IEnumerator<float> UnlockAndReappear(int cardId) {

    	yield return Timing.WaitForSeconds(3.0f);

    	deck.UnlockCard(cardId);
    	// The card is now unlocked, so this Appear takes the model branch.
    	StartCoroutine(Appear());
    }

    private IEnumerator LoadModelIfNeeded(int cardId) {

    	// Actually load the model, it can't be done through the animator for some reason
    	if (model != null) {
    		// A model already exists, either as a child found in Start or loaded earlier.
    		yield break;
    	}

    	Card card = deck.cards[cardId];

       	// Try loading the asset from the assetbundle
    	string modelName = HeroesMethods.Name(card.hero) + "_card_" + card.number;
    	var request = AssetBundles.AssetBundleManager.LoadAssetAsync(
    		"cards/models", modelName, typeof(GameObject));

    	if (request == null) {
    		yield break;
    	}

    	yield return StartCoroutine(request);

    	GameObject prefab = request.GetAsset<GameObject>();
    	GameObject go = Instantiate(prefab);

    	// Places the instance under the card with identity local transform.
    	go.transform.parent = transform;
    	go.transform.localPosition = Vector3.zero;
    	go.transform.localEulerAngles = Vector3.zero;
    	go.transform.localScale = Vector3.one;

    	model = go.GetComponent<CardModelController>();
		// Kept hidden until Appear calls model.Appear.
		model.Disappear();
	}
}
