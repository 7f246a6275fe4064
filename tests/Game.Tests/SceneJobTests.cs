/*
 * Drives the offline game scene through the player's own inputs and checks the results on the
 * game's singletons. BuildScene starts each test with the player spawned; a test then places the
 * player by transform, sets CnInputManager axes and buttons, taps UI buttons or calls
 * PlayerAttack.OnClick, and lets Play advance frames of 1/30 s before asserting. Input axes and
 * buttons are static, so a test that sets them clears them again before the next test can read
 * them. The base class's Dispose destroys every object after each test, and the shared "Engine"
 * collection keeps these tests from running alongside the other engine tests.
 */
using System;
using System.Linq;
using AppodealAds.Unity.Api;
using CnControls;
using GameItems;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The player's jobs in the scene the start builds (start/GameScene.cs), played offline through the game's own entry points.
[Collection("Engine")]
public class SceneJobTests : OfflineScene
{
	/// <summary>
	/// Reads the live inventory record, so calls before and after an action show exactly what that
	/// action added or took.
	/// </summary>
	static int Count(int id) { return InventoryDB.inventoryDB.GetRecord(id).count; }

	[Fact]
	public void HittingATreeWithACaneDropsIntoTheInventory()
	{
		BuildScene();
		EquipSystem.Instance.Equip((int)AllItems.Cane);
		var tree = GameObject.Find("Tree").GetComponent<EnvironmentItemSource>();
		// Looking around first, the attack button up, does not make the taps swipes.
		CnInputManager.SetAxis("MouseTouchX", 1);
		Play(1f);
		CnInputManager.SetAxis("MouseTouchX", 0);
		StandAndAim(tree.transform.position - Vector3.forward * 1.5f, tree.transform.position + Vector3.up * 1.6f);
		Assert.Equal(WeaponType.Melee, PlayerAttack.instance.weaponType);

		int canes = Count((int)AllItems.Cane), hits = 0;
		// Tree: 100 HP, a drop every 20 damage; a cane (5) on a tree hits for 6, so the 4th hit drops a cane (rate 1).
		for (; hits < 10 && Count((int)AllItems.Cane) == canes; hits++)
		{
			PlayerAttack.OnClick(Vector3.zero);
			// Half a second between clicks lets each swing play out; Play keeps AttackMarker in
			// step with it, so each click lands as one hit.
			Play(0.5f);
		}
		// hits is incremented after the iteration that produced the cane, so it counts the
		// dropping hit too: 3 hits deal 18 (below 20), 4 deal 24, leaving 76 HP.
		Assert.Equal(4, hits);
		Assert.Equal(canes + 1, Count((int)AllItems.Cane));
		Assert.Equal(100 - 4 * 6, tree.health);
	}

	[Fact]
	public void ATreeFelledBesideAWolfGoesWithoutAThrow()
	{
		BuildScene();
		EquipSystem.Instance.Equip((int)AllItems.Cane);
		var tree = GameObject.Find("Tree").GetComponent<EnvironmentItemSource>();
		// Puts the group's first wolf 4 m to the side of the tree, within reach of the falling
		// tree.
		UnityEngine.Object.FindObjectOfType<SmartAIGroup>().Ai[0].transform.position = tree.transform.position + new Vector3(4, 0.5f, 0);
		StandAndAim(tree.transform.position - Vector3.forward * 1.5f, tree.transform.position + Vector3.up * 1.6f);
		tree.health = 6; // the last hit
		tree.name = "Tree (1)"; // a numbered copy in the scene
		PlayerAttack.OnClick(Vector3.zero);
		Play(1f);
		// Unity's bool conversion is false for a destroyed object, so this checks that the last
		// hit removed the tree.
		Assert.False(tree);
		Assert.Empty(exceptions);
	}

	[Fact]
	public void AtNightTheUseButtonSleepsInTheBedTillMorning()
	{
		BuildScene();
		// 23:00 on the sky's clock makes it night; health at 50 lets the check below show that
		// sleeping restored it.
		TOD_Sky.Instance.Cycle.DateTime = new DateTime(2000, 1, 1, 23, 0, 0);
		PlayerStats.instance.health_Level = 50;
		Player.position = GameObject.Find("Bed").transform.position + new Vector3(1.5f, 0, 0);
		Play(0.5f);
		Tap("Controls", "Use");
		Play(1.6f);
		Assert.InRange(TOD_Sky.Instance.Cycle.DateTime.Hour, 7, 8);
		Assert.Equal(PlayerStats.maxHealth, PlayerStats.instance.health_Level);
		// GameObject.Find returns only active objects, so a null result means the Use button is
		// hidden after waking.
		Assert.Null(GameObject.Find("Use"));
		Assert.Empty(exceptions);

		// An interactable that gives only its icon's path keeps the icon it spawns.
		var plain = new GameObject().AddComponent<PathOnly>();
		plain.SpawnIcon();
		Assert.Same(plain.transform, plain.icon.transform.parent);
	}

