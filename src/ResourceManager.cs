/*
 * Loads Unity objects by a "bundle/asset" name from one of three sources chosen in the inspector:
 * the Resources folder, asset bundles in StreamingAssets, or asset bundles at a remote URL. A
 * single instance persists across scenes, and Start sets up AssetBundleManager for the bundle
 * modes. Load checks a dictionary cache first and, on a miss, starts a coroutine; the result is
 * cached and delivered only while the callback's target is still alive. LoadGameObject
 * instantiates the loaded prefab and returns a component from the copy, and StartLoad lets a
 * coroutine wait on Load. UnloadCache and ClearDicLoadedResourceCache drop cache entries and, in
 * bundle modes, unload the bundle named by the first path segment.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Networking;
using AssetBundles;

public class ResourceManager : MonoBehaviour
{
    /// <summary>
    /// Selects the source; Load, UnloadCache and ClearDicLoadedResourceCache each branch on this
    /// value.
    /// </summary>
    public enum ResourceLoadType
    {
        LocalResources,
        LocalAssetbundle,
        RemoteAssetbundle
    }

    public delegate void LoadCallback(string bundleName, float progress, bool isDone);
    /// <summary>
    /// Receives the loaded object, or null when loading failed.
    /// </summary>
    public delegate void LoadComplete<T>(T obj)
        where T : UnityEngine.Object;

    [SerializeField]
    private ResourceLoadType m_resourceLoadType;

    private static ResourceManager m_instance;

    public static ResourceManager instance
    {
        get
        {
            if (m_instance == null)
            {
                GameObject gameObject = new GameObject("ResourceManager");
                m_instance = gameObject.AddComponent<ResourceManager>();
            }

            return m_instance;
        }
    }

    /// <summary>
    /// Set by Start when setup ends; in remote mode it stays false if the manifest download
    /// reported an error.
    /// </summary>
    public bool IsAssetBundleManagerInitialized;

    // <bundlePrefabName, prefab>
    private Dictionary<string, UnityEngine.Object> dicLoadedResourceCache = new Dictionary<string, UnityEngine.Object>();

    /// <summary>
    /// Base URL used only in RemoteAssetbundle mode and passed to AssetBundleManager before
    /// Initialize.
    /// </summary>
    [SerializeField]
    private string m_assetbundleURL = "http://localhost/AssetBundles/";

    private void Awake()
    {
        // A second instance destroys itself, so the cache and the load mode exist on one object
        // only.
        if (m_instance != null && m_instance != this)
        {
            Debug.LogWarning("ResourceManager has been instantiated.");
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);

        m_instance = this;
        gameObject.name = "ResourceManager";
    }

    /// <summary>
    /// Remote mode marks itself ready only if no manifest download was needed or it finished without
    /// error; local modes mark ready regardless.
    /// </summary>
    private IEnumerator Start()
    {
        if (m_resourceLoadType == ResourceLoadType.LocalAssetbundle)
        {
            // Set the URL from the StreamingAssets folder.
            AssetBundleManager.SetSourceAssetBundleURL(Application.streamingAssetsPath + "/AssetBundles/");
            Debug.Log("AssetBundleManager.BaseDownloadingURL=" + AssetBundleManager.BaseDownloadingURL);

            // When Initialize returns an operation, Start waits for it as a nested coroutine
            // before marking itself ready.
            var request = AssetBundleManager.Initialize();
            if (request != null)
            {
                yield return StartCoroutine(request);
            }

            IsAssetBundleManagerInitialized = true;
        }
        else if (m_resourceLoadType == ResourceLoadType.RemoteAssetbundle)
        {
            // Set the URL to remote server.
            AssetBundleManager.SetSourceAssetBundleURL(m_assetbundleURL);
            Debug.Log("AssetBundleManager.BaseDownloadingURL=" + AssetBundleManager.BaseDownloadingURL);

            var request = AssetBundleManager.Initialize();
            if (request != null)
            {
                yield return StartCoroutine(request);
            }

            if (request == null || request.m_DownloadingError == null)
                IsAssetBundleManagerInitialized = true;
        }
        else
        {
            IsAssetBundleManagerInitialized = true;
        }
    }

    /// <summary>
    /// Instantiates the loaded prefab and hands the caller component T from the new copy; every
    /// failure path logs an error.
    /// </summary>
    public void LoadGameObject<T>(string bundlePrefabName, LoadComplete<T> onComplete, GameObject checkGameObject = null)
        where T : UnityEngine.Component
    {
        if (string.IsNullOrEmpty(bundlePrefabName))
        {
            Debug.LogError("LoadGameObject<T>: bundlePrefabName is null or empty");
            return;
        }

        Load(bundlePrefabName, (obj) =>
        {
            // If the caller's checkGameObject was deactivated while loading, the result is
            // discarded, the cache entry is removed and the callback is not called.
            if (checkGameObject != null && checkGameObject.activeInHierarchy == false)
            {
                Debug.LogError("LoadGameObject: checkGameObject is disabled: bundlePrefabName=" + bundlePrefabName);
                UnloadCache(bundlePrefabName);
                return;
            }

            // A callback whose owning object was destroyed is not called, and the cached asset is
            // released.
            if (ZalvanoUtility.IsNullOrDestroyed(onComplete.Target))
            {
                Debug.LogError("Target delegate object has been destroyed; bundlePrefabName=" + bundlePrefabName);
                UnloadCache(bundlePrefabName);
                return;
            }

            if (obj == null)
            {
                Debug.LogError("Can't load asset from assetbundle, bundlePrefabName=" + bundlePrefabName);
                onComplete(null);
                return;
            }

            // Only the copy goes into the scene; the prefab stays in the cache for later loads.
            GameObject go = Instantiate(obj) as GameObject;
            if (go == null)
            {
                Debug.LogError("Can't instantiate object, bundlePrefabName=" + bundlePrefabName);
                onComplete(null);
                return;
            }

            var component = go.GetComponent<T>();
            if (component == null)
            {
                Debug.LogError("Unable to get component on gameobject, bundlePrefabName=" + bundlePrefabName);
                // The copy is destroyed so that no object without the component is left in the
                // scene, and the callback gets null.
                Destroy(go);
                onComplete(null);
                return;
            }

            onComplete(component);
        });
    }


    public void Load(string bundlePrefabName, LoadComplete<UnityEngine.Object> onComplete)
    {
        if (string.IsNullOrEmpty(bundlePrefabName))
        {
            Debug.LogError("Load: bundlePrefabName is null or empty");
            return;
        }

        if (m_resourceLoadType == ResourceLoadType.LocalResources)
        {
            // Resources mode adds the folder prefix: "ui/menu" loads Resources path
            // "AssetBundles/ui/menu" and is cached under that longer key.
            string prefabName = "AssetBundles/" + bundlePrefabName;

            UnityEngine.Object cacheObj = null;
            if (dicLoadedResourceCache.TryGetValue(prefabName, out cacheObj) == true)
            {
                // A cache hit calls back synchronously, before Load returns, whereas a miss calls
                // back from the coroutine in a later frame.
                if (onComplete != null && !ZalvanoUtility.IsNullOrDestroyed(onComplete.Target))
                {
                    onComplete(cacheObj);
                }

                return;
            }

            MovementEffects.Timing.RunCoroutine(StartLoadFromLocalResources(prefabName, onComplete));
        }
        else if (m_resourceLoadType == ResourceLoadType.LocalAssetbundle || m_resourceLoadType == ResourceLoadType.RemoteAssetbundle)
        {
            // Bundle modes lowercase the name, so "UI/Menu" and "ui/menu" share one cache entry;
            // UnloadCache lowercases the same way.
            bundlePrefabName = bundlePrefabName.ToLower();

            UnityEngine.Object cacheObj = null;
            if (dicLoadedResourceCache.TryGetValue(bundlePrefabName, out cacheObj) == true)
            {
                if (onComplete != null && !ZalvanoUtility.IsNullOrDestroyed(onComplete.Target))
                {
                    onComplete(cacheObj);
                }

                return;
            }

            MovementEffects.Timing.RunCoroutine(StartLoadAssetBundleObject(bundlePrefabName, onComplete));
        }
    }

    /// <summary>
    /// Coroutine wrapper that yields one frame at a time until Load's callback sets isLoadEnd, so a
    /// caller can yield on it to wait for the asset.
    /// </summary>
    public IEnumerator<float> StartLoad(string bundlePrefabName, LoadComplete<UnityEngine.Object> onComplete = null)
    {
        bool isLoadEnd = false;
        Load(bundlePrefabName, (UnityEngine.Object obj) =>
        {
            if (onComplete != null)
            {
                onComplete(obj);
            }

            isLoadEnd = true;
        });

        while (isLoadEnd == false)
        {
            yield return MovementEffects.Timing.WaitForOneFrame;
        }
    }


    /// <summary>
    /// Removes one cached entry using the same key form as Load; unloadAssetbundle decides whether
    /// the bundle itself is released as well.
    /// </summary>
    public void UnloadCache(string bundlePrefabName, bool unloadAssetbundle = true)
    {
        if (string.IsNullOrEmpty(bundlePrefabName))
        {
            Debug.LogWarning("UnloadCache: bundlePrefabName is null or empty");
            return;
        }

        if (m_resourceLoadType == ResourceLoadType.LocalResources)
        {
            // Rebuilds the prefixed key that Load stores in Resources mode.
            if (dicLoadedResourceCache.Remove("AssetBundles/" + bundlePrefabName) == true)
            {
                Debug.Log("UnloadCache: bundlePrefabName=" + bundlePrefabName);
                Resources.UnloadUnusedAssets();
            }
            else
            {
                Debug.LogWarning("UnloadCache: can't find key=" + bundlePrefabName);
            }
        }
        else if (m_resourceLoadType == ResourceLoadType.LocalAssetbundle || m_resourceLoadType == ResourceLoadType.RemoteAssetbundle)
        {
            bundlePrefabName = bundlePrefabName.ToLower();

            if (dicLoadedResourceCache.Remove(bundlePrefabName) == true)
            {
                if (unloadAssetbundle == true)
                {
                    // The bundle name is the text before the first '/', so "ui/menu" unloads
                    // bundle "ui".
                    string[] parts = bundlePrefabName.Split('/');
                    string bundleName = parts[0];

                    AssetBundleManager.UnloadAssetBundle(bundleName);
                }

                Resources.UnloadUnusedAssets();
            }
            else
            {
                Debug.LogWarning("UnloadCache: can't find key=" + bundlePrefabName);
            }
        }
    }

    public void ClearDicLoadedResourceCache()
    {
        if (m_resourceLoadType == ResourceLoadType.LocalResources)
        {
            dicLoadedResourceCache.Clear();
            Resources.UnloadUnusedAssets();
        }
        else if (m_resourceLoadType == ResourceLoadType.LocalAssetbundle || m_resourceLoadType == ResourceLoadType.RemoteAssetbundle)
        {
            // UnloadAssetBundle is called once per cached entry, so a bundle shared by two entries
            // is passed twice.
            foreach (var kvp in dicLoadedResourceCache)
            {
                string[] parts = kvp.Key.Split('/');
                string bundleName = parts[0];

                AssetBundleManager.UnloadAssetBundle(bundleName);
            }

            dicLoadedResourceCache.Clear();
            Resources.UnloadUnusedAssets();
        }
    }

    private IEnumerator<float> StartLoadFromLocalResources(string prefabName, LoadComplete<UnityEngine.Object> onComplete)
    {
        // loadPrefab
        ResourceRequest asyncOperation = Resources.LoadAsync(prefabName);
        // Waits at least one frame before it starts polling isDone.
        yield return MovementEffects.Timing.WaitForOneFrame;
        while (asyncOperation.isDone == false)
        {
            yield return MovementEffects.Timing.WaitForOneFrame;
        }

        {
            // The asset is cached and delivered only while the callback's target is alive;
            // otherwise it is discarded after an error log.
            if (onComplete != null && !ZalvanoUtility.IsNullOrDestroyed(onComplete.Target))
            {
                var obj = asyncOperation.asset;

                // 加入到cache中
                AddLoadedResourceCache(prefabName, obj);

                onComplete(asyncOperation.asset);
            }
            else
            {
                Debug.LogError("StartLoadFromLocalResources: onComplete.Target is null");
            }
        }
    }

    private IEnumerator<float> StartLoadAssetBundleObject(string bundlePrefabName, LoadComplete<UnityEngine.Object> onComplete)
    {
        // The name is split on '/': "ui/menu" gives bundle "ui" and asset "menu", and any further
        // segments are ignored.
        string[] parts = bundlePrefabName.Split('/');
        string bundleName = parts[0];
        string prefabName = parts[1];
        var request = AssetBundleManager.LoadAssetAsync(bundleName, prefabName, typeof(UnityEngine.Object));
        // When no request comes back, the callback gets null at once, without waiting a frame.
        if (request == null)
        {
            if (onComplete != null && !ZalvanoUtility.IsNullOrDestroyed(onComplete.Target))
            {
                onComplete(null);
            }
        }
        else
        {
            // Waits until the request coroutine has finished before reading the asset.
            yield return MovementEffects.Timing.WaitUntilDone(MovementEffects.Timing.RunCoroutine(request));
            {
                if (onComplete != null && !ZalvanoUtility.IsNullOrDestroyed(onComplete.Target))
                {
                    var obj = request.GetAsset<UnityEngine.Object>();

                    // 加入到cache中
                    AddLoadedResourceCache(bundlePrefabName, obj);

                    onComplete(obj);
                }
                else
                {
                    Debug.LogError("StartLoadAssetBundleObject: onComplete.Target is null");
                }
            }
        }
    }


    // 把加載過的資源，快取起來避免加載多次
    private void AddLoadedResourceCache(string bundlePrefabName, UnityEngine.Object obj)
    {
        // Keeps the first object stored when two loads of one name finish, so a later duplicate
        // does not throw; a missing asset is not stored, so the next load tries again.
        if (obj != null && dicLoadedResourceCache.ContainsKey(bundlePrefabName) == false)
        {
            dicLoadedResourceCache.Add(bundlePrefabName, obj);
        }
    }


}
