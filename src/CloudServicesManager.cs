using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Google Play saved games: one snapshot of bytes per key. The snapshots are kept as files named
/// by key under Application.persistentDataPath; nothing is read or written while the player is
/// not signed in to Google Play.
/// </summary>
public class CloudServicesManager : SingletonMonoBehaviour<CloudServicesManager>
{
	static string SnapshotPath(string key)
	{
		return Path.Combine(Application.persistentDataPath, key);
	}

	static bool IsConnected
	{
		get { return SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance.IsConnected; }
	}

	/// <summary>
	/// Answers with IsSucceeded false when not connected or when nothing was saved under the key.
	/// </summary>
	public void LoadData(string key, Action<GP_SpanshotLoadResult> onLoaded)
	{
		string path = SnapshotPath(key);
		if (!IsConnected || !File.Exists(path))
		{
			Debug.Log("Cloud snapshot not loaded: " + key);
			onLoaded(new GP_SpanshotLoadResult(false, null));
			return;
		}
		onLoaded(new GP_SpanshotLoadResult(true, new GP_Snapshot(File.ReadAllBytes(path))));
	}

	public void SaveData(string key, byte[] data)
	{
		if (!IsConnected)
		{
			Debug.Log("Cloud snapshot not saved, not connected: " + key);
			return;
		}
		File.WriteAllBytes(SnapshotPath(key), data);
	}
}