	/// <summary>
	/// Overrides only path, leaving every other member of InteractableBase at its default.
	/// </summary>
	class PathOnly : InteractableBase { public override string path { get { return IconPath.PickUpIcon.ToString(); } } }

	[Fact]
	public void CraftingArrowsTakesTheIngredientsAndGivesTenAfterTheCraftTime()
	{
		BuildScene();
		var inventory = InventoryDB.inventoryDB;
		inventory.AddItem((int)AllItems.Cane, 2, false);
		inventory.AddItem((int)AllItems.Plant, 1, false);

		// Craft picks the slot whose first item has id 22; Single throws if no slot or more than
		// one slot matches.
		Craft(22);

		// The ingredients are gone right after the tap, before any craft time has passed.
		Assert.Equal(0, Count((int)AllItems.Cane));
		Assert.Equal(0, Count((int)AllItems.Plant));
		// At 3.5 s nothing has arrived; one more second passes the 4 s craft time.
		Play(3.5f);
		Assert.Equal(0, Count(22));
		Play(1f); // craftTime 4 s in items.xml
		Assert.Equal(10, Count(22));
	}

	[Fact]
	public void FishingTwiceCastsTwice()
	{
		BuildScene();
		InventoryDB.inventoryDB.AddItem((int)AllItems.FishingHook, 1, false);
		EquipSystem.Instance.Equip((int)AllItems.FishingHook);
		var water = UnityEngine.Object.FindObjectOfType<GameWater>().transform.position; // not GameObject.Find("Water"): the water bar is found first
		// On the shore, half a metre above the water that begins at x 110.
		StandAndAim(new Vector3(109.5f, water.y + 0.5f, 0), new Vector3(111, water.y, 0));
		Assert.Equal(WeaponType.Fishing, PlayerAttack.instance.weaponType);

		// The baseline, so the two casts can each be checked for exactly 5 experience.
		int experience = PlayerStats.experience;
		// A cast takes 1.5 s, the line is out for 5 s; a skill (fishEdu) of 1 always catches, for 5 experience.
		PlayerAttack.OnClick(Vector3.zero);
		Play(7f);
		Assert.Equal(experience + 5, PlayerStats.experience);
		PlayerAttack.OnClick(Vector3.zero);
		Play(7f);
		Assert.Equal(experience + 10, PlayerStats.experience);
	}

	static Transform Player { get { return PlayerStats.instance.transform; } }

	// Holds the camera stick right as a player would, for about 90 degrees in 2 s at the player's sensitivity.
	static void TurnRight()
	{
		// The axis value is scaled by the inverse of the sensitivity, and it is set back to zero
		// afterwards so later frames do not keep turning.
		CnInputManager.SetAxis("MouseTouchX", 45 / Control.ThirdPersonUserControl.instance.Sensetivity);
		Play(2f);
		CnInputManager.SetAxis("MouseTouchX", 0);
	}

	static float Moved(float seconds)
	{
		var from = Player.position;
		Play(seconds);
		// A straight-line distance, so it also counts any change in height.
		return Vector3.Distance(from, Player.position);
	}

	[Fact]
	public void WolvesChaseAndBiteAPlayerWithinTheirReach()
	{
		BuildScene();
		var wolf = UnityEngine.Object.FindObjectOfType<SmartAIGroup>().Ai[0];
		// 8 m from the wolf along x and 1 m lower: near enough for it to notice and run at the
		// player.
		Player.position = wolf.transform.position + new Vector3(8, -1, 0);
		Play(1f);
		Assert.Equal(AI.State.run, wolf.creepState);
		Play(5f);
		Assert.Equal(AI.State.attack, wolf.creepState);
		Assert.True(PlayerStats.instance.health_Level < PlayerStats.maxHealth);
	}

	[Fact]
	public void TheYawFollowsTheStickAndHoldsWhenItStops()
	{
		BuildScene();
		TurnRight();
		float yaw = Player.eulerAngles.y;
		Assert.InRange(yaw, 85, 95);
		Play(1f);
		// After the stick is released, both the body and the camera stay within a degree of the
		// turned yaw.
		Assert.InRange(Player.eulerAngles.y, yaw - 1, yaw + 1);
		Assert.InRange(Camera.main.transform.eulerAngles.y, yaw - 1, yaw + 1);
	}

