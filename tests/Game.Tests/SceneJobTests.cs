using System;
using System.Linq;
using GameItems;
using UnityEngine;
using Xunit;

// The player's jobs in the scene the start builds (start/GameScene.cs), played offline through the game's own entry points.
[Collection("Engine")]
public class SceneJobTests : OfflineScene
{
	const float Frame = 1f / 30;

	static int Count(int id) { return InventoryDB.inventoryDB.GetRecord(id).count; }

	// The game scene offline on src/StreamingAssets, played until the player has spawned and started.
	static void BuildScene()
	{
		BuildOffline();
		Engine.Run(1f);
	}

	// Plays frames; the animation's AttackMarker curve follows the Attack parameter, as the swing's clip drives it in Unity.
	static void Play(float seconds)
	{
		for (float t = 0; t < seconds; t += Frame)
		{
			var anim = PlayerAttack.instance.anim;
			anim.SetFloat("AttackMarker", anim.GetFloat("Attack"));
			Engine.Step(Frame);
		}
	}

	// Puts the player's feet at feet, lets it settle and turns the first-person camera onto target.
	static void StandAndAim(Vector3 feet, Vector3 target)
	{
		PlayerStats.instance.transform.position = feet;
		Play(0.5f);
		var camera = PlayerAttack.instance.cameraTransform;
		camera.rotation = Quaternion.LookRotation(target - camera.position);
	}

	[Fact]
	public void HittingATreeWithACaneDropsIntoTheInventory()
	{
		BuildScene();
		EquipSystem.Instance.Equip((int)AllItems.Cane);
		var tree = GameObject.Find("Tree").GetComponent<EnvironmentItemSource>();
		StandAndAim(tree.transform.position - Vector3.forward * 1.5f, tree.transform.position + Vector3.up * 1.6f);
		Assert.Equal(WeaponType.Melee, PlayerAttack.instance.weaponType);

		int canes = Count((int)AllItems.Cane), hits = 0;
		// Tree: 100 HP, a drop every 20 damage; a cane (5) on a tree hits for 6, so the 4th hit drops a cane (rate 1).
		for (; hits < 10 && Count((int)AllItems.Cane) == canes; hits++)
		{
			PlayerAttack.OnClick(Vector3.zero);
			Play(0.5f);
		}
		Assert.Equal(4, hits);
		Assert.Equal(canes + 1, Count((int)AllItems.Cane));
		Assert.Equal(100 - 4 * 6, tree.health);
	}

	[Fact]
	public void CraftingArrowsTakesTheIngredientsAndGivesTenAfterTheCraftTime()
	{
		BuildScene();
		var inventory = InventoryDB.inventoryDB;
		inventory.AddItem((int)AllItems.Cane, 2, false);
		inventory.AddItem((int)AllItems.Plant, 1, false);

		// The craft panel: open the tab, list the recipes, pick the arrows' slot, press craft.
		var ui = InterfaceController.Instance;
		ui.SetActiveTab(ui.PlayerTabs[1]);
		CraftManager.instance.CreatSlots(0);
		GameObject.Find("Slots").GetComponentsInChildren<CraftSlot>().Single(s => s.items[0].id == 22).SetActive();
		CraftManager.instance.CraftItem();

		Assert.Equal(0, Count((int)AllItems.Cane));
		Assert.Equal(0, Count((int)AllItems.Plant));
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
		StandAndAim(water + new Vector3(-15, 0.1f, 0), water + new Vector3(-15, 0, 2));
		Assert.Equal(WeaponType.Fishing, PlayerAttack.instance.weaponType);

		int experience = PlayerStats.experience;
		// A cast takes 1.5 s, the line is out for 5 s; a skill (fishEdu) of 1 always catches, for 5 experience.
		PlayerAttack.OnClick(Vector3.zero);
		Play(7f);
		Assert.Equal(experience + 5, PlayerStats.experience);
		PlayerAttack.OnClick(Vector3.zero);
		Play(7f);
		Assert.Equal(experience + 10, PlayerStats.experience);
	}
}
