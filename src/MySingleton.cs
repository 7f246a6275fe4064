/*
 * Holds game-wide flags and settings, many of them static or constant, on one component that is
 * found or created on demand and kept across scene loads. On start it records the first launch in
 * player prefs and reports it to analytics. It asks for a rating prompt on later launches and
 * drops to low settings on small-memory devices.
 */
using UnityEngine;
using UnityEngine.UI;

public class MySingleton : MonoBehaviour
{
	public float masterVolume = 1f;

	public const int bundleVersion = 35;

	public const bool isPremium = false;

	public const bool isAmazon = false;

	public const bool isTest = false;

	public const bool isFly = false;

	public const bool isSkipTutorial = false;

	public const bool isForest = true;

	public const string FIRST_LAUNCH_KEY = "FirstLaunch";

	public static bool isCreative;

	public bool isGameOver;

	private Transform playerTransform;

	private GameObject playerGameObject;

	public static Image fillIndicator;

	public static string levelToload;

	public bool isNight;

	public bool isPlayerInside;

	public float senstitivity;

	private bool Shown;

	public static bool SkipCraft;

	public static bool isLoadOnStart;

	[SerializeField]
	public static int saveID;

	[SerializeField]
	public static bool isNewGame;

	[SerializeField]
	public static bool isTutorial;

	public static bool isMultiplayerEnabled;

	public static bool isMultiplayer;

	private static MySingleton instance;

	private GoogleAnalyticsService _googleAnalytics;

	public static MySingleton Instance
	{
		get
		{
			if (instance == null)
			{
				instance = Object.FindObjectOfType<MySingleton>();
			}
			if (instance == null)
			{
				GameObject obj = new GameObject("Singleton");
				instance = obj.AddComponent<MySingleton>();
				Debug.Log("[Creating Singleton].");
			}
			// This runs on every access, so an instance found in a scene is also kept alive past
			// scene changes.
			DontDestroyOnLoad(instance);
			return instance;
		}
	}

	public GoogleAnalyticsService googleAnalytics
	{
		get
		{
			return _googleAnalytics ?? (_googleAnalytics = new GoogleAnalyticsService());
		}
	}

	private void Awake()
	{
		// This is checked before the first-launch key is written, so the rating prompt only starts
		// from the second launch, and only while no ShowRateUs key is saved.
		if (PlayerPrefs.HasKey(FIRST_LAUNCH_KEY) && !PlayerPrefs.HasKey("ShowRateUs"))
		{
			MoreGames.ShowRateUs(state: true);
		}
		if (!PlayerPrefs.HasKey(FIRST_LAUNCH_KEY))
		{
			Debug.LogWarning("FirstLaunch");
			PlayerPrefs.SetInt(FIRST_LAUNCH_KEY, 1);
			googleAnalytics.SendEvent("Default Category", "FirstLaunch", "FirstLaunch", 1);
		}
		AdsOnGameStart();
		// systemMemorySize is in megabytes, so devices under 600 MB are forced to the low setting.
		if (SystemInfo.systemMemorySize < 600)
		{
			StartLevelLoading.forceLow = true;
			googleAnalytics.SendEvent("SettinsCore", "forceLow = true", "SystemInfo.systemMemorySize < 1000", 1);
		}
	}

	private void OnLevelWasLoaded(int level)
	{
		if (Application.loadedLevelName == "MainMenu")
		{
			QualitySettings.SetQualityLevel(1);
		}
	}

	public void AdsOnGameStart()
	{
	}
}
