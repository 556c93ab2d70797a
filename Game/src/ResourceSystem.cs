/*
 * Resolves Unity assets either from downloaded patch AssetBundles or from the built-in Resources
 * folder, and keeps the patch bundles current. Check fetches a registry bundle, ParseRegistry
 * compares its package and asset lists with the registry shipped in Resources, and DownloadThread
 * then fetches the selected packages one at a time before the stored callback runs. Load and
 * LoadAsync look a name up in m_dictAssets and m_dictPackages, which the registry fills. Any miss
 * along that path falls back to Resources. Async results go through SafeCall so that only the
 * newest request per source reaches its callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/**
 * download the registry bundle
 * download packages indicated by the registry
 * compare package version
 * 
 * public method:
 * Check(callback)
 * Load(name)
 * LoadAsync(name, callback)
 * Release()
 */
public class ResourceSystem : MonoBehaviour
{
    private static ResourceSystem _instance = null;
    /// <summary>
    /// Lazily finds an existing ResourceSystem in the scene or creates a GameObject for one.
    /// DontDestroyOnLoad is only applied while playing, so in edit mode the object is not kept
    /// across scene loads.
    /// </summary>
    public static ResourceSystem Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(ResourceSystem)) as ResourceSystem;
                if (_instance == null)
                {
                    GameObject obj = new GameObject();
                    _instance = obj.AddComponent<ResourceSystem>() as ResourceSystem;
                }
                _instance.gameObject.name = "ResourceSystem";

                if (Application.isPlaying)
                    DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    public static string Platform { get { return "android"; } }

    public Status status { get { return m_eStatus; } }
    protected Status m_eStatus = Status.UnChecked;
    Action m_pfunCallback;

    /// <summary>
    /// Base URL for package bundles, set by SetUpdateUrl. Every package download appends
    /// PackageName to it, so it must be set before Check or any async load that needs a bundle.
    /// </summary>
    string PackageBundleUrl;

    /// <summary>
    /// Maps an asset path such as "Assets/Resources/Imgs/x" to its entries per type name. Only
    /// assets whose patched version should override the built-in copy are stored here.
    /// </summary>
    Dictionary<string, AssetsNamesakesEntry> m_dictAssets = new Dictionary<string, AssetsNamesakesEntry>();
    /// <summary>
    /// Packages listed by the remote registry, keyed by package name. Entries are kept across
    /// registry reloads when the version is unchanged, so their loaded AssetBundle survives.
    /// </summary>
    Dictionary<string, PackageEntry> m_dictPackages = new Dictionary<string, PackageEntry>();


    public int finishDownloadCounter { get; protected set; }
    public int totalDownloadCount { get; protected set; }

    /// <summary>
    /// Fraction of queued packages that finished downloading, failed ones included. For example, 3
    /// of 4 gives 0.75. With nothing queued it reports 1 rather than dividing by zero.
    /// </summary>
    public float Progress
    {
        get
        {
            if (totalDownloadCount == 0)
                return 1f;
            else
                return (float)finishDownloadCounter / (float)totalDownloadCount;
        }
    }

    static string LocalPackageUrl
    {
        get
        {
            string dataPath = Application.dataPath;
            // Application.dataPath ends in "Assets", so dropping the last 6 characters leaves the
            // project folder with its trailing slash.
            dataPath = dataPath.Remove(dataPath.Length - 6);
            return "file:///" + dataPath + "Build/Patches/" + ResourceSystem.Platform + "/";
        }
    }

    public static string RegistryBundleName
    {
        get
        {
            return "registry_" + ResourceSystem.Platform + ".patch5";
        }
    }

    public static string RegistryBundleUrl
    {
        get
        {
            // Editor builds can read registries from the local Build folder instead of the host.
            if (Application.isEditor && GameClient.Instance.m_bEditorLoadLocalPackages)
            {
                string dataPath = Application.dataPath;
                dataPath = dataPath.Remove(dataPath.Length - 6);
                string path = "file:///" + dataPath + "Build/Registries/";
                return path + ResourceSystem.RegistryBundleName;
            }
            else
            {
                string host = GameClient.Instance.m_strHost;
                host = host.Replace('\\', '/');
                if (!host.EndsWith("/"))
                    host += "/";
                return host + "public/wp8/" + ResourceSystem.RegistryBundleName;
            }
        }
    }

    public void SetUpdateUrl(string url)
    {
        url = url.Replace('\\', '/');
        if (!url.EndsWith("/"))
            url += "/";
        // Trailing slash normalisation ensures "host" and "host/" both yield "host/android/".
        PackageBundleUrl = url + ResourceSystem.Platform + "/";

        // In the editor with local packages enabled, the given URL is discarded in favour of the
        // local Build/Patches folder.
        if (Application.isEditor && GameClient.Instance.m_bEditorLoadLocalPackages)
        {
            PackageBundleUrl = LocalPackageUrl;
        }
    }


    public UnityEngine.Object DefaultImg(string name)
    {
        // A null or empty name selects the generic card placeholder image.
        if (string.IsNullOrEmpty(name))
            return Resources.Load("Imgs/Defaults/img_maxCard_default");
        return Resources.Load("Imgs/Defaults/" + name);
    }

    public void Check(Action cb)
    {
        // The callback is stored and invoked later by Check or DownloadThread via NextTick, on
        // success and on failure alike. A second Check before completion replaces it.
        m_pfunCallback = cb;
        // The coroutine runs on GameClient's MonoBehaviour, not on this one.
        GameClient.Instance.StartCoroutine(Check());
    }



    public static UnityEngine.Object Load(string name)
    {
        return ResourceSystem.Instance.load<UnityEngine.Object>(name);
    }

    public static T Load<T>(string name) where T : UnityEngine.Object
    {
        return ResourceSystem.Instance.load<T>(name);
    }

    public static void LoadAsync(string name, Action<UnityEngine.Object> cb)
    {
        // Passes null as source, so load_async keys request ordering on the callback delegate
        // itself. Repeated calls with the same method on the same target count as the same source.
        Instance.StartCoroutine(Instance.load_async(name, "img_maxCard_default", typeof(UnityEngine.Object), cb, null));
    }
    public static void LoadAsync(string name, string defaultRes, Action<UnityEngine.Object> cb)
    {
        Instance.StartCoroutine(Instance.load_async(name, defaultRes, typeof(UnityEngine.Object), cb, null));
    }

    /// <summary>
    /// Unloads only bundles loaded on demand by load_async. Packages queued by Check are marked
    /// bStatic and stay loaded. Entries remain in m_dictPackages with their assetBundle field still
    /// set.
    /// </summary>
    public static void Release()
    {
        foreach (KeyValuePair<string, PackageEntry> pair in Instance.m_dictPackages)
        {
            if (!pair.Value.bStatic && pair.Value.assetBundle != null)
            {
                pair.Value.assetBundle.Unload(true);
            }
        }
    }

    UnityEngine.Object LoadLocal(string name, Type type)
    {
        return Resources.Load(name, type);
    }

    /// <summary>
    /// Synchronous lookup. It returns the bundle asset only when the registry lists the path and
    /// type, the package is known, and its bundle is already loaded. It never starts a download, so
    /// any other case loads from Resources.
    /// </summary>
    T load<T>(string name) where T : UnityEngine.Object
    {
        if (GameClient.Instance.EditorNotUsePatch || GameClient.Instance.DoNotUpgrading)
        {
            return Resources.Load<T>(name);
        }

        string assetPath = "Assets/Resources/" + name;
        // Bundles store assets by file name only. For example, "Imgs/Cards/c01" gives the lookup
        // key "Assets/Resources/Imgs/Cards/c01" and the bundle asset name "c01".
        string assetName = assetPath.Substring(assetPath.LastIndexOf('/') + 1);

        AssetsNamesakesEntry entry;
        if (!m_dictAssets.TryGetValue(assetPath, out entry))
        {
            return Resources.Load<T>(name);
        }
        Asset res = entry.Get(typeof(T));
        if (res == null)
        {
            return Resources.Load<T>(name);
        }

        PackageEntry pack = null;
        if (!m_dictPackages.TryGetValue(res.packageName, out pack))
        {
            return Resources.Load<T>(name);
        }

        if (pack.assetBundle == null)
        {
            UnityEngine.Debug.LogWarningFormat("ResourceSystem 资源同步加载{0}, AssetBundle 还未加载", name);
            return Resources.Load<T>(name);
        }

        return pack.assetBundle.LoadAsset<T>(assetName);
    }

    Dictionary<object, List<int>> m_dictSources = new Dictionary<object, List<int>>();
    System.Collections.IEnumerator load_async(string name, string defaultRes, Type type, Action<UnityEngine.Object> cb, object source)
    {
        // Without a callback there is nothing to deliver, so no download or ordering entry is
        // created.
        if (cb == null)
            yield break;

        if (source == null)
            source = cb;


        if (GameClient.Instance.EditorNotUsePatch || GameClient.Instance.DoNotUpgrading)
        {
            cb(LoadLocal(name, type));
            yield break;
        }

        string assetPath = "Assets/Resources/" + name;
        string assetName = assetPath.Substring(assetPath.LastIndexOf('/') + 1);

        AssetsNamesakesEntry entry;
        if (!m_dictAssets.TryGetValue(assetPath, out entry))
        {
            cb(LoadLocal(name, type));
            yield break;
        }
        Asset res = entry.Get(type);
        if (res == null)
        {
            DebugLog.LogError("Asset " + name + " type of " + type.ToString() + " type doesn't exist in registry!");
            cb(LoadLocal(name, type));
            yield break;
        }

        PackageEntry pack = null;
        if (!m_dictPackages.TryGetValue(res.packageName, out pack))
        {
            DebugLog.LogError("Asset " + name + " in package " + res.packageName + " package not found!");
            cb(LoadLocal(name, type));
            yield break;
        }

        // Textures get a placeholder delivered immediately. The same callback is then called a
        // second time with the real asset, so callers must tolerate two invocations.
        if ((res.type == "UnityEngine.Texture2D") && !string.IsNullOrEmpty(defaultRes))
        {
            cb(DefaultImg(defaultRes));
        }

        // Each new request from a source replaces the stored list with a single index one above
        // the previous one. For example, a first call stores [0] and a second stores [1]. When the
        // first finishes, _SafeCall no longer finds 0 and drops that result, so only the latest
        // request per source is delivered.
        int n32CallIndex = 0;
        if (source != null)
        {
            if (!m_dictSources.ContainsKey(source))
            {
                List<int> t = new List<int>();
                t.Add(n32CallIndex);
                m_dictSources.Add(source, t);
            }
            else
            {
                n32CallIndex = m_dictSources[source][0] + 1;
                m_dictSources[source].Clear();
                m_dictSources[source].Add(n32CallIndex);
            }
        }

        if (pack.assetBundle == null)
        {
            // Another coroutine is already fetching this package. Polling once per frame avoids a
            // second download of the same bundle.
            if (pack.m_bInLoading)
            {

                while (pack.m_bInLoading)
                {
                    yield return null;
                }
                // A null bundle after waiting means the other loader failed, so this request falls
                // back to Resources.
                if (pack.assetBundle == null)
                {
                    SafeCall(cb, source, n32CallIndex, LoadLocal(name, type));
                    yield break;
                }
            }
            else
            {
                // Set before the first yield so concurrent requests for the same package wait
                // instead of downloading too.
                pack.m_bInLoading = true;
                bool cached = false;
                // The cache version is fixed at 1. A new package version still downloads because
                // PackageName embeds the version in the URL.
                cached = Caching.IsVersionCached(PackageBundleUrl + pack.PackageName, 1);
                WWW dl_pack = WWW.LoadFromCacheOrDownload(PackageBundleUrl + pack.PackageName, 1);
                yield return dl_pack;

			if (!string.IsNullOrEmpty(dl_pack.error) || dl_pack.assetBundle == null)
                {
				    DebugLog.LogError("Error: downloading " + PackageBundleUrl + pack.PackageName + " failed with \"" + dl_pack.error + "\"");
                    // The in-loading flag is cleared on failure so waiting coroutines stop and a
                    // later request can retry.
                    pack.m_bInLoading = false;
                    SafeCall(cb, source, n32CallIndex, LoadLocal(name, type));
                    yield break;
                }
                else
                {
                    if (!cached)
                    {
                        DebugLog.Log("Downloading " + PackageBundleUrl + pack.PackageName + " succeed");
                    }
                    pack.assetBundle = dl_pack.assetBundle;
                    pack.m_bInLoading = false;
                }
            }
        }

        // The package bundle is loaded at this point, either earlier or in the steps above, so
        // only the single asset is loaded asynchronously.
        AssetBundleRequest req = pack.assetBundle.LoadAssetAsync(assetName, type);
        yield return req;

        SafeCall(cb, source, n32CallIndex, req.asset);
    }

    /// <summary>
    /// Delivery is deferred into a separate coroutine so ordering checks against m_dictSources
    /// happen after this loader finishes.
    /// </summary>
    void SafeCall(Action<UnityEngine.Object> cb, object source, int n32CallIndex, UnityEngine.Object asset)
    {
        StartCoroutine(_SafeCall(cb, source, n32CallIndex, asset));
    }

    System.Collections.IEnumerator _SafeCall(Action<UnityEngine.Object> cb, object source, int n32CallIndex, UnityEngine.Object asset)
    {
        // The source entry may already be gone or replaced by a newer request, in which case the
        // result is silently discarded.
        if (source == null || !m_dictSources.ContainsKey(source))
            yield break;

        var que = m_dictSources[source];

        if (que.Count == 0 || !que.Contains(n32CallIndex))
            yield break;

        while (que[0] != n32CallIndex)
        {
            DebugLog.LogWarning("Waiting for another load op");
            yield return null;
        }

        // Removing the last index also removes the source key, so the next request from it starts
        // again at index 0.
        que.RemoveAt(0);
        if (que.Count == 0)
            m_dictSources.Remove(source);

        try
        {
            cb(asset);
        }
        catch (System.Exception ex)
        {
            // A MissingReferenceException usually means the callback touched a destroyed Unity
            // object, so only other exceptions are logged.
            if (!(ex is MissingReferenceException))
                Debug.LogException(ex);
        }
    }

    public class Asset
    {
        public string packageName;
        public string type;
        public UnityEngine.Object asset;
        /// <summary>
        /// Set only from the built-in registry: true when the asset also exists in the shipped
        /// build.
        /// </summary>
        public bool local;
    }

    /// <summary>
    /// Groups assets sharing one path but differing in type, such as a texture and a sprite with
    /// the same name, keyed by type name.
    /// </summary>
    public class AssetsNamesakesEntry
    {
        public Dictionary<string, Asset> m_dictAssets;
        public AssetsNamesakesEntry()
        {
            m_dictAssets = new Dictionary<string, Asset>();
        }

        public void Add(string type, Asset res)
        {
            // A later entry with the same type name overwrites the earlier one.
            m_dictAssets[type] = res;
        }

        public Asset Get(Type type)
        {
            // A request for the base Object type returns whichever entry the dictionary enumerates
            // first, or null when there are none.
            if (type == typeof(UnityEngine.Object) || type == typeof(System.Object))
            {
                foreach (KeyValuePair<string, Asset> item in m_dictAssets)
                {

                    return item.Value;
                }
            }
            else
            {
                // Type.ToString gives the full name, such as "UnityEngine.Texture2D", which must
                // match the type strings stored in the registry.
                return Get(type.ToString());
            }
            return null;
        }

        public Asset Get(string type)
        {
            Asset val;
            if (m_dictAssets.TryGetValue(type, out val))
            {
                return val;
            }
            return null;
        }
    }

    public class PackageEntry
    {
        public string name;
        public int version;
        public AssetBundle assetBundle;
        public bool m_bInLoading;
        public bool bStatic;
        public bool hasNewerAssets;

        public PackageEntry()
        {

        }

        /// <summary>
        /// The file name carries the version. For example, name "ui" at version 3 gives
        /// "ui_3.patch5", so each version has its own URL and cache entry.
        /// </summary>
        public string PackageName
        {
            get
            {
                return name + "_" + version.ToString() + ".patch5";
            }
        }
    }

    public enum Status
    {
        UnChecked = 0,
        Checking,
        UptoDate,
        Failure
    }
    /// <summary>
    /// Builds the lookup tables from the downloaded registry text. The registry bundled in
    /// Resources only supplies versions used to skip assets that the build already ships at an
    /// equal or newer version.
    /// </summary>
    void ParseRegistry(string text)
    {
        Dictionary<string, PackageEntry> dEntries = new Dictionary<string, PackageEntry>();
        Dictionary<string, AssetsNamesakesEntry> aEntries = new Dictionary<string, AssetsNamesakesEntry>();

        // The shipped registry is optional. Without it, dEntries and aEntries stay empty and every
        // remote asset is kept.
        TextAsset registry = Resources.Load<TextAsset>("registry");

        if (registry != null)
        {
            JsonData pkg = JsonMapper.ToObject(registry.text);

            int count = pkg["packages"].Count;
            for (int i = 0; i < count; ++i)
            {
                PackageEntry pack = new PackageEntry();
                pack.name = pkg["packages"][i][0].ToString();
                pack.version = (int)pkg["packages"][i][1];
                dEntries.Add(pack.name, pack);
            }

            count = pkg["assets"].Count;
            for (int i = 0; i < count; ++i)
            {
                Asset res = new Asset();
                JsonData item = pkg["assets"][i];
                string assetName = item[0].ToString();
                res.type = item[1].ToString();
                res.packageName = item[2].ToString();
                res.local = (bool)item[3];

                AssetsNamesakesEntry val = null;
                if (!aEntries.TryGetValue(assetName, out val))
                {
                    val = new AssetsNamesakesEntry();
                    aEntries.Add(assetName, val);
                }
                val.Add(res.type, res);
            }

            pkg.Clear();
        }

        Resources.UnloadAsset(registry);



        // The previous package table is swapped out so same-version entries can be carried over
        // with their loaded bundles.
        Dictionary<string, PackageEntry> oldPackageEntries = m_dictPackages;
        m_dictPackages = new Dictionary<string, PackageEntry>();

        JsonData jsonRoot = JsonMapper.ToObject(text);

        int c = jsonRoot["packages"].Count;
        for (int i = 0; i < c; ++i)
        {
            PackageEntry entry = new PackageEntry();
            entry.name = jsonRoot["packages"][i][0].ToString();
            entry.version = (int)jsonRoot["packages"][i][1];

            // Reusing the old entry keeps its AssetBundle loaded. Removing it from the old table
            // keeps the cleanup loop below from unloading it.
            if (oldPackageEntries.ContainsKey(entry.name) && oldPackageEntries[entry.name].version == entry.version)
            {
                m_dictPackages.Add(entry.name, oldPackageEntries[entry.name]);
                oldPackageEntries.Remove(entry.name);
                continue;
            }
            m_dictPackages.Add(entry.name, entry);
        }
        // free asset bundle used in old registry
        foreach (KeyValuePair<string, PackageEntry> elem in oldPackageEntries)
        {
            if (elem.Value.assetBundle != null)
                elem.Value.assetBundle.Unload(true);
        }
        oldPackageEntries.Clear();

        // Asset mappings are rebuilt from scratch, so paths missing from the new registry fall
        // back to Resources.
        m_dictAssets.Clear();

        c = jsonRoot["assets"].Count;
        for (int i = 0; i < c; ++i)
        {
            Asset res = new Asset();
            JsonData item = jsonRoot["assets"][i];
            string assetName = item[0].ToString();
            res.type = item[1].ToString();
            res.packageName = item[2].ToString();

            PackageEntry package;
            // Assets that point at a package absent from the registry are logged and skipped, so
            // load never sees a dangling package name.
            if (!m_dictPackages.TryGetValue(res.packageName, out package))
            {
                DebugLog.LogError("Asset " + assetName + " in package " + res.packageName + " package not found!");
                continue;
            }

            AssetsNamesakesEntry val;
            if (aEntries.TryGetValue(assetName, out val))
            {
                Asset localres = val.Get(res.type);
                if (localres != null && localres.local)
                {
                    PackageEntry pack;
                    if (dEntries.TryGetValue(res.packageName, out pack))
                    {
                        // A local copy in the same package at the same or a higher version wins.
                        // For example, a local version 3 against a remote 3 skips the asset, while
                        // a remote 4 keeps it and marks the package as having newer assets.
                        if (pack.version >= package.version)
                        {
                            continue;
                        }
                    }
                }
            }

            package.hasNewerAssets = true;
            AssetsNamesakesEntry entry = null;
            if (!m_dictAssets.TryGetValue(assetName, out entry))
            {
                entry = new AssetsNamesakesEntry();
                m_dictAssets.Add(assetName, entry);
            }
            entry.Add(res.type, res);
        }

        aEntries.Clear();
        dEntries.Clear();
        jsonRoot.Clear();
    }

    IEnumerator Check()
    {
        m_eStatus = Status.Checking;
        if (GameClient.Instance.EditorNotUsePatch || GameClient.Instance.DoNotUpgrading)
        {
            DebugLog.LogWarning("Set to not upgrading");
            m_eStatus = Status.UptoDate;
            // NextTick defers the stored callback instead of calling it inside this coroutine
            // step.
            GameClient.Instance.NextTick(m_pfunCallback);
            yield break;
        }


        bool cached = false;
        // The registry cache is keyed by HttpVersion, so raising that value forces a fresh
        // registry download.
        cached = Caching.IsVersionCached(RegistryBundleUrl, GameClient.Instance.HttpVersion);
        WWW registryWWW = WWW.LoadFromCacheOrDownload(RegistryBundleUrl, GameClient.Instance.HttpVersion);
        yield return registryWWW;

        AssetBundle registryBundle = registryWWW.assetBundle;
        if (!string.IsNullOrEmpty(registryWWW.error) || registryBundle == null)
        {
            m_eStatus = Status.Failure;
            DebugLog.LogError("Error: Download " + RegistryBundleUrl + " Failed " + registryWWW.error);
            GameClient.Instance.NextTick(m_pfunCallback);
            yield break;
        }
        else
        {
            if (cached)
            {
                DebugLog.Log(string.Format("Load {0} from cache...", RegistryBundleName));
            }
            else
            {
                DebugLog.Log(string.Format("Download {0} succeed.", RegistryBundleUrl));
            }
        }

        TextAsset registry = registryBundle.LoadAsset("registry", typeof(TextAsset)) as TextAsset;

        if (registry == null)
        {
            DebugLog.LogError("Error: Loading " + RegistryBundleUrl + " Failed registry.txt doesn't exist");
            m_eStatus = Status.Failure;
            GameClient.Instance.NextTick(m_pfunCallback);
            yield break;
        }

        ParseRegistry(registry.text);

        // Unloading with true also destroys the TextAsset, which is safe here because its text has
        // already been parsed.
        registryBundle.Unload(true);

        DebugLog.Log(string.Format("Load {0} success, {1} asset entries found, {2} packages needed", RegistryBundleName, m_dictAssets.Count, m_dictPackages.Count));
        DebugLog.Log("Begin update from " + PackageBundleUrl);
        finishDownloadCounter = 0;
        totalDownloadCount = 0;
        // Clearing the queue discards packages left over from an earlier, interrupted check.
        downloadQueue.Clear();

        foreach (KeyValuePair<string, PackageEntry> elem in m_dictPackages)
        {
            // In dynamic mode only world map and poster packages with newer assets are prefetched.
            // Other packages are loaded on demand by load_async.
            if (GameClient.Instance.DynamicUpgrading)
            {
                if (!elem.Value.name.StartsWith("world_map_") && !elem.Value.name.StartsWith("poster_"))
                {
                    continue;
                }

                if (!elem.Value.hasNewerAssets)
                {
                    continue;
                }
            }


            totalDownloadCount++;

            PackageEntry pack = elem.Value;
            // Prefetched packages are marked static so Release keeps their bundles loaded.
            pack.bStatic = true;
            downloadQueue.Enqueue(pack);
        }

        Instance.StartCoroutine(DownloadThread());
    }

    Queue<PackageEntry> downloadQueue = new Queue<PackageEntry>();

    /// <summary>
    /// Downloads queued packages one at a time. The first error sets Failure and stops, leaving the
    /// remaining packages in the queue.
    /// </summary>
    IEnumerator DownloadThread()
    {
        while (downloadQueue.Count > 0)
        {
            PackageEntry pack = downloadQueue.Dequeue();
            // A bundle carried over from the previous registry is already loaded. It does not
            // advance finishDownloadCounter, so Progress can stay below 1.
            if (pack.assetBundle != null)
            {
                DebugLog.Log("Downloading " + pack.PackageName + " succeed");
            }
            else
            {
                WWW download_www = WWW.LoadFromCacheOrDownload(PackageBundleUrl + pack.PackageName, 1);
                yield return download_www;

                finishDownloadCounter++;

                if (!string.IsNullOrEmpty(download_www.error))
                {
				    DebugLog.LogError("Error: downloading " + pack.PackageName + " failed with \"" + download_www.error + "\"");
                    m_eStatus = Status.Failure;
                    break;
                }
                else
                {
                    DebugLog.Log("Downloading " + pack.PackageName + " succeed");
                    pack.assetBundle = download_www.assetBundle;
                }
            }
        }
        // Status becomes UptoDate unless a download failed. The callback runs in both cases, so
        // callers must check status.
        if (m_eStatus != Status.Failure) m_eStatus = Status.UptoDate;
        GameClient.Instance.NextTick(m_pfunCallback);
    }
}
