/*
 * Stages the doctor's entrance over a webcam backdrop. The doctor is hidden while a puff of
 * particles and sound plays. After 1.5 seconds its canvases, renderers and colliders are switched
 * on and its animation starts. Continuing leads to the germs scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class WashingHandsDoctorSceneController : SceneController
{
	public WashingHandsDoctorController doctor;
	public Button skip;

	private Camera cam;

	void Awake()
	{
		cam = Camera.main;
	}

	void Start()
	{
		InitScene();
		GetComponent<ActivatorWebCamTexture>().Setup(false);
		Appear();
	}

	protected override List<TutorialStep> BuildTutorialSteps()
	{
		return null; // no tutorial
	}

	private bool GyroAvailable()
	{
		return SystemInfo.supportsGyroscope;
	}

	private void Appear()
	{
		Vector3 pos = doctor.transform.position;
		// Depth is divided by the camera aspect, so on a 2:1 screen a z of 10 becomes 5.
		pos.z /= cam.aspect;
		if (!GyroAvailable())
		{
			// Without a gyroscope, the doctor is pinned to x = 0.5.
			pos.x = 0.5f;
		}
		doctor.transform.position = pos;

		ShowDoctor(false);
		ShowPoof();
		Util.RunCoroutine(ShowDoctorDelayed(), gameObject);
	}

	private void ShowPoof()
	{
		doctor.GetComponent<AudioSource>().PlayDelayed(0.5f);
		// Passing true includes inactive children. Renderers must be re-enabled here because
		// ShowDoctor(false) has just turned off every child renderer, including the particles'.
		foreach (ParticleSystem ps in doctor.GetComponentsInChildren<ParticleSystem>(true))
		{
			ps.GetComponent<Renderer>().enabled = true;
			ps.Play();
		}
	}

	IEnumerator<float> ShowDoctorDelayed()
	{
		yield return MovementEffects.Timing.WaitForSeconds(1.5f);
		ShowDoctor(true);
	}

	private void ShowDoctor(bool show)
	{
		foreach (Canvas c in doctor.GetComponentsInChildren<Canvas>(true))
		{
			c.enabled = show;
		}
		foreach (Renderer r in doctor.GetComponentsInChildren<Renderer>(true))
		{
			r.enabled = show;
		}
		foreach (Collider c in doctor.GetComponentsInChildren<Collider>(true))
		{
			c.enabled = show;
		}

		if (show)
		{
			int loggedUser = GameController.instance.loggedUser;
			DailyBonusSettings dailyBonuses = GameController.instance.persistence.dailyBonusSettings;
			// Skip becomes usable only if the logged user already has a washing-hands bonus
			// record; the loop stops at the first match.
			foreach (DailyBonusData data in dailyBonuses.bonuses)
			{
				if (data.userId == loggedUser
				 && data.bonusName == HealthyActivitiesMethods.Name(HealthyActivities.WashingHands))
				{
					skip.interactable = true;
					break;
				}
			}

			doctor.StartAnimating();
		}
		else
		{
			doctor.StopAnimating();
		}
	}

	public void GoToNextScene()
	{
		FadeToScene(Scenes.WashingHandsGerms);
	}
}
