using System;
using System.Linq;
using AppodealAds.Unity.Api;
using GameItems;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Crafting, cooking, building, the inventory and the tools in the scene the start builds (start/GameScene.cs),
// played offline by tapping the scene's buttons as a player does.
[Collection("Engine")]
public class CraftSceneTests : OfflineScene
{
	static InventoryDB_Record Record(AllItems item) { return InventoryDB.inventoryDB.GetRecord((int)item); }
	static int Count(AllItems item) { return Record(item).count; }
	static void Give(AllItems item, int count) { InventoryDB.inventoryDB.AddItem((int)item, count, false); }

	static int[] Slots(string root) { return GameObject.Find(root).GetComponentsInChildren<BaseSlot>().Select(s => s.items[0].id).OrderBy(id => id).ToArray(); }

	static void TapSlot(string root, AllItems item)
	{
		GameObject.Find(root).GetComponentsInChildren<BaseSlot>().Single(s => s.items[0].id == (int)item).GetComponent<Button>().onClick.Invoke();
	}

	static bool DialogShown { get { return GameObject.Find("ErrorDialog").transform.Find("Box").gameObject.activeSelf; } }

	[Fact]
	public void CraftPanelFiltersCraftsTwiceAsManyCancelsAndSkipsByAnAd()
	{
		BuildScene();
		Give(AllItems.Cane, 8);
		Give(AllItems.Plant, 2);
		Tap("TabButtons", "Craft");
		Assert.Equal(new[] { 5, 7, 8, 16, 22 }, Slots("Slots")); // the bow needs level 2, the torch a workbench
		Tap("Filters", "Tool");
		Assert.Equal(new[] { 5, 16, 22 }, Slots("Slots"));

		TapSlot("Slots", AllItems.MakeshiftWoodenArrows);
		Tap("CraftButton", "More");
		Assert.Equal("2", GameObject.Find("Multiplier").GetComponent<Text>().text);
		Tap("CraftTab", "CraftButton");
		Assert.Equal(4, Count(AllItems.Cane));
		Assert.Equal(0, Count(AllItems.Plant));
		Assert.Null(GameObject.Find("More")); // the quantity stays as the craft took it
		Play(2f);
		Tap("CraftIndicator", "Cancel");
		Assert.Equal(8, Count(AllItems.Cane));
		Assert.Equal(2, Count(AllItems.Plant));
		Assert.Equal(0, Count(AllItems.MakeshiftWoodenArrows));

		// Again, finished at once for a rewarded video: twice ten arrows.
		Tap("CraftTab", "CraftButton");
		Appodeal.SetLoaded(Appodeal.REWARDED_VIDEO, true);
		Tap("CraftIndicator", "SkipByAd");
		Play(0.2f);
		Assert.Equal(20, Count(AllItems.MakeshiftWoodenArrows));
		Assert.Equal(4, Count(AllItems.Cane));
	}

	[Fact]
	public void TooFewIngredientsOrNoRecipeCraftNothing()
	{
		BuildScene();
		Give(AllItems.Cane, 3);
		Tap("TabButtons", "Craft");
		TapSlot("Slots", AllItems.Bucket); // four canes
		Tap("CraftTab", "CraftButton");
		Assert.True(DialogShown);
		Tap("Box", "Cancel");
		Assert.Equal(3, Count(AllItems.Cane));

		// The recipe's cane slot opens the cane, which has no recipe: crafting it gives no free cane.
		TapSlot("Recipe", AllItems.Cane);
		Tap("CraftTab", "CraftButton");
		Play(0.5f);
		Assert.True(DialogShown);
		Assert.Equal(3, Count(AllItems.Cane));

		// Topped up for a rewarded video, arrows get the plant they lack and keep the canes over two.
		Tap("Box", "Cancel");
		Give(AllItems.Cane, 5);
		TapSlot("Slots", AllItems.MakeshiftWoodenArrows);
		Tap("CraftTab", "CraftButton");
		Appodeal.SetLoaded(Appodeal.REWARDED_VIDEO, true);
		Tap("Box", "Accept");
		Play(0.5f);
		Assert.Equal(8, Count(AllItems.Cane));
		Assert.Equal(1, Count(AllItems.Plant));
	}

	[Fact]
	public void InventoryTabListsTheItemsAndATapEatsOrEquips()
	{
		BuildScene();
		Give(AllItems.Plant, 2);
		Give(AllItems.Bucket, 1);
		Tap("TabButtons", "Inventory");
		Assert.Equal(new[] { 2, 5 }, Slots("Items"));

		var stats = PlayerStats.instance;
		float eat = stats.eat_Level, water = stats.water_Level;
		TapSlot("Items", AllItems.Plant);
		Assert.Equal(eat + 10, stats.eat_Level);
		Assert.Equal(water + 5, stats.water_Level);
		Assert.Equal(1, Count(AllItems.Plant));
		TapSlot("Items", AllItems.Plant);
		Play(0.1f);
		Assert.Equal(new[] { 5 }, Slots("Items"));

		TapSlot("Items", AllItems.Bucket);
		Assert.Equal(WeaponType.Bucket, PlayerAttack.instance.weaponType);
		Assert.Equal("Bucket(Clone)", EquipSystem.Instance.db_item.name);
	}

	// Takes item in hand from the inventory tab.
	static void Equip(AllItems item)
	{
		Give(item, 1);
		Tap("TabButtons", "Inventory");
		TapSlot("Items", item);
	}

