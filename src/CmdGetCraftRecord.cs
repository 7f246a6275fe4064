/*
 * Fetches craft recipes with getCraftRecord and turns each CraftItem from the reply into a
 * GameItems.CraftRecord, then publishes the new list on NetworkController and raises
 * CraftRecordReady. Callers send the request built by Data, pass the reply text to ProcessCommand,
 * then poll the flag.
 */
using UnityEngine;
using System.Collections.Generic;


[System.Serializable]
public class CraftItem
{
    public int craftId;
    public int item_id;
    public int res_id;
    public int res_count;
    public int player_level;
    public int item_group;
    public int group_level;
    public long dateUpdated;
    public int timer;
}

[System.Serializable]
public class CraftItemView
{
    public string cmd;
    public CraftItem[] data = new CraftItem[0];
}

public class CmdGetCraftRecord : CommandProcessor
{
    public string personToken;
    public string personDeviceId;

	public CmdGetCraftRecord() : base()
	{

	}
	
	public override bool ProcessCommand(string str)
	{
        NetworkController nc = NetworkController.Instance;
        CraftItemView view = JsonUtility.FromJson<CraftItemView>(str);
		if (view != null)
		{
            List<GameItems.CraftRecord> craftRecords = new List<GameItems.CraftRecord>();
            foreach (CraftItem item in view.data)
            {
                // craftId, dateUpdated and timer are not copied. The byte casts wrap without
                // checks, so an item_group of 300 becomes 44.
                GameItems.CraftRecord craftRecord = new GameItems.CraftRecord {
                    item_id = item.item_id,
                    res_id = item.res_id,
                    res_count = item.res_count,
                    player_level = item.player_level,
                    item_group = (byte)item.item_group,
                    group_level = (byte)item.group_level
                };

                craftRecords.Add(craftRecord);
                
                
            }
            // Clear empties the list object held before, so any other code still holding that
            // reference sees it empty rather than keeping the old records.
            nc.CraftRecords.Clear();
            nc.CraftRecords = craftRecords;
            // Raised after the list is assigned, so a reader that sees the flag also sees the new
            // list.
            nc.CraftRecordReady = true;
			return true;
		}
		return false;		
	}
	
	public CmdGetCraftRecord Data(string token, string deviceId)
	{
		CommandName = "getCraftRecord";
        personToken = token;
        personDeviceId = deviceId;
		return this;
	}
}
