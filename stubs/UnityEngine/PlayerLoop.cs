// Stand-in for the Unity player's main loop. The host or a test drives it through Frame(seconds)
// or Run(seconds): Awake/OnEnable when objects come alive, Start before the first Update,
// FixedUpdate at fixed steps with the physics after it, Update, coroutines, Invoke, LateUpdate,
// then the deferred Destroy calls and scene loads. Messages are found by
// reflection, private or public, as Unity does. Time moves only here, so runs are repeatable.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Object> pendingDestroys = new List<Object>();
        static readonly List<KeyValuePair<Object, double>> timedDestroys = new List<KeyValuePair<Object, double>>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static string pendingScene;
        static AsyncOperation pendingSceneOp;
        static double fixedAccumulator;
        internal static bool building;

        /// <summary>Builders of the scenes by file name (lower case); the host registers them.</summary>
        public static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        /// <summary>Length of a frame in Run.</summary>
        public static float frameTime = 1f / 30f;

        internal static event Action beforeUpdate;
        internal static event Action afterUpdate;
        internal static event Action fixedStep;
        internal static event Action onReset;

        class InvokeEntry { public MonoBehaviour target; public string method; public double at; public float repeat; }

        /// <summary>Runs frames of frameTime until the given seconds have passed.</summary>
        public static void Run(float seconds)
        {
            double end = Time.now + seconds - 1e-6;
            do Frame(frameTime); while (Time.now < end);
        }

        public static void Frame() => Frame(frameTime);

        public static void Frame(float seconds)
        {
            Time.BeginFrame(seconds);
            Input.BeginFrame();
            RunStarts();
            // The fixed-step clock gains the frame's unscaled seconds, so FixedUpdate keeps
            // running when Time.timeScale is zero or small, unlike Unity, where fixed steps follow
            // scaled time and stop at a time scale of zero.
            fixedAccumulator += seconds;
            // A long frame runs every fixed step it covers, with no cap, unlike Unity, which
            // limits how many fixed steps one frame may catch up through Time.maximumDeltaTime.
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-7)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                FixedStep();
            }
            Time.deltaTime = seconds * Time.timeScale;
            beforeUpdate?.Invoke();
            RunStarts();
            ForLive("Update");
            ProcessInvokes();
            Coroutines.Process();
            afterUpdate?.Invoke();
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray()) if (!c.destroyed) c.EngineUpdate();
            ForLive("LateUpdate");
            ProcessDestroys();
            if (pendingScene != null)
            {
                string scene = pendingScene;
                AsyncOperation op = pendingSceneOp;
                pendingScene = null;
                pendingSceneOp = null;
                LoadNow(scene);
                op?.Complete();
            }
        }

        static void FixedStep()
        {
            float dt = Time.deltaTime;
            Time.deltaTime = Time.fixedDeltaTime;
            ForLive("FixedUpdate");
            fixedStep?.Invoke();
            Time.deltaTime = dt;
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started || !mb.live || mb.destroyed) continue;
                mb.started = true;
                if (Messages.Call(mb, "Start", null) is IEnumerator e) mb.StartCoroutine(e);
            }
        }

        static void ForLive(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && mb.live && !mb.destroyed) Messages.Call(mb, message, null);
        }

        /// <summary>Sends a message such as OnApplicationFocus to every live script.</summary>
        public static void SendToAll(string message, object arg)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.live && !mb.destroyed) Messages.Call(mb, message, arg);
        }

        internal static void Send(GameObject go, string message, object arg)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) Messages.Call(mb, message, arg);
        }

        // ---- objects ---------------------------------------------------------------------------

        internal static void Register(GameObject go) => objects.Add(go);

        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject go in objects.ToArray()) if (!go.destroyed && !go.IsAsset) yield return go;
        }

        /// <summary>A prefab: an object outside the scene that only Instantiate brings to life.</summary>
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            go.prefab = true;
            return go;
        }

        internal static void Added(MonoBehaviour mb)
        {
            behaviours.Add(mb);
            if (!building && mb.go.activeInHierarchy) WakeUp(mb);
        }

        internal static void Track(MonoBehaviour mb) => behaviours.Add(mb);

        static void WakeUp(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Messages.Call(mb, "Awake", null);
            }
            if (mb.enabled && !mb.live && !mb.destroyed)
            {
                mb.live = true;
                Messages.Call(mb, "OnEnable", null);
            }
        }

        /// <summary>Awake and OnEnable for every script under root that is active and not yet alive.</summary>
        internal static void Awaken(GameObject root)
        {
            if (building || root.destroyed || !root.activeInHierarchy) return;
            foreach (Component c in root.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && root.activeInHierarchy) WakeUp(mb);
            foreach (Transform child in root.tr.children.ToArray()) Awaken(child.go);
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (building) return;
            if (nowActive) { Awaken(go); return; }
            foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (mb.live) { mb.live = false; Messages.Call(mb, "OnDisable", null); }
                mb.StopAllCoroutines();
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (building || !mb.awoken || mb.destroyed) return;
            if (mb.enabled && mb.go.activeInHierarchy && !mb.live) { mb.live = true; Messages.Call(mb, "OnEnable", null); }
            else if (!mb.enabled && mb.live) { mb.live = false; Messages.Call(mb, "OnDisable", null); }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (t <= 0) pendingDestroys.Add(obj);
            else timedDestroys.Add(new KeyValuePair<Object, double>(obj, Time.now + t));
        }

        static void ProcessDestroys()
        {
            foreach (var due in timedDestroys.Where(d => d.Value <= Time.now + 1e-6).ToList())
            {
                timedDestroys.Remove(due);
                pendingDestroys.Add(due.Key);
            }
            foreach (Object obj in pendingDestroys.ToArray()) DestroyNow(obj);
            pendingDestroys.Clear();
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                go.tr.parentT?.children.Remove(go.tr);
                var all = go.GetComponentsInChildren<Transform>(true).Select(t => t.go).ToList();
                foreach (GameObject g in all)
                    foreach (Component c in g.components)
                        if (c is MonoBehaviour mb && mb.live) { mb.live = false; Messages.Call(mb, "OnDisable", null); }
                foreach (GameObject g in all)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour mb && mb.awoken) Messages.Call(mb, "OnDestroy", null);
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components) Forget(c);
                    g.destroyed = true;
                    objects.Remove(g);
                }
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.live) { mb.live = false; Messages.Call(mb, "OnDisable", null); }
                    if (mb.awoken) Messages.Call(mb, "OnDestroy", null);
                }
                Forget(c);
                c.go.components.Remove(c);
            }
            else if (!(obj is Transform)) obj.destroyed = true;
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                Coroutines.Stop(mb, x => true);
                invokes.RemoveAll(i => i.target == mb);
                behaviours.Remove(mb);
            }
        }

        // ---- invoke -----------------------------------------------------------------------------

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat) =>
            invokes.Add(new InvokeEntry { target = target, method = method, at = Time.now + time, repeat = repeat });
        internal static void CancelInvokes(MonoBehaviour target, string method) =>
            invokes.RemoveAll(i => i.target == target && (method == null || i.method == method));
        internal static bool IsInvoking(MonoBehaviour target, string method) =>
            invokes.Any(i => i.target == target && (method == null || i.method == method));

        static void ProcessInvokes()
        {
            foreach (InvokeEntry i in invokes.OrderBy(i => i.at).ToList())
            {
                if (i.at > Time.now + 1e-6 || !invokes.Contains(i)) continue;
                if (i.repeat > 0) i.at += i.repeat; else invokes.Remove(i);
                if (!i.target.destroyed) Messages.Call(i.target, i.method, null);
            }
        }

        // ---- scenes -----------------------------------------------------------------------------

        internal static void RequestScene(string name, AsyncOperation op)
        {
            if (!sceneBuilders.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                op?.Complete();
                return;
            }
            pendingScene = name;
            pendingSceneOp = op;
        }

        static void LoadNow(string name)
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.tr.parentT == null && !go.dontDestroy) DestroyNow(go);
            building = true;
            try { sceneBuilders[name](); }
            finally { building = false; }
            SceneManager.active = new Scene(name);
            Time.levelStart = Time.now;
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.tr.parentT == null) Awaken(go);
            SceneManager.RaiseLoaded();
        }

        /// <summary>Destroys everything, the kept objects too, and restarts the clock: a fresh player.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) if (!go.destroyed && go.tr.parentT == null) DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            pendingDestroys.Clear();
            timedDestroys.Clear();
            invokes.Clear();
            pendingScene = null;
            pendingSceneOp = null;
            fixedAccumulator = 0;
            Coroutines.Clear();
            Time.Restart();
            Screen.Restart();
            Input.Clear();
            onReset?.Invoke();
        }
    }

    /// <summary>Finds a script's message methods as Unity does: any access, the most derived first.</summary>
    static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        public static MethodInfo Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return cache[(type, name)] = m;
        }

        public static object Call(MonoBehaviour target, string name, object arg)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null) return null;
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }
    }
}
