/*
 * Tests game components on bare objects rather than a scene. The components covered are per-save
 * keys with save and load events, game over and revive, the cooking pot trigger, and walking. The
 * constructor gives each test a fresh data folder, save ID 0 and an EventManager. Every object
 * goes into `created`. Dispose destroys them newest first and resets the static MySingleton flags,
 * so no state leaks between tests in the shared collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using CnControls;
using Control;
using GameCook;
using GameItems;
using Survival.Minions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("Engine")]
public class WorldTests : IDisposable
{
	readonly List<GameObject> created = new List<GameObject>();

	public WorldTests()
	{
		Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
		MySingleton.saveID = 0;
		Make<GameEvents.EventManager>();
	}

	public void Dispose()
	{
		for (int i = created.Count - 1; i >= 0; i--)
			UnityEngine.Object.DestroyImmediate(created[i]);
		MySingleton.isLoadOnStart = MySingleton.isCreative = false;
	}

	GameObject New()
	{
		var go = new GameObject();
		created.Add(go);
		return go;
	}

	/// <summary>
	/// Pass false to get an inactive object. Unity then holds off Awake until activation, so
	/// private fields can be set with SetField first.
	/// </summary>
	T Make<T>(bool active = true) where T : Component
	{
		var go = New();
		go.SetActive(active);
		return go.AddComponent<T>();
	}

	CraftManager MakeCraftManager()
	{
		var craft = Make<CraftManager>(false);
		craft.SetField("craftIndicator", New().AddComponent<Image>());
		craft.SetField("recepieRoot", New().transform);
		craft.SetField("craftButton", New());
		craft.gameObject.SetActive(true);
		return craft;
	}

	[Fact]
	public void SaveKeysArePerSaveAndCraftManagerSavesAndLoadsThroughTheEvents()
	{
		var craft = MakeCraftManager();
		var save = Make<SaveController>();

		// Each AddWorkBench call starts from a zero mask. Save 2 gets bench 1 (mask 2), save 3
		// gets bench 0 (mask 1), then save 2 gets bench 0 too. The stored 3 = 2 | 1 shows each
		// save's key keeps its own benches.
		MySingleton.saveID = 2;
		craft.enabledWorkbenches = 0;
		craft.AddWorkBench((Workbench)1, 1);
		MySingleton.saveID = 3;
		craft.enabledWorkbenches = 0;
		craft.AddWorkBench((Workbench)0, 1);
		MySingleton.saveID = 2;
		craft.enabledWorkbenches = 0;
		craft.AddWorkBench((Workbench)0, 1);
		Assert.Equal(3, SaveController.GetKey<int>(CraftManager.workbanckKey, 2));
		Assert.Equal(1, SaveController.GetKey<int>(CraftManager.workbanckKey, 3));
		// A new session starts from the default mask and keeps the saved benches when one is added.
		craft.enabledWorkbenches = 1;
		craft.AddWorkBench((Workbench)0, 1);
		Assert.Equal(3, SaveController.GetKey<int>(CraftManager.workbanckKey, 2));

		// Pausing the app writes the save: CraftManager stores "no craft running" under save 2 only.
		Assert.Null(SaveController.GetKey<string>("CACHED_CRAFT_DATA", 2));
		// OnApplicationPause is private, so it is called by reflection with true.
		typeof(SaveController).GetMethod("OnApplicationPause", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(save, new object[] { true });
		// Written only under save 2, the save ID in effect at the time.
		Assert.Equal("", SaveController.GetKey<string>("CACHED_CRAFT_DATA", 2));
		Assert.Null(SaveController.GetKey<string>("CACHED_CRAFT_DATA", 3));

		// A scene started to continue a save raises onLoad when the player starts, and CraftManager reads its key.
		var log = new List<string>();
		// Captures the message CraftManager logs when it reads the empty craft key on load.
		Application.LogCallback listen = (message, stack, type) => log.Add(message);
		Application.logMessageReceived += listen;
		MySingleton.isLoadOnStart = true;
		Make<PlayerStats>();
		PlayerStats.PlayerStart();
		Application.logMessageReceived -= listen;
		Assert.Contains("empty str", log);
	}

	[Fact]
	public void DeathEndsTheGameAndTheReviveRewardResumesIt()
	{
		Make<MySingleton>();
		var save = Make<SaveController>();
		var panel = New();
		panel.SetActive(false);
		save.SetField("gameOverPanel", panel);
		var ui = Make<InterfaceController>();
		// One image serves as every bar, since the test only needs them to exist.
		ui.healthBar = ui.eatBar = ui.temperatureBar = ui.waterBar = Make<Image>();
		var player = Make<PlayerStats>();
		var ads = Make<AdvertiseService>();
		player.health_Level = 0;

		// With health at zero, GameOver sets the flag and shows the panel.
		save.GameOver(true);
		Assert.True(MySingleton.Instance.isGameOver);
		Assert.True(panel.activeSelf);

		MySingleton.isCreative = true;
		// Reward 5 clears game over, hides the panel and restores full health.
		ads.ShowRewardedVideo(5);
		Assert.False(MySingleton.Instance.isGameOver);
		Assert.False(panel.activeSelf);
		Assert.Equal(PlayerStats.maxHealth, player.health_Level);
	}

	[Fact]
	public void CookingPotTriggerTellsCraftManagerWhichPotIsNear()
	{
		MakeCraftManager();
		var pot = Make<CookingPot>();
		// A trigger only fires if one of the two colliders has a Rigidbody, so the player carries
		// a kinematic one.
		pot.gameObject.AddComponent<SphereCollider>().isTrigger = true;
		var player = Make<SphereCollider>();
		player.tag = "Player";
		player.gameObject.AddComponent<Rigidbody>().isKinematic = true;

		Engine.Step(1f / 30);
		Assert.Same(pot, CraftManager.nearestPot);
		// Ten units away is outside the pot's trigger, so the next step clears nearestPot.
		player.transform.position = new Vector3(10, 0, 0);
		Engine.Step(1f / 30);
		Assert.Null(CraftManager.nearestPot);
	}

	[Fact]
	public void UserControlWalksTheCharacterForward()
	{
		var ground = Make<BoxCollider>();
		// A 100 by 100 floor whose top lies at y = 0.
		ground.size = new Vector3(100, 1, 100);
		ground.transform.position = new Vector3(0, -0.5f, 0);
		// Created inactive so m_CameraAxis can be set before the control wakes.
		var control = Make<ThirdPersonUserControl>(false);
		var animator = control.gameObject.AddComponent<Animator>();
		control.SetField("m_CameraAxis", New().transform);
		control.gameObject.SetActive(true);

		CnInputManager.SetAxis("Vertical", 1);
		Engine.Run(1f);
		CnInputManager.SetAxis("Vertical", 0);
		// One second of full forward input covers 4 to 6 units.
		Assert.InRange(control.transform.position.z, 4f, 6f);
		Assert.True(animator.GetBool("OnGround"));
		Assert.Equal(1f, animator.GetFloat("Forward"));

		// Values put in for one step move the character in that step.
		Engine.Run(1f);
		float z = control.transform.position.z;
		// A value set for one fixed step must move the character within that step.
		control.SetControll(1, 0, 0, 0);
		Engine.Step(Time.fixedDeltaTime);
		Assert.True(control.transform.position.z > z);
	}
}
