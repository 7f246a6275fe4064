using UnityEngine;

/// <summary>
/// Класс запроса и ответа на сервер
/// </summary>
[System.Serializable]
public class DropAllAccountsInfoView
{
    public string cmd;
    public DropAllAccountsInfo[] data = new DropAllAccountsInfo[0];
}

/// <summary>
/// Each reply entry carries a single account id.
/// </summary>
[System.Serializable]
public class DropAllAccountsInfo
{
    public long accountId;
}
