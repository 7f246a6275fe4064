using UnityEngine;
using GameItems;

/// <summary>
/// Класс запроса и ответа на сервер об изменении предмета
/// </summary>
[System.Serializable]
public class ChangeItemInfo
{
    public long itemDataId;
}

/// <summary>
/// Класс запроса и ответа на сервер
/// </summary>
[System.Serializable]
public class ChangeItemInfoView
{
    public string cmd;
    public ChangeItemInfo[] data = new ChangeItemInfo[0];
}

/// <summary>
/// Класс, который отвечает за запрос и ответ на сервер об изменении предмета
/// Работает по аналогии с конструктором
/// </summary>
public class CmdChangeItemData : CommandProcessor
{
    public string personToken;
    public string personDeviceId;

    public long itemDataId;
    public int count;
    public int durability;
    public int placeId;
    public int slot;
    public int itemId;
    public int chestId;
    public int chestExtId;

    /// <summary>
    /// Parses the reply and reports success, but keeps no returned ids.
    /// </summary>
    public override bool ProcessCommand(string str)
    {
        NetworkController NC = NetworkController.Instance;

        ChangeItemInfoView view = JsonUtility.FromJson<ChangeItemInfoView>(str);

        if (view != null)
        {
            foreach (ChangeItemInfo idata in view.data)
            {
                long id = idata.itemDataId;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sends only count and item id from itemData; every other field is sent as 0.
    /// </summary>
    public CmdChangeItemData Data(string token, string deviceId, ItemData itemData)
    {
        CommandName = "changeItemData";
        personToken = token;
        personDeviceId = deviceId;
        // An id of 0 is sent regardless of the item being changed.
        this.itemDataId = 0;
        this.count = itemData.count;
        this.durability = 0;
        this.placeId = 0;
        this.slot = 0;
        this.itemId = itemData.id;
        this.chestId = 0;
        this.chestExtId = 0;
        return this;
    }

}

/// <summary>
/// Класс запроса и ответа на сервер предметов
/// </summary>
[System.Serializable]
public class ChangeItemsInfo
{
    public long itemDataId;
}

/// <summary>
/// Класс запроса и ответа на сервер
/// </summary>
[System.Serializable]
public class ChangeItemsInfoView
{
    public string cmd;
    public ChangeItemsInfo[] data = new ChangeItemsInfo[0];
}

/// <summary>
/// Класс, который отвечает за запрос и ответ на сервер предметов
/// Работает по аналогии с конструктором
/// </summary>
public class CmdChangeItemsData : CommandProcessor
{
    public string personToken;
    public string personDeviceId;

    public ItemDataInfo[] itemDataList;

    /// <summary>
    /// Returns true whenever the JSON parses, regardless of which ids come back.
    /// </summary>
    public override bool ProcessCommand(string str)
    {
        ChangeItemsInfoView view = JsonUtility.FromJson<ChangeItemsInfoView>(str);

        if (view != null)
        {
            foreach (ChangeItemsInfo idata in view.data)
            {
                long id = idata.itemDataId;
            }
            return true;
        }
        return false;
    }



    /// <summary>
    /// Sends the caller's array reference, so changing it before the request is serialized changes
    /// what is sent.
    /// </summary>
    public CmdChangeItemsData Data(string token, string deviceId, ItemDataInfo[] items)
    {
        CommandName = "changeItemsData";
        personToken = token;
        personDeviceId = deviceId;
        itemDataList = items;
        return this;
    }

}
