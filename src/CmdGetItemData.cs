/*
 * Asks getItemData for one stored item, identified by a long itemDataId plus the person's token
 * and device id, and parses the reply into GetItemDataInfo entries. ProcessCommand reports only
 * whether parsing produced a view; no NetworkController state changes.
 */
using UnityEngine;

/// <summary>
/// Same fields as ItemDataInfo, declared separately for this reply.
/// </summary>
[System.Serializable]
public class GetItemDataInfo
{
    public long itemDataId;
    public int count;
    public int durability;
    public int placeId;
    public int slot;
    public int itemId;
    public int chestId;
    public int chestExtId;
}

[System.Serializable]
public class GetItemDataInfoView
{
    public string cmd;
    public GetItemDataInfo[] data = new GetItemDataInfo[0];
}

public class CmdGetItemData : CommandProcessor
{
    public string personToken;
    public string personDeviceId;
    public long itemDataId;

	public CmdGetItemData() : base()
	{

	}
	
	public override bool ProcessCommand(string str)
	{
        NetworkController nc = NetworkController.Instance;
        GetItemDataInfoView view = JsonUtility.FromJson<GetItemDataInfoView>(str);
		if (view != null)
		{
            foreach (GetItemDataInfo item in view.data)
            {

                // Only itemId and count come from the reply: count goes to stackCount while the
                // ItemData count is 0, the type is fixed to Plant and the other stats are zero or
                // Null.
                GameItems.ItemData tempItem = new GameItems.ItemData {
                    id = item.itemId,
                    _typeItem = GameItems.AllItems.Plant,
                    attackRange = 0,
                    attackType = GameItems.WeaponType.Null,
                    count = 0,
                    craftTime = 0,
                    damageScores = 0,
                    damageType = GameItems.DamageType.Null,
                    eatScores = 0,
                    equip = GameItems.EquipReference.Weapon,
                    healthScores = 0,
                    stackCount = item.count,
                    waterScores = 0
                };
                
                
            }
			return true;
		}
		return false;		
	}
	
	/// <summary>
	/// Stores all three values and returns this for chaining.
	/// </summary>
	public CmdGetItemData Data(string token, string deviceId, long itemDataId)
	{
		CommandName = "getItemData";
        personToken = token;
        personDeviceId = deviceId;
        this.itemDataId = itemDataId;
		return this;
	}
}
