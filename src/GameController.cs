using System.Collections;
using System.IO;
using AssetBundles;
using UnityEngine;

/// <summary>
/// Lives from the first scene on, across scene loads: holds the saved settings, the values scenes
/// hand on to each other and the background music.
/// </summary>
public class GameController : MonoBehaviour {

	public static GameController instance;

	public AudioSource bgmSource;
	public Persistence persistence;

	// Hand-offs between scenes
	public Heroes hero;
	public bool playIntro = true;
	public Heroes selectedHeroIsland;
	public Scenes sceneToLoad;
	public Scenes forceBackTo;
	public Scenes forceBackFrom;
	public bool forceTutorial;

	// World
	public StudiosIndex studios;
	public CustomStudioDescriptor studio;
	public StoriesIndex stories;
	public int islandCurrentSlotId;
	public object selectionParam;

	// Cards
	public int albumSelectedCard = -1;
	public CardsDeck deck;
	public NewCardsDeck newdeck;

	// Detector

	// Healthy activities
	public bool healthyActivitiesGoToHero;

	// Transformation and gallery
	public Texture2D transformationPicture;
	public bool transformationFrontCamera;
	public float transformationRotation;
	public bool transformationMirrored;
	public DetectedFace transformationFace;
	public GalleryManager gallery = new GalleryManager();
	public GalleryItem galleryCurrentItem;

	public bool assetBundleManagerInitialized;

	private float bgmVolume = 1f;
	private int bgmTween = -1;

	/// <summary>
	/// The id of the logged user, -1 when nobody is logged in.
	/// </summary>
	public int loggedUser {
		get { return persistence.userSettings.loggedUser; }
	}

	void Awake() {
		if (instance != null && instance != this) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);

		Constants.picturesDir = Path.Combine(Application.persistentDataPath, "pictures");
		Constants.logosDir = Path.Combine(Application.persistentDataPath, "logos");
		Constants.localStoriesUrl = Path.Combine(Application.persistentDataPath, "stories");
		persistence = new Persistence();
		if (bgmSource == null) {
			bgmSource = GetComponent<AudioSource>();
		}
	}

	void Start() {
		// Selection menus load their thumbnails from bundles, on paths that don't pass through
		// Loading.
		InitializeAssetBundleManager();
	}

	#region Music

	public void MuteBgm(float fadeTime) {
		bgmVolume = 0f;
		FadeVolume(fadeTime);
	}

	public void UnmuteBgm(float fadeTime) {
		bgmVolume = 1f;
		FadeVolume(fadeTime);
	}

	/// <summary>
	/// The playing clip fades out in the first half of the time and the new one in during the
	/// second; the same clip keeps playing.
	/// </summary>
	public void FadeBgmTo(AudioClip clip, float fadeTime) {
		if (clip == bgmSource.clip && bgmSource.isPlaying) {
			return;
		}
		LeanTween.cancel(bgmTween);
		bgmTween = LeanTween.value(bgmSource.volume, 0f, fadeTime / 2).setOnUpdate(SetVolume).setOnComplete(() => {
			bgmSource.clip = clip;
			if (clip != null) {
				bgmSource.Play();
			}
			FadeVolume(fadeTime / 2);
		}).id;
	}

	void FadeVolume(float fadeTime) {
		LeanTween.cancel(bgmTween);
		bgmTween = LeanTween.value(bgmSource.volume, bgmVolume, fadeTime).setOnUpdate(SetVolume).id;
	}

	void SetVolume(float volume) {
		bgmSource.volume = volume;
	}

	#endregion

	public void InitializeAssetBundleManager() {
		AssetBundleManager.SetSourceAssetBundleURL(Constants.bundlesUrl);
		StartCoroutine(InitializeAssetBundleManagerCr());
	}

	IEnumerator InitializeAssetBundleManagerCr() {
		yield return StartCoroutine(AssetBundleManager.Initialize());
		assetBundleManagerInitialized = true;
	}
}
