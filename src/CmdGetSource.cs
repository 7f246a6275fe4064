/*
 * Fetches resource sources with getSource and converts each SourceInfo, with its SourceDropInfo
 * drops, into a BalanceManager.Resource holding HP, drop timing and a files list of
 * BalanceManager.Drops. The new list replaces NetworkController.SourceList and then
 * SourceListReady is raised, so pollers wait on the flag before reading.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SourceDropInfo
{
    /// <summary>
    /// Repeats the owning source's id and is not copied into Drops.
    /// </summary>
    public int sourceId;
    public string itemName;
    public int dropCnt;
    public float dropPercent;

}

[System.Serializable]
public class SourceInfo
{
    public int sourceId;
    public string sourceName;
    public string sourceType;
    public int sourceHp;
    public int sourceDropPeriod;
    public int sourceDropsPerObj;
    public SourceDropInfo[] sourceDrop;

}

[System.Serializable]
public class SourceInfoView
{
    public string cmd;
    public SourceInfo[] data = new SourceInfo[0];
}

public class CmdGetSource : CommandProcessor
{
    public string personToken;
    public string personDeviceId;

    public CmdGetSource()
        : base()
	{

	}
	
	public override bool ProcessCommand(string str)
	{
        NetworkController nc = NetworkController.Instance;
        SourceInfoView view = JsonUtility.FromJson<SourceInfoView>(str);
		if (view != null)
		{
            List<BalanceManager.Resource> sources = new List<BalanceManager.Resource>();
            
            foreach (SourceInfo item in view.data)
            {

                List<BalanceManager.Drops> drops = new List<BalanceManager.Drops>();

                // Drop counts already arrive as ints here, so no truncation happens, unlike the
                // shop mapping.
                foreach (SourceDropInfo drop in item.sourceDrop)
                {

                    BalanceManager.Drops sourceDrop = new BalanceManager.Drops {
                        Cnt = drop.dropCnt,
                        Item = drop.itemName,
                        Percent = drop.dropPercent
                    };
                    drops.Add(sourceDrop);
                }

                BalanceManager.Resource source = new BalanceManager.Resource {
                    DropPeriod = item.sourceDropPeriod,
                    DropsPerObj = item.sourceDropsPerObj,
                    HP = item.sourceHp,
                    Id = item.sourceId,
                    Name = item.sourceName,
                    Type = item.sourceType,
                    files = drops
                };
                sources.Add(source);
            }
            
            // A reply with no sources still replaces the list with an empty one and raises the
            // flag.
            nc.SourceList = sources;
            nc.SourceListReady = true;
			return true;
		}
		return false;		
	}
	
	public CmdGetSource Data(string token, string deviceId)
	{
		CommandName = "getSource";
        personToken = token;
        personDeviceId = deviceId;
		return this;
	}
}
