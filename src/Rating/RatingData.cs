/*
 * Counts player rating points in four categories and syncs them with a rating server. RatingData
 * holds the totals and stores them in PlayerPrefs as a semicolon-separated string in dictionary
 * order. RatingController, a singleton, loads them on awake, adds a survival point per unpaused
 * real second in the game scene, and every autosave interval writes them to prefs and sends them
 * to the server, zeroing them after a confirmed save. Leaderboard responses fill a cache kept as
 * XML in prefs; response handlers only set flags, and Update raises the events and writes prefs.
 */
using GALMEZA.Patterns.Base;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;


namespace Rating
{
    public class RatingData
    {
        const string PREFS_NAME = "rt_data";
        const char PREFS_SEPARATOR = ';';

        /// <summary>
        /// Key order fixes the field order of the stored string; Load and Cache rely on Keys and
        /// Values enumerating in the same order.
        /// </summary>
        Dictionary<RatingType, int> _totals = new Dictionary<RatingType, int>()
        {
            { RatingType.VIP, 0 },
            { RatingType.SURVIVAL, 0 },
            { RatingType.HUNTERS, 0 },
            { RatingType.RESOURCE, 0 }
        };

        public void Load()
        {
            if (PlayerPrefs.HasKey(PREFS_NAME))
            {
                // Fields are read by position: "12;40;0;7;" sets VIP 12, SURVIVAL 40, HUNTERS 0,
                // RESOURCE 7, and the empty field after the final separator is ignored. Fewer than
                // four fields or a non-number makes this throw.
                string[] arData = PlayerPrefs.GetString(PREFS_NAME, null).Split(PREFS_SEPARATOR);
                int i = 0;
                // Copying the keys lets the loop assign values without enumerating the dictionary
                // it changes.
                var list = new List<RatingType>(_totals.Keys);
                foreach (var item in list)
                {
                    _totals[item] = int.Parse(arData[i]);
                    i++;
                }
            }
        }

        public int GetValue(RatingType type)
        {
            return _totals[type];
        }

        public void AddValue(RatingType type, int incrementValue)
        {
            _totals[type] += incrementValue;
        }

        public void AddValue(RatingType type)
        {
            _totals[type]++;
        }

        public void Cache()
        {
            string data = string.Empty;
            foreach (var item in _totals.Values)
            {
                // Every value is followed by the separator, so the string ends with one.
                data += item.ToString() + PREFS_SEPARATOR.ToString();
            }
            PlayerPrefs.SetString(PREFS_NAME, data);
        }

        /// <summary>
        /// Zeroes every total and stores the zeros at once, so a restart does not bring the old
        /// totals back.
        /// </summary>
        public void Drop()
        {
            var list = new List<RatingType>(_totals.Keys);
            foreach (var item in list)
            {
                _totals[item] = 0;
            }
            Cache();
        }
    }

    /// <summary>
    /// A category's last received leaderboard entries and the UTC time they were cached, serialized
    /// to XML by the controller.
    /// </summary>
    public class CachedRating
    {
        public GetRatingInfo[] RatingInfo;
        public RatingType RType;
        public DateTime CacheTime;
    }

    public class RatingController : SingletonMonoBehaviour<RatingController>
    {
        /// <summary>
        /// WaitForSecondsRealtime ignores timeScale, so the timeScale check keeps paused time from
        /// counting: one SURVIVAL point per real second while GameScene is active.
        /// </summary>
        internal class RatingSurvivalCounter
        {
            const string GAME_SCENE = "GameScene";

            public IEnumerator CountCoroutine()
            {
                while (true)
                {
                    yield return new WaitForSecondsRealtime(1);
                    if (Time.timeScale != 0)
                    {
                        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == GAME_SCENE)
                        {
                            Instance.ApplyValue(RatingType.SURVIVAL, 1);

                        }
                    }
                }
            }            
        }

        private const string RATING_SAVE_PREFS = "rtsv";
        private GetRatingInfo[] _recievedInfo;

        /// <summary>
        /// Seconds between writing totals to prefs and sending them to the server.
        /// </summary>
        [SerializeField]
        private float _autosaveTime = 60f;       

