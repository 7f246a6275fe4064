/*
 * Tests inventory storage, crafting and item data against files the constructor writes into two
 * new temporary folders, which both of Application's data paths point to. The constructor fills a
 * craft SQLite database with four recipe rows and an items.xml, then adds an InventoryDB
 * component, whose static inventoryDB the tests use. Every object from Make is recorded, and
 * Dispose destroys each one along with the pool singleton's object. The CraftManager tests call
 * the manager directly on inactive objects.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GALMEZA.Patterns.Base;
using GameItems;
using SQLite;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("Engine")]
public class InventoryTests : System.IDisposable
{
	/// <summary>
	/// Item ids as ints, so they match the int columns of the craft and inventory records.
	/// </summary>
	const int Cane = (int)AllItems.Cane, Plant = (int)AllItems.Plant, Hook = (int)AllItems.FishingHook, Arrows = (int)AllItems.MakeshiftWoodenArrows;
	readonly List<GameObject> made = new List<GameObject>();

	// Recipes: arrows need 2 canes and 1 plant; the hook needs a workbench (bit 1); the plant needs level 3.
	public InventoryTests()
	{
		// New folders for each test, so no inventory or craft data from an earlier test is found.
		Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
		Application.streamingAssetsPath = Directory.CreateTempSubdirectory().FullName;
		// The craft database must exist before the InventoryDB component is added at the end of
		// the constructor.
		using (var craft = new SQLiteConnection(Application.streamingAssetsPath + "/" + ContentManager.craftDbSaveName))
		{
			craft.CreateTable<CraftRecord>();
			craft.InsertAll(new[]
			{
				new CraftRecord { item_id = Arrows, res_id = Cane, res_count = 2, player_level = 1 },
				new CraftRecord { item_id = Arrows, res_id = Plant, res_count = 1, player_level = 1 },
				new CraftRecord { item_id = Hook, res_id = Cane, res_count = 1, player_level = 1, item_group = 1 },
				new CraftRecord { item_id = Plant, res_id = Cane, res_count = 1, player_level = 3 },
			});
		}
		// The hook has two rows; ItemDataIsBuiltFromTheItemsOwnRows expects both of its types, in
		// row order.
		File.WriteAllText(Application.streamingAssetsPath + "/items.xml", XmlSerial.GetXML(new List<ItemDataDB>
		{
			new ItemDataDB { id = Arrows, itemType = 1, craftTime = 4 },
			new ItemDataDB { id = Hook, itemType = 2 },
			new ItemDataDB { id = Hook, itemType = 3 },
		}));
		Make().AddComponent<InventoryDB>();
	}

	GameObject Make(bool active = true)
	{
		var go = new GameObject();
		go.SetActive(active);
		made.Add(go);
		return go;
	}

	public void Dispose()
	{
		// DestroyImmediate, because no frame runs afterwards to carry out a deferred Destroy.
		foreach (var go in made) Object.DestroyImmediate(go);
		Object.DestroyImmediate(SmartPool.Instance.gameObject);
	}

	[Fact]
	public void CraftTakesEveryIngredientTimesTheMultiplier()
	{
		// Worked example: 5 canes and 3 plants. Crafting arrows twice takes 2×2 canes and 2×1
		// plant, which leaves 1 of each.
		InventoryDB.inventoryDB.AddItem(Cane, 5, false);
		InventoryDB.inventoryDB.AddItem(Plant, 3, false);
		var manager = Make(false).AddComponent<CraftManager>();

		manager.CraftItem(Arrows, 2);

		Assert.Equal(1, InventoryDB.inventoryDB.GetRecord(Cane).count);
		Assert.Equal(1, InventoryDB.inventoryDB.GetRecord(Plant).count);
	}

	[Fact]
	public void InventoryIsKeptAndAnEmptiedItemLeavesIt()
	{
		// The two stacks of the same id add up to 5, so removing 4 leaves 1.
		InventoryDB.inventoryDB.AddItems<InventoryDB_Record>(new[] { new Item { id = Arrows, count = 3 }, new Item { id = Arrows, count = 2 } });
		InventoryDB.inventoryDB.RemoveItem(Arrows, 4);
		Assert.Equal(1, InventoryDB.inventoryDB.GetRecord(Arrows).count);

		InventoryDB.inventoryDB.RemoveItem(Arrows, 1);
		Assert.Equal(0, InventoryDB.inventoryDB.GetRecord(Arrows).count);
		// At count 0 the inventory table has no rows left, not a row holding 0.
		Assert.Empty(InventoryDB.inventoryDB._connection.Table<InventoryDB_Record>().ToList());

		InventoryDB.inventoryDB.AddItem(Hook, 2, false);
		Make().AddComponent<InventoryDB>();   // the next session opens the same file
		Assert.Equal(2, InventoryDB.inventoryDB.GetRecord(Hook).count);
	}

	[Fact]
	public void CraftListShowsWhatLevelAndWorkbenchesAllowAndReusesSlots()
	{
		var prefab = Make(false);
		prefab.AddComponent<CraftSlot>().image = prefab.AddComponent<Image>();
		InventoryDB.Instance.prefabSlotCraft = prefab;
		var root = Make().transform;
		var manager = Make(false).AddComponent<CraftManager>();
		// craftRoot is private and set by reflection, so the slots are created under the test's
		// own root.
		typeof(CraftManager).GetField("craftRoot", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, root);

		// With no workbench bits only the arrows are listed: the hook needs bit 1 and the plant
		// needs level 3.
		manager.CreatSlots();
		var first = root.GetChild(0).gameObject;
		Assert.Equal(new[] { Arrows }, Slots(root));

		// 1 | 2 is 3, which contains the hook's group bit 1.
		manager.enabledWorkbenches = 1 | 2;
		manager.CreatSlots();
		Assert.Equal(new[] { Arrows, Hook }, Slots(root));
		// The arrows' slot object is kept, not made again.
		Assert.Same(first, root.GetChild(0).gameObject);
	}

	static int[] Slots(Transform root)
	{
		return root.GetComponentsInChildren<CraftSlot>().Select(s => s.items[0].id).ToArray();
	}

	[Fact]
	public void ItemDataIsBuiltFromTheItemsOwnRows()
	{
		var hook = DataService.GetItemData(AllItems.FishingHook);
		Assert.Equal(new[] { (ItemTypes)2, (ItemTypes)3 }, hook.itemType);
		Assert.Equal(4f, DataService.GetItemData(Arrows).craftTime);
		var bow = new ItemData { id = 9, itemType = new[] { (ItemTypes)2 }, attackRange = 20 };
		// A round trip through ToDB and ToData keeps attackRange at 20.
		Assert.Equal(20f, bow.ToDB()[0].ToData(bow.ToDB()).attackRange);
	}

	[Fact]
	public void MissingXmlFileReadsAsAnEmptyList()
	{
		// The file was never written, so the read returns an empty list rather than failing.
		Assert.Empty(XmlSerial.ReadXml<List<BalanceManager.Resource>>(Application.persistentDataPath + "/_shop.xml"));
	}
}