	[Fact]
	public void BowShootsAgainAfterItsFirstShot()
	{
		BuildScene();
		Give(AllItems.MakeshiftWoodenArrows, 5);
		Equip(AllItems.Bow);
		Assert.Equal(WeaponType.Bow, PlayerAttack.instance.weaponType);
		var wolf = UnityEngine.Object.FindObjectOfType<AI.SmartAI>();
		for (int shot = 1; shot <= 2; shot++)
		{
			// A wolf that was hit comes for the player: each shot is from 2.5 m, a frame after stepping there.
			var wolfAt = wolf.transform.position;
			PlayerStats.instance.transform.position = new Vector3(wolfAt.x - 2.5f, 12, wolfAt.z);
			Play(Frame);
			Aim(wolf.rigidCollider.bounds.center);
			PlayerAttack.OnClick(Vector3.zero);
			Play(2f);
			Assert.Equal(5 - shot, Count(AllItems.MakeshiftWoodenArrows));
		}
	}

	[Fact]
	public void TorchLightsAndBurnsDown()
	{
		BuildScene();
		Equip(AllItems.Torch);
		Assert.Equal(WeaponType.Torch, PlayerAttack.instance.weaponType);
		var fire = EquipSystem.Instance.db_item.GetComponent<SimpleGameFire>();
		PlayerAttack.OnClick(Vector3.zero);
		Play(2.5f);
		Assert.True(fire.IsFire());
		Assert.Equal(EquipSystem.maxDurability - 2, EquipSystem.Instance.equipedItemDurability);
		PlayerAttack.OnClick(Vector3.zero);
		Play(0.1f);
		Assert.False(fire.IsFire());
	}

	[Fact]
	public void BucketFetchesWater()
	{
		BuildScene();
		Equip(AllItems.Bucket);
		var water = UnityEngine.Object.FindObjectOfType<GameWater>().transform.position;
		StandAndAim(new Vector3(109.5f, water.y + 0.5f, 0), new Vector3(111, water.y, 0)); // on the shore
		PlayerAttack.OnClick(Vector3.zero);
		Play(3f);
		Assert.Equal(1, Count(AllItems.Water));
		Assert.Equal(EquipSystem.maxDurability - 60, EquipSystem.Instance.equipedItemDurability);
	}

	[Fact]
	public void AtThePotByTheLitFireACookButtonCooksAndTheFireWarms()
	{
		BuildScene();
		Tap("TabButtons", "Cooking");
		Assert.Null(GameObject.Find("Soup")); // no pot near
		TOD_Sky.Instance.Cycle.DateTime = new DateTime(2000, 1, 1, 23, 0, 0);
		var stats = PlayerStats.instance;
		stats.transform.position = GameObject.Find("CookingPot").transform.position;
		stats.warm_Level = 999;
		Play(3f);
		Assert.True(stats.warm_Level > 999, "warmth " + stats.warm_Level); // night -1, fire +5 a tick

		Give(AllItems.Plant, 2);
		Give(AllItems.Water, 1);
		Tap("CookingTab", "Soup");
		Assert.Equal(1, Count(AllItems.Soup));
		Assert.Equal(0, Count(AllItems.Plant));
		Assert.Equal(0, Count(AllItems.Water));

		// Without the ingredients the dialog's accept shows the resources tab.
		Tap("CookingTab", "Soup");
		Tap("Box", "Accept");
		Assert.True(GameObject.Find("ResourcesTab").activeSelf);
		Assert.Equal(1, Count(AllItems.Soup));

		Tap("TabButtons", "Cooking");
		stats.transform.position += new Vector3(10, 0, 0);
		Play(0.5f);
		Assert.Null(GameObject.Find("Soup"));
		Assert.Empty(exceptions);
	}

	[Fact]
	public void APlacedWorkbenchAndLevelTwoOpenTheirRecipes()
	{
		BuildScene();
		Give(AllItems.Cane, 5);
		Tap("TabButtons", "Craft");
		TapSlot("Slots", AllItems.Workbench);
		Tap("CraftTab", "CraftButton");
		Play(5.5f);
		Assert.Equal(1, Count(AllItems.Workbench));

		// The workbench from the inventory follows the aim and is placed on a tap.
		Tap("TabButtons", "Inventory");
		TapSlot("Items", AllItems.Workbench);
		var workbench = PlacingItemSystem.Instance.placingItem;
		var player = PlayerStats.instance.transform.position;
		Aim(player + new Vector3(0, 0, 4));
		Play(0.2f);
		Assert.Equal(player.z + 4, workbench.transform.position.z, 1);
		Tap("Placing", "Place");
		Assert.False(workbench.GetComponent<BoxCollider>().isTrigger);
		Assert.Equal(0, Count(AllItems.Workbench));
		Assert.Null(PlacingItemSystem.Instance.placingItem);

		Tap("TabButtons", "Craft");
		Assert.Contains((int)AllItems.Torch, Slots("Slots"));
		Assert.DoesNotContain((int)AllItems.Bow, Slots("Slots"));
		PlayerStats.experience = 8; // level 2: the list is made again
		Assert.Contains((int)AllItems.Bow, Slots("Slots"));
	}

	[Fact]
	public void HealButtonShowsAtLowHealthAndHealsAfterAnAd()
	{
		BuildScene();
		var stats = PlayerStats.instance;
		stats.health_Level = 100;
		Play(1.1f);
		Appodeal.SetLoaded(Appodeal.REWARDED_VIDEO, true);
		Tap("Stats", "Heal");
		Play(0.1f);
		Assert.Equal(100 + PlayerStats.maxHealth / 2, stats.health_Level, 0);
	}
}
