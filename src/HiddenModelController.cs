/*
 * A hide-and-seek game run as a Sleep, Search, Catch state machine from Update. Sleep keeps the
 * camera level until a deadline. Search gives the hidden spot a random orientation, turns the
 * camera by gyro, and reports how closely the camera faces the spot; a tap on the spot switches to
 * Catch. Catch shows a random hero card or posed hero model, and a later tap collects it and
 * returns to Sleep. App pause and resume call Sleep.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AssetBundles;
using MovementEffects;

public class HiddenModelController : MonoBehaviour {

	public Transform modelContainer;
	public ParticleSystem magicZone;
	public GameObject poof;
	public TutorialHandController tutorialHand;

	private AudioSource audioSource;
	private Collider coll;
	private AssetsIndexController assetsIndex;
	private CardModelController model;
	private Quaternion initialRotation = Quaternion.identity;
	public Camera cam;
	private MagicDetectorSceneController scene;
	public CollectionMenuController collection;
	public bool noGyroMode;

	private int consecutiveCatches;
	private bool caught;
	private HiddenModelStatus status;
	private float endSleepTimestamp;
	private float catchTimestamp;
	private float lastSeenTimestamp;
	private Vector3 offsetAtTargetCreation;
	/// <summary>
	/// Each array holds counts of poses, cards and audio clips, in that order.
	/// </summary>
	private Dictionary<Heroes, int[]> models; // Hero : { poses, cards, audios }
	private List<Heroes> modelsKeys;

	private enum HiddenModelStatus { Sleep, Search, Catch }

	private void Setup() {

		models = new Dictionary<Heroes, int[]>();
		models[Heroes.DocPotion] = new int[] {6, 0, 3};
		models[Heroes.Brave] = new int[] {6, 4, 6};
		models[Heroes.Lilla] = new int[] {6, 4, 6};
		models[Heroes.Lunetta] = new int[] {6, 4, 6};
		models[Heroes.Wata] = new int[] {6, 4, 6};
		models[Heroes.Itzel] = new int[] {0, 4, 0};
		models[Heroes.Ultra] = new int[] {0, 4, 0};

		// The key list lets Appear pick a hero by random index.
		modelsKeys = new List<Heroes>(models.Keys);
	}

	private void Awake() {
		audioSource = GetComponent<AudioSource>();
		coll = modelContainer.GetComponent<Collider>();
		scene = Util.FindScene<MagicDetectorSceneController>();
		assetsIndex = Util.FindAssetsIndex();
	}

	private void Start () {
		Setup();

		// With a gyro, the camera's base rotation is tilted 90 degrees about X before the device
		// attitude is applied, and the first sleep lasts 5 s instead of 10.
		float initialSleepDuration = 10;
		if (GyroAvailable()) {
			initialRotation = Quaternion.Euler(90f, 0, 0);
			Input.gyro.enabled = true;
			initialSleepDuration = 5;
		}
		SwitchToSleepMode(initialSleepDuration);
	}

	private void OnDestroy() {
		if (GyroAvailable()) {
			Input.gyro.enabled = false;
		}
	}

	private void Update () {

		switch (status) {

		case HiddenModelStatus.Sleep:
			// Restore initial rotation
			cam.transform.localRotation = Quaternion.identity;
			// Search time elapsed?
			bool searchTimeElapsed = Time.time > endSleepTimestamp;
			if (searchTimeElapsed) {
				SwitchToSearchMode();
			}
			break;

		case HiddenModelStatus.Search:
			RotateCamWithGyro();
			// Notify that the status warmed up
			float angularDistance = 180 - AngularDistance();
			int tracking = Mathf.RoundToInt(angularDistance *  4f / 180f);
			NotifyTracking((DetectorStatus) tracking);
			// Hand
			if (consecutiveCatches == 0) {
				tutorialHand.Tap();
			}
			// Tap on the screen when target is hot
			if (CheckTapOnObject()) {
				SwitchToCatchMode();
			}
			break;

		case HiddenModelStatus.Catch:
			RotateCamWithGyro();
			// Target on range?
			if (AngularDistance() < 90) {
				lastSeenTimestamp = Time.time;
			}
			// Too far, too long
			else if (Time.time > (lastSeenTimestamp + 5)) {
				SwitchToSleepMode();
			}
			// Catch unless just caught
			if (!caught) {
				bool waitOver = Time.time > (catchTimestamp + 3);
				if (waitOver && CheckTapOnObject()) {
					Util.RunCoroutine(CatchModel(), gameObject);
				}
			}
			break;

		}
	}

	private void RotateCamWithGyro() {
		if (!GyroAvailable()) {
			return;
		}
		Quaternion attitude = Util.GyroToUnity(Input.gyro.attitude);
		cam.transform.localRotation = initialRotation * attitude;
	}

	private void NotifyTracking(DetectorStatus tracking) {
		// Avoid leak
		if (!scene.transitionInProgress) {
			scene.detectorStatus = tracking;
			scene.UpdateTracking();
		}
	}

	public void Sleep(bool sleep) {
		if (sleep) {
			// With -1, the sleep deadline becomes infinite, so sleep lasts until Sleep(false);
			// with 0, a random duration is drawn.
			SwitchToSleepMode(-1);
		} else {
			SwitchToSleepMode(0);
		}
	}

	private void SwitchToSleepMode(float sleepDuration = 0) {
		// Was a user selection of card disappear
		if (sleepDuration == 0) {
			// Random duration
			int maxSleepDuration = 10 + consecutiveCatches;
			// Without gyro, since we use dTrag for movements, it's slower
			if (!GyroAvailable()) {
				maxSleepDuration *= 2;
			}
			sleepDuration = Random.Range(10, maxSleepDuration);
		}
		caught = false;
		status = HiddenModelStatus.Sleep;
		// Appearance
		NotifyTracking(DetectorStatus.Cold);
		Disappear();
		magicZone.Stop();
		// A positive duration sets a deadline, and a negative one, as from Sleep(true), never
		// ends.
		endSleepTimestamp = (sleepDuration > 0) ? Time.time + sleepDuration : float.PositiveInfinity;
	}

	private IEnumerator<float> CatchModel() {
		caught = true;
		// Each catch widens the range of later sleep durations and keeps the tutorial hand hidden.
		consecutiveCatches++;
		collection.ModelCaught(model.GetName());
		ShowPoof(true);
		// The model shrinks to nothing over 1 s, then the sound plays, and after 3 more seconds a
		// new random sleep starts.
		LeanTween.scale(model.gameObject, Vector3.zero, 1f).setEaseInBack();
		yield return Timing.WaitForSeconds(1f);
		audioSource.PlayOneShot(assetsIndex.GetSound("card_magic"));
		yield return Timing.WaitForSeconds(3f);
		SwitchToSleepMode(0);
	}

	private void SwitchToSearchMode() {
		status = HiddenModelStatus.Search;
		if (GyroAvailable()) {
			// 2-axis random rotation
			int maxCardRotation = 30;
			float randomX = Random.Range(-maxCardRotation, maxCardRotation);
			// The tragic vortex of adding a gyro and (0,0,0) analytic normal
			float randomY = Random.value * 360;
			transform.localEulerAngles = new Vector3(randomX, randomY, 0);
			modelContainer.localEulerAngles = new Vector3(-randomX, 0, 0);
		}
		magicZone.Play();
	}

	private void SwitchToCatchMode() {
		status = HiddenModelStatus.Catch;
		catchTimestamp = Time.time;
		NotifyTracking(DetectorStatus.Hot);
		magicZone.Stop();
		Appear();
	}

	private void OnApplicationPause(bool pause) {
		Sleep(pause);
	}

	private bool GyroAvailable() {
		return !noGyroMode && SystemInfo.supportsGyroscope;
	}

	private bool CheckTapOnObject() {
		bool touched = false;
		if (Input.GetMouseButtonDown(0)) {
			RaycastHit hitInfo;
			Ray ray = cam.ScreenPointToRay(Input.mousePosition);
			// A tap counts only when the first collider the ray hits is the container's.
			touched = Physics.Raycast(ray, out hitInfo) && (hitInfo.collider == coll);
		}
		return touched;
	}

	private void ShowPoof(bool show) {
		ParticleSystem[] emitters = poof.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem emitter in emitters) {
			Util.PlayOrStop(emitter, show, true);
		}
	}

	public float AngularDistance() {
		// Treats the container's world position as a direction from the world origin and returns
		// its angle to the camera's forward, from 0 to 180.
		return Vector3.Angle(modelContainer.position, cam.transform.forward);
	}

	private void Appear() {

		// Choose model
		Heroes hero = modelsKeys[Util.RandomInt(modelsKeys.Count)];
		int[] possibilities = models[hero];

		// Choose (superclass for card or subclass for pose)
		bool hasPoses = possibilities[0] > 0;
		bool hasCards = possibilities[1] > 0;
		// Heroes without poses always show a card, and heroes without cards, such as DocPotion,
		// always show a pose; otherwise Util.RandomBool(3) decides.
		bool isCard = !hasPoses || (hasCards && Util.RandomBool(3));

		// Card
		if (isCard) {
			// Select duality
			int cardNumber = Util.RandomInt(possibilities[1]);
			StartCoroutine(SelectCard(hero, cardNumber));
			// Play random sound
			audioSource.PlayOneShot(assetsIndex.GetSound("card_magic"));
		}
		// Pose
		else {
			// Select duality
			int poseNumber = Util.RandomInt(possibilities[0]);
			StartCoroutine(SelectPose(hero, poseNumber));
			// Select audio dualy
			SelectAudio(hero, poseNumber);
		}
	}

	private void Disappear() {
		ShowPoof(false);
		magicZone.Stop();
		audioSource.Stop();
		if (model != null) {
			model.Disappear();
		}
	}

	private IEnumerator SelectCard(Heroes hero, int cardNumber) {

		// Check change
		string modelName = hero.Name() + "_card_" + cardNumber;
		if (model == null || model.gameObject.name != modelName) {

			// Destroy old one
			if (model != null) {
				Destroy(model.gameObject);
			}
		}

		// Get model from AB
		var request = AssetBundleManager.LoadAssetAsync("cards/models", modelName, typeof(GameObject));
		if (request == null) {
			yield break;
		}
		yield return StartCoroutine(request);
		GameObject prefab = request.GetAsset<GameObject>();

		// Instantiate from AB
		GameObject modelGo = Instantiate(prefab);
		modelGo.transform.parent = modelContainer.transform;
		modelGo.transform.localPosition = new Vector3(0, -0.75f, 0);
		modelGo.transform.localScale = Vector3.one;
		modelGo.transform.localEulerAngles = Vector3.zero;

		// Save
		model = modelGo.GetComponent<CardModelController>();
		model.Appear();
	}

	private IEnumerator SelectPose(Heroes hero, int poseNumber) {

		// Check change
		string modelName = hero.Name() + "_card_" + "hero";
		// Loading is skipped only when the current model's object name equals modelName; in that
		// case only the pose changes.
		if (model == null || model.gameObject.name != modelName) {

			// Destroy old one
			if (model != null) {
				Destroy(model.gameObject);
			}

			// Get model from Resources/AB
			GameObject prefab;
			// DocPotion's posed model loads from Resources, and the other heroes' models load from
			// the "cards/heroes" bundle.
			if (hero == Heroes.DocPotion) {
				prefab = Resources.Load<GameObject>(modelName);
			} else {
				var request = AssetBundleManager.LoadAssetAsync("cards/heroes", modelName, typeof(GameObject));
				if (request == null) {
					yield break;
				}
				yield return StartCoroutine(request);
				prefab = request.GetAsset<GameObject>();
			}

			// Instantiate from Resources/AB
			GameObject modelGo = Instantiate(prefab);
			modelGo.transform.parent = modelContainer.transform;
			modelGo.transform.localPosition = new Vector3(0, -0.75f, 0);
			// Posed heroes are placed at 0.75 scale, while cards use full scale.
			modelGo.transform.localScale = Vector3.one * 0.75f;
			modelGo.transform.localEulerAngles = Vector3.zero;

			// Save
			model = modelGo.GetComponent<CardModelController>();
			model.Appear();
		}

		// Force pose
		HeroPoseController heroPoseController = model.gameObject.GetComponentInChildren<HeroPoseController>();
		heroPoseController.AssumePose(poseNumber);

	}

	private void SelectAudio(Heroes hero, int audioNumber) {
		// Number of audios
		int numberOfAudios = models[hero][2];
		// For DocPotion with 3 clips, pose 4 plays the second clip whose name contains
		// "docpotion", in soundsIndex order. Only heroes with poses reach this method, and each of
		// them has a nonzero clip count.
		int i = audioNumber % numberOfAudios;
		int k = 0;
		string heroName = hero.Name();
		foreach (AudioClip audio in assetsIndex.soundsIndex.Values) {
			if (audio.name.Contains(heroName)) {
				if (k == i) {
					audioSource.PlayOneShot(audio);
					break;
				} else {
					k++;
				}
			}
		}
	}
}
