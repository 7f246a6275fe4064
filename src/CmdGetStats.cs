/*
 * Requests getStats for the person and copies the returned survival levels into the PlayerStats
 * singleton, overwriting health, eat, warm, water and stamina; saveTime, personLevel and personId
 * are not applied.
 */
using UnityEngine;

[System.Serializable]
public class GetStatsInfo
{
    public float health;
    public float eat;
    public float warm;
    public float water;
    public long saveTime;
    public float personLevel;
    public float stamina;
    public long personId;
}

[System.Serializable]
public class GetStatsInfoView
{
    public string cmd;
    public GetStatsInfo[] data = new GetStatsInfo[0];
}

public class CmdGetStats : CommandProcessor
{
    public string personToken;
    public string personDeviceId;

	public CmdGetStats() : base()
	{

	}
	
	public override bool ProcessCommand(string str)
	{
        NetworkController nc = NetworkController.Instance;
        GetStatsInfoView view = JsonUtility.FromJson<GetStatsInfoView>(str);
		if (view != null)
		{
            foreach (GetStatsInfo item in view.data)
            {
                // With several entries each overwrites the one before, so the final entry's values
                // stay.
                PlayerStats ps = PlayerStats.instance;
                ps.health_Level = item.health;
                ps.eat_Level = item.eat;
                ps.warm_Level = item.warm;
                ps.water_Level = item.water;
                ps.stamina_Level = item.stamina;
            }
			// An empty data array leaves PlayerStats untouched yet still returns true.
			return true;
		}
		return false;		
	}
	
	public CmdGetStats Data(string token, string deviceId)
	{
		CommandName = "getStats";
		personToken = token;
		personDeviceId = deviceId;
		return this;
	}
}
