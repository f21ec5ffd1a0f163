// Stand-in for the AssetBundleManager of Unity's asset-bundle sample. A bundle is fetched once by
// HTTP GET of the source URL plus its name. What a bundle holds is art, so the stand-in's bundle
// file is the list of its asset names, one a line, and each asset is a blank placeholder named after
// it, unless the host registered a made-up asset in Resources.assets as "bundle/asset". While the
// bundle can't be fetched the load is not done, and it tries again each second.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using UnityEngine;
using Object = UnityEngine.Object;

namespace AssetBundles
{
    /// <summary>A load a coroutine can yield on.</summary>
    public class AssetBundleLoadOperation : IEnumerator
    {
        public object Current => null;
        public bool MoveNext() => !IsDone();
        public void Reset() { }
        public virtual bool IsDone() => true;
    }

    public class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
    {
        readonly string bundle, asset;
        readonly Type type;
        HashSet<string> names;
        float nextTry;
        internal AssetBundleLoadAssetOperation(string bundle, string asset, Type type) { this.bundle = bundle; this.asset = asset; this.type = type; }
        public override bool IsDone()
        {
            if (names == null && Time.time >= nextTry)
            {
                names = AssetBundleManager.Download(bundle, nextTry == 0);
                nextTry = Time.time + 1;
            }
            return names != null;
        }
        public T GetAsset<T>() where T : Object =>
            IsDone() && asset != null && type != null ? AssetBundleManager.Find(bundle, names, asset, type) as T : null;
    }

    public static class AssetBundleManager
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        static readonly Dictionary<string, HashSet<string>> bundles = new Dictionary<string, HashSet<string>>();
        static readonly Dictionary<(string, string, Type), Object> loaded = new Dictionary<(string, string, Type), Object>();
        static string sourceUrl;

        static AssetBundleManager()
        {
            PlayerLoop.onReset += () => { bundles.Clear(); loaded.Clear(); sourceUrl = null; };
        }

        public static void SetSourceAssetBundleURL(string url) => sourceUrl = url.EndsWith("/") ? url : url + "/";

        public static AssetBundleLoadOperation Initialize()
        {
            if (sourceUrl == null) Debug.LogError("AssetBundleManager: no source URL set");
            return new AssetBundleLoadOperation();
        }

        /// <summary>Downloads the bundle if needed, then finds the asset (none when asset or type is null).
        /// Null when the manager has no source URL.</summary>
        public static AssetBundleLoadAssetOperation LoadAssetAsync(string bundle, string asset, Type type)
        {
            if (sourceUrl == null)
            {
                Debug.LogError("AssetBundleManager: no source URL set, can't load " + bundle);
                return null;
            }
            var op = new AssetBundleLoadAssetOperation(bundle, asset, type);
            op.IsDone();
            return op;
        }

        internal static HashSet<string> Download(string bundle, bool logFailure)
        {
            if (bundles.TryGetValue(bundle, out HashSet<string> names)) return names;
            string url = sourceUrl + bundle;
            try
            {
                var uri = new Uri(url);
                string text = uri.IsFile ? File.ReadAllText(uri.LocalPath) : http.GetStringAsync(uri).GetAwaiter().GetResult();
                return bundles[bundle] = new HashSet<string>(text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0));
            }
            catch (Exception e)
            {
                if (logFailure) Debug.LogError("Failed to download asset bundle " + url + ": " + e.Message);
                return null;
            }
        }

        internal static Object Find(string bundle, HashSet<string> names, string asset, Type type)
        {
            if (Resources.assets.TryGetValue(bundle + "/" + asset, out Object made) && type.IsInstanceOfType(made)) return made;
            if (!names.Contains(asset))
            {
                Debug.LogWarning("No asset " + asset + " in bundle " + bundle);
                return null;
            }
            if (!loaded.TryGetValue((bundle, asset, type), out Object o) || !o)
                loaded[(bundle, asset, type)] = o = Resources.Placeholder(asset, type);
            return o;
        }
    }
}
