// The host example doing Unity's part: `Start SECONDS [--multiplayer]` builds the scenes, plays their frames in real time, enters the game once the content is ready and prints the log.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using AssetBundles;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

static class Program
{
	static int Main(string[] args)
	{
		if (args.Length == 0 || !float.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds) || args.Skip(1).Any(a => a != "--multiplayer"))
		{
			Console.Error.WriteLine("usage: Start SECONDS [--multiplayer]");
			return 2;
		}
		MySingleton.isMultiplayerEnabled = args.Contains("--multiplayer");
		// Unity's player log carries an exception's stack trace; Debug prints only its message.
		Application.logMessageReceived += (message, stack, type) => { if (type == LogType.Exception) Console.WriteLine(stack); };
		Debug.Log("[host] persistentDataPath " + GameScene.Build());
		Debug.Log("[host] streamingAssetsPath " + Application.streamingAssetsPath);

		// Frames are played a tenth of a second (three frames) at a time, kept level with the wall clock, so
		// downloads and server replies arrive in as many frames as they would in the game.
		var clock = Stopwatch.StartNew();
		int tenths = (int)Math.Ceiling(seconds * 10), statusEvery = 50;
		var playing = false;
		for (int i = 1; i <= tenths && !Engine.quitRequested; i++)
		{
			Engine.Run(0.1f);
			// The player: the menu's Play once ContentManager has the content, the content screen's PlayOffline once it
			// is offline; only a button that is shown.
			var play = ContentManager.conected ? GameScene.ContentPlay.gameObject.activeSelf ? GameScene.Play : null : GameScene.PlayOffline;
			if (!playing && play && play.gameObject.activeInHierarchy)
			{
				Debug.Log("[host] pressing " + play.name + " of " + play.transform.root.name);
				play.onClick.Invoke();
				playing = true;
			}
			var ahead = i * 100 - (int)clock.ElapsedMilliseconds;
			if (ahead > 0) Thread.Sleep(ahead);
			if (i % statusEvery == 0 || i == tenths) Status(i / 10f);
		}
		Application.Quit();
		return 0;
	}

	// A short line of the game's public state, where the scripts themselves log too little to follow.
	static void Status(float time)
	{
		var line = string.Format(CultureInfo.InvariantCulture, "[status] t={0:0}s", time);
		var stats = PlayerStats.instance;
		if (stats)
			line += string.Format(CultureInfo.InvariantCulture, " health={0:0} food={1:0} water={2:0} warmth={3:0} gold={4}",
				stats.health_Level, stats.eat_Level, stats.water_Level, stats.warm_Level, stats.goldValue);
		var group = Object.FindObjectOfType<SmartAIGroup>();
		if (group)
			line += " creatures=" + group.Ai.Count + " [" + string.Join(",", group.Ai.Select(a => a.creepState + "@" + Flat(a.transform.position))) + "]";
		line += " content=" + (ContentManager.conected ? "online" : "offline") + " bundles=" + (AssetBundleManager.atleastOne ? "loaded" : "none");
		line += " sources=" + (BalanceManager.SourceBalance?.Count ?? 0) + " time=" + TOD_Sky.Instance?.Cycle.DateTime.ToString("HH:mm");
		if (MySingleton.isMultiplayerEnabled)
		{
			var net = NetworkController.Instance;
			line += " server=" + (net.TcpServer != null ? "connected" : "none") + " account=" + (net.AccountInfo.token ?? "-") + " person=" + (net.PersonInfo.token ?? "-")
				+ " received: recipes=" + net.CraftRecords.Count + " shop=" + (net.ShopList?.Count ?? 0) + " sources=" + (net.SourceList?.Count ?? 0);
		}
		Debug.Log(line);
	}

	static string Flat(Vector3 p) { return string.Format(CultureInfo.InvariantCulture, "({0:0},{1:0})", p.x, p.z); }
}
