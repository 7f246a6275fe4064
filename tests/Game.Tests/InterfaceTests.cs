/*
 * Drives the interface controller, player stats, event manager and related components on fresh
 * GameObjects, advancing simulated time with Engine.Run. The constructor wires the controller
 * while its object is inactive and activates it afterwards, so activation sees every reference
 * set. Tests in the Engine collection run one at a time, and Dispose undoes what each one leaves
 * behind.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using GameEvents;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("Engine")]
public class InterfaceTests : IDisposable
{
	readonly List<GameObject> created = new List<GameObject>();
	readonly EventManager events;
	readonly InterfaceController ui;

	public InterfaceTests()
	{
		// A new empty folder for each test, so PlayerPrefs finds no playerprefs.json from another
		// test. The stub reloads its store when this path changes.
		Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
		events = Add<EventManager>();
		// Created inactive so its bars, texts and fields can be filled in before it is activated
		// below.
		ui = Add<InterfaceController>(false);
		ui.healthBar = Add<Image>(); ui.eatBar = Add<Image>(); ui.temperatureBar = Add<Image>(); ui.waterBar = Add<Image>();
		ui.damageIndicator = Add<Image>();
		ui.goldText = Add<Text>();
		// These are set by name. experienceBar and sleepImage are read back later through
		// reflection as non-public fields.
		ui.SetField("levelText", Add<Text>());
		ui.SetField("experienceBar", Add<Image>());
		ui.SetField("healButton", New());
		ui.SetField("sleepImage", Add<Image>());
		ui._playerControls.use = New();
		ui.gameObject.SetActive(true);
		var sky = Add<TOD_Sky>();
		// Fixes the clock at noon so every test starts from the same time of day.
		sky.Cycle.DateTime = new DateTime(2000, 1, 1, 12, 0, 0);
	}

	public void Dispose()
	{
		// Each object made through New is destroyed, and with it every component added by Add.
		foreach (var go in created) UnityEngine.Object.DestroyImmediate(go);
		// PlayerStats' gold reaches MySingleton, which creates itself.
		var singleton = UnityEngine.Object.FindObjectOfType<MySingleton>();
		if (singleton) UnityEngine.Object.DestroyImmediate(singleton.gameObject);
		// A test that pauses time and fails before resuming would otherwise leave the next test
		// frozen.
		Time.timeScale = 1;
	}

	/// <summary>
	/// Every object made here is recorded for Dispose.
	/// </summary>
	GameObject New(bool active = true)
	{
		var go = new GameObject();
		go.SetActive(active);
		created.Add(go);
		return go;
	}

	T Add<T>(bool active = true) where T : Component { return New(active).AddComponent<T>(); }

	[Fact]
	public void PlayerStatsTicksAndGoldReachTheBars()
	{
		var stats = Add<PlayerStats>();
		Engine.Run(1.2f);
		// Each bar shows its level as a fraction of the maximum.
		Assert.Equal(stats.eat_Level / PlayerStats.maxEat, ui.eatBar.fillAmount);
		Assert.Equal(stats.water_Level / PlayerStats.maxWater, ui.waterBar.fillAmount);
		Assert.True(ui.eatBar.fillAmount < 1);

		events.AddGold(7);
		Assert.Equal("7", ui.goldText.text);
		// Gold added through the event manager reaches both the text and the saved preference.
		Assert.Equal(7, PlayerPrefs.GetInt(PlayerStats.GOLD_KEY));
	}

	[Fact]
	public void FishingCatchGivesExperienceAfterTheWait()
	{
		Add<PlayerStats>();
		events.OnStartFishing();
		// Nothing is caught after 4.5 seconds, and the catch with its 5 experience points lands by
		// 5.5 seconds.
		Engine.Run(4.5f);
		Assert.Equal(0, PlayerStats.experience);
		Engine.Run(1f);
		Assert.Equal(5, PlayerStats.experience);
		Assert.Equal(PlayerStats.GetExpToNextLevel(5), ((Image)typeof(InterfaceController).GetField("experienceBar", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ui)).fillAmount);
	}

	[Fact]
	public void SleepingAtNightFadesTheScreenAndWakesInTheMorning()
	{
		var sky = TOD_Sky.Instance;
		// The clock starts just before 22:00. The bed must become usable within ten seconds of run
		// time, and sleep must end between 6 and 7 in the morning.
		sky.Cycle.DateTime = new DateTime(2000, 1, 1, 21, 55, 0);
		Add<SunController>();
		Add<PickupTrigger>();
		Add<PlayerStats>();
		var bed = Add<SleepingPlace>();
		Assert.False(bed.canInteract);
		Engine.Run(10f);
		Assert.True(bed.canInteract);

		bed.Sleep();
		var sleepImage = (Image)typeof(InterfaceController).GetField("sleepImage", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ui);
		Engine.Run(1.5f);
		Assert.True(sleepImage.enabled);
		Assert.True(sleepImage.color.a > 0.9f);
		Engine.Run(2f);
		Assert.False(sleepImage.enabled);
		Assert.InRange(sky.Cycle.Hour, 6f, 7f);
		Assert.False(SunController.isNight());
	}

	[Fact]
	public void TipRaisedByEventManagerShowsThenFades()
	{
		var tips = Add<TipsController>(false);
		var text = Add<Text>();
		tips.SetField("tipText", text);
		tips.SetField("background", Add<Image>());
		tips.SetField("border", Add<Image>());
		tips.gameObject.SetActive(true);

		// The tip shows at full opacity and has faded out completely after 4.5 seconds.
		events.SetTip("Not enough arrows.");
		Assert.Equal("Not enough arrows.", text.text);
		Assert.Equal(1f, text.color.a);
		Engine.Run(4.5f);
		Assert.Equal(0f, text.color.a);
	}

	[Fact]
	public void ErrorDialogAcceptRunsTheActionOfSkipForGold()
	{
		Application.streamingAssetsPath = FindStreamingAssets();
		// Clears Localization's static _texts, so the texts are read again from the folder found
		// above rather than from a table left by another test.
		typeof(Localization).GetField("_texts", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		var dialog = Add<ErrorDialog>(false);
		var box = New(false);
		var message = Add<Text>();
		var accept = Add<Button>();
		var cancel = Add<Button>();
		dialog.SetField("dialog", box); dialog.SetField("messageText", message);
		dialog.SetField("acceptButton", accept); dialog.SetField("cancelButton", cancel);
		dialog.gameObject.SetActive(true);
		Add<PlayerStats>();
		// Wired while inactive, like the controller, before SkipForGold asks the dialog for
		// confirmation.
		var craft = Add<GameItems.CraftManager>(false);
		craft.SetField("craftIndicator", Add<Image>()); craft.SetField("recepieRoot", New().transform); craft.SetField("craftButton", New());
		craft.gameObject.SetActive(true);

		craft.SkipForGold();
		Assert.True(box.activeSelf);
		Assert.Equal("Finish the craft now for 5 gold?", message.text);

		// No gold: the action swaps in the not-enough-money error, which offers only cancel.
		accept.onClick.Invoke();
		Assert.True(box.activeSelf);
		Assert.Equal("Not enough gold.", message.text);
		Assert.False(accept.gameObject.activeSelf);
		cancel.onClick.Invoke();
		Assert.False(box.activeSelf);
	}

	[Fact]
	public void SettingsDialogDoesNotResumeAPausedDownload()
	{
		var settings = Add<SettingsController>();
		var canvas = New(false);
		settings.SetField("settingsCanvas", canvas);
		GameObject shown = null;
		ui.onSetActiveInterfacePanel += p => shown = p;

		// Pauses time first. Opening the settings must leave the scale at zero, and only the
		// explicit call after it resumes.
		SunController.SetTimeScale(0, -1);
		settings.OpenDialog();
		Assert.Same(canvas, shown);
		Assert.True(canvas.activeSelf);
		Assert.Equal(0, Time.timeScale);
		SunController.SetTimeScale(1, -1);
		Assert.Equal(1, Time.timeScale);
	}

	/// <summary>
	/// Walks up from the test binary folder to the first ancestor holding src/StreamingAssets, and
	/// gives null if there is none.
	/// </summary>
	static string FindStreamingAssets()
	{
		for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
		{
			string path = Path.Combine(dir.FullName, "src", "StreamingAssets");
			if (Directory.Exists(path)) return path;
		}
		return null;
	}
}
