using System.Collections.Generic;
using GameItems;

/// <summary>
/// One SQLite database of the game: the item data, the craft recipes or the player's inventory
/// (see InventoryDB).
/// </summary>
public class DataService
{
    public SQLiteConnection _connection;

    public DataService(string databasePath, SQLiteOpenFlags flags)
    {
        _connection = new SQLiteConnection(databasePath, flags);
    }

    public static ItemData GetItemData(int id)
    {
        return BalanceManager.GetItemData(id);
    }

    public static ItemData GetItemData(AllItems item)
    {
        return GetItemData((int)item);
    }

    public IEnumerable<T> GetTable<T>() where T : new()
    {
        return _connection.Table<T>();
    }

    /// <summary>
    /// A missing item reads as a record of count 0.
    /// </summary>
    public InventoryDB_Record GetRecord(int id)
    {
        return _connection.Find<InventoryDB_Record>(id) ?? new InventoryDB_Record { id = id, name = DB_Core.IdToName(id), count = 0 };
    }

    /// <summary>
    /// With notify the item log shows the change. A negative count takes items away. In multiplayer
    /// the server is told the item's new count, as it checks and takes the ingredients of a craft.
    /// </summary>
    public void AddItem(int id, int count, bool notify)
    {
        var record = GetRecord(id);
        SetCount(record, record.count + count);
        if (MySingleton.isMultiplayer)
            NetworkController.Instance.ChangeItemData(new ItemData { id = id, count = record.count });
        if (notify)
            ItemsLogManager.instance.AddLog(id, count);
    }

    /// <summary>
    /// The drops are logged by their source, so nothing is notified here.
    /// </summary>
    public void AddItems<T>(Item[] items)
    {
        foreach (var item in items)
            AddItem(item.id, item.count, false);
    }

    public void RemoveItem(int id, int count)
    {
        AddItem(id, -count, false);
    }

    /// <summary>
    /// A record that reaches zero or less leaves the table.
    /// </summary>
    private void SetCount(InventoryDB_Record record, int count)
    {
        record.count = count;
        if (count > 0)
            _connection.InsertOrReplace(record);
        else
            _connection.Delete<InventoryDB_Record>(record.id);
    }
}
