/*
 * Asks lastCraft for the person's unfinished craft and writes its item id, count, total time and
 * elapsed time onto NetworkController; ReadyToContinueLastCraft is raised only when a nonzero item
 * id is reported.
 */
using UnityEngine;

[System.Serializable]
public class LastCraftInfo
{
    public int itemId;
    public int count;
    public int craftTime;
    public int curTime;
}

[System.Serializable]
public class LastCraftInfoView
{
    public string cmd;
    public LastCraftInfo[] data = new LastCraftInfo[0];
}

public class CmdLastCraft : CommandProcessor
{
    public string personToken;
    public string personDeviceId;

	public CmdLastCraft() : base()
	{

	}
	
	public override bool ProcessCommand(string str)
	{
        NetworkController nc = NetworkController.Instance;
        LastCraftInfoView view = JsonUtility.FromJson<LastCraftInfoView>(str);
		if (view != null)
		{
            foreach (LastCraftInfo item in view.data)
            {
                nc.CraftItemId = item.itemId;
                nc.CraftMultipier = item.count;
                nc.CraftTime = item.craftTime;
                // curTime is scaled by 0.001, e.g. 2500 becomes 2.5, while craftTime is stored as
                // received.
                nc.CurrentCraftTime = item.curTime * 0.001f;
                // An itemId of 0 leaves the flag as it was, since it is never reset to false here.
                if (item.itemId != 0)
                {
                    nc.ReadyToContinueLastCraft = true;
                }
            }
			return true;
		}
		return false;
	}
	
	public CmdLastCraft Data(string token, string deviceId)
	{
		CommandName = "lastCraft";
        personToken = token;
        personDeviceId = deviceId;
		return this;
	}
}
