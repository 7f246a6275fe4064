/*
 * Requests getLocationByUserIdAndTime for a user from a given time, logging the raw reply as a
 * warning before parsing; parsed entries are not stored and true is returned in every case.
 */
using UnityEngine;

/// <summary>
/// Wraps LocationObject entries and is also the reply type of CmdGetLocationByUserId.
/// </summary>
[System.Serializable]
public class LocationView
{
    public string cmd;
    public LocationObject[] data = new LocationObject[0];
}

public class CmdGetLocationByUserIdAndTime : CommandProcessor
{
    public int userId;
    public string fromTime;
	
	public CmdGetLocationByUserIdAndTime()
		: base()
	{

	}
	
	public override bool ProcessCommand(string str)
	{
        Debug.LogWarning("cmdgetLocationByUserId: " + str);
		LocationView view = JsonUtility.FromJson<LocationView>(str);
		NetworkController nc = NetworkController.Instance;
		if (view != null)
		{
			foreach (LocationObject item in view.data)
			{

			}
		}
		return true;
	}
	
	public CmdGetLocationByUserIdAndTime Data(int userId, string fromTime)
	{
		CommandName = "getLocationByUserIdAndTime";
        this.userId = userId;
        this.fromTime = fromTime;
		return this;
	}
}
