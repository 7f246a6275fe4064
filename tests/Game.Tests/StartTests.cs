/*
 * Builds the game scene through the offline engine harness, runs frames and checks what a player
 * would see. One test plays ten seconds untouched, then checks stat drain, the shipped item
 * balance and that the wolves move. The other tests tap through the menu, quit or tear down, and
 * relaunch. The data folder that Build returns is passed back to later Build calls, so a save or a
 * rating carries from one launch to the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using GALMEZA.Patterns.Base;
using GameItems;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The scene the start (start/GameScene.cs) builds, played offline.
[Collection("Engine")]
public class StartTests : OfflineScene
{
	[Fact]
	public void TheGameSceneRunsOfflineOnTheStreamingAssets()
	{
		// The returned folder is the persistent data path, checked at the end for a stray
		// item-sources save.
		var data = BuildOffline();
		// One step first so the AI group exists; its spawn positions are the baseline for the
		// final movement check.
		Engine.Step(1f / 30);
		var group = UnityEngine.Object.FindObjectOfType<SmartAIGroup>();
		var spawned = group.Ai.Select(ai => ai.transform.position).ToArray();
		// Ten seconds of frames over a second or more of real time: the content server's refusal takes real time.
		for (int i = 0; i < 100; i++) { Engine.Run(0.1f); Thread.Sleep(10); }

		Assert.Empty(exceptions);
		var stats = PlayerStats.instance;
		// Ten seconds of play must leave hunger 8 to 11 below its maximum.
		Assert.InRange(stats.eat_Level, PlayerStats.maxEat - 11, PlayerStats.maxEat - 8);
		Assert.True(stats.water_Level < PlayerStats.maxWater);

		// The balance in use must list the shipped names in the same order, and nothing may be
		// saved, so offline play runs on the shipped file as is.
		var shipped = XmlSerial.ReadXml<List<BalanceManager.Resource>>(Application.streamingAssetsPath + "/_ItemSources");
		Assert.False(File.Exists(Path.Combine(data, ContentManager.itemSourcesSaveName)));
		Assert.Equal(shipped.Select(r => r.Name), BalanceManager.SourceBalance.Select(r => r.Name));
		var tree = GameObject.Find("Tree").GetComponent<EnvironmentItemSource>();
		Assert.Equal(shipped.First(r => r.Name == "Tree").HP, tree.maxHealth);
		Assert.Equal("Offline mode", GameObject.Find("Title").GetComponent<Text>().text);

		Assert.NotEmpty(group.Ai);
		Assert.All(group.Ai, ai => Assert.Equal(shipped.First(r => r.Name == "Wolf").Id, ai.SourceId));
		// At least one wolf must end more than one unit from where it spawned.
		Assert.Contains(group.Ai.Select(ai => ai.transform.position).Zip(spawned), p => Vector3.Distance(p.First, p.Second) > 1f);
	}

	// The menu, loaded by ContentManager on the first frame; its Play begins or continues the game.
	static string PlayFromTheMenu(string persistentDataPath = null)
	{
		var data = Build(Offline, persistentDataPath);
		Engine.Step(Frame);
		Tap("MenuCanvas", "Play");
		Engine.Run(1f);
		return data;
	}

	[Fact]
	public void TheMenusPlayContinuesTheSaveWrittenAtQuit()
	{
		var data = PlayFromTheMenu();
		Assert.InRange(PlayerStats.instance.water_Level, PlayerStats.maxWater / 2 - 2, PlayerStats.maxWater / 2); // a new game's default stats
		InventoryDB.inventoryDB.AddItem((int)AllItems.Cane, 2, false);
		InventoryDB.inventoryDB.AddItem((int)AllItems.Plant, 1, false);
		// Two canes and a plant supply the recipe; one second of the craft runs before quitting.
		Craft((int)AllItems.MakeshiftWoodenArrows);
		Play(1f);
		Quit();

		// The arrows' craft (4 s) goes on from where it was.
		PlayFromTheMenu(data);
		// Water above half shows the stats came from the save, not a new game's defaults.
		Assert.True(PlayerStats.instance.water_Level > PlayerStats.maxWater / 2);
		// The craft gets 1 s before quit, 1 s inside PlayFromTheMenu and 2.5 s here, 4.5 s in all,
		// so it finishes only if the first second was kept.
		Play(2.5f);
		Assert.Equal(10, InventoryDB.inventoryDB.GetRecord((int)AllItems.MakeshiftWoodenArrows).count);
		Assert.Empty(exceptions);
	}

	[Fact]
	public void ALaterLaunchAsksForARatingUntilRatedAndExitQuits()
	{
		var data = Build(Offline);
		Engine.Step(Frame);
		Assert.False(GameObject.Find("MenuCanvas").transform.Find("RateUs").gameObject.activeSelf); // the first launch
		var singleton = UnityEngine.Object.FindObjectOfType<MySingleton>();
		Tap("MenuCanvas", "Play");
		Engine.Run(1f);
		// Unity's bool conversion: the singleton object is still alive after the scene starts.
		Assert.True(singleton);
		Assert.Same(singleton, MySingleton.Instance);
		DestroyAll();

		// Same folder again, so this launch counts as a later one and shows RateUs.
		Build(Offline, data);
		Engine.Step(Frame);
		Tap("RateUs", "Rate");
		Assert.Equal(GameScene.StoreURL, Application.lastOpenedURL);
		Assert.Null(GameObject.Find("RateUs"));
		DestroyAll();

		Build(Offline, data);
		Engine.Step(Frame);
		Assert.Null(GameObject.Find("RateUs"));
		Tap("MenuCanvas", "Exit");
		// Read before the harness's Quit so it reflects the Exit tap alone.
		bool quit = Engine.quitRequested;
		Quit();
		Assert.True(quit);
	}
}
