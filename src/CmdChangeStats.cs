using UnityEngine;

/// <summary>
/// Класс запроса и ответа на сервер об обновлении характеристик Игрока 
/// </summary>
[System.Serializable]
public class ChangeStatsInfo
{
    public long personId;
}

/// <summary>
/// Класс запроса и ответа на сервер
/// </summary>
[System.Serializable]
public class ChangeStatsInfoView
{
    public string cmd;
    public ChangeStatsInfo[] data = new ChangeStatsInfo[0];
}

/// <summary>
/// Класс, который отвечает за запрос и ответ на сервер об обновлении характеристик Игрока
/// Работает по аналогии с конструктором
/// </summary>
public class CmdChangeStats : CommandProcessor
{
    public string personToken;
    public string personDeviceId;

    public float health;
    public float eat;
    public float warm;
    public float water;
    public float personLevel;
    public float stamina;

    /// <summary>
    /// Response ids are read and discarded.
    /// </summary>
    public override bool ProcessCommand(string str)
    {
        NetworkController NC = NetworkController.Instance;

        ChangeStatsInfoView view = JsonUtility.FromJson<ChangeStatsInfoView>(str);

        if (view != null)
        {
            foreach (ChangeStatsInfo pstat in view.data)
            {
                long id = pstat.personId;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// personLevel comes from a static call rather than from the playerStats instance passed in.
    /// </summary>
    public CmdChangeStats Data(string token, string deviceId, PlayerStats playerStats)
    {
        CommandName = "changeStats";
        personToken = token;
        personDeviceId = deviceId;

        health = playerStats.health_Level;
        eat = playerStats.eat_Level;
        warm = playerStats.warm_Level;
        water = playerStats.water_Level;
        personLevel = PlayerStats.GetCurrentLevel();
        stamina = playerStats.stamina_Level;

        return this;
    }
}
