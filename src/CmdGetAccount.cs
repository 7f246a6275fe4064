/*
 * Requests getAccount by external id and logs the accountId of each returned record as a warning;
 * nothing is stored.
 */
using UnityEngine;

[System.Serializable]
public class GetAccountView
{
	public string cmd;
	public AccountInfo[] data = new AccountInfo[0];
}

public class CmdGetAccount : CommandProcessor 
{
	public int accountId;
	public string deviceId;
	public string accountName;
    public string externalId;
	
	public CmdGetAccount()
		: base()
	{

	}
	
	/// <summary>
	/// Returns true whether or not the reply parsed.
	/// </summary>
	public override bool ProcessCommand(string str)
	{
		GetAccountView view = JsonUtility.FromJson<GetAccountView>(str);
		NetworkController nc = NetworkController.Instance;
		if (view != null)
		{
			foreach (AccountInfo item in view.data)
			{
				Debug.LogWarning(item.accountId);
			}
		}
		
        return true;
	}
	
	/// <summary>
	/// Only externalId is filled; accountId, deviceId and accountName keep their defaults of 0 or
	/// null.
	/// </summary>
	public CmdGetAccount Data(string externalId)
	{
		CommandName = "getAccount";
		this.externalId = externalId;
		return this;
	}
}
