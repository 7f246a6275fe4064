/*
 * Static lookups for game balance data. Item data comes from the InventoryDB table. Animal stats,
 * shop entries and item sources come from XML files, read from persistentDataPath first and from
 * streamingAssetsPath when that list is empty, then cached in static fields. The nested
 * serializable classes describe the XML shapes. Drops converts implicitly to Item, and the ToItems
 * extension methods use that conversion for whole arrays and lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using GameItems;
using GALMEZA.Patterns.Base;

public static class BalanceManager
{
    #region variations


    private static List<AnimalData_DB> _animalsXml;

    private static List<Resource> _shopBalance;
    private static List<Resource> _sourceBalance;

    #endregion




    /// <summary>
    /// Reads the whole table on every call and stops at the first row with the id; all rows sharing
    /// that id are passed to ToData. When nothing matches, it logs an error and returns null.
    /// </summary>
    public static GameItems.ItemData GetItemData(int id)
    {
        var itemDatas = InventoryDB.itemsDB.GetTable<GameItems.ItemDataDB>().ToList();
        foreach (var itemData in itemDatas)
        {
            if (itemData.id == id)
                return itemData.ToData(itemDatas.Where(x => x.id == id).ToArray());
        }

        Debug.LogError("itemdataDB table Doesnt contains item by id: " + id);
        return null;
    }

    /// <summary>
    /// Copies name, count and id from each record and sets rate to 1, so every item here counts as
    /// a certain drop.
    /// </summary>
    public static List<Item> ToItems(this List<GameItems.InventoryDB_Record> drops)
    {
        var items = new List<Item>();
        for (int i = 0; i < drops.Count; i++)
        {
            Item item = new Item();
            item.name = drops[i].name;
            item.count = drops[i].count;
            item.id = drops[i].id;
            item.rate = 1;

            items.Add(item);
        }

        return items;
    }

    public static AnimalData_DB GetAnimalData(int id)
    {

        // Read once and kept for later calls.
        if (_animalsXml == null)
            _animalsXml = XmlSerial.ReadXml<List<AnimalData_DB>>(Application.persistentDataPath + "/_animals.xml");

        
        // Checked on every call, so an empty cached list makes each lookup read the
        // streamingAssets copy again.
        if (_animalsXml.Count == 0)
            _animalsXml = XmlSerial.ReadXml<List<AnimalData_DB>>(Application.streamingAssetsPath + "/_animals.xml");

        // Linear scan; the first entry with a matching id wins.
        foreach (var animalData in _animalsXml)
        {
            if (id == animalData.id)
                return animalData;
        }
        
        
        Debug.LogError("Animal XML Doesnt contains animal by id: " + id);
        return null;

    }

    #region component

    [System.Serializable]
    public class DatabaseStuct
    {
        public string tableName = "test";
        public List<Fields> fields = new List<Fields>();

        public DatabaseStuct(string tablename)
        {
            tableName = tablename;
        }

        public DatabaseStuct() { }

    }

    [System.Serializable]
    public class Fields
    {
        public int id;
        public string name = "test";
        public int count = 1;

        public Fields()
        {

        }

        public override string ToString()
        {
            return string.Format("id = {0} , name = {1} ,count = {2}", id, name, count);
        }


    }

    /// <summary>
    /// A resource source: HP, drop period, drops per object, and the Drops it can yield, stored
    /// under files.
    /// </summary>
    [SerializeField]
    public class Resource
    {
        public int Id;
        public string Name = "name";
        public string Type = "Tree";
        public int HP = 100;
        public int DropPeriod = 20;
        public int DropsPerObj = 5;

        public List<Drops> files = new List<Drops>();
        public Resource()
        {

        }

        public override string ToString()
        {
            return string.Format("ID {0}, NAME {1}, HP {2}", Id, Name, HP);
        }


    }

    public class Drops
    {
        public int Cnt;
        public string Item = "Cane";
        public float Percent = 1;

        public Drops()
        {

        }
        /// <summary>
        /// Each element goes through the implicit Item conversion below.
        /// </summary>
        public static Item[] getItems(Drops[] drops)
        {
            Item[] items = new Item[drops.Length];

            for (int i = 0; i < drops.Length; i++)
            {
                items[i] = drops[i];
            }
            return items;
        }
        /// <summary>
        /// Example: Drops { Cnt 3, Item "Cane", Percent 0.5 } becomes an Item named "Cane" with
        /// count 3, rate 0.5 and the id NameToId gives for "Cane".
        /// </summary>
        public static implicit operator Item(Drops drops)
        {
            Item _item = new Item();
            _item.name = drops.Item;
            _item.count = drops.Cnt;
            _item.id = GameItems.DB_Core.NameToId(drops.Item);

            _item.rate = drops.Percent;
            return _item;
        }
    }

    /// <summary>
    /// Same element-by-element conversion as Drops.getItems, as an extension method.
    /// </summary>
    public static Item[] ToItems(this Drops[] drops)
    {
        var items = new Item[drops.Length];
        for (int i = 0; i < drops.Length; i++)
        {
            items[i] = drops[i];
        }
        return items;
    }

    /// <summary>
    /// List version of the array ToItems above.
    /// </summary>
    public static Item[] ToItems(this List<Drops> drops)
    {
        var items = new Item[drops.Count];
        for (int i = 0; i < drops.Count; i++)
        {
            items[i] = drops[i];
        }
        return items;
    }

    #endregion

    /// <summary>
    /// Loaded on first access: persistent file first, then streamingAssets. If both are empty, it
    /// logs a warning and returns null, and _shopBalance stays null, so the next access tries
    /// again.
    /// </summary>
    public static List<Resource> ShopBalance
    {
        get
        {
            if (_shopBalance != null)
            {
                return _shopBalance;
            }
            else
            {
                var xml = XmlSerial.ReadXml<List<Resource>>(Application.persistentDataPath + "/_shop.xml");
                if (xml.Count > 0)
                {
                    _shopBalance = xml;
                }
                else
                {
                    xml = XmlSerial.ReadXml<List<Resource>>(Application.streamingAssetsPath + "/_shop.xml");
                    if (xml.Count == 0)
                        Debug.LogWarning("ShopBalance not found");
                    else
                        _shopBalance = xml;
                }
                return _shopBalance;
            }
        }
        // Assignments are ignored unless MySingleton.isMultiplayer is set; otherwise the
        // file-based list stays.
        set
        {
            if(MySingleton.isMultiplayer)
                _shopBalance = value;
        }

    }

    /// <summary>
    /// Same loading and fallback as ShopBalance, but the file name has no extension.
    /// </summary>
    public static List<Resource> SourceBalance
    {
        get
        {
            if (_sourceBalance != null)
            {
                return _sourceBalance;
            }
            else
            {
                // Persistent copy first; an empty result falls through to streamingAssets.
                var xml = XmlSerial.ReadXml<List<Resource>>(Application.persistentDataPath + "/_ItemSources");
                if (xml.Count > 0)
                {
                    _sourceBalance = xml;
                }
                else
                {
                    xml = XmlSerial.ReadXml<List<Resource>>(Application.streamingAssetsPath + "/_ItemSources");
                    if (xml.Count == 0)
                        Debug.LogWarning("ItemSources not found");
                    else
                        _sourceBalance = xml;
                }
                return _sourceBalance;
            }
        }
        // Like ShopBalance, only multiplayer sessions can replace the list.
        set
        {
            if (MySingleton.isMultiplayer)
                _sourceBalance = value;
        }

    }

    /// <summary>
    /// Reads items.xml on every access without caching. Rows are grouped by id in the order each id
    /// first appears; for example, ids [3, 1, 3] come out as [3, 3, 1].
    /// </summary>
    public static List<ItemDataDB> AllItemsData
    {
        get
        {

            var allItemsDB = XmlSerial.ReadXml<List<ItemDataDB>>(Application.streamingAssetsPath + "/items.xml");

            var ids = allItemsDB.GroupBy(x => x.id).Select(x => x.Key).ToArray();
            var unic = new List<ItemDataDB>();
            foreach (var id in ids)
            {
                unic.AddRange(allItemsDB.Where(x => x.id == id).ToList());
            }

            return unic;
        }

    }

    /// <summary>
    /// Throws instead of returning null when no source has this Id.
    /// </summary>
    public static Resource GetItemRes(int sourceId)
    {
        var res = SourceBalance.FirstOrDefault(x => x.Id == sourceId);
        if (res == null)
            throw new System.Exception(string.Format("[Balance Manager] Cant find source with ID = " + sourceId));

        return res;
    }

    public static Resource GetItemRes(string sourceName)
    {
        // Spaces are removed before matching, so "Big Tree" looks for Name "BigTree"; null entries
        // are skipped, and a missing name throws.
        var str = new string(sourceName.Where(ch => ch != ' ').ToArray());
        var res = SourceBalance.FirstOrDefault(x => x != null && x.Name == str);
        if (res == null)
            throw new System.Exception(string.Format("[Balance Manager] Cant find source with NAME = " + str));
        return res;
    }


}
