/*
 * Sends getItemParam with the person's token and device id and parses the reply into ItemParamInfo
 * entries; ProcessCommand returns true when a view parses and false otherwise, storing nothing.
 */
using UnityEngine;

[System.Serializable]
public class ItemParamInfo
{
    public int itemId;
    public string typeItem;
    public int hand;
    public int itemType;
    public int damageType;
    public int attackType;
    public int attackRange;
    public int damageScores;
    public float craftTime;
    public int targetLock;
    public int durability;
}

[System.Serializable]
public class ItemParamInfoView
{
    public string cmd;
    /// <summary>
    /// Starts as an empty array, so the loop runs zero times when no entries are filled.
    /// </summary>
    public ItemParamInfo[] data = new ItemParamInfo[0];
}

public class CmdGetItemParam : CommandProcessor
{
    public string personToken;
    public string personDeviceId;

	public CmdGetItemParam() : base()
	{

	}
	
	public override bool ProcessCommand(string str)
	{
        ItemParamInfoView view = JsonUtility.FromJson<ItemParamInfoView>(str);
		if (view != null)
		{
            foreach (ItemParamInfo item in view.data)
            {
                
            }
			return true;
		}
		return false;		
	}
	
	public CmdGetItemParam Data(string token, string deviceId)
	{
		CommandName = "getItemParam";
		personToken = token;
		personDeviceId = deviceId;
		return this;
	}
}
