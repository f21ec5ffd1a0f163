/*
 * Shows a certificate hero when its image target is tracked. On found, the AR target hint is
 * hidden, a sound plays after 0.5 s with the particle effects, and the hero is shown after 1.5 s
 * by a Timing coroutine. On lost, the hint returns, sound and particles stop and clear, the hero
 * is hidden and any pending show is cancelled.
 */
using UnityEngine;
using Vuforia;
using System.Collections.Generic;
using MovementEffects;

using Prime31;

public class CertificateVuforiaEventHandler : MonoBehaviour, ITrackableEventHandler {

	private CertificateSceneController scene;

	private CoroutineHandle showHandle;

	TrackableBehaviour trackable;

	/// <summary>
	/// Fetched in Awake so Start can register with it.
	/// </summary>
	private void Awake() {

		scene = Util.FindScene<CertificateSceneController>();
		trackable = GetComponent<TrackableBehaviour>();
	}

	void Start() {

        if (trackable) {
        	trackable.RegisterTrackableEventHandler(this);
        }
	}

	public void OnTrackableStateChanged(
		TrackableBehaviour.Status previousStatus,
		TrackableBehaviour.Status newStatus) {

		bool wasFound = Util.IsFound(previousStatus);

		if (Util.IsFound(newStatus)) {
			if (!wasFound) {
				OnTrackingFound();
			}
		}
		else {
			// Unlike found, this runs for any non-found status, even when tracking was already
			// lost.
			OnTrackingLost();
		}
	}

    private void OnTrackingFound() {

    	ShowArTarget(false);
    	Appear();
		Debug.Log("Trackable " + trackable.TrackableName + " found");
    }

	private void ShowArTarget(bool show) {

    	// Scene changes are skipped while a transition runs.
    	if (scene.transitionInProgress == false) {
    		scene.ShowArTarget(show);
		}
	}

    private void OnTrackingLost() {

		ShowArTarget(true);
		Disappear();
		Debug.Log("Trackable " + trackable.TrackableName + " lost");
    }

    private void Appear() {

    	ShowPoof(true);
    	showHandle = Util.RunCoroutine(ShowHeroDelayed(), gameObject);
    }

    private void Disappear() {

    	ShowPoof(false);
    	scene.ShowHero(false);
    	// Stops a delayed ShowHero from showing the hero after the target is lost.
    	Timing.KillCoroutines(showHandle);
    }

    private void ShowPoof(bool show) {

    	AudioSource audioSource = GetComponent<AudioSource>();

    	if (show) {
    		audioSource.PlayDelayed(0.5f);
    	} else {
    		audioSource.Stop();
    	}

    	foreach (ParticleSystem particle in GetComponentsInChildren<ParticleSystem>(true)) {
	    	if (show) {
	    		// Renderers are enabled before playing so the particles become visible.
	    		particle.GetComponent<Renderer>().enabled = true;
	    		particle.Play();
	    	} else {
	    		particle.Stop();
	    		particle.Clear();
	    	}
		}
    }

    private IEnumerator<float> ShowHeroDelayed() {
    	yield return Timing.WaitForSeconds(1.5f);
    	scene.ShowHero(true);
    }
}
