/*
 * Sends finishCraft with the person's token and device id, then parses the reply's item ids into
 * NetworkController: SkippedCraftItemId receives the id and CraftItemSkipped signals that the
 * reply arrived.
 */
using UnityEngine;

[System.Serializable]
public class FinishCraftInfo
{
    public int itemId;
}

[System.Serializable]
public class FinishCraftInfoView
{
    public string cmd;
    public FinishCraftInfo[] data = new FinishCraftInfo[0];
}

public class CmdFinishCraft : CommandProcessor
{
    public string personToken;
    public string personDeviceId;

	public CmdFinishCraft()
		: base()
	{

	}
	
	public override bool ProcessCommand(string str)
	{
        NetworkController nc = NetworkController.Instance;
        FinishCraftInfoView view = JsonUtility.FromJson<FinishCraftInfoView>(str);
		if (view != null)
		{
            foreach (FinishCraftInfo item in view.data)
            {
                
                // With several entries the last id wins.
                nc.SkippedCraftItemId = item.itemId;
                
            }
            // Raised for any parsed reply, including one with no entries.
            nc.CraftItemSkipped = true;
			return true;
		}
		return false;		
	}
	
	/// <summary>
	/// Fills CommandName and credentials and returns this so the call chains, e.g. new
	/// CmdFinishCraft().Data(t, d).
	/// </summary>
	public CmdFinishCraft Data(string token, string deviceId)
	{
		CommandName = "finishCraft";
        personToken = token;
        personDeviceId = deviceId;
		return this;
	}
}
