using UnityEngine;

/// <summary>
/// Класс запроса и ответа на сервер
/// </summary>
[System.Serializable]
public class DeleteLocationInfo
{
    public long objectID;
}

/// <summary>
/// Класс запроса и ответа на сервер
/// </summary>
[System.Serializable]
public class DeleteLocationInfoView
{
    public string cmd;
    public DeleteLocationInfo[] data = new DeleteLocationInfo[0];
}
/// <summary>
/// Класс, который отвечает за запрос и ответ на сервер об удалении локации
/// Работает по аналогии с конструктором
/// </summary>
public class CmdDeleteLocation : CommandProcessor
{
    public string personToken;
    public string personDeviceId;
    public long objectID;

    /// <summary>
    /// Returns true whenever the JSON parses; the response object ids are ignored.
    /// </summary>
    public override bool ProcessCommand(string str)
    {
        NetworkController NC = NetworkController.Instance;

        DeleteLocationInfoView view = JsonUtility.FromJson<DeleteLocationInfoView>(str);
        if (view != null)
        {
            foreach (DeleteLocationInfo location in view.data)
            {
                long id = location.objectID;
            }
            return true;
        }
        return false;
    }

    public CmdDeleteLocation Data(string token, string deviceId, long objectID)
    {
        CommandName = "deleteLocation";
        personToken = token;
        personDeviceId = deviceId;
        this.objectID = objectID;
        return this;
    }

}
