/*
 * Prepares game content at startup. It fetches a JSON config from the content server, or falls
 * back to a copy saved locally when that fails. When the stored version differs it clears the
 * asset-bundle cache, then saves property files to persistent storage, loads the asset-bundle
 * manifest and starts loading the base bundles. One instance lives in its own scene that survives
 * scene changes, and Instance either finds it or loads that scene additively. Awake hooks
 * AssetBundleManager's download callback so that it drives ContentDownloadIndicator and pauses
 * time through SunController. LoadSceneAnync waits until the manifest is set before it loads a
 * scene from a bundle.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using AssetBundles;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using System;
using GALMEZA.Patterns;

public class ContentManager : MonoBehaviour
{
    #region Const //

    /// <summary>
    /// Instance loads the scene with this name, and the sceneLoaded callback checks loaded scenes
    /// against it.
    /// </summary>
    private const string sceneName = "ContentManager";
    private const string configURL = "ContentManagerConfig.txt";
    private const string currentVersionKey = "version";
    private const string assetBundleManifestName = "assetbundlemanifest";

    /// <summary>
    /// Each server path is paired by position in Start with a save name below, and the file is
    /// written to persistentDataPath plus a slash plus that name.
    /// </summary>
    private const string globalMapPath = "Properties/globalMap.xml";
    private const string craftDbPath = "Properties/craft";
    private const string itemSourcesPath = "Properties/ItemSources";
    private const string shopPath = "Properties/shop.xml";
    private const string animalsPath = "Properties/animals.xml";



    public const string globalMapSaveName = "_globalMap.xml";
    public const string craftDbSaveName = "_craft";
    public const string itemSourcesSaveName = "_ItemSources";
    public const string shopSaveName = "_shop.xml";
    public const string animalsSaveName = "_animals.xml";
    #endregion
    #region Properties //
    private static ContentManager instance;
    /// <summary>
    /// When no instance is found, this starts an additive load of the ContentManager scene, only
    /// once while isLoading is set, and then searches again. LoadScene completes on a later frame,
    /// so that first call can still return null.
    /// </summary>
    public static ContentManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<ContentManager>();
            }
            if (instance == null)
            {
                if (!isLoading)
                {
                    UnityEngine.Debug.LogWarning("[ContentManager] LoadScene");
                    isLoading = true;
                    SceneManager.sceneLoaded += _contentManagerLoaded;
                    SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
                }
                instance = FindObjectOfType<ContentManager>();
            
            
            }
            return instance;
        }
    }
    #endregion

    #region Fields
    public ContentDownloadIndicator indicatior;
    static private bool isLoading;
    /// <summary>
    /// Matches by scene name, so other scenes finishing their load leave isLoading set.
    /// </summary>
    public static UnityAction<Scene, LoadSceneMode> _contentManagerLoaded = (sc, mode) =>
    {
        if (sc.name == sceneName)
        {
            UnityEngine.Debug.LogWarning("[ContentManager] LoadScene !Finished!");
            isLoading = false;
        }
    };
    //Content server
    private static readonly string[] serversURL = new string[] { "203.0.113.17" };
    //load content from server 1: a setting, this machine's content server unless a host points it elsewhere
    public static string sourceURL = "http://127.0.0.1:8080/";

    /// <summary>
    /// The version last stored under currentVersionKey, read in Awake.
    /// </summary>
    private int currentVersion;
    [SerializeField]
    private Config config;
    /// <summary>
    /// Static, so once the config download fails the whole session runs offline: Start skips cache
    /// cleaning and property downloads.
    /// </summary>
    public static bool conected = true;
    private string localConfigPath;
    public string localManifestPath;
    public static bool isStarted = false;
    /// <summary>
    /// When true, downloads that start after initialization don't bring up the canvas.
    /// </summary>
    public static bool backGroundMode = true;

    public static List<string> errorList = new List<string>();
    /// <summary>
    /// Set in Start once a config exists. Until then the canvas is forced on for every download
    /// callback.
    /// </summary>
    private bool Initilized = false;
    public static bool forceLow;
    #endregion
    #region Initializations

    private void Awake() {
        // An empty name means downloading has ended: time resumes and the canvas hides. Any other
        // name pauses time and shows the canvas, except after initialization in background mode.
        // The play button appears only when at least one bundle is loaded and no download is
        // passed in. Progress shows 1 when there is no download.
        AssetBundleManager.DownloadingAsset += delegate (string name, WWW download) {
            if (name != String.Empty)
            {
                if (!Initilized || !backGroundMode)//In background mode we dont show panel
                {
                    Debug.Log("Content SetCanvas(true) Coz: " + name);
                    indicatior.SetCanvas(true);
                }
                SunController.SetTimeScale(0, -1);
            }
            else
            {
                SunController.SetTimeScale(1, -1);
                indicatior.SetCanvas(false);
            }
            if (!Initilized)
            {
                indicatior.SetCanvas(true);
            }
            indicatior.SetPlayable(AssetBundleManager.atleastOne && download == null);
            indicatior.SetProgress(download != null ? download.progress : 1);
        };

        // The config is kept under persistent data so that offline starts can read it.
        localConfigPath = Application.persistentDataPath + "/config";
        localManifestPath = Application.streamingAssetsPath + "/localManifest";
        DontDestroyOnLoad(gameObject);
        AssetBundleManager.SetSourceAssetBundleURL(sourceURL);
        // Set here so that Instance returns this object without searching.
        instance = this;
        if (PlayerPrefs.HasKey(currentVersionKey))
        {
            currentVersion = PlayerPrefs.GetInt(currentVersionKey);
        }


        // isStarted is static, so only the first ContentManager runs this. A scene count of 1
        // means this scene was opened by itself.
        if (!isStarted)
        {
            if (SceneManager.sceneCount == 1)//Если загрузка автономная
            {
                Application.LoadLevelAdditiveAsync("MainMenu");//Грузим главное меню
            }
            isStarted = true;
        }

    }

    /// <summary>
    /// Logs the error through Base and shows its text as the indicator title.
    /// </summary>
    void SetError(string error)
    {
        Base.LogError(error);
        indicatior.SetTitle(error);
    }

    /// <summary>
    /// The steps must run in this order. The config has to exist before the version check and the
    /// manifest load, and UpdateVersion stores config.version only after the bundle loads have been
    /// started.
    /// </summary>
    protected IEnumerator Start()
    {
        indicatior.SetTitle("Checking internet connection.");
        indicatior.SetMessage(string.Empty);
        // go offline if any error in Config loader
        yield return InitializeConfig();

        if (conected)
        {
            // GetInt returns 0 when the key is missing, so a first run also clears the cache if
            // the config version is not zero. For example, stored 3 against server 4 removes every
            // cached bundle.
            if (PlayerPrefs.GetInt(currentVersionKey) != config.version)
            {
                Caching.CleanCache(); // Clean old Cache
                
            }
        }

        if (conected) {
            // Each file is fetched from AssetBundleManager.BaseDownloadingURL plus its path. A
            // failed download is only logged, so any copy saved earlier stays in place.
            yield return DownloadProjectProperties(globalMapPath, Application.persistentDataPath + "/", globalMapSaveName);
            yield return DownloadProjectProperties(itemSourcesPath, Application.persistentDataPath + "/", itemSourcesSaveName);
            yield return DownloadProjectProperties(shopPath, Application.persistentDataPath + "/", shopSaveName);
            yield return DownloadProjectProperties(animalsPath, Application.persistentDataPath + "/", animalsSaveName);

            yield return DownloadProjectProperties(craftDbPath, Application.persistentDataPath + "/", craftDbSaveName);
        }
        

        Debug.Log(config);

        // ContentManager Core
        yield return InitializeManifest(config == null ? assetBundleManifestName : config.manifest);
      
        // Mark as INITED!
        if (config != null)
        {
            // By this point InitializeManifest has already run, and it returns at once if there is
            // no config.
            Initilized = true;

            // Wait until Caching system will be ready
            while (!Caching.ready)
            {
                UnityEngine.Debug.LogError("!Caching.ready");
                yield return null;
            }
            // Update AssetBundles
            indicatior.SetTitle("Updating");
            yield return UpdateVersion(config);
        }

        // Enjoy!) Play with content :D
        indicatior.SetTitle(!conected ? "Offline mode" : "Version Valid");
    }

    #endregion
    #region Networking

    /// <summary>
    /// config stays null only if both the server download and the local file fail. A downloaded
    /// config is also written to localConfigPath.
    /// </summary>
    private IEnumerator InitializeConfig()
    {
        // Cleared first so that the null checks below depend only on this attempt.
        config = null;

        Debug.Log("InitializeConfig started "+sourceURL+configURL);
        WWW w = new WWW(sourceURL + configURL);
        while (!w.isDone)
        {
            indicatior.SetProgress(w.progress);
            yield return null;
        }

        if (w.error != null)
        {
            Debug.Log("Download Config Failed :" + w.error);
            SetError(w.error);
        }
        else
        {
            indicatior.SetProgress(1);
            config = JsonUtility.FromJson<Config>(w.text);
            SaveConfig(config, localConfigPath);
        }

        w.Dispose();
        // if we have config problems
        if (config == null)
        {
            // Marks the session offline before trying the saved copy.
            conected = false;
            UnityEngine.Debug.LogWarning("Download config failed. Try to get local config...");
            config = LoadLocalConfig(localConfigPath);
        }

        // WTF?! WE CANT LOAD CONFIG NOWHERE :(((
        if (config == null)
        {
            SetError("Fail to load config!");
            UnityEngine.Debug.LogError("Config loading failed!");
            
            yield break;
        }

        // InitializeConfig success
        Debug.Log("InitializeConfig finished");
    }

	/// <summary>
	/// Joins the name onto the StreamingAssets folder path.
	/// </summary>
	private string GetFilePathFromCache(string name)
	{
		return Application.streamingAssetsPath + "/" + name;
	}

    /// <summary>
    /// Applies settings preset 4, the first water material and a camera far distance of 100.
    /// </summary>
    void SetSettingsLow() {
        SettingsController.Instance.SetSettings(4);
        GameEvents.EventManager.Instance.SetWaterMaterial(SettingsController.Instance.waterMaterials[0]);
        SettingsController.Instance.SetCameraFar(100);
    }

    /// <summary>
    /// Bundle loads are started but not awaited, so the version is stored after one frame even if
    /// those downloads fail later.
    /// </summary>
    protected IEnumerator UpdateVersion(Config config)
    {
		foreach (string name in config.baseBundles) 
		{
			StartLoadBundle (name);
		}
        yield return null;

        PlayerPrefs.SetInt(currentVersionKey, config.version);
    }

    #endregion
    #region Config data serializations
    /// <summary>
    /// Each char is cast to one byte, so the file matches the JSON text only for characters below
    /// 256. An existing file is overwritten.
    /// </summary>
    public void SaveConfig(Config config, string path)
    {
        var objStr = JsonUtility.ToJson(config);

        Base.SaveFile(objStr.Select(c => (byte)c).ToArray(), path, Base.SaveMode.Rewrite);

    }

    /// <summary>
    /// Returns null when the file is missing or empty, and InitializeConfig treats that as having
    /// no config. Otherwise it decodes the bytes with the platform's default encoding and parses
    /// them as JSON.
    /// </summary>
    public Config LoadLocalConfig(string path)
    {
        if (!System.IO.File.Exists(path))
        {
            Debug.LogError("Cant find local config");
            return null;
        }
        var bytes = System.IO.File.ReadAllBytes(path);

        if (bytes.Length == 0)
        {
            return null;
        }
        Debug.Log(System.Text.Encoding.Default.GetString(bytes));
        return JsonUtility.FromJson<Config>(System.Text.Encoding.Default.GetString(bytes));
    }
    #endregion



    /// <summary>
    /// Progress is updated after each frame. Errors are logged, but the coroutine still finishes
    /// normally, so Start goes on to the next file.
    /// </summary>
    public IEnumerator DownloadProjectProperties(string innerURL, string savePath, string saveName)
    {
        Debug.Log(string.Format("Download {0} started", innerURL));
        string url = AssetBundleManager.BaseDownloadingURL + innerURL;
        WWW download = new WWW(url);
        while (!download.isDone)
        {
            yield return null;
            indicatior.SetProgress(download.progress);
        }
        if (download.error != null)
        {
            Debug.LogError("LoadingBundle " + innerURL + " error" + download.error);

        }
        else
            Base.SaveFile(download.bytes, savePath + saveName, Base.SaveMode.Rewrite);
      
        download.Dispose();

        Debug.Log(string.Format("Download {0} finished", innerURL));
    }

    /// <summary>
    /// Passes false as LoadAssetBundle's second argument and returns without waiting. It is still
    /// called by UpdateVersion.
    /// </summary>
    [Obsolete]
    public void StartLoadBundle(string bundleName)
    {
        AssetBundles.AssetBundleManager.LoadAssetBundle(bundleName, false);
    }

    /// <summary>
    /// Polls every frame until InitializeManifest has set the manifest. A null request ends the
    /// coroutine with nothing loaded. Elapsed time uses realtimeSinceStartup, which does not depend
    /// on Time.timeScale.
    /// </summary>
    public IEnumerator LoadSceneAnync(string bundle,string sceneName, LoadSceneMode mode)
    {
        while(AssetBundleManager.AssetBundleManifestObject == null)
        {
            UnityEngine.Debug.Log("AssetBundleManifestObject == null");
            yield return null;
        }
        UnityEngine.Debug.LogWarning("OK == AssetBundleManager.AssetBundleManifestObject " + (AssetBundleManager.AssetBundleManifestObject == null));
        float startTime = Time.realtimeSinceStartup;
        UnityEngine.Debug.LogWarning("LoadSceneAnync " + bundle + " " + sceneName);
        // Unity stores asset bundle names in lower case.
        bundle = bundle.ToLower();
        var request = AssetBundles.AssetBundleManager.LoadLevelAsync(bundle, sceneName, mode == LoadSceneMode.Additive);

        if (request == null)
        {
            yield break;
        }
         yield return StartCoroutine(request);

        float elapsedTime = Time.realtimeSinceStartup - startTime;

        UnityEngine.Debug.LogWarning("Finished loading scene " + sceneName + " in " + elapsedTime + " seconds");

    }








    /// <summary>
    /// LoadFromCacheOrDownload keys its cache by URL and config.version, so a higher version forces
    /// a fresh download. The bundle named by the parameter is searched for an asset with the fixed
    /// name assetBundleManifestName.
    /// </summary>
    private IEnumerator InitializeManifest(string manifestBunleName)
    {
        if (config == null)
        {
            UnityEngine.Debug.LogError("Config not Inited; "+MySingleton.bundleVersion); 
            yield break;
        }

        UnityEngine.Debug.LogWarning(conected+config.version.ToString() + " InitializeManifest "+ manifestBunleName);
        // Common manifest url
        string fullURL = sourceURL + manifestBunleName;

        // Local version preferences
        
        WWW readCache = WWW.LoadFromCacheOrDownload(fullURL, config.version);

        while (!readCache.isDone)
        {
            yield return null;
        }

        // ERROR
        if (readCache.error != null)
        {
            // Both error paths end without setting AssetBundleManifestObject, so LoadSceneAnync
            // keeps waiting.
            SetError(readCache.error);
            UnityEngine.Debug.LogError(" InitializeManifest Error "+ readCache.error);
            readCache.Dispose();
            yield break;
        }

        // Something went wrong from web server
        else if (readCache.assetBundle == null)
        {
            SetError(readCache.error);
            UnityEngine.Debug.LogWarning(" readCache.assetBundle == null ");
            readCache.Dispose();
            yield break;
        }

        // Load manifest and keep it for future assetBundles
        var request = readCache.assetBundle.LoadAssetAsync(assetBundleManifestName, typeof(AssetBundleManifest));
       
        
        // Checks request for null before reading isDone.
        while (request == null || !request.isDone)
        {
            yield return null;
        }
        if ((request.asset as AssetBundleManifest) == null)
        {
            UnityEngine.Debug.LogError("Manifest not foung in " + readCache.assetBundle.name);
        }
        // Assigned even when the cast gave null, and then LoadSceneAnync keeps polling.
        AssetBundleManager.AssetBundleManifestObject = (request.asset as AssetBundleManifest);
        
        // Release
        readCache.Dispose();

    }
}