        private RatingData _data = new RatingData();       
        private List<CachedRating> _cachedRatings = new List<CachedRating>();

        RatingSurvivalCounter _survivalCounter = new RatingSurvivalCounter();

        public event Action<GetRatingInfo[]> OnRatingLoaded;
        public event Action OnRatingCached;

        private bool _isRatingUpdated = false;
        private bool _isRatingRecieved = false;
        private bool _isRatingCached = false;

        private bool _isConnected
        {
            get
            {
                return NetworkController.Instance.RatingSever.IsConnected;
            }
        }

        protected override void OnAwake()
        {
            base.OnAwake();
            // Totals are loaded before the counters start, so new points add to the stored values.
            _data.Load();
            StartCoroutine(_survivalCounter.CountCoroutine());
            StartCoroutine(AutosaveCoroutine());
        }

        private void CacheRating()
        {
            // Restores the saved cache list first, then requests every RatingType by enum name;
            // responses update that list.
            if (PlayerPrefs.HasKey(RATING_SAVE_PREFS))
            {
                string data = PlayerPrefs.GetString(RATING_SAVE_PREFS);
                _cachedRatings = XmlSerial.GetObjectFromXML<List<CachedRating>>(data);
            }

            var names = Enum.GetNames(typeof(RatingType));
            for (int i = 0; i < names.Length; i++)
            {
                RatingType type = (RatingType)Enum.Parse(typeof(RatingType), names[i]);
                LoadRating(type);
            }
        }

        private void Start()
        {
            // Connects to the rating server only when signed in and no server object exists yet.
            if (SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance.IsConnected
                && NetworkController.Instance.RatingSever == null)
            {
                NetworkController.Instance.RatingConnect();
            }
            CacheRating();
        }

        IEnumerator AutosaveCoroutine()
        {
            while (true)
            {
                yield return new WaitForSecondsRealtime(_autosaveTime);
                // Prefs are written every interval even when offline; SaveRating itself skips the
                // send without a sign-in.
                _data.Cache();
                SaveRating();
            }
        }

        public void ApplyValue(RatingType type, int value)
        {
            _data.AddValue(type, value);
        }

        public void ApplyValue(RatingType type)
        {
            _data.AddValue(type);
        }

        void Update()
        {
            // Flags set by server callbacks are handled here, so events and prefs writes happen
            // during Update; each flag is cleared before its work runs.
            if (_isRatingUpdated)
            {
                _isRatingUpdated = false;
                // After a confirmed save the totals restart from zero, so the next save carries
                // only points earned since.
                _data.Drop();
            }

            if (_isRatingRecieved)
            {
                _isRatingRecieved = false;
                if (OnRatingLoaded != null)
                {
                    // Only the latest array is raised; if two responses arrive before one Update,
                    // only the second is delivered.
                    OnRatingLoaded(_recievedInfo);
                }
            }

            if (_isRatingCached)
            {
                _isRatingCached = false;
                if (OnRatingCached != null)
                {
                    OnRatingCached();
                }
                SaveCacheToPrefs();
            }
        }

        private void SaveRating()
        {
            if (!SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance.IsConnected)
            {
                Debug.Log("User is not connected to server/account not created");
                return;
            }
            // Sends device id, account ids, system language and the four totals with a trailing 0.
            // A send exception is only logged and the totals stay, so the next autosave sends them
            // again.
            CmdSaveRating save = new CmdSaveRating(OnResultSaveHandler);
            save.Data(
                NetworkController.deviceIdentifier,
                NetworkController.Instance.AccountInfo.externalId,
                NetworkController.Instance.AccountInfo.accountName,
                SmartLocalization.LanguageManager.Instance.GetSystemLanguageEnglishName(),
                _data.GetValue(RatingType.VIP),
                _data.GetValue(RatingType.SURVIVAL),
                _data.GetValue(RatingType.HUNTERS),
                _data.GetValue(RatingType.RESOURCE),
                0);
            try
            {
                NetworkController.Instance.RatingSever.SendCommand(save);
            }
            catch (Exception)
            {
                Debug.LogWarning("Error save rating");
            }
        }

