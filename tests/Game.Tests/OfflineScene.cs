using System;
using System.Reflection;
using UnityEngine;

// The scene the start builds (start/GameScene.cs), played offline on src/StreamingAssets and removed after each test.
public abstract class OfflineScene : IDisposable
{
	readonly string contentUrl = ContentManager.sourceURL;

	// The game scene offline: the content screen's PlayOffline pressed at once, the game scene comes next frame.
	protected static string BuildOffline(string persistentDataPath = null)
	{
		var data = Build("http://127.0.0.1:1/", persistentDataPath);
		GameScene.PlayOffline.onClick.Invoke();
		return data;
	}

	// The content screen, ContentManager downloading from contentUrl.
	protected static string Build(string contentUrl, string persistentDataPath = null)
	{
		ContentManager.sourceURL = contentUrl;
		foreach (var cache in new[] { "_sourceBalance", "_shopBalance", "_animalsXml" })
			typeof(BalanceManager).GetField(cache, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		UnityEngine.Random.InitState(5);
		return GameScene.Build(persistentDataPath);
	}

	public void Dispose()
	{
		ContentManager.sourceURL = contentUrl;
		// Every root; destroying one can make a singleton create itself again, so until none is left.
		for (Transform t; (t = UnityEngine.Object.FindObjectOfType<Transform>()) != null;)
			UnityEngine.Object.DestroyImmediate(t.root.gameObject);
	}
}
