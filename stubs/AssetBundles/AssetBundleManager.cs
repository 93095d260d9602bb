// Stand-in for the engine maker's asset-bundle sample code (AssetBundles.AssetBundleManager): a
// bundle is a zip file of assets beside a manifest file "AssetBundles" that names one bundle a
// line, both read from a folder path or over HTTP. An asset is found by its name without
// extension, whatever its case. A bundle stays loaded while a load of it is not unloaded.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

namespace AssetBundles
{
    /// <summary>
    /// Runs under both coroutine runners, and ends at its first step.
    /// </summary>
    public abstract class AssetBundleLoadOperation : IEnumerator<float>
    {
        public string m_DownloadingError;

        public float Current
        {
            get { return MovementEffects.Timing.WaitForOneFrame; }
        }

        object IEnumerator.Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return !IsDone();
        }

        public void Reset()
        {
        }

        public void Dispose()
        {
        }

        protected abstract bool IsDone();
    }

    public class AssetBundleLoadManifestOperation : AssetBundleLoadOperation
    {
        internal UnityWebRequest request;

        protected override bool IsDone()
        {
            m_DownloadingError = request.error;
            if (request.error == null)
            {
                AssetBundleManager.manifest = Encoding.UTF8.GetString(request.data).Split('\n', StringSplitOptions.RemoveEmptyEntries);
            }
            return true;
        }
    }

    public class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
    {
        internal UnityWebRequest bundle;
        internal string assetName;
        private UnityEngine.Object asset;

        public T GetAsset<T>() where T : UnityEngine.Object
        {
            return asset as T;
        }

        protected override bool IsDone()
        {
            m_DownloadingError = bundle.error;
            var entry = bundle.error != null ? null : new ZipArchive(new MemoryStream(bundle.data)).Entries.FirstOrDefault(e => string.Equals(Path.GetFileNameWithoutExtension(e.Name), assetName, StringComparison.OrdinalIgnoreCase));
            if (entry != null)
            {
                var data = new MemoryStream();
                entry.Open().CopyTo(data);
                asset = Resources.FromFile(entry.Name, data.ToArray());
            }
            return true;
        }
    }

    public static class AssetBundleManager
    {
        internal static string[] manifest;
        private static Dictionary<string, (UnityWebRequest request, int loads)> bundles = new Dictionary<string, (UnityWebRequest, int)>();

        public static string BaseDownloadingURL { get; private set; }

        public static void SetSourceAssetBundleURL(string url)
        {
            BaseDownloadingURL = url;
            bundles.Clear();
        }

        public static AssetBundleLoadManifestOperation Initialize()
        {
            manifest = null;
            return new AssetBundleLoadManifestOperation { request = UnityWebRequest.Get(BaseDownloadingURL + "AssetBundles") };
        }

        /// <summary>
        /// Null, with an error logged, when the manifest is not loaded or does not name the bundle.
        /// </summary>
        public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
        {
            if (manifest == null || !manifest.Contains(assetBundleName))
            {
                Debug.LogError("AssetBundleManager: no bundle " + assetBundleName + " in the manifest");
                return null;
            }
            (UnityWebRequest request, int loads) bundle;
            if (!bundles.TryGetValue(assetBundleName, out bundle))
            {
                bundle.request = UnityWebRequest.Get(BaseDownloadingURL + assetBundleName);
            }
            bundles[assetBundleName] = (bundle.request, bundle.loads + 1);
            return new AssetBundleLoadAssetOperation { bundle = bundle.request, assetName = assetName };
        }

        public static void UnloadAssetBundle(string assetBundleName)
        {
            (UnityWebRequest request, int loads) bundle;
            if (bundles.TryGetValue(assetBundleName, out bundle) && bundle.loads > 1)
            {
                bundles[assetBundleName] = (bundle.request, bundle.loads - 1);
            }
            else
            {
                bundles.Remove(assetBundleName);
            }
        }
    }
}
