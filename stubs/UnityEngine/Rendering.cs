// Stand-in for Unity's rendering, audio and animation components. The renderer is not rebuilt:
// these are plain holders that keep what the game sets (sprite, colour, material, enabled,
// blend shapes, Animator parameters and states, clip and playback) and give it back. The camera's
// conversions between world, viewport and screen are real maths from its transform, size and the
// Screen.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        Material shared;
        bool instanced;

        /// <summary>Like Unity, the first read makes this renderer's own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (!instanced) { shared = shared == null ? new Material((Shader)null) : new Material(shared); instanced = true; }
                return shared;
            }
            set { shared = value; instanced = true; }
        }
        /// <summary>The slots after the first; the first read of materials makes this renderer's own copies too.</summary>
        Material[] more = new Material[0];
        bool moreInstanced;
        public Material[] materials
        {
            get
            {
                if (!moreInstanced) { more = more.Select(m => m == null ? null : new Material(m)).ToArray(); moreInstanced = true; }
                return new[] { material }.Concat(more).ToArray();
            }
            set { material = value.FirstOrDefault(); more = value.Skip(1).ToArray(); moreInstanced = true; }
        }
        /// <summary>
        /// The bounds are a box the size of the transform's scale at its position, whatever mesh is
        /// shown, unlike Unity, where a renderer's bounds come from its mesh.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, transform.lossyScale);
        internal override void OnCloned() { instanced = moreInstanced = false; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
        public Vector2 size = Vector2.one;
        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return new Bounds(transform.position, Vector3.zero);
                Bounds b = sprite.bounds;
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.TransformPoint(b.center), new Vector3(Mathf.Abs(b.size.x * s.x), Mathf.Abs(b.size.y * s.y), Mathf.Abs(b.size.z * s.z)));
            }
        }
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        Dictionary<int, float> weights = new Dictionary<int, float>();
        internal override void OnCloned() { base.OnCloned(); weights = new Dictionary<int, float>(weights); }
        public void SetBlendShapeWeight(int index, float value) => weights[index] = value;
        public float GetBlendShapeWeight(int index) => weights.TryGetValue(index, out float w) ? w : 0;
    }

    public sealed class MeshFilter : Component
    {
        /// <summary>
        /// These are two independent fields, unlike Unity, where reading mesh makes an instance of
        /// sharedMesh and the two stay linked.
        /// </summary>
        public Mesh mesh, sharedMesh;
    }

    public sealed class TrailRenderer : Renderer
    {
        public float time = 5, startWidth = 1, endWidth = 1, widthMultiplier = 1;
        public Color startColor = Color.white, endColor = Color.white;
        public bool emitting = true;
        /// <summary>
        /// The empty body removes nothing, unlike Unity, where Clear drops the trail's points.
        /// </summary>
        public void Clear() { }
    }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[2];
        public float startWidth = 1, endWidth = 1, widthMultiplier = 1;
        public Color startColor = Color.white, endColor = Color.white;
        public bool loop;
        public void SetPosition(int index, Vector3 p) => points[index] = p;
        internal override void OnCloned() { base.OnCloned(); points = (Vector3[])points.Clone(); }
    }

    public sealed class Light : Behaviour
    {
        public float intensity = 1, range = 10, spotAngle = 30;
        public Color color = Color.white;
    }

    public static class RenderSettings
    {
        public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f);
    }

    public sealed class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5, fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000, depth;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
        public Rect rect = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture;
        float? fixedAspect;

        public static Camera main =>
            PlayerLoop.LiveObjects().Where(g => g.CompareTag("MainCamera") && g.activeInHierarchy)
                .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
        /// <summary>
        /// This stub gives the main camera at any time, unlike Unity, where current is the camera
        /// being rendered.
        /// </summary>
        public static Camera current => main;

        public int pixelWidth => (int)(Screen.width * rect.width);
        public int pixelHeight => (int)(Screen.height * rect.height);
        public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, pixelWidth, pixelHeight);
        public float aspect { get => fixedAspect ?? (float)pixelWidth / pixelHeight; set => fixedAspect = value; }

        /// <summary>Half the view's height at distance z in front of the camera.</summary>
        float HalfHeight(float z) => orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 d = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = HalfHeight(d.z);
            if (h == 0) return new Vector3(0.5f, 0.5f, d.z);
            return new Vector3(d.x / (2 * h * aspect) + 0.5f, d.y / (2 * h) + 0.5f, d.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float h = HalfHeight(v.z);
            Vector3 d = new Vector3((v.x - 0.5f) * 2 * h * aspect, (v.y - 0.5f) * 2 * h, v.z);
            return transform.position + transform.rotation * d;
        }
        public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(pixelRect.x + v.x * pixelWidth, pixelRect.y + v.y * pixelHeight, v.z);
        public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3((s.x - pixelRect.x) / pixelWidth, (s.y - pixelRect.y) / pixelHeight, s.z);
        public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
        public Ray ViewportPointToRay(Vector3 v)
        {
            if (orthographic)
                return new Ray(ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane)), transform.forward);
            return new Ray(transform.position, ViewportToWorldPoint(new Vector3(v.x, v.y, 1)) - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 s) => ViewportPointToRay(ScreenToViewportPoint(s));

        /// <summary>Nothing is drawn here: a rendered picture is the camera's clear colour.</summary>
        public void Render()
        {
            if (targetTexture != null) targetTexture.Fill(backgroundColor);
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume = 1;
        public static bool pause;
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1, spatialBlend, panStereo;
        public bool loop;
        public float time;
        bool playing;
        double startAt;
        /// <summary>Every clip played, PlayOneShot's too, in order.</summary>
        public List<AudioClip> played = new List<AudioClip>();

        public bool isPlaying => playing && Time.now >= startAt;
        public void Play() => PlayDelayed(0);
        public void PlayDelayed(float delay)
        {
            playing = clip != null;
            time = 0;
            startAt = Time.now + delay;
            if (clip != null) played.Add(clip);
        }
        public void PlayOneShot(AudioClip c) { if (c != null) played.Add(c); }
        /// <summary>
        /// The volume scale is ignored here, unlike Unity, which plays the shot scaled by it.
        /// </summary>
        public void PlayOneShot(AudioClip c, float volumeScale) => PlayOneShot(c);
        public void Stop() { playing = false; time = 0; }
        public void Pause() => playing = false;

        internal override void EngineUpdate()
        {
            if (!isPlaying) return;
            time += Time.deltaTime * pitch;
            if (time >= clip.length)
            {
                if (loop && clip.length > 0) time %= clip.length;
                else { playing = false; time = 0; }
            }
        }
        internal override void OnCloned() => played = new List<AudioClip>();
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public float normalizedTime, length, speed;
        public bool IsName(string n) => name == n || (name != null && name.EndsWith("." + n));
    }

    public sealed class Animator : Behaviour
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        string state = "";
        double stateStart;
        public float speed = 1;
        /// <summary>Every trigger set, in order.</summary>
        public List<string> triggers = new List<string>();

        public void SetTrigger(string n) { parameters[n] = true; triggers.Add(n); }
        public void SetBool(string n, bool v) => parameters[n] = v;
        public bool GetBool(string n) => parameters.TryGetValue(n, out object v) && v is bool b && b;
        public void SetFloat(string n, float v) => parameters[n] = v;
        public float GetFloat(string n) => parameters.TryGetValue(n, out object v) && v is float f ? f : 0;
        public void Play(string stateName) => Play(stateName, -1, 0);
        public void Play(string stateName, int layer) => Play(stateName, layer, 0);
        /// <summary>
        /// The layer and normalizedTime arguments are ignored, and the state always starts at time
        /// zero, unlike Unity, which starts the state at the given normalized time on the given
        /// layer.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) { state = stateName; stateStart = Time.now; }
        /// <summary>
        /// The fade duration is ignored and the state switches at once, unlike Unity, which blends
        /// from the old state over that time.
        /// </summary>
        public void CrossFade(string stateName, float duration) => Play(stateName);
        public void CrossFade(string stateName, float duration, int layer) => Play(stateName);
        /// <summary>
        /// The normalized time here is the seconds since Play, with the length fixed at 1 and speed
        /// not applied, and the layer is ignored, unlike Unity, where it is the fraction of the
        /// state's clip played.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) =>
            new AnimatorStateInfo { name = state, normalizedTime = (float)(Time.now - stateStart), length = 1, speed = speed };
        /// <summary>
        /// The empty body advances nothing, unlike Unity, where Animator.Update steps the animation
        /// by deltaTime.
        /// </summary>
        public void Update(float deltaTime) { }
        internal override void OnCloned()
        {
            parameters = new Dictionary<string, object>(parameters);
            triggers = new List<string>();
        }
    }

    public struct MinMaxCurve
    {
        public float constant, constantMin, constantMax;
        public MinMaxCurve(float value) { constant = constantMin = constantMax = value; }
        public static implicit operator MinMaxCurve(float value) => new MinMaxCurve(value);
    }

    public struct MinMaxGradient
    {
        public Color color, colorMin, colorMax;
        public MinMaxGradient(Color c) { color = colorMin = colorMax = c; }
        public static implicit operator MinMaxGradient(Color c) => new MinMaxGradient(c);
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    public sealed class ParticleSystem : Component
    {
        internal float rate = 10;
        internal MainModule.Values values = new MainModule.Values();
        bool playing, emitting;
        public int particleCount { get; private set; }

        public struct EmissionModule
        {
            internal ParticleSystem ps;
            public bool enabled { get => ps.emitting; set => ps.emitting = value; }
            public MinMaxCurve rateOverTime { get => ps.rate; set => ps.rate = value.constant; }
            public MinMaxCurve rate { get => ps.rate; set => ps.rate = value.constant; }
        }
        public struct MainModule
        {
            internal class Values { public MinMaxGradient startColor = Color.white; public MinMaxCurve startSize = 1, startLifetime = 5, startSpeed = 5; public float duration = 5, simulationSpeed = 1; public bool loop = true; public int maxParticles = 1000; public float arc = 360, radius = 1; }
            internal ParticleSystem ps;
            public MinMaxGradient startColor { get => ps.values.startColor; set => ps.values.startColor = value; }
            public MinMaxCurve startSize { get => ps.values.startSize; set => ps.values.startSize = value; }
            public MinMaxCurve startLifetime { get => ps.values.startLifetime; set => ps.values.startLifetime = value; }
            public MinMaxCurve startSpeed { get => ps.values.startSpeed; set => ps.values.startSpeed = value; }
            public float duration { get => ps.values.duration; set => ps.values.duration = value; }
            public float simulationSpeed { get => ps.values.simulationSpeed; set => ps.values.simulationSpeed = value; }
            public bool loop { get => ps.values.loop; set => ps.values.loop = value; }
            public int maxParticles { get => ps.values.maxParticles; set => ps.values.maxParticles = value; }
        }
        public struct ShapeModule
        {
            internal ParticleSystem ps;
            public float arc { get => ps.values.arc; set => ps.values.arc = value; }
            public float radius { get => ps.values.radius; set => ps.values.radius = value; }
        }
        public EmissionModule emission => new EmissionModule { ps = this };
        public ShapeModule shape => new ShapeModule { ps = this };
        public MainModule main => new MainModule { ps = this };
        public Color startColor { get => values.startColor.color; set => values.startColor = value; }
        public float startSize { get => values.startSize.constant; set => values.startSize = value; }

        public bool isPlaying => playing;
        public bool isEmitting => playing && emitting;
        public bool isPaused { get; private set; }
        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            playing = emitting = true;
            isPaused = false;
            if (withChildren) foreach (ParticleSystem c in Children()) c.Play(false);
        }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) => Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren, ParticleSystemStopBehavior behavior)
        {
            playing = emitting = false;
            if (behavior == ParticleSystemStopBehavior.StopEmittingAndClear) particleCount = 0;
            if (withChildren) foreach (ParticleSystem c in Children()) c.Stop(false, behavior);
        }
        public void Pause() => Pause(true);
        /// <summary>
        /// Children are not paused whatever withChildren says, unlike Unity, which pauses child
        /// systems too.
        /// </summary>
        public void Pause(bool withChildren) { isPaused = true; playing = false; }
        public void Clear() => Clear(true);
        public void Clear(bool withChildren)
        {
            particleCount = 0;
            if (withChildren) foreach (ParticleSystem c in Children()) c.Clear(false);
        }
        IEnumerable<ParticleSystem> Children() => GetComponentsInChildren<ParticleSystem>(true).Where(p => p != this);
        internal override void EngineUpdate()
        {
            // The count only grows, by rate times deltaTime rounded up, until maxParticles, and
            // simulationSpeed is not applied; particles never expire after their lifetime, unlike
            // Unity.
            if (isEmitting) particleCount = Mathf.Min(values.maxParticles, particleCount + Mathf.CeilToInt(rate * Time.deltaTime));
        }
        internal override void OnCloned()
        {
            var v = values;
            values = new MainModule.Values { startColor = v.startColor, startSize = v.startSize, startLifetime = v.startLifetime, startSpeed = v.startSpeed, duration = v.duration, simulationSpeed = v.simulationSpeed, loop = v.loop, maxParticles = v.maxParticles, arc = v.arc, radius = v.radius };
        }
    }

    public sealed class ParticleSystemRenderer : Renderer { }

    public sealed class Canvas : Behaviour
    {
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }

    public sealed class CanvasGroup : Component
    {
        public float alpha = 1;
        public bool interactable = true, blocksRaycasts = true, ignoreParentGroups;
    }

    public sealed class CanvasRenderer : Component
    {
        float alpha = 1;
        Color color = Color.white;
        public void SetAlpha(float a) => alpha = a;
        public float GetAlpha() => alpha;
        public void SetColor(Color c) => color = c;
        public Color GetColor() => color;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
    }

    public struct GradientColorKey { public Color color; public float time; public GradientColorKey(Color c, float t) { color = c; time = t; } }
    public struct GradientAlphaKey { public float alpha, time; public GradientAlphaKey(float a, float t) { alpha = a; time = t; } }

    public class Gradient
    {
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
        public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };
        public void SetKeys(GradientColorKey[] colors, GradientAlphaKey[] alphas) { colorKeys = colors; alphaKeys = alphas; }
        public Color Evaluate(float t)
        {
            Color c = Sample(colorKeys.Select(k => (k.time, k.color)).ToArray(), t, Color.LerpUnclamped);
            c.a = Sample(alphaKeys.Select(k => (k.time, k.alpha)).ToArray(), t, Mathf.LerpUnclamped);
            return c;
        }
        T Sample<T>((float time, T value)[] keys, float t, System.Func<T, T, float, T> lerp)
        {
            keys = keys.OrderBy(k => k.time).ToArray();
            if (t <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (t <= keys[i].time)
                    return lerp(keys[i - 1].value, keys[i].value, (t - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
            return keys[keys.Length - 1].value;
        }
    }

}
