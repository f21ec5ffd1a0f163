/*
 * Drives the loading screen between scenes: it shows a random fun fact in Italian or English,
 * colours the progress bar, takes the target scene from GameController and clears it. A coroutine
 * then activates the Vuforia datasets the target needs, waits for its asset bundles, and finally
 * loads the scene asynchronously while moving the bar. The back button only works while offline
 * and when a fallback scene is set.
 */
using System.Collections;
using AssetBundles;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vuforia;

public class LoadingSceneController : MonoBehaviour {
	public float loadingTime;
	public GameObject progressBar;
	public RectTransform progressStripes;
	public LogoController logo;
	public Text factText;
	public Text loadingText;
	public TextAsset funFactsIt;
	public TextAsset funFactsEn;
	public Button backButton;

	private Scenes targetScene;
	private RectTransform barT;

	private void Start() {
		backButton.interactable = false;
		var funFacts = funFactsEn;
		// Any language other than Italian falls back to the English facts.
		if (I2.Loc.LocalizationManager.CurrentLanguageCode == "it") {
			funFacts = funFactsIt;
		}
		var lines = Util.Lines(funFacts);
		var randomFact = lines [Random.Range(0, lines.Length)];
		factText.text = randomFact;
		logo.Bulge();
		barT = progressBar.GetComponent<RectTransform>();

		Heroes hero = GameController.instance.hero;
		Color color = HeroesMethods.PotionColor(hero);
		// Without a hero the bar takes one of the four potion colours at random.
		if (hero == Heroes.None) {
			Color[] colors = {Constants.bravePotion, Constants.lillaPotion, 
				Constants.lunettaPotion, Constants.wataPotion};
			color = colors[Random.Range(0, 4)];
		}
		progressBar.GetComponent<Image>().color = color;

		targetScene = GameController.instance.sceneToLoad;
		// The request is consumed so a later loading screen does not reload the same scene.
		GameController.instance.sceneToLoad = Scenes.None;

		StartCoroutine(LoadWhatIsNeeded());
	}

	private IEnumerator LoadWhatIsNeeded() {
		SetProgress(0.0f);

		LoadVuforiaDatasets();
		// Bundles must finish before the scene load starts; datasets are requested first without
		// waiting.
		yield return StartCoroutine(LoadAssetBundles());
		StartCoroutine(LoadNextScene());
	}

	private void LoadVuforiaDatasets() {
		loadingText.text = Util.Localize("status_loading");
		VuforiaDatasets requiredDatasets = targetScene.VuforiaDatasetNeeded();
		GetComponent<VuforiaDatasetActivator>().LoadAndActivate(requiredDatasets);
	}

	private IEnumerator LoadAssetBundles() {
		string[] assetBundlesNeeded = targetScene.AssetBundlesNeeded();
		if (assetBundlesNeeded == null || assetBundlesNeeded.Length == 0) {
			yield break;
		}

		if (!GameController.instance.assetBundleManagerInitialized) {
			GameController.instance.InitializeAssetBundleManager();
		}

		// wait to finish initializing
		float timeout = 10f;
		// Polls once a second for up to 10 seconds and then proceeds even if initialization has
		// not finished.
		while (!GameController.instance.assetBundleManagerInitialized && timeout > 0.0f) {
			yield return new WaitForSeconds(1f);
			timeout -= 1.0f;
		}

		foreach (string bundleName in assetBundlesNeeded) {
			string status = "status_";
			if (Util.ConnectionAvailable()) {
				status += "downloading";
				backButton.interactable = false;
			} else {
				status += "noConnection";
				// Going back is only offered offline, and only when a fallback scene exists.
				backButton.interactable = true && GameController.instance.forceBackTo != Scenes.None;
			}
			loadingText.text = Util.Localize(status);
			AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(bundleName, null, null);
			// A null request stops bundle loading; LoadWhatIsNeeded still goes on to load the
			// scene.
			if (request == null) {
				yield break;
			}
			yield return StartCoroutine(request);
		}
	}

	private IEnumerator LoadNextScene() {
		loadingText.text = Util.Localize("status_loading");
		AsyncOperation op = SceneManager.LoadSceneAsync(targetScene.Name());
		while (!op.isDone) {
			// Unity reports async scene progress up to 0.9 before activation, so adding 0.1 lets
			// the bar approach full.
			SetProgress(op.progress + 0.1f);
			yield return null;
		}
		SetProgress(1.0f);
	}

	private void SetProgress(float progress) {
		// Maps progress 0 to 1 onto the bar's right edge: 0 gives x 50, 1 gives 295; the stripes
		// go from 42 to 291.
		barT.offsetMax = new Vector2(progress * 245.0f + 50.0f, 25f);
		progressStripes.offsetMax = new Vector2(progress * 249.0f + 42.0f, 21f);
	}

	public void GoBack() {
		// With no fallback set the button does nothing; otherwise it loads that scene and clears
		// the setting.
		if (GameController.instance.forceBackTo != Scenes.None) {
			SceneManager.LoadScene(GameController.instance.forceBackTo.Name());
			GameController.instance.forceBackTo = Scenes.None;
		}
	}
}
