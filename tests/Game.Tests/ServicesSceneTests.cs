/*
 * Tests the game scene that OfflineScene builds offline, using the Button handlers found by their
 * UI paths. It covers the shop, minions, settings, content download, rating upload, pushes and
 * crash reports. Restarts are played by calling Dispose and then BuildScene with the
 * persistentDataPath returned by the first build, so saved files carry over. Statics a test
 * changes, such as billing products, sign-in, the rating port and the platform, are restored in
 * finally blocks.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Control;
using GALMEZA.Services.Push;
using GameItems;
using Survival.Minions;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

// The shop, minions, settings, content and services in the scene the start builds (start/GameScene.cs), reached
// through the buttons it wires.
[Collection("Engine")]
public class ServicesSceneTests : OfflineScene
{
	// Signed in to Google Play or not; the connection is kept over scene loads, not over a restart.
	static bool SignedIn { set { SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance.IsConnected = value; } }

	// A UI object by its path from a root, e.g. "Canvas/Services/Shop".
	static GameObject Ui(string path)
	{
		// GameObject.Find finds only active objects, so the root must be active. Transform.Find
		// also finds inactive children, so hidden panels can be reached and checked.
		var names = path.Split('/');
		var t = GameObject.Find(names[0]).transform;
		foreach (var name in names.Skip(1)) t = t.Find(name);
		return t.gameObject;
	}

	static void Click(string path) { Ui(path).GetComponent<Button>().onClick.Invoke(); }
	static void Click(Component c) { c.GetComponent<Button>().onClick.Invoke(); }
	/// <summary>
	/// Null while the dialog box is hidden, otherwise its message text.
	/// </summary>
	static string Dialog { get { return Ui("Canvas/ErrorDialog/Box").activeSelf ? Ui("Canvas/ErrorDialog/Box/Message").GetComponent<Text>().text : null; } }
	static int Gold { get { return PlayerStats.instance.goldValue; } }
	static int Count(AllItems item) { return InventoryDB.inventoryDB.GetRecord((int)item).count; }

	[Fact]
	public void TheShopSellsItsGoldOffersForGoldAndListsTheBillingProducts()
	{
		// Set before the scene is built, so the billing list has this product.
		UM_InAppPurchaseManager.SetConnectable(true);
		UM_InAppPurchaseManager.InAppProducts.Add(new UM_InAppProduct { id = "gold100", DisplayName = "100 gold", LocalizedPrice = "0.99" });
		try
		{
			BuildScene();
			Click("Canvas/Services/Shop");
			Engine.Step(Frame);
			var slots = Ui("Canvas/Shop/Gold").GetComponentsInChildren<ShopSlot>();
			// The gold offers and their costs: canes for 5 and arrows for 20.
			Assert.Equal(new[] { "Cane:5", "MakeshiftWoodenArrows:20" }, slots.Select(s => s.name.text + ":" + s.costText.text));
			var product = Ui("Canvas/Shop/Billing").GetComponentInChildren<BillingItem>();
			Assert.Equal("100 gold 0.99", product.nameText.text + " " + product.priceText.text);

			// Worked example: arrows at 20 from 30 gold leave 10 and add 10 arrows. Canes at 5
			// leave 5 and add 10 canes. Arrows again at 5 gold are refused.
			PlayerStats.CallAddGold(30);
			int arrows = Count(AllItems.MakeshiftWoodenArrows), canes = Count(AllItems.Cane);
			Click(slots[1]);
			// Tapping only asks; nothing is given until Accept.
			Assert.Equal("Buy this for gold?", Dialog);
			Assert.Equal(arrows, Count(AllItems.MakeshiftWoodenArrows));
			Click("Canvas/ErrorDialog/Box/Accept");
			Assert.Null(Dialog);
			Assert.Equal(10, Gold);
			Assert.Equal(arrows + 10, Count(AllItems.MakeshiftWoodenArrows));
			Click(slots[0]);
			Click("Canvas/ErrorDialog/Box/Accept");
			Assert.Equal(5, Gold);
			Assert.Equal(canes + 10, Count(AllItems.Cane));

			Click(slots[1]);
			Assert.Equal("Not enough gold.", Dialog);
			Assert.Equal(5, Gold);
		}
		finally
		{
			// Restored even on failure, so later scenes see no billing.
			UM_InAppPurchaseManager.SetConnectable(false);
			UM_InAppPurchaseManager.InAppProducts.Clear();
		}
	}

	[Fact]
	public void TheWolfIsUnlockedForGoldSummonedNextToThePlayerAndFightsForIt()
	{
		BuildScene();
		// This notification manager records the last toast shown.
		var toasts = SA.Common.Pattern.Singleton<AndroidNotificationManager>.Instance;
		Click("Canvas/Services/Minions");
		Assert.Equal("Data loaded.", toasts.lastToast);
		var slot = Ui("Canvas/Minions/Slots").GetComponentInChildren<CreepSlot>();
		Assert.Equal("50", slot.costText.text);
		// The buy panel covers the slot while the wolf is locked.
		Assert.True(slot.buyThisPanel.activeSelf);

		// 0 gold against a cost of 50.
		Click(slot.buyThisPanel.transform);
		Assert.Equal("Not enough gold.", Dialog);
		// 60 gold minus the 50 cost leaves 10.
		PlayerStats.CallAddGold(60);
		Click(slot.buyThisPanel.transform);
		Click("Canvas/ErrorDialog/Box/Accept");
		Assert.Equal(10, Gold);
		slot = Ui("Canvas/Minions/Slots").GetComponentInChildren<CreepSlot>();
		Assert.False(slot.buyThisPanel.activeSelf);

		// Summoned, the wolf is placed about 5 m from the player with a friendly arrow and follows it.
		Click(slot);
		Engine.Run(0.5f);
		var player = PlayerStats.instance.transform;
		// The wolf is found as the parent of its friendly arrow.
		var wolf = GameObject.Find("FriendlyArrow(Clone)").transform.parent.GetComponent<AI.SmartAI>();
		Assert.Same(player, wolf.leader);
		// Any distance up to 11 m passes around the 5 m placement.
		Assert.InRange(Vector3.Distance(wolf.transform.position, player.position), 0, 11);
		// A full fill, to 2 decimal places, marks the running cooldown.
		Assert.Equal(1, slot.filledPlace.fillAmount, 2);
		// The cooldown (300 s) refuses a second summon.
		Click(slot);
		Engine.Run(0.5f);
		Assert.Single(wolf.transform.Cast<Transform>(), t => t.name == "FriendlyArrow(Clone)");

		// A wild wolf that comes near is fought.
		var wild = UnityEngine.Object.FindObjectOfType<SmartAIGroup>().Ai[0];
		wild.transform.position = wolf.transform.position + new Vector3(3, 0, 0);
		Engine.Run(3f);
		Assert.Equal(AI.State.attack, wolf.creepState);
		Assert.True(wild.health < wild.maxHealth);

		// Summoned again, the first wolf stays; two summons at once place one; a summon turned off before it is
		// placed stays unled in the pool.
		var placing = MinionPlacing.Instance;
		var prefab = Resources.Load<GameObject>("Prefabs/Wolf");
		placing.TurnOn(prefab);
		Engine.Run(0.5f);
		Assert.True(wolf.gameObject.activeSelf);
		placing.TurnOn(prefab);
		placing.TurnOn(prefab);
		Engine.Run(0.5f);
		placing.TurnOn(prefab);
		placing.TurnOff();
		Engine.Run(0.5f);
		// The summon turned off before placing comes back from the pool with no leader.
		Assert.Null(SmartPool.Instance.Spawn(prefab).GetComponent<AI.SmartAI>().leader);
		Assert.Empty(exceptions);
	}

	[Fact]
	public void AnUnlockedMinionIsKeptThroughTheCloudSnapshotOnlyWhenSignedIn()
	{
		try
		{
			var data = BuildScene();
			PlayerStats.CallAddGold(100);
			Click("Canvas/Services/Minions");
			Click(Ui("Canvas/Minions/Slots").GetComponentInChildren<CreepSlot>().buyThisPanel.transform);
			Click("Canvas/ErrorDialog/Box/Accept");
			// Not signed in, so the unlock does not survive the restart.
			Dispose(); // the game closed, as before a restart
			BuildScene(data);
			Click("Canvas/Services/Minions");
			// Still locked after the restart.
			Assert.True(Ui("Canvas/Minions/Slots").GetComponentInChildren<CreepSlot>().buyThisPanel.activeSelf);

			SignedIn = true;
			Click(Ui("Canvas/Minions/Slots").GetComponentInChildren<CreepSlot>().buyThisPanel.transform);
			Click("Canvas/ErrorDialog/Box/Accept");
			Dispose();
			// Set again because sign-in is not kept over a restart.
			SignedIn = true;
			BuildScene(data);
			Click("Canvas/Services/Minions");
			Assert.False(Ui("Canvas/Minions/Slots").GetComponentInChildren<CreepSlot>().buyThisPanel.activeSelf);
		}
		finally { SignedIn = false; }
	}

	[Fact]
	public void TheSettingsViewAppliesTheSettingsAndCloseSavesThem()
	{
		var data = BuildScene();
		Click("Canvas/Services/Settings");
		var panel = Ui("Canvas/Settings");
		Assert.True(panel.activeSelf);
		// 7 is the sensitivity before any change.
		Assert.Equal(7, panel.transform.Find("Sensitivity").GetComponent<Slider>().value);

		panel.transform.Find("Fog").GetComponent<Toggle>().isOn = true;
		panel.transform.Find("Sound").GetComponent<Toggle>().isOn = false;
		panel.transform.Find("ColorCorrection").GetComponent<Toggle>().isOn = true;
		panel.transform.Find("Sensitivity").GetComponent<Slider>().value = 3;
		panel.transform.Find("CameraFar").GetComponent<Slider>().value = 500;
		panel.transform.Find("GraphicsQuality").GetComponent<Slider>().value = 3;
		// Each control applies at once, before Close.
		Assert.True(RenderSettings.fog);
		Assert.Equal(TOD_FogType.Height, TOD_Sky.Instance.Fog.Mode);
		Assert.Equal(0f, MySingleton.Instance.masterVolume);
		Assert.True(Camera.main.GetComponent<ColorCorrectionCurves>().enabled);
		Assert.Equal(3f, ThirdPersonUserControl.instance.Sensetivity);
		Assert.Equal(500f, Camera.main.farClipPlane);
		Assert.Equal(3, QualitySettings.GetQualityLevel());
		Assert.Equal("FogOn", panel.transform.Find("Fog").GetComponent<Image>().sprite.name);

		var file = Path.Combine(data, "settings.xml");
		// The file does not hold the new sensitivity until Close.
		Assert.DoesNotContain("<Sensitivity>3<", File.ReadAllText(file));
		Click("Canvas/Settings/Close");
		Assert.False(panel.activeSelf);
		Assert.Contains("<Sensitivity>3<", File.ReadAllText(file));
	}

	[Fact]
	public void AfterARestartThePlayerTurnsAtTheStoredSensitivity()
	{
		var data = BuildScene();
		Assert.Equal(7f, ThirdPersonUserControl.instance.Sensetivity);
		Click("Canvas/Services/Settings");
		Ui("Canvas/Settings/Sensitivity").GetComponent<Slider>().value = 12;
		Ui("Canvas/Settings/ColorCorrection").GetComponent<Toggle>().isOn = true;
		Click("Canvas/Settings/Close");

		Dispose(); // the game closed, as before a restart
		BuildScene(data);
		Assert.Equal(12f, ThirdPersonUserControl.instance.Sensetivity);
		Assert.True(Camera.main.GetComponent<ColorCorrectionCurves>().enabled);
	}

	[Fact]
	public void TheShopsGoldVideoGivesFiveGold()
	{
		BuildScene();
		Click("Canvas/Services/Shop");
		// A loaded rewarded video is needed for the button to show one.
		AppodealAds.Unity.Api.Appodeal.SetLoaded(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO, true);
		Click("Canvas/Shop/GoldVideo");
		Play(0.5f);
		Assert.Equal(5, Gold);

		// A rewarded video shown with no reward chosen gives none, not the gold again.
		AppodealAds.Unity.Api.Appodeal.SetLoaded(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO, true);
		// An ad shown with no reward chosen.
		AdvertiseService.ShowNonSkipableAds();
		Play(0.5f);
		Assert.Equal(5, Gold);
	}

	[Fact]
	public void ContentDownloadedBeforePlayIsUsedInThatSession()
	{
		// stubs/Content served on a free port, its Tree changed to 250 HP; ContentManager asks for it from the first frame.
		var port = FreePort();
		ContentManager.conected = true; // a new session
		var data = Build("http://127.0.0.1:" + port + "/");
		var content = Path.GetFullPath(Path.Combine(Application.streamingAssetsPath, "../../stubs/Content"));
		// The animals file fails to download: the copy kept from an earlier session stays.
		var animals = Path.Combine(data, ContentManager.animalsSaveName);
		// The server answers 404 for animals.xml, so only this earlier copy can fill the file.
		File.Copy(Path.Combine(content, "Properties/animals.xml"), animals);
		using var listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		// Serves files under stubs/Content by URL path, with 404 for missing files and for
		// animals.xml. ItemSources has <HP>100</HP> replaced by 250.
		Task.Run(() =>
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				// GetContext throws once the listener stops, which ends the loop.
				try { context = listener.GetContext(); } catch (Exception) { return; }
				var path = Path.Combine(content, context.Request.Url.AbsolutePath.TrimStart('/'));
				var bytes = File.Exists(path) && !path.EndsWith("animals.xml") ? File.ReadAllBytes(path) : null;
				if (path.EndsWith("ItemSources")) bytes = System.Text.Encoding.UTF8.GetBytes(File.ReadAllText(path).Replace("<HP>100</HP>", "<HP>250</HP>"));
				context.Response.StatusCode = bytes == null ? 404 : 200;
				if (bytes != null) context.Response.OutputStream.Write(bytes);
				context.Response.Close();
			}
		});

		var clock = System.Diagnostics.Stopwatch.StartNew();
		// Up to 20 s of frames, until the menu's play button shows.
		while (!GameScene.ContentPlay.gameObject.activeSelf && clock.ElapsedMilliseconds < 20000) { Engine.Step(Frame); Thread.Sleep(5); }
		Assert.True(GameScene.ContentPlay.gameObject.activeSelf);
		// No player until Play is tapped.
		Assert.Null(UnityEngine.Object.FindObjectOfType<PlayerSpawn>());

		Tap("MenuCanvas", "Play"); // the content screen is gone once the content is up to date
		Engine.Run(1f);
		Assert.NotNull(PlayerStats.instance);
		Assert.Equal(250, GameObject.Find("Tree").GetComponent<EnvironmentItemSource>().maxHealth);
		// The kept animals file is unchanged.
		Assert.Equal(File.ReadAllText(Path.Combine(content, "Properties/animals.xml")), File.ReadAllText(animals));
		listener.Stop();
	}

	static int FreePort()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		var port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	[Fact]
	public void RatingTotalsAreKeptLocallyAndUploadedWhenSignedIn()
	{
		var server = new TcpListener(IPAddress.Loopback, 0);
		server.Start();
		// Kept so it can be restored in finally.
		var port = NetworkController.ratingPort;
		NetworkController.ratingPort = ((IPEndPoint)server.LocalEndpoint).Port;
		try
		{
			// Not signed in: a minute's totals (a survival point a second) are kept in the prefs.
			BuildScene();
			Assert.False(PlayerPrefs.HasKey("rt_data"));
			Engine.Run(60f);
			// After 60 s the second total is between 50 and 59, and the others are 0.
			Assert.Matches("^0;5[0-9];0;0;$", PlayerPrefs.GetString("rt_data"));

			Dispose();
			SignedIn = true;
			BuildScene();
			// Blocks until the signed-in game connects to the rating port.
			using var client = server.AcceptTcpClient();
			Engine.Run(61f);
			var reader = new StreamReader(client.GetStream());
			string line;
			// Skips any other lines until the saveRating line.
			while ((line = reader.ReadLine()) != null && !line.Contains("saveRating")) { }
			Assert.Matches("\"scoreSurvival\":5[0-9]", line);

			// A rating reply without entries reaches the rating's listeners as none.
			GetRatingInfo[] loaded = null;
			Rating.RatingController.Instance.OnRatingLoaded += info => loaded = info;
			client.GetStream().Write(System.Text.Encoding.ASCII.GetBytes("{\"cmd\":\"getRating\"}\n"));
			// At most 100 frames for the reply to arrive.
			for (int i = 0; i < 100 && loaded == null; i++) { Engine.Step(Frame); Thread.Sleep(10); }
			Assert.Empty(loaded);
		}
		finally
		{
			SignedIn = false;
			NetworkController.ratingPort = port;
			server.Stop();
		}
	}

	[Fact]
	public void EachGoldPushGivesItsOwnAmount()
	{
		BuildScene();
		var gcm = GoogleCloudMessageService.Instance;
		// Each push is applied within 5 s: 100, then 50 makes 150, and -5 leaves 150.
		gcm.PutMessage("gold=100");
		Engine.Run(5f);
		Assert.Equal(100, Gold);
		gcm.PutMessage("gold=50");
		Engine.Run(5f);
		Assert.Equal(150, Gold);
		gcm.PutMessage("gold=-5");
		Engine.Run(5f);
		Assert.Equal(150, Gold);
	}

	[Fact]
	public void LocalPushesAreScheduledAndCancelledOnTheDevice()
	{
		BuildScene();
		var device = SA.Common.Pattern.Singleton<AndroidNotificationManager>.Instance;
		// Clears notifications from earlier tests.
		device.CancelAllLocalNotifications();
		var push = SingletonMonoBehaviour<PushController>.Instance;
		push.CreatePush("Come back", "Your fire is going out", DateTime.UtcNow.AddDays(1));
		push.CreatePush("Wolves", "They are near", DateTime.UtcNow.AddDays(2));
		// A time already past is not scheduled.
		push.CreatePush("Too late", "Already past", DateTime.UtcNow.AddHours(-1));
		Assert.Equal(new[] { "Come back", "Wolves" }, device.Scheduled.Select(n => n.Title));
		// 24 h ahead falls in 12–36 h, and 48 h ahead in 36–60 h.
		Assert.InRange(device.Scheduled[0].Seconds, 12 * 3600, 36 * 3600);
		Assert.InRange(device.Scheduled[1].Seconds, 36 * 3600, 60 * 3600);
		push.CancelLocalPushes();
		Assert.Empty(device.Scheduled);

		// A push in a later night's quiet hours waits for their end.
		DateTime late = DateTime.Today.AddDays(1).AddHours(23.5).ToUniversalTime();
		// 23:30 local tomorrow is moved to 10:00 local the day after.
		GALMEZA.Services.Push.Behaviors.PushUtility.SetSilent(ref late);
		Assert.Equal(DateTime.Today.AddDays(2).AddHours(10), late.ToLocalTime());
	}

	[Fact]
	public void OnAndroidTheGamesErrorsReachTheCrashReport()
	{
		// The crash logger takes its platform's logger at the first error.
		Application.platform = RuntimePlatform.Android;
		try
		{
			BuildScene();
			// Only the calls made from here on are checked.
			AndroidJavaObject.Calls.Clear();
			Debug.LogWarning("only a warning");
			Debug.LogError("first error");
			// The warning gives no report. The error and the exception each give one, and the
			// exception's message is prefixed with its type name.
			Debug.LogException(new InvalidOperationException("second error"));
			var reports = AndroidJavaObject.Calls.Where(c => c.Member == "report").ToArray();
			Assert.All(reports, r => Assert.Equal("com.google.firebase.crash.FirebaseCrash", r.Target.className));
			var exceptions = reports.Select(r => (AndroidJavaObject)r.Args[0]).ToArray();
			Assert.All(exceptions, e => Assert.Equal("java.lang.Exception", e.className));
			Assert.Equal(new[] { "first error", "InvalidOperationException: second error" }, exceptions.Select(e => e.args[0]));
			Assert.All(exceptions, e => Assert.Equal("java.lang.Throwable", ((AndroidJavaObject)e.args[1]).className));
		}
		finally { Application.platform = RuntimePlatform.LinuxPlayer; }
	}

	/// <summary>
	/// A nested type, so the test gets its own Portable singleton.
	/// </summary>
	class PortableService : GALMEZA.Patterns.Portable<PortableService> { }

	[Fact]
	public void APortableServiceDestroyedInPlayIsMadeAgainWhenAskedFor()
	{
		// Destroyed, then asked for again: Instance makes a new one.
		UnityEngine.Object.DestroyImmediate(PortableService.Instance.gameObject);
		Assert.NotNull(PortableService.Instance);
		// The new object is removed so that no other test finds it.
		UnityEngine.Object.DestroyImmediate(PortableService.Instance.gameObject);
	}
}
