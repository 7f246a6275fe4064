using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Keeps the per-save keys in PlayerPrefs, tells the scene when a save is loaded or written, and
/// ends or resumes the game.
/// </summary>
public class SaveController : MonoBehaviour
{
	public static SaveController instance;

	public static event Action onLoad;
	public static event Action<int> onSaveID;

	[SerializeField]
	private GameObject gameOverPanel;

	// Each save slot gets its own copy of a key, e.g. WORKBENCH_2 for save 2.
	static string SaveKey(string key, int saveId)
	{
		return key + "_" + saveId;
	}

	/// <summary>
	/// Values are stored as invariant strings, so int, float and string keys share one path; a
	/// missing key gives default(T).
	/// </summary>
	public static T GetKey<T>(string key, int saveId)
	{
		string name = SaveKey(key, saveId);
		if (!PlayerPrefs.HasKey(name))
			return default(T);
		return (T)Convert.ChangeType(PlayerPrefs.GetString(name), typeof(T), CultureInfo.InvariantCulture);
	}

	public void WriteKey<T>(string key, T value, int saveId)
	{
		PlayerPrefs.SetString(SaveKey(key, saveId), Convert.ToString(value, CultureInfo.InvariantCulture));
	}

	private void Awake()
	{
		instance = this;
	}

	private void OnEnable()
	{
		PlayerStats.playerStart += OnPlayerStart;
	}

	private void OnDisable()
	{
		PlayerStats.playerStart -= OnPlayerStart;
	}

	// A save is loaded once the player has started. The menu sets MySingleton.isLoadOnStart when the
	// chosen save is continued rather than begun.
	private void OnPlayerStart()
	{
		if (MySingleton.isLoadOnStart && onLoad != null)
			onLoad();
	}

	// A save once written is marked, so the menu's play continues it rather than beginning one.
	const string SavedKey = "SAVED";

	public static bool HasSave(int saveId)
	{
		return GetKey<int>(SavedKey, saveId) == 1;
	}

	private void Save()
	{
		WriteKey(SavedKey, 1, MySingleton.saveID);
		if (onSaveID != null)
			onSaveID(MySingleton.saveID);
	}

	// A mobile app is often killed in the background without a quit, so the save is written on
	// pause too.
	private void OnApplicationPause(bool paused)
	{
		if (paused)
			Save();
	}

	private void OnApplicationQuit()
	{
		Save();
	}

	/// <summary>
	/// Death stops the survival needs and shows the game over panel, where the player can revive;
	/// the revive reward calls this with false to resume.
	/// </summary>
	public void GameOver(bool isDead)
	{
		MySingleton.Instance.isGameOver = isDead;
		if (isDead)
			PlayerStats.instance.StopStatsTick();
		else
			PlayerStats.instance.StartStatsTick();
		gameOverPanel.SetActive(isDead);
	}
}
