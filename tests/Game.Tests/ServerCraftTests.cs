using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using GameItems;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Crafting through the game server: the scene the start builds, in multiplayer, against the server stand-in
// (stubs/GameServer) run as a process on free ports; the craft panel's handlers pressed as the player would.
[Collection("Engine")]
public class ServerCraftTests : OfflineScene, IDisposable
{
	const int Cane = (int)AllItems.Cane, Plant = (int)AllItems.Plant, Hook = (int)AllItems.FishingHook, Arrows = (int)AllItems.MakeshiftWoodenArrows;

	readonly int serverPort = NetworkController.serverPort, ratingPort = NetworkController.ratingPort;
	readonly Process server;

	public ServerCraftTests()
	{
		var lines = new List<string>();
		server = Process.Start(new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "GameServer.dll") + "\" 0 0") { RedirectStandardOutput = true });
		server.OutputDataReceived += (_, e) => { lock (lines) lines.Add(e.Data); };
		server.BeginOutputReadLine();
		int[] ports = null;
		Assert.True(SpinWait.SpinUntil(() =>
		{
			lock (lines) ports = lines.Where(l => l != null && l.StartsWith("listening on 127.0.0.1:")).Select(l => int.Parse(l.Split(':')[1])).ToArray();
			return ports.Length == 2;
		}, 30000), "the server stand-in did not start");
		NetworkController.serverPort = ports[0];
		NetworkController.ratingPort = ports[1];
		MySingleton.isMultiplayerEnabled = true;
	}

	public new void Dispose()
	{
		base.Dispose();
		MySingleton.isMultiplayerEnabled = MySingleton.isMultiplayer = false;
		NetworkController.serverPort = serverPort;
		NetworkController.ratingPort = ratingPort;
		// The server reads what the game sent last before it goes, so the game's connections end quietly.
		Thread.Sleep(200);
		server.Kill(true);
		server.Dispose();
	}

	static int Count(int id) { return InventoryDB.inventoryDB.GetRecord(id).count; }

	// Plays frames in step with the wall clock (the server's craft timers run on it) until done, at most seconds.
	static bool Until(Func<bool> done, float seconds)
	{
		var clock = Stopwatch.StartNew();
		for (; !done(); Thread.Sleep(30))
		{
			if (clock.Elapsed.TotalSeconds > seconds) return false;
			Engine.Step(Frame);
		}
		return true;
	}

	static new void Play(float seconds) { Until(() => false, seconds); }

	// The game scene in multiplayer, played until the person is logged in and the last of its data (the workbenches) is in.
	// Again on the data of persistentDataPath when given, as the game starts again on a device.
	static string Login(string persistentDataPath = null)
	{
		persistentDataPath = BuildOffline(persistentDataPath);
		Engine.Step(Frame); // the game scene
		var net = NetworkController.Instance;
		Assert.True(Until(() => net.EnableWorkbenches != 0 && !net.WorkbenchesVerified && !net.CraftRecordReady, 10), "no login");
		Assert.True(MySingleton.isMultiplayer);
		return persistentDataPath;
	}

	// Two canes and a plant crafted into arrows (4 s), played until the server has taken them and the craft runs.
	static void CraftArrows()
	{
		InventoryDB.inventoryDB.AddItem(Cane, 2, false);
		InventoryDB.inventoryDB.AddItem(Plant, 1, false);
		Craft(Arrows);
		Assert.True(Until(() => Count(Cane) == 0 && Crafting, 5), "no craft started");
	}

	static bool Crafting { get { return GameObject.Find("CraftIndicator") != null; } }

	// The person's count of an item on the server, asked on a connection of the test's own.
	static int ServerCount(int id)
	{
		using var client = new TcpClient("127.0.0.1", NetworkController.serverPort);
		var stream = client.GetStream();
		var request = new JsonObject { ["getItemData"] = new JsonObject { ["personToken"] = NetworkController.Instance.PersonInfo.token, ["itemDataId"] = 0 } };
		var bytes = Encoding.UTF8.GetBytes(request.ToJsonString() + "\n");
		stream.Write(bytes);
		var rows = JsonNode.Parse(new StreamReader(stream).ReadLine())["data"].AsArray();
		return rows.Where(r => (int)r["itemId"] == id).Sum(r => (int)r["count"]);
	}

	[Fact]
	public void ArrowsCraftedThroughTheServerArriveWhenTheirTimeEnds()
	{
		Login();
		InventoryDB.inventoryDB.AddItem(Cane, 2, false);
		InventoryDB.inventoryDB.AddItem(Plant, 1, false);
		Craft(Arrows);

		Assert.True(Until(() => Count(Cane) == 0 && Count(Plant) == 0, 5), "the server took no ingredients");
		Assert.True(Crafting);
		Assert.Equal(0, ServerCount(Cane));
		Assert.True(Until(() => Count(Arrows) > 0, 8), "no arrows arrived");
		Assert.Equal(10, Count(Arrows));
		Assert.True(Until(() => !Crafting, 2));
		Assert.Equal(10, ServerCount(Arrows));
		Assert.Empty(exceptions);
	}

	[Fact]
	public void AHookSkippedForGoldArrivesAtOnce()
	{
		Login();
		InventoryDB.inventoryDB.AddItem(Cane, 1, false);
		GameEvents.EventManager.Instance.AddGold(5);
		Craft(Hook);
		Assert.True(Until(() => Crafting, 5), "no craft started");

		var clock = Stopwatch.StartNew();
		Tap("CraftIndicator", "SkipForGold");
		GameObject.Find("Accept").GetComponent<Button>().onClick.Invoke();
		Assert.True(Until(() => Count(Hook) == 1 && !Crafting, 5), "no hook arrived");
		Assert.True(clock.Elapsed.TotalSeconds < 4, "the hook took its whole craft time (6 s)");
		Assert.Equal(0, PlayerStats.instance.goldValue);
		Assert.Equal(1, ServerCount(Hook));
		Assert.Equal(0, ServerCount(Cane));
		Assert.Empty(exceptions);
	}

	[Fact]
	public void ACraftTheServerRefusesShowsCraftFailAndStartsNothing()
	{
		Login();
		InventoryDB.inventoryDB.AddItem(Cane, 1, false);
		Craft(Arrows);

		var dialog = GameObject.Find("ErrorDialog").transform.Find("Box").gameObject;
		Assert.True(Until(() => dialog.activeSelf, 5), "no dialog");
		string tip = Localization.GetTip("CraftFail");
		Assert.Equal(tip != "" ? tip : "CraftFail", dialog.transform.Find("Message").GetComponent<Text>().text);
		Play(0.5f);
		Assert.False(Crafting);
		Assert.Equal(1, Count(Cane));
		Assert.Empty(exceptions);
	}

	[Fact]
	public void CancellingAHookRefundsItsOneCane()
	{
		Login();
		InventoryDB.inventoryDB.AddItem(Cane, 3, false);
		Craft(Hook);
		Assert.True(Until(() => Count(Cane) == 2 && Crafting, 5), "no craft started");

		Tap("CraftIndicator", "Cancel");
		Assert.True(Until(() => Count(Cane) != 2, 5), "nothing came back");
		Assert.False(Crafting);
		Play(0.2f);
		Assert.Equal(3, Count(Cane));
		Assert.Equal(3, ServerCount(Cane));
		Assert.Equal(0, Count(Hook));
	}

	[Fact]
	public void ACraftRunningAtQuitContinuesAtTheNextLogin()
	{
		string data = Login();
		CraftArrows();
		Play(1);

		// Quit: the scene goes; the next start finds the same device's person and its craft.
		DestroyAll();
		Login(data);
		Assert.False(Crafting);
		Tap("TabButtons", "Craft");
		Assert.True(Crafting);
		Assert.True(Until(() => Count(Arrows) == 10 && !Crafting, 6), "the craft did not end with its arrows");
		Assert.Equal(10, ServerCount(Arrows));
	}

	[Fact]
	public void ACraftEndingDuringARestartArrivesAfterTheLogin()
	{
		string data = Login();
		var clock = Stopwatch.StartNew();
		CraftArrows();

		// The next start: the person is back (newPerson) before the arrows' 4 s end, and its data is asked for after.
		DestroyAll();
		BuildOffline(data);
		Engine.Step(Frame);
		var net = NetworkController.Instance;
		Assert.True(Until(() => net.PersonInfo.token != null, 3), "no person");
		Assert.True(clock.Elapsed.TotalSeconds < 4, "the craft ended before the person was back");
		Thread.Sleep(4500 - (int)clock.ElapsedMilliseconds);
		Assert.True(Until(() => Count(Arrows) == 10, 5), "the arrows did not arrive");
		Assert.Equal(10, ServerCount(Arrows));
		Assert.Empty(exceptions);
	}
}

