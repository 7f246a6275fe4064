using System.Collections;
using System.IO;
using System.Linq;
using GALMEZA.Patterns;
using GameItems;
using UnityEngine;

/// <summary>
/// Opens the game's three databases and builds the craft panel's slots.
/// </summary>
public class InventoryDB : Singleton<InventoryDB>
{
    private const string inventoryDbName = "inventory.db";

    /// <summary>
    /// The item data rows of StreamingAssets/items.xml, in memory.
    /// </summary>
    public static DataService itemsDB { get; private set; }
    /// <summary>
    /// The craft recipes: the downloaded copy when there is one, else the shipped one.
    /// </summary>
    public static DataService new_craftDB { get; private set; }
    /// <summary>
    /// The player's items, kept under persistentDataPath.
    /// </summary>
    public static DataService inventoryDB { get; private set; }

    public GameObject prefabSlotCraft;
    public GameObject prefabSlotEquip;

    public override void Awake()
    {
        base.Awake();
        itemsDB = new DataService(":memory:", SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create);
        itemsDB._connection.CreateTable<ItemDataDB>();
        itemsDB._connection.InsertAll(BalanceManager.AllItemsData);

        // An empty download (a failed one) is replaced by the shipped copy, as BalanceManager falls
        // back to it; the server's recipes are written into this copy.
        string craftPath = Application.persistentDataPath + "/" + ContentManager.craftDbSaveName;
        var downloaded = new FileInfo(craftPath);
        if (!downloaded.Exists || downloaded.Length == 0)
            File.Copy(Application.streamingAssetsPath + "/" + ContentManager.craftDbSaveName, craftPath, true);
        new_craftDB = new DataService(craftPath, SQLiteOpenFlags.ReadWrite);

        inventoryDB = new DataService(Application.persistentDataPath + "/" + inventoryDbName, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create);
        inventoryDB._connection.CreateTable<InventoryDB_Record>();
    }

    /// <summary>
    /// Replaces the slots under root with one per item of the craft table that the player's level,
    /// the built workbenches (bit item_group) and the item type filter allow.
    /// </summary>
    public void CreatingCraftSlots<T>(Transform root, DataService db, GameObject slotPrefab, ItemTypes filter, BitArray workbenches, int playerLevel) where T : BaseSlot
    {
        RemovingSlots(root, true);
        var recipes = db._connection.Table<CraftRecord>().ToList().GroupBy(x => x.item_id);
        foreach (var recipe in recipes)
        {
            var record = recipe.First();
            if (record.player_level > playerLevel || !workbenches[record.item_group])
                continue;
            if (filter != ItemTypes.All && !DataService.GetItemData(record.item_id).CompareItemType(filter))
                continue;

            T slot = SmartPool.Instance.Spawn(slotPrefab, root, Vector3.one).GetComponent<T>();
            slot.InitializeSlot(record.item_id, 1);
            slot.SetActiveCountText(false);
        }
    }

    /// <summary>
    /// Replaces the slots under root with one EquipSlot per item the player holds.
    /// </summary>
    public void CreatingEquipSlots(Transform root)
    {
        RemovingSlots(root, true);
        foreach (var record in inventoryDB.GetTable<InventoryDB_Record>().ToList())
            SmartPool.Instance.Spawn(prefabSlotEquip, root, Vector3.one).GetComponent<EquipSlot>().InitializeSlot(record.id, record.count);
    }

    public void RemovingSlots(Transform root, bool despawn)
    {
        foreach (Transform child in root)
        {
            if (despawn)
                SmartPool.Instance.Despawn(child.gameObject);
            else
                Destroy(child.gameObject);
        }
    }
}
