using UnityEngine;

/// <summary>
/// Класс запроса и ответа на сервер информации о пересечении
/// </summary>
[System.Serializable]
public class DoHitInfo
{
    public long itemDataId;
    public int count;
    public int durability;
    public int placeId;
    public int slot;
    public int itemId;
    public int chestId;
    public int chestExtId;
    public long personId;
}

/// <summary>
/// Класс запроса и ответа на сервер
/// </summary>
[System.Serializable]
public class DoHitInfoView
{
    public string cmd;
    public DoHitInfo[] data = new DoHitInfo[0];
}
/// <summary>
/// Класс, который отвечает за запрос и ответ на сервер при скрещивании объектом, который влияет на характеристики Игрока
/// Работает по аналогии с конструктором
/// </summary>
public class CmdDoHit : CommandProcessor
{
    public string personToken;
    public string personDeviceId;

    public long objectId;


    /// <summary>
    /// Each hit is read and discarded; true only reports that the JSON parsed.
    /// </summary>
    public override bool ProcessCommand(string str)
    {
        NetworkController NC = NetworkController.Instance;

        DoHitInfoView view = JsonUtility.FromJson<DoHitInfoView>(str);

        if (view != null)
        {
            foreach (DoHitInfo hit in view.data)
            {
                DoHitInfo idata = hit;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sends only the object id along with the person credentials.
    /// </summary>
    public CmdDoHit Data(string token, string deviceId, long objectId)
    {
        CommandName = "doHit";
        personToken = token;
        personDeviceId = deviceId;
        this.objectId = objectId;
        return this;
    }
}
