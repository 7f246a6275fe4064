using UnityEngine;

/// <summary>
/// Класс запроса и ответа на сервер
/// </summary>
[System.Serializable]
public class DeleteItemDataInfo
{
    public long itemDataId;
}

/// <summary>
/// Класс запроса и ответа на сервер
/// </summary>
[System.Serializable]
public class DeleteItemDataInfoView
{
    public string cmd;
    public DeleteItemDataInfo[] data = new DeleteItemDataInfo[0];
}

/// <summary>
/// Класс, который отвечает за запрос и ответ на сервер об удалении предмета
/// Работает по аналогии с конструктором
/// </summary>
public class CmdDeleteItemData : CommandProcessor
{
    public string personToken;
    public string personDeviceId;
    public long itemDataId;

    /// <summary>
    /// Returns true whenever the JSON parses; deleted ids are not stored.
    /// </summary>
    public override bool ProcessCommand(string str)
    {
        NetworkController NC = NetworkController.Instance;

        DeleteItemDataInfoView view = JsonUtility.FromJson<DeleteItemDataInfoView>(str);

        if (view != null)
        {
            foreach (DeleteItemDataInfo idata in view.data)
            {
                long id = idata.itemDataId;
            }
            return true;
        }
        return false;
    }

    public CmdDeleteItemData Data(string token, string deviceId, long itemDataId)
    {
        CommandName = "deleteItemData";
        personToken = token;
        personDeviceId = deviceId;
        this.itemDataId = itemDataId;
        return this;
    }
}
