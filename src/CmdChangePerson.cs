using UnityEngine;

/// <summary>
/// Класс запроса и ответа на сервер
/// </summary>
[System.Serializable]
public class ChangePersonView
{
    public string cmd;
    public PersonInfo[] data = new PersonInfo[0];
}

/// <summary>
/// Класс, который отвечает за запрос и ответ на сервер об изменении информации об Игроке
/// Работает по аналогии с конструктором
/// </summary>
public class CmdChangePerson : CommandProcessor
{
    public int userId;
    public int gender;
    public string skincolor;
    public int accountId;
    public int isBan;
    public string deviceId;
    public string lastIP;
    public int roomId;
    public string userName;

    /// <summary>
    /// The loop body is empty, so the reply only counts as success if it parses.
    /// </summary>
    public override bool ProcessCommand(string str)
    {
        NetworkController NC = NetworkController.Instance;

        ChangePersonView view = JsonUtility.FromJson<ChangePersonView>(str);

        if (view != null)
        {
            foreach (PersonInfo person in view.data)
            {
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sends all profile fields at once; any string left null is sent as whatever the serializer
    /// makes of null.
    /// </summary>
    public CmdChangePerson Data(int userId, int gender, string skinColor, int accountId, int isBan, string deviceId, string lastIP, int roomId, string userName)
    {
        CommandName = "changePerson";
        this.userId = userId;
        this.gender = gender;
        this.skincolor = skinColor;
        this.accountId = accountId;
        this.isBan = isBan;
        this.deviceId = deviceId;
        this.lastIP = lastIP;
        this.roomId = roomId;
        this.userName = userName;
        return this;
    }
}
