using UnityEngine;

/// <summary>
/// Класс запроса и ответа на сервер
/// </summary>
[System.Serializable]
public class DeleteAllInfoView
{
    public string cmd;
    public DeleteAllInfo[] data = new DeleteAllInfo[0];
}

/// <summary>
/// Класс, который отвечает за запрос и ответ на сервер об удалении всех данных Игрока
/// Работает по аналогии с конструктором
/// </summary>
[System.Serializable]
public class DeleteAllInfo
{
    public long accountId;
}

public class CmdDeleteAll : CommandProcessor
{
    public string accountToken;

    /// <summary>
    /// Returns true whenever the JSON parses; account ids are not stored.
    /// </summary>
    public override bool ProcessCommand(string str)
    {
        NetworkController NC = NetworkController.Instance;

        DeleteAllInfoView view = JsonUtility.FromJson<DeleteAllInfoView>(str);

        if (view != null)
        {
            foreach (DeleteAllInfo info in view.data)
            {
                long id = info.accountId;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only the account token is sent; no device id is included.
    /// </summary>
    public CmdDeleteAll Data(string token)
    {
        CommandName = "deleteAll";
        accountToken = token;
        return this;
    }
}
