/*
 * Shows and hides a card's 3D model. Appear grows it from zero to its original scale, can spin it,
 * and starts every child ModelAnimator. Disappear hides renderers and particles, turns off
 * colliders, cancels this object's tweens and stops the animators. The original scale is captured
 * once, so repeated Appear calls always grow back to the same size. GetName builds an identifier
 * from the object name and, if one is present, the hero pose.
 */
using System;
using UnityEngine;

public class CardModelController : MonoBehaviour {
	/**
	 * Configuration
	**/

	public bool autoAppear;

	// grow
	public float growTime = 2;
	private Vector3 initialScale;

	// spin
	public float spinDuration = 5;
	public bool spin = true;

	// setup
	private bool setup;


	void Start() {
		SetupIfNeeded();
		if (autoAppear) {
			Appear();
		}
	}

	/// <summary>
	/// Records the scale lazily so Appear works even before Start; later calls keep the first
	/// value, which matters because Appear sets the scale to zero.
	/// </summary>
	private void SetupIfNeeded() {
		if (setup) {
			return;
		}
		setup = true;

		initialScale = transform.localScale;
	}

	public void Appear() {
		SetupIfNeeded();

		EnableRendering(true);
		EnablePhysics(true);

		// grow
		gameObject.transform.localScale = Vector3.zero;
		LeanTween.scale(gameObject, initialScale, growTime)
			.setEaseOutBack();

		// spin
		if (spin) {
			// Turns a full circle every spinDuration seconds and repeats until Disappear cancels
			// all tweens on this object.
			LeanTween.rotateAroundLocal(gameObject, Vector3.up, 360, spinDuration)
				.setLoopClamp();
		}

		// model animators
		var animators = GetComponentsInChildren<ModelAnimator>();
		foreach (var animator in animators) {
			animator.StartAnimation();
		}
	}

	public void Disappear() {
		EnableRendering(false);
		EnablePhysics(false);

		LeanTween.cancel(gameObject);

		var animators = GetComponentsInChildren<ModelAnimator>();
		foreach (var animator in animators) {
			animator.StopAnimation();
		}
	}

	private void EnableRendering(bool enable) {
		// particles
		var particles = GetComponentsInChildren<ParticleSystem>();
		foreach (var particle in particles) {
			if (enable) {
				particle.Play();
			} else {
				// Stop alone would let live particles finish; Clear removes them at once.
				particle.Stop();
				particle.Clear();
			}
		}

		// meshes
		var renderers = GetComponentsInChildren<Renderer>();
		foreach (var renderer in renderers) {
			renderer.enabled = enable;
		}
	}

	private void EnablePhysics(bool enable) {
		// colliders
		var colliders = GetComponentsInChildren<Collider>();
		foreach (var collider in colliders) {
			collider.enabled = enable;
		}
	}

	public string GetName() {
		// Removes the suffix Unity adds to instantiated copies, so a clone of "Cube" yields
		// "Cube", or "Cube_" plus the pose when a HeroPoseController child exists.
		var name = gameObject.name.Replace("(Clone)", string.Empty);

		var hero = GetComponentInChildren<HeroPoseController>();
		if (hero != null) {
			name += "_" + hero.currentPose;
		}

		return name;
	}
}