	[Fact]
	public void RunAndCrouchTogglesChangeTheGaitAndTheCameraHeight()
	{
		BuildScene();
		var ui = InterfaceController.Instance;
		CnInputManager.SetAxis("Vertical", 1);
		// The finally block clears Vertical and Jump even when an assertion fails, because these
		// inputs are static and would otherwise carry into later tests.
		try
		{
			// Roughly 5, 2 and 1 metres per second: running, walking, then walking crouched.
			Assert.InRange(Moved(1f), 4.5f, 5.5f); // runs from the start
			ui.runToggle.isOn = false;
			Assert.InRange(Moved(1f), 1.5f, 2.5f);
			ui.crouchToggle.isOn = true;
			Assert.InRange(Moved(1f), 0.5f, 1.5f);
			new GameObject().AddComponent<SimpleFollow>(); // a follower with no target yet
			Assert.Empty(exceptions);
			Assert.Equal(0.8f, Camera.main.transform.position.y - Player.position.y, 2);
			CnInputManager.SetButton("Jump", true);
			Play(0.3f);
			// While crouched, holding Jump leaves the player at y 12, so no jump happens.
			Assert.Equal(12f, Player.position.y, 2);
			CnInputManager.SetButton("Jump", false);
			Play(0.1f);
			ui.crouchToggle.isOn = false;
			Play(0.1f);
			Assert.Equal(1.6f, Camera.main.transform.position.y - Player.position.y, 2);
			CnInputManager.SetButton("Jump", true);
			Play(0.3f);
			// Standing again, the same Jump now lifts the player more than half a metre.
			Assert.True(Player.position.y > 12.5f);
		}
		finally
		{
			CnInputManager.SetAxis("Vertical", 0);
			CnInputManager.SetButton("Jump", false);
		}
	}

	[Fact]
	public void TheMapButtonOpensTheMapAndCloseUnloadsIt()
	{
		BuildScene();
		GameObject.Find("Map").GetComponent<Button>().onClick.Invoke();
		Play(0.1f);
		Assert.True(SceneManager.GetSceneByName("MapScene").isLoaded);
		GameObject.Find("Close").GetComponent<Button>().onClick.Invoke();
		Play(0.1f);
		Assert.False(SceneManager.GetSceneByName("MapScene").isLoaded);
		// The player survives the map's loading and unloading.
		Assert.NotNull(PlayerStats.instance);
	}

	[Fact]
	public void WalkingIntoTheLakeDivesAndSurfacingWetsTheLens()
	{
		BuildScene();
		var water = UnityEngine.Object.FindObjectOfType<GameWater>();
		var lens = UnityEngine.Object.FindObjectOfType<AquaLens>().GetComponent<Renderer>();
		Player.position = new Vector3(105, 10.5f, 0); // the shore
		TurnRight();
		CnInputManager.SetAxis("Vertical", 1);
		Play(3f);
		CnInputManager.SetAxis("Vertical", 0);
		Assert.True(GameWater.isUnderWater);
		Assert.True(water.underwater.activeSelf);
		Assert.True(water.oxygenPanel.activeSelf);
		Assert.True(water.oxygenFill.fillAmount < 1);
		Assert.False(lens.enabled);

		CnInputManager.SetButton("Jump", true); // swims up
		// Steps one frame at a time for at most 5 s and stops as soon as the player has surfaced.
		for (float t = 0; t < 5 && GameWater.isUnderWater; t += Frame) Play(Frame);
		CnInputManager.SetButton("Jump", false);
		Assert.False(water.oxygenPanel.activeSelf);
		Assert.True(lens.enabled);
		// Back on the shore, the lens turns off again within 3 s.
		Player.position = new Vector3(105, 10.5f, 0);
		Play(3f);
		Assert.False(lens.enabled);

		// Turned off and on while drying, the lens dries at the next surfacing.
		GameEvents.EventManager.Instance.DryLense();
		lens.gameObject.SetActive(false);
		lens.gameObject.SetActive(true);
		GameEvents.EventManager.Instance.DryLense();
		Play(3f);
		Assert.False(lens.enabled);
	}

	[Fact]
	public void TheReviveRewardStandsTheDeadPlayerAtTheSpawnPoint()
	{
		BuildScene();
		var spawn = UnityEngine.Object.FindObjectOfType<PlayerSpawn>().transform.position;
		Player.position = new Vector3(40, 12, 40);
		// 1000 damage is more than any health level, so the player dies whatever its health was.
		PlayerStats.instance.GetDamage(1000);
		Play(1.5f);
		Assert.True(MySingleton.Instance.isGameOver);

		// Marks a rewarded video as loaded so that the Revive button can go on to the reward.
		Appodeal.SetLoaded(Appodeal.REWARDED_VIDEO, true);
		GameObject.Find("Revive").GetComponent<Button>().onClick.Invoke();
		Play(0.5f);
		Assert.False(MySingleton.Instance.isGameOver);
		// The player ends up exactly on the spawn point, not at the place where it died.
		Assert.Equal(spawn, Player.position);
		Assert.Equal(PlayerStats.maxHealth, PlayerStats.instance.health_Level);
	}
}
