// Stand-in for Unity's assets and Resources. Text comes from the game's Resources folder (copied
// beside the program); art (sprites, clips, textures, materials, meshes, prefabs) is a blank
// placeholder named after its path, unless the host registered a made-up asset for that path.
// Texture2D holds real pixels; PNG and JPG go through the StbImage packages. The device camera
// (WebCamTexture) gives blank frames of the requested size in the colour that the host sets, turned
// with the screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = System.Text.Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text => System.Text.Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
        public byte[] bytes => data;
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> all = new Dictionary<string, Shader>();
        public static Shader Find(string name)
        {
            // Any name gives a shader here, made on first request and reused after; Unity's
            // Shader.Find returns null for a shader it does not have.
            if (!all.TryGetValue(name, out Shader s)) all[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? "Material"; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            props = new Dictionary<string, object>(source.props);
        }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public void SetColor(string n, Color c) => props[n] = c;
        public Color GetColor(string n) => props.TryGetValue(n, out object v) && v is Color c ? c : Color.white;
        public void SetFloat(string n, float f) => props[n] = f;
        public float GetFloat(string n) => props.TryGetValue(n, out object v) && v is float f ? f : 0;
        public void SetInt(string n, int i) => props[n] = (float)i;
        public int GetInt(string n) => (int)GetFloat(n);
        public void SetTexture(string n, Texture t) => props[n] = t;
        public Texture GetTexture(string n) => props.TryGetValue(n, out object v) ? v as Texture : null;
    }

    public sealed class Mesh : Object
    {
        public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
    }

    public sealed class AudioClip : Object
    {
        public float length { get; internal set; } = 1;
        public int frequency { get; internal set; } = 44100;
        public int channels { get; internal set; } = 1;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency, channels = channels, frequency = frequency };
    }

    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, BGRA32 = 14 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode = FilterMode.Bilinear;
    }

    public class Texture2D : Texture
    {
        internal Color32[] data;
        public TextureFormat format;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            this.format = format;
            data = new Color32[width * height];
        }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain, bool linear) : this(width, height, format, mipChain) { }

        static Texture2D Filled(Color c) { var t = new Texture2D(4, 4); t.SetPixels(Enumerable.Repeat(c, 16).ToArray()); return t; }

        /// <summary>
        /// Out-of-range coordinates are always clamped here; Unity clamps or repeats them according
        /// to the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) => data[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) data[y * width + x] = c; }
        public Color[] GetPixels() => data.Select(c => (Color)c).ToArray();
        public Color[] GetPixels(int x, int y, int w, int h)
        {
            var r = new Color[w * h];
            for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) r[j * w + i] = GetPixel(x + i, y + j);
            return r;
        }
        public void SetPixels(Color[] colors) { for (int i = 0; i < data.Length && i < colors.Length; i++) data[i] = colors[i]; }
        public void SetPixels(int x, int y, int w, int h, Color[] colors)
        {
            for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) SetPixel(x + i, y + j, colors[j * w + i]);
        }
        public Color32[] GetPixels32() => (Color32[])data.Clone();
        public void SetPixels32(Color32[] colors) => Array.Copy(colors, data, Math.Min(colors.Length, data.Length));
        /// <summary>
        /// These do nothing here: Unity uploads changed pixels to the GPU on Apply, while in this
        /// stub the pixel array is all there is, so writes show at once.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        public bool Resize(int w, int h)
        {
            width = w;
            height = h;
            data = new Color32[w * h];
            return true;
        }

        /// <summary>Copies pixels from RenderTexture.active, or from the screen (the main camera's clear colour).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture rt = RenderTexture.active;
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++)
                    SetPixel(destX + i, destY + j, rt != null ? rt.Pixel((int)source.x + i, (int)source.y + j)
                        : (Camera.main != null ? Camera.main.backgroundColor : Color.black));
        }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) => ReadPixels(source, destX, destY);

        /// <summary>Rows top to bottom, as image files keep them; Unity's textures start at the bottom.</summary>
        byte[] TopDownRgba()
        {
            var bytes = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color32 c = data[(height - 1 - y) * width + x];
                    int o = (y * width + x) * 4;
                    bytes[o] = c.r; bytes[o + 1] = c.g; bytes[o + 2] = c.b; bytes[o + 3] = c.a;
                }
            return bytes;
        }

        public byte[] EncodeToJPG() => EncodeToJPG(75);
        public byte[] EncodeToJPG(int quality)
        {
            using (var s = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WriteJpg(TopDownRgba(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, s, quality);
                return s.ToArray();
            }
        }
        public bool LoadImage(byte[] bytes) => LoadImage(bytes, false);
        /// <summary>
        /// markNonReadable is ignored here, so the texture stays readable; Unity makes it
        /// unreadable when this is true.
        /// </summary>
        public bool LoadImage(byte[] bytes, bool markNonReadable)
        {
            StbImageSharp.ImageResult img;
            try { img = StbImageSharp.ImageResult.FromMemory(bytes, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            // format keeps its old value here; Unity switches the texture to the file's own
            // format, such as RGB24 for a JPG or ARGB32 for a PNG.
            Resize(img.Width, img.Height);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int o = (y * width + x) * 4;
                    data[(height - 1 - y) * width + x] = new Color32(img.Data[o], img.Data[o + 1], img.Data[o + 2], img.Data[o + 3]);
                }
            return true;
        }
    }

    public sealed class RenderTexture : Texture
    {
        public static RenderTexture active;
        public int depth;
        Color fill = Color.clear;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        internal void Fill(Color c) => fill = c;
        /// <summary>
        /// Every coordinate gives the one fill colour here; Unity's render texture holds whatever
        /// was drawn into it.
        /// </summary>
        internal Color Pixel(int x, int y) => fill;
        public bool Create() => true;
        public void Release() { }
    }

    public struct WebCamDevice
    {
        public string name { get; internal set; }
        public bool isFrontFacing { get; internal set; }
    }

    /// <summary>The device camera: blank frames of the requested size, filled with frameColor.</summary>
    public sealed class WebCamTexture : Texture
    {
        /// <summary>
        /// A fixed list of two here; Unity lists the cameras the device really has, which may be
        /// none.
        /// </summary>
        public static WebCamDevice[] devices = {
            new WebCamDevice { name = "Back Camera", isFrontFacing = false },
            new WebCamDevice { name = "Front Camera", isFrontFacing = true },
        };
        /// <summary>What the camera sees, for every frame; the host or a test sets it.</summary>
        public static Color32 frameColor = new Color32(128, 128, 128, 255);

        public string deviceName;
        public int requestedWidth, requestedHeight;
        public float requestedFPS;
        /// <summary>The sensor is fixed to the device, so its frames come turned with the screen.</summary>
        public int videoRotationAngle =>
            Screen.orientation == ScreenOrientation.Portrait ? 90 : Screen.orientation == ScreenOrientation.LandscapeRight ? 180
            : Screen.orientation == ScreenOrientation.PortraitUpsideDown ? 270 : 0;
        public bool videoVerticallyMirrored;
        public bool isPlaying { get; private set; }

        public WebCamTexture() : this(devices.Length > 0 ? devices[0].name : "", 640, 480) { }
        public WebCamTexture(string deviceName) : this(deviceName, 640, 480) { }
        public WebCamTexture(int w, int h) : this(devices.Length > 0 ? devices[0].name : "", w, h) { }
        public WebCamTexture(string deviceName, int w, int h) { this.deviceName = deviceName; requestedWidth = w; requestedHeight = h; width = 16; height = 16; }
        public WebCamTexture(string deviceName, int w, int h, int fps) : this(deviceName, w, h) { requestedFPS = fps; }

        public void Play()
        {
            // The frame size here is exactly what was asked for, or 640 by 480 when the request is
            // zero or negative; Unity uses the camera's nearest supported size.
            width = requestedWidth > 0 ? requestedWidth : 640;
            height = requestedHeight > 0 ? requestedHeight : 480;
            isPlaying = true;
        }
        public void Pause() => isPlaying = false;
        public void Stop() => isPlaying = false;
        public Color GetPixel(int x, int y) => frameColor;
        public Color[] GetPixels() => GetPixels(0, 0, width, height);
        public Color[] GetPixels(int x, int y, int w, int h) => Enumerable.Repeat((Color)frameColor, w * h).ToArray();
        public Color32[] GetPixels32() => Enumerable.Repeat(frameColor, width * height).ToArray();
        public Color32[] GetPixels32(Color32[] colors) => GetPixels32();
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public Bounds bounds
        {
            get
            {
                Vector2 size = rect.size / pixelsPerUnit;
                Vector2 center = (rect.size * 0.5f - pivot) / pixelsPerUnit;
                return new Bounds(center, new Vector3(size.x, size.y, 0));
            }
        }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, rect = rect, pivot = Vector2.Scale(pivot, rect.size), pixelsPerUnit = pixelsPerUnit, name = texture?.name ?? "" };
    }

    public static class Resources
    {
        /// <summary>Made-up assets by path (prefabs with their components), registered by the host.</summary>
        public static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            if (assets.TryGetValue(path, out Object made) && type.IsInstanceOfType(made)) return made;
            if (cache.TryGetValue((path, type), out Object hit) && hit) return hit;
            Object loaded = type.IsAssignableFrom(typeof(TextAsset)) ? LoadText(path) : null;
            // Anything not found as text and not asked for as TextAsset becomes a placeholder
            // here, and a request for Object gets a Sprite; Unity's Resources.Load returns null
            // when nothing is at the path.
            if (loaded == null && type != typeof(TextAsset)) loaded = Placeholder(path.Split('/').Last(), type == typeof(Object) ? typeof(Sprite) : type);
            return cache[(path, type)] = loaded;
        }

        static TextAsset LoadText(string path)
        {
            string dir = Path.GetDirectoryName(Path.Combine(Root, path));
            if (!Directory.Exists(dir)) return null;
            // A file of that name with any extension counts as text here, the first in sort order
            // winning; Unity imports only certain text extensions as TextAssets.
            string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault();
            return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
        }

        /// <summary>A blank asset of the given type, named after the path's last part.</summary>
        public static Object Placeholder(string name, Type type)
        {
            Object o;
            if (type == typeof(GameObject)) o = PlayerLoop.Prefab(name);
            else if (type == typeof(Sprite)) o = Sprite.Create(new Texture2D(100, 100) { name = name }, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
            else if (type == typeof(Texture) || type == typeof(Texture2D)) o = new Texture2D(64, 64);
            else if (type == typeof(Material)) o = new Material(Shader.Find("Standard"));
            else if (typeof(Component).IsAssignableFrom(type)) o = PlayerLoop.Prefab(name).AddComponent(type);
            else o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        public static Object[] LoadAll(string path, Type type)
        {
            path = path.TrimEnd('/');
            var found = assets.Where(a => (a.Key == path || a.Key.StartsWith(path + "/")) && type.IsInstanceOfType(a.Value)).Select(a => a.Value).ToList();
            string dir = Path.Combine(Root, path);
            if (type.IsAssignableFrom(typeof(TextAsset)) && Directory.Exists(dir))
                foreach (string f in Directory.GetFiles(dir).OrderBy(f => f))
                    found.Add(new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileNameWithoutExtension(f) });
            return found.ToArray();
        }
    }
}
