using UnityEngine;

/// <summary>
/// Класс запроса и ответа на сервер
/// </summary>
[System.Serializable]
public class ChangeHPView
{
    public string cmd;
    public ObjectInfo[] data = new ObjectInfo[0];
}

/// <summary>
/// Класс, который отвечает за запрос и ответ на сервер о изменении ХП
/// Работает по аналогии с конструктором
/// </summary>
public class CmdChangeHP : CommandProcessor
{
    public string personToken;
    public string personDeviceId;
    public float hp;
    public int objectType;
    public long objectID;

    /// <summary>
    /// Response entries are read but not stored; the result only reports whether the JSON parsed.
    /// </summary>
    public override bool ProcessCommand(string str)
    {
        NetworkController NC = NetworkController.Instance;

        ChangeHPView view = JsonUtility.FromJson<ChangeHPView>(str);

        if (view != null)
        {
            foreach (ObjectInfo person in view.data)
            {
                long id = person.objectID;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sets the fields that are sent as the request; CommandName chooses the server handler.
    /// </summary>
    public CmdChangeHP Data(string token, string deviceId, float hp, int objectType, long objectId)
    {
        CommandName = "changeHp";
        personToken = token;
        personDeviceId = deviceId;
        this.hp = hp;
        this.objectType = objectType;
        this.objectID = objectId;
        return this;
    }
}
