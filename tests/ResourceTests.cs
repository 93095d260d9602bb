/*
 * Checks ResourceManager's cache, its callbacks and its three load modes: Resources, local asset
 * bundles, and asset bundles fetched over HTTP. IsCached asks for an asset with a callback that
 * only records that it ran. It is true for a cached asset, and for any other it starts a load as a
 * side effect. FreeUrl gives a loopback URL on a port with no listener.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class ResourceTests : GameTest
{
    private class Requester : MonoBehaviour
    {
        public CommonInfoUI opened;

        public void OnOpened(CommonInfoUI ui)
        {
            opened = ui;
        }
    }

    /// <summary>
    /// A cached asset is handed over at once; any other starts loading.
    /// </summary>
    private static bool IsCached(string name)
    {
        bool loaded = false;
        ResourceManager.instance.Load(name, (obj) => loaded = true);
        return loaded;
    }

    private static string FreeUrl()
    {
        // Port 0 makes the system pick a free port. Stopping the listener at once leaves the URL
        // refusing connections until something else binds it.
        var port = new TcpListener(IPAddress.Loopback, 0);
        port.Start();
        var url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/AssetBundles/";
        port.Stop();
        return url;
    }

    [Fact]
    public void ResourcesModeLoadsOnceThenFromTheCacheAndLeavesNothingForAMissingComponent()
    {
        Host.Start();
        Assert.False(IsCached("UI/ui_commonInfo"));
        // The first IsCached started the load, and this wait lets it reach the cache.
        Host.Run("wait 0.1");
        Assert.True(IsCached("UI/ui_commonInfo"));
        var before = PlayerLoop.roots.ToArray();
        bool calledWithNull = false;
        // The test expects a null callback and no new root when the prefab lacks the requested
        // component.
        ResourceManager.instance.LoadGameObject<SettingsUI>("UI/ui_commonInfo", (ui) => calledWithNull = ui == null);
        Assert.True(calledWithNull);
        Assert.Equal(before, PlayerLoop.roots);
    }

    [Fact]
    public void LoadGameObjectReleasesTheAssetForAnInactiveRequesterOrADestroyedOwner()
    {
        Host.Start();
        var requester = new GameObject("requester").AddComponent<Requester>();
        var inactive = new GameObject("inactive");
        inactive.SetActive(false);
        // One request names an inactive owner, and the other comes from a requester destroyed
        // before loading ends. Neither callback should run, and neither asset should stay cached.
        ResourceManager.instance.LoadGameObject<CommonInfoUI>("UI/ui_commonCostInfo", requester.OnOpened, inactive);
        ResourceManager.instance.LoadGameObject<CommonInfoUI>("UI/ui_commonInfo", requester.OnOpened);
        Object.Destroy(requester);
        Host.Run("wait 0.1");
        Assert.Null(requester.opened);
        Assert.False(IsCached("UI/ui_commonCostInfo"));
        Assert.False(IsCached("UI/ui_commonInfo"));
    }

    [Fact]
    public void LocalAssetBundlesOpenTheSettingsScreen()
    {
        Host.Start("--resource-load-type", "LocalAssetbundle");
        Assert.True(ResourceManager.instance.IsAssetBundleManagerInitialized);
        Assert.Contains("Restore purchases", Host.Screen());
        Assert.True(IsCached("UI/UI_SETTINGS"));
    }

    [Fact]
    public void RemoteAssetBundlesComeFromTheServerAndADownServerLeavesThemUninitialized()
    {
        // Nothing listens at this URL, so the bundles can't be fetched and the manager stays
        // uninitialized.
        Host.Start("--resource-load-type", "RemoteAssetbundle", "--assetbundle-url", FreeUrl());
        Assert.False(ResourceManager.instance.IsAssetBundleManagerInitialized);
        var url = FreeUrl();
        var server = new HttpListener();
        server.Prefixes.Add(url);
        server.Start();
        Task.Run(async () =>
        {
            while (server.IsListening)
            {
                var context = await server.GetContextAsync();
                // Serves the requested file name from the streaming assets' AssetBundles folder,
                // or answers 404 when it is missing.
                var file = Path.Combine(Application.streamingAssetsPath, "AssetBundles", Path.GetFileName(context.Request.Url.AbsolutePath));
                context.Response.StatusCode = File.Exists(file) ? 200 : 404;
                if (File.Exists(file))
                {
                    context.Response.OutputStream.Write(File.ReadAllBytes(file));
                }
                context.Response.Close();
            }
        });
        Host.Start("--resource-load-type", "RemoteAssetbundle", "--assetbundle-url", url);
        // The checks below expect Host.Start to have finished its downloads, so the server can
        // stop first.
        server.Stop();
        Assert.True(ResourceManager.instance.IsAssetBundleManagerInitialized);
        Assert.Contains("Restore purchases", Host.Screen());
    }

    [Fact]
    public void UnloadCacheAndClearEmptyTheCacheAndAnUnknownKeyWarns()
    {
        Host.Start();
        ResourceManager.instance.UnloadCache("UI/ui_settings");
        Assert.False(IsCached("UI/ui_settings"));
        // That IsCached started a fresh load, which this wait completes, so the clear below has
        // something to remove.
        Host.Run("wait 0.1");
        ResourceManager.instance.ClearDicLoadedResourceCache();
        Assert.False(IsCached("UI/ui_settings"));
        ResourceManager.instance.UnloadCache("UI/no_such_prefab");
        Assert.Contains("UnloadCache: can't find key=UI/no_such_prefab", console.ToString());
    }
}
