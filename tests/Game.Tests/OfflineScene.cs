using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The scene the start builds (start/GameScene.cs), played offline on src/StreamingAssets and removed after each test.
public abstract class OfflineScene : IDisposable
{
	protected const float Frame = 1f / 30;

	// A content server that can't be reached: the game plays offline.
	protected const string Offline = "http://127.0.0.1:1/";

	readonly string contentUrl = ContentManager.sourceURL;

	// The exceptions the game logs while the test plays.
	protected readonly List<string> exceptions = new List<string>();
	readonly Application.LogCallback listen;

	protected OfflineScene()
	{
		listen = (message, stack, type) => { if (type == LogType.Exception) exceptions.Add(message + stack); };
		Application.logMessageReceived += listen;
	}

	// The game scene offline on src/StreamingAssets, played until the player has spawned and started.
	protected static string BuildScene(string persistentDataPath = null)
	{
		var data = BuildOffline(persistentDataPath);
		Engine.Run(1f);
		return data;
	}

	// Plays frames; the animation's AttackMarker curve follows the swing, draw or scoop parameter, as the clips
	// drive it in Unity.
	protected static void Play(float seconds)
	{
		for (float t = 0; t < seconds; t += Frame)
		{
			var anim = PlayerAttack.instance.anim;
			anim.SetFloat("AttackMarker", Math.Max(anim.GetFloat("Attack"), Math.Max(anim.GetFloat("Bow"), anim.GetFloat("ReverseAttack"))));
			Engine.Step(Frame);
		}
	}

	// Puts the player's feet at feet, lets it settle and turns the first-person camera onto target.
	protected static void StandAndAim(Vector3 feet, Vector3 target)
	{
		PlayerStats.instance.transform.position = feet;
		Play(0.5f);
		Aim(target);
	}

	// Taps the button name under parent; a player can tap only what is shown.
	protected static void Tap(string parent, string name)
	{
		var button = GameObject.Find(parent).transform.Find(name).gameObject;
		Assert.True(button.activeInHierarchy, parent + "/" + name + " is hidden");
		button.GetComponent<Button>().onClick.Invoke();
	}

	// The craft panel: open the tab (it lists the recipes), tap the item's slot, tap craft.
	protected static void Craft(int id)
	{
		Tap("TabButtons", "Craft");
		GameObject.Find("Slots").GetComponentsInChildren<GameItems.CraftSlot>().Single(s => s.items[0].id == id).GetComponent<Button>().onClick.Invoke();
		Tap("CraftTab", "CraftButton");
	}

	protected static void Aim(Vector3 target)
	{
		var camera = PlayerAttack.instance.cameraTransform;
		camera.rotation = Quaternion.LookRotation(target - camera.position);
	}

	// The game scene offline: the content screen's PlayOffline pressed at once, the game scene comes next frame.
	protected static string BuildOffline(string persistentDataPath = null)
	{
		var data = Build(Offline, persistentDataPath);
		Tap("Panel", "PlayOffline");
		return data;
	}

	// The content screen, ContentManager downloading from contentUrl and loading the menu (on the next frame) as
	// at the app's start.
	protected static string Build(string contentUrl, string persistentDataPath = null)
	{
		ContentManager.sourceURL = contentUrl;
		ContentManager.isStarted = false;
		foreach (var cache in new[] { "_sourceBalance", "_shopBalance", "_animalsXml" })
			typeof(BalanceManager).GetField(cache, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		UnityEngine.Random.InitState(5);
		return GameScene.Build(persistentDataPath);
	}

	// The app quits (its scene saves) and all its objects go, so that it can start again.
	protected static void Quit()
	{
		Application.Quit();
		typeof(Engine).GetProperty(nameof(Engine.quitRequested)).SetValue(null, false);
		DestroyAll();
	}

	// Every root; destroying one can make a singleton create itself again, so until none is left.
	protected static void DestroyAll()
	{
		for (Transform t; (t = UnityEngine.Object.FindObjectOfType<Transform>()) != null;)
			UnityEngine.Object.DestroyImmediate(t.root.gameObject);
	}

	public void Dispose()
	{
		Application.logMessageReceived -= listen;
		ContentManager.sourceURL = contentUrl;
		DestroyAll();
	}
}
