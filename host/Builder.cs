// Builds scene objects as a Unity scene file would hold them: objects, their components and the
// inspector values. Fill gives every unset public component field of a script an object of its own
// (or the scene's only instance of a game script), so each scene builder adds by hand only what
// this can't know: components on the same object, counts, prefabs and values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Builder
{
    /// <summary>Components that a script reads from its own object, by script type (base types too).</summary>
    static readonly Dictionary<Type, Type[]> sameObject = new Dictionary<Type, Type[]>
    {
        { typeof(MenuController), new[] { typeof(CanvasGroup), typeof(Image) } },
        { typeof(BlackMaskController), new[] { typeof(CanvasGroup), typeof(BlackMaskSpotlightController) } },
        { typeof(TutorialOwlController), new[] { typeof(RectTransform), typeof(Animator) } },
        { typeof(TutorialHandController), new[] { typeof(RectTransform), typeof(Animator) } },
        { typeof(BalloonController), new[] { typeof(AudioSource) } },
        { typeof(WalletController), new[] { typeof(CanvasGroup) } },
        { typeof(PlusOneController), new[] { typeof(Text), typeof(Outline) } },
        { typeof(HeroTint), new[] { typeof(Image) } },
        { typeof(SeagullController), new[] { typeof(Animator), typeof(AudioSource) } },
        { typeof(TrailLayer), new[] { typeof(TrailRenderer) } },
        { typeof(CameraDistance), new[] { typeof(MeshRenderer) } },
        { typeof(StarBurstController), new[] { typeof(RectTransform) } },
        { typeof(LoadingSceneController), new[] { typeof(VuforiaDatasetActivator) } },
    };

    /// <summary>Extra same-object components that scene files of later areas register.</summary>
    public static void Needs(Type script, params Type[] components) => sameObject[script] = components;

    public static GameObject Create(string name, Transform parent = null, params Type[] components)
    {
        var go = new GameObject(name);
        if (components.Any(IsUi)) go.AddComponent<RectTransform>();
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (Type t in components) Add(go, t);
        return go;
    }

    public static T Add<T>(GameObject go) where T : Component => (T)Add(go, typeof(T));

    public static Component Add(GameObject go, Type type)
    {
        Component c = go.GetComponent(type) ?? go.AddComponent(type);
        foreach (var rule in sameObject)
            if (rule.Key.IsAssignableFrom(type))
                foreach (Type t in rule.Value) if (go.GetComponent(t) == null) Add(go, t);
        if (c is Image image && image.sprite == null) image.sprite = Art<Sprite>(go.name);
        if (c is SpriteRenderer sr && sr.sprite == null) sr.sprite = Art<Sprite>(go.name);
        return c;
    }

    public static T Art<T>(string name) where T : Object => (T)Resources.Placeholder(name, typeof(T));

    static bool IsUi(Type t) =>
        t == typeof(RectTransform) || t == typeof(CanvasGroup) || t.Namespace == "UnityEngine.UI"
        || typeof(MenuController).IsAssignableFrom(t);

    /// <summary>
    /// Sets every unset public field of the script that holds a component, a GameObject or art: the
    /// scene's only instance of that game script if there is one, else a new child object named
    /// after the field. Goes on into the new objects' own scripts.
    /// </summary>
    public static T Fill<T>(T script, int depth = 3) where T : Component
    {
        foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            if (f.IsInitOnly || f.GetValue(script) is object v && !(v is Object o && !o)) continue;
            object value = Make(f.FieldType, f.Name, script.transform, depth);
            if (value != null) f.SetValue(script, value);
        }
        return script;
    }

    static object Make(Type type, string name, Transform parent, int depth)
    {
        if (type == typeof(GameObject))
            return name.EndsWith("Prefab") ? PlayerLoop.Prefab(name) : Create(name, parent);
        if (type == typeof(Sprite) || type == typeof(AudioClip) || type == typeof(Material) || type == typeof(Texture) || type == typeof(Texture2D))
            return Resources.Placeholder(name, type);
        if (type == typeof(TextAsset)) return Resources.Load<TextAsset>(name);
        if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || depth <= 0) return null;
        if (type == typeof(Camera)) return Camera.main;
        if (type.Assembly != typeof(Component).Assembly)
        {
            var existing = Object.FindObjectsOfType(type);
            if (existing.Length == 1) return existing[0];
        }
        GameObject go = Create(name, parent, type);
        Component c = go.GetComponent(type);
        if (c is MonoBehaviour mb) Fill(mb, depth - 1);
        return c;
    }

    /// <summary>The parts every scene has: camera, UI canvas, black mask, tutorial, wallet, assets index.</summary>
    public static T Scene<T>(Scenes scene, bool tutorial = true) where T : SceneController
    {
        GameObject cam = Create("Main Camera", null, typeof(Camera), typeof(AudioListener));
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        Camera camera = cam.GetComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = Constants.orthoSize;

        GameObject ui = Create("UI", null, typeof(RectTransform), typeof(Canvas));
        ui.tag = Tags.UI.ToString();
        ((RectTransform)ui.transform).sizeDelta = new Vector2(Constants.uiWidth, Constants.uiWidth * Screen.height / Screen.width);

        GameObject mask = Create("BlackMask", ui.transform, typeof(BlackMaskController));
        mask.tag = Tags.BlackMask.ToString();
        Fill(mask.GetComponent<BlackMaskSpotlightController>());
        Add<Image>(mask.GetComponent<BlackMaskSpotlightController>().hole.gameObject);

        if (tutorial)
        {
            GameObject tut = Create("Tutorial", ui.transform, typeof(TutorialController));
            tut.tag = Tags.Tutorial.ToString();
            GameObject balloon = Create("Balloon", tut.transform, typeof(BalloonController));
            Create("Message", balloon.transform, typeof(Text), typeof(CanvasGroup));
            Fill(balloon.GetComponent<BalloonController>());
            Fill(tut.GetComponent<TutorialController>());
        }

        GameObject wallet = Create("Wallet", ui.transform, typeof(WalletController));
        wallet.tag = Tags.Wallet.ToString();
        Fill(wallet.GetComponent<WalletController>());

        GameObject index = Create("AssetsIndex", null, typeof(AssetsIndexController));
        index.tag = Tags.AssetsIndex.ToString();

        GameObject controller = Create(typeof(T).Name, null, typeof(T));
        controller.tag = Tags.SceneController.ToString();
        T sc = controller.GetComponent<T>();
        sc.scene = scene;
        return sc;
    }

    /// <summary>Art of the scene's assets index, each a blank placeholder of that name.</summary>
    public static void Index(params string[] sprites)
    {
        var index = Object.FindObjectOfType<AssetsIndexController>();
        index.sprites = (index.sprites ?? new Sprite[0]).Concat(sprites.Select(Art<Sprite>)).ToArray();
    }

    public static GameObject[] Children(Transform parent, string name, int count, params Type[] components) =>
        Enumerable.Range(0, count).Select(i => Create(name + i, parent, components)).ToArray();

    /// <summary>Registers every method marked [Scene] as the builder of that scene.</summary>
    public static void RegisterScenes()
    {
        foreach (Type t in typeof(Builder).Assembly.GetTypes())
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                foreach (SceneAttribute a in m.GetCustomAttributes<SceneAttribute>())
                    PlayerLoop.sceneBuilders[a.name] = () => m.Invoke(null, null);
    }
}

[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
public sealed class SceneAttribute : Attribute
{
    public readonly string name;
    public SceneAttribute(string name) { this.name = name; }
}
