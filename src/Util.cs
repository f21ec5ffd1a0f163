using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using MovementEffects;
using UnityEngine;
using Vuforia;
using Random = UnityEngine.Random;

/// <summary>
/// Helpers shared by every scene: finders by tag, coroutines tied to an object, localisation,
/// time stamps in milliseconds, random draws and small maths.
/// </summary>
public static class Util {

	#region Finders

	static T Find<T>(Tags tag) {
		GameObject go = tag.GetGameObject();
		return go == null ? default(T) : go.GetComponent<T>();
	}

	public static TutorialController FindTutorial() {
		return Find<TutorialController>(Tags.Tutorial);
	}

	public static BlackMaskController FindBlackMask() {
		return Find<BlackMaskController>(Tags.BlackMask);
	}

	public static GameObject FindUI() {
		return Tags.UI.GetGameObject();
	}

	public static WalletController FindWallet() {
		return Find<WalletController>(Tags.Wallet);
	}

	public static AssetsIndexController FindAssetsIndex() {
		return Find<AssetsIndexController>(Tags.AssetsIndex);
	}

	public static SceneController FindSceneController() {
		return FindScene<SceneController>();
	}

	public static T FindScene<T>() {
		return Find<T>(Tags.SceneController);
	}

	/// <summary>
	/// The scene of the studio the player came from, where games and stories go back to.
	/// </summary>
	public static Scenes PrevStudioScene() {
		CustomStudioDescriptor studio = GameController.instance.studio;
		return studio == null ? Scenes.World : studio.type.GetScene();
	}

	#endregion

	#region Coroutines

