/*
 * Requests getLocationList with the person's credentials and hands the parsed LocationListItem
 * array straight to NetworkController.PopulateEnvironmentList; a null parse returns false without
 * calling it.
 */
using UnityEngine;

public class LocationListItemView
{
    public string cmd;
    /// <summary>
    /// Unlike the other view classes, data has no empty-array default.
    /// </summary>
    public LocationListItem[] data;
}

public class CmdGetLocationList : CommandProcessor
{
    public string personToken;
    public string personDeviceId;
	public CmdGetLocationList()
		: base()
	{

	}
	
	public override bool ProcessCommand(string str)
	{
        LocationListItemView view = JsonUtility.FromJson<LocationListItemView>(str);
        NetworkController nc = NetworkController.Instance;
        if (view != null)
        {
            nc.PopulateEnvironmentList(view.data);
            return true;
        }
		return false;		
	}
	
	public CmdGetLocationList Data(string persToken, string persDeviceId)
	{
		CommandName = "getLocationList";
        personToken = persToken;
        personDeviceId = persDeviceId;
		return this;
	}
}