        void OnResultSaveHandler(bool isSaved)
        {
            // A successful save drops the local totals on the next frame.
            if (isSaved && !_isRatingUpdated)
            {
                _isRatingUpdated = true;                
            }
        }

        private void SaveCacheToPrefs()
        {
            string data = XmlSerial.GetXML(_cachedRatings);
            PlayerPrefs.SetString(RATING_SAVE_PREFS, data);
        }

        public void LoadRating(RatingType type, OnDataRecievedDelegate dataLoadedCallback = null)
        {            
            if (!SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance.IsConnected)
            {
                Debug.Log("Can't load rating, user not created/connected");
                return;
            }
            // Delegate combination skips a null callback; a response calls OnDataLoaded, then the
            // caller's callback, then OnCacheDataLoaded.
            CmdGetRatingSurvival cmdGetRatingSurvival = new CmdGetRatingSurvival(
                OnDataLoaded + dataLoadedCallback + OnCacheDataLoaded);
            cmdGetRatingSurvival.Data(
                (int)type,
                NetworkController.Instance.AccountInfo.externalId,
                NetworkController.Instance.AccountInfo.accountName);
            Debug.Log("Call load rating " + cmdGetRatingSurvival);
            try
            {
                NetworkController.Instance.RatingSever.SendCommand(cmdGetRatingSurvival);
            }
            catch (Exception e)
            {
                Debug.LogWarning("Error get rating " + e);
            }
        }

        public void LoadRating()
        {
            if (!SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance.IsConnected)
            {
                Debug.Log("Can't load rating, user not created/connected");
                return;
            }

            // Requests every category in one command, with the response going to OnLoadAllHandler.
            CmdGetRatingAll cmdGetRatingAll = new CmdGetRatingAll(OnLoadAllHandler);
            cmdGetRatingAll.Data(
                NetworkController.Instance.AccountInfo.externalId,
                NetworkController.Instance.AccountInfo.accountName);
            try
            {
                NetworkController.Instance.RatingSever.SendCommand(cmdGetRatingAll);
            }
            catch (Exception)
            {
                Debug.LogWarning("Error get rating all");
            }
        }

        public CachedRating GetCachedRating(RatingType type)
        {
            // Returns null when that type has not been cached.
            var rating = _cachedRatings.Find(delegate (CachedRating t) { return t.RType == type; });
            return rating;
        }

        void OnLoadAllHandler(GetRatingAllView view)
        {

        }

        void OnDataLoaded(GetRatingInfo[] data)
        {
            _recievedInfo = data;
            _isRatingRecieved = true;
            Debug.Log("Data Loaded  data.Length: " + data.Length);
        }

        void OnCacheDataLoaded(GetRatingInfo[] data)
        {
            if (data == null || data.Length == 0)
            {
                return;
            }

            // The category comes from the first entry's scoreType, and empty or null responses
            // change nothing. A matching entry is overwritten, otherwise a new one is added, and
            // the flag makes Update store the list.
            RatingType type = (RatingType)data[0].scoreType;
            CachedRating chRating = _cachedRatings.Find(
                delegate (CachedRating rt)
                {
                    return rt.RType == type;
                });

            if (chRating == null)
            {
                chRating = new CachedRating();
                chRating.RType = type;
                _cachedRatings.Add(chRating);
            }
            
            chRating.RatingInfo = data;
            chRating.CacheTime = DateTime.UtcNow;
            _isRatingCached = true;

            Debug.Log("<color=green>RATING::CACHED VALUE:</color>" + type);
        }


        /// <summary>
        /// Context-menu hooks that call the load, save and cache-clearing actions directly.
        /// </summary>
        [ContextMenu("load 4(resources) cat")]
        void TestLoad()
        {
            LoadRating(RatingType.RESOURCE);
        }

        [ContextMenu("save rt")]
        void TestSave()
        {
            SaveRating();
        }

        [ContextMenu("load all")]
        void LoadAllTest()
        {
            LoadRating();
        }

        [ContextMenu("clear cache")]
        void ClearCache()
        {
            // Deletes only the stored XML; the list in memory remains and is written back on the
            // next cached response.
            PlayerPrefs.DeleteKey(RATING_SAVE_PREFS);
        }
    }
}