	/// <summary>
	/// Runs a MEC coroutine tagged with the owner's instance id, so KillCoroutines(owner) stops it,
	/// and linked to the owner, so it ends once the owner is destroyed.
	/// </summary>
	public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, GameObject owner) {
		return Timing.RunCoroutine(CancelWith(coroutine, owner), owner.GetInstanceID().ToString());
	}

	static IEnumerator<float> CancelWith(IEnumerator<float> coroutine, GameObject owner) {
		while (owner != null && coroutine.MoveNext()) {
			yield return coroutine.Current;
		}
	}

	public static void KillCoroutines(GameObject owner) {
		Timing.KillCoroutines(owner.GetInstanceID().ToString());
	}

	/// <summary>
	/// Yield the result inside a MEC coroutine to wait until the new one ends.
	/// </summary>
	public static float RunAndWaitCoroutine(IEnumerator<float> coroutine, GameObject owner) {
		return Timing.WaitUntilDone(RunCoroutine(coroutine, owner));
	}

	public static IEnumerator<float> LerpBlendShape(SkinnedMeshRenderer mesh, int shape, float from, float to, float duration) {
		for (float t = 0; t < duration; t += Time.deltaTime) {
			mesh.SetBlendShapeWeight(shape, Mathf.Lerp(from, to, t / duration));
			yield return 0;
		}
		mesh.SetBlendShapeWeight(shape, to);
	}

	/// <summary>
	/// Shortens the trail to nothing over the duration.
	/// </summary>
	public static IEnumerator<float> MuffleTrailCr(TrailRenderer trail, float duration) {
		float initial = trail.time;
		for (float t = 0; t < duration; t += Time.deltaTime) {
			trail.time = Mathf.Lerp(initial, 0, t / duration);
			yield return 0;
		}
		trail.time = 0;
	}

	#endregion

	#region Text

	/// <summary>
	/// The translation in the current language; text that is no key, such as an already translated
	/// title, comes back as it is. Null stays null.
	/// </summary>
	public static string Localize(this string key) {
		if (key == null) {
			return null;
		}
		string text = I2.Loc.LocalizationManager.GetTranslation(key);
		return text ?? key;
	}

	/// <summary>
	/// Resources folder of the current language's voice clips, e.g. "it/".
	/// </summary>
	public static string LanguageDir() {
		return I2.Loc.LocalizationManager.CurrentLanguageCode + "/";
	}

	public static string[] Lines(TextAsset text) {
		return text.text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
	}

	public static string Format(int number) {
		return number.ToString(CultureInfo.InvariantCulture);
	}

	public static bool EmptyString(string s) {
		return string.IsNullOrEmpty(s);
	}

	public static string TitleCase(string s) {
		if (EmptyString(s)) {
			return s;
		}
		return CultureInfo.InvariantCulture.TextInfo.ToTitleCase(s.ToLowerInvariant());
	}

	/// <summary>
	/// Ignores case; throws on an unknown name.
	/// </summary>
	public static T ParseEnum<T>(string value) {
		return (T)Enum.Parse(typeof(T), value, true);
	}

	static readonly string[][] numberWords = {
		new string[] { "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine" },
		new string[] { "zero", "uno", "due", "tre", "quattro", "cinque", "sei", "sette", "otto", "nove" }
	};

	/// <summary>
	/// Digits or a number word from zero to nine, in English or Italian; -1 when it is neither.
	/// </summary>
	public static int ParseNumber(string s) {
		int n;
		if (int.TryParse(s, NumberStyles.None, CultureInfo.InvariantCulture, out n)) {
			return n;
		}
		foreach (string[] words in numberWords) {
			int i = Array.IndexOf(words, s);
			if (i >= 0) {
				return i;
			}
		}
		return -1;
	}

	#endregion

	#region Time, in milliseconds since the Unix epoch

	public static long Now() {
		return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
	}

	/// <summary>
	/// Midnight of today, local time.
	/// </summary>
	public static long Today() {
		return DateToTimestamp(DateTime.Today);
	}

	public static DateTime TimestampToDate(long ms) {
		return DateTimeOffset.FromUnixTimeMilliseconds(ms).LocalDateTime;
	}

	public static long DateToTimestamp(DateTime date) {
		return new DateTimeOffset(DateTime.SpecifyKind(date, DateTimeKind.Local)).ToUnixTimeMilliseconds();
	}

	public static bool SameDay(DateTime day, long ms) {
		return TimestampToDate(ms).Date == day.Date;
	}

	#endregion

	#region Random

	public static float RandomFromXTo2X(float x) {
		return Random.Range(x, 2 * x);
	}

	public static int RandomSign() {
		return Random.value < 0.5f ? -1 : 1;
	}

	/// <summary>
	/// Uniform in centre * (1 ± spread).
	/// </summary>
	public static float RandomInNeighbourhood(float centre, float spread) {
		return centre * Random.Range(1 - spread, 1 + spread);
	}

	public static int RandomInt(int n) {
		return Random.Range(0, n);
	}

	/// <summary>
	/// True with a chance of 1 in n; always true for n of 1 or less.
	/// </summary>
	public static bool RandomBool(int n = 2) {
		return n <= 1 || Random.Range(0, n) == 0;
	}

	public static int RandomBoolAsInt() {
		return RandomBool() ? 1 : 0;
	}

	/// <summary>
	/// An index drawn with a chance proportional to its weight; a zero weight is never drawn.
	/// </summary>
	public static int RandomWeighted(float[] weights) {
		float r = Random.value * weights.Sum();
		for (int i = 0; i < weights.Length; i++) {
			if (weights[i] <= 0) {
				continue;
			}
			r -= weights[i];
			if (r < 0) {
				return i;
			}
		}
		return Array.FindLastIndex(weights, w => w > 0);
	}

	public static void Shuffle<T>(this IList<T> list) {
		for (int i = list.Count - 1; i > 0; i--) {
			int j = Random.Range(0, i + 1);
			T t = list[i];
			list[i] = list[j];
			list[j] = t;
		}
	}

	/// <summary>
	/// The playable heroes, placed so that heroes[(int)hero % heroes.Length] is that hero.
	/// </summary>
	public static Heroes[] HeroesSorted() {
		return new Heroes[] { Heroes.Itzel, Heroes.Brave, Heroes.Lilla, Heroes.Lunetta, Heroes.Wata, Heroes.Ultra };
	}

	#endregion

	#region Maths and screen

	/// <summary>
	/// 0xRRGGBBAA to a colour.
	/// </summary>
	public static Color ColorFromHex(uint rgba) {
		return new Color(((rgba >> 24) & 0xFF) / 255f, ((rgba >> 16) & 0xFF) / 255f,
			((rgba >> 8) & 0xFF) / 255f, (rgba & 0xFF) / 255f);
	}

	public static bool AboutTheSame(float a, float b, float tolerance) {
		return Mathf.Abs(a - b) <= tolerance;
	}

	public static Vector2 Average(Vector2 a, Vector2 b) {
		return (a + b) / 2;
	}

	public static Vector2 Invert(Vector2 v) {
		return new Vector2(v.y, v.x);
	}

	/// <summary>
	/// The size of a w x h picture scaled to fit inside the box.
	/// </summary>
	public static Vector2 AspectFitRatio(int w, int h, float boxWidth, float boxHeight) {
		float scale = Mathf.Min(boxWidth / w, boxHeight / h);
		return new Vector2(w * scale, h * scale);
	}

	/// <summary>
	/// The size of a w x h picture scaled to cover the whole box.
	/// </summary>
	public static Vector2 AspectFillRatio(int w, int h, float boxWidth, float boxHeight) {
		float scale = Mathf.Max(boxWidth / w, boxHeight / h);
		return new Vector2(w * scale, h * scale);
	}

	/// <summary>
	/// The gyroscope's right-handed attitude in Unity's left-handed space.
	/// </summary>
	public static Quaternion GyroToUnity(Quaternion q) {
		return new Quaternion(q.x, q.y, -q.z, -q.w);
	}

	public static bool ScreenIsPortrait() {
		return Screen.height > Screen.width;
	}

	public static bool ScreenHas43Aspect() {
		float aspect = (float)Mathf.Max(Screen.width, Screen.height) / Mathf.Min(Screen.width, Screen.height);
		return aspect < 1.45f;
	}

	public static bool ConnectionAvailable() {
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public static void SetLocalPosX(this Transform t, float x) {
		Vector3 p = t.localPosition;
		t.localPosition = new Vector3(x, p.y, p.z);
	}

	public static void SetLocalPosY(this Transform t, float y) {
		Vector3 p = t.localPosition;
		t.localPosition = new Vector3(p.x, y, p.z);
	}

	public static void SetLocalPosZ(this Transform t, float z) {
		Vector3 p = t.localPosition;
		t.localPosition = new Vector3(p.x, p.y, z);
	}

	public static void SetLocalRotationZ(this Transform t, float z) {
		Vector3 e = t.localEulerAngles;
		t.localEulerAngles = new Vector3(e.x, e.y, z);
	}

	/// <summary>
	/// A push away from the centre that fades to nothing at the radius.
	/// </summary>
	public static void AddExplosionForce(Rigidbody2D body, float force, Vector3 center, float radius) {
		Vector2 direction = body.position - (Vector2)center;
		float falloff = 1 - direction.magnitude / radius;
		if (falloff > 0) {
			body.AddForce(direction.normalized * force * falloff, ForceMode2D.Impulse);
		}
	}

	#endregion

	#region Assets and effects

	public static Sprite CreateSprite(Texture2D texture) {
		return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
	}

	/// <summary>
	/// The sprite of that name from a sheet in Resources, or null.
	/// </summary>
	public static Sprite LoadFromMultiple(string spriteName, string resPath) {
		return Resources.LoadAll<Sprite>(resPath).FirstOrDefault(s => s.name == spriteName);
	}

	/// <summary>
	/// A copy that keeps the prefab's name, without "(Clone)".
	/// </summary>
	public static GameObject Instantiate(GameObject prefab) {
		GameObject go = UnityEngine.Object.Instantiate(prefab);
		go.name = prefab.name;
		return go;
	}

	public static void PlayOrStop(ParticleSystem particles, bool play, bool withChildren = true) {
		if (play && !particles.isPlaying) {
			particles.Play(withChildren);
		} else if (!play && particles.isPlaying) {
			particles.Stop(withChildren);
		}
	}

	public static void Emission(this ParticleSystem particles, float rate) {
		ParticleSystem.EmissionModule emission = particles.emission;
		emission.rateOverTime = rate;
	}

	/// <summary>
	/// Only these three statuses count as found; every other one, including NO_POSE, is lost.
	/// </summary>
	public static bool IsFound(TrackableBehaviour.Status status) {
		return status == TrackableBehaviour.Status.DETECTED ||
			status == TrackableBehaviour.Status.TRACKED ||
			status == TrackableBehaviour.Status.EXTENDED_TRACKED;
	}

	public static string LocalPath(string path) {
		return "file://" + path;
	}

	public static void CreateDirIfNeeded(string dir) {
		if (!Directory.Exists(dir)) {
			Directory.CreateDirectory(dir);
		}
	}

	#endregion
}