// The client's reading of the server's lines, against a server of the test's own.
[Collection("Engine")]
public class TcpConnectTests
{
	[Fact]
	public void RepliesThatArriveInOneReadAreEachHandled()
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		var go = new GameObject();
		var nc = go.AddComponent<NetworkController>();
		var connection = new TcpConnect();
		connection.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
		using var server = listener.AcceptTcpClient();
		connection.RegisterCommand(new CmdFinishCraft().Data("", ""));
		connection.RegisterCommand(new CmdEndCraft().Data());

		// A skip's two lines, finishCraft's reply and the endCraft that follows it, written at once.
		server.GetStream().Write(Encoding.ASCII.GetBytes("{\"cmd\":\"finishCraft\",\"data\":[{\"itemId\":16}]}\n{\"cmd\":\"endCraft\",\"data\":[{\"itemId\":16,\"count\":1}]}\n"));
		Assert.True(SpinWait.SpinUntil(() => nc.ItemCrafted, 5000));
		Assert.True(nc.CraftItemSkipped);
		Assert.Equal(16, nc.CraftedItem.itemId);

		// A line split over two reads, a reply without a data array: handled once its end arrives.
		connection.RegisterCommand(new CmdBreakCraft().Data("", ""));
		server.GetStream().Write(Encoding.ASCII.GetBytes("{\"cmd\":\"break"));
		Thread.Sleep(200);
		server.GetStream().Write(Encoding.ASCII.GetBytes("Craft\"}\n"));
		Assert.True(SpinWait.SpinUntil(() => nc.ReadyToBreakCraft, 5000));
		Assert.Empty(nc.BreakCraftItems);
		Assert.True(new CmdChangeHP().ProcessCommand("{\"cmd\":\"changeHp\"}"));
		Assert.True(new CmdChangeItemData().ProcessCommand("{\"cmd\":\"changeItemData\"}"));
		Assert.True(new CmdChangeItemsData().ProcessCommand("{\"cmd\":\"changeItemsData\"}"));

		server.Close();
		listener.Stop();
		UnityEngine.Object.DestroyImmediate(go);
	}

	[Fact]
	public void AConnectionMadeWithoutItsServerSendsTheNextCommandOnceTheServerIsThere()
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		var connection = new TcpConnect();
		connection.Connect("127.0.0.1", port);
		Assert.False(connection.IsConnected);

		listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		connection.SendCommand(new CmdBreakCraft().Data("t", "d"));
		using var server = listener.AcceptTcpClient();
		server.ReceiveTimeout = 5000;
		Assert.StartsWith("{\"breakCraft\":", new StreamReader(server.GetStream()).ReadLine());

		server.Close();
		listener.Stop();
	}
}
