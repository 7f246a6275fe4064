/*
 * Names the dropAllAccounts request and, on a parsed reply, raises NetworkController's
 * AccountsDroped flag for other code to poll; a null parse returns false and leaves the flag
 * alone.
 */
using UnityEngine;

public class CmdDropAllAccounts : CommandProcessor
{
	public CmdDropAllAccounts()
		: base()
	{

	}
	
	public override bool ProcessCommand(string str)
	{
        DropAllAccountsInfoView view = JsonUtility.FromJson<DropAllAccountsInfoView>(str);
        NetworkController nc = NetworkController.Instance;
		if (view != null)
		{
			foreach (DropAllAccountsInfo item in view.data)
			{
                long accountId = item.accountId;
			}
			nc.AccountsDroped = true;
			
            return true;
		}
		return false;		
	}
	
	public CmdDropAllAccounts Data()
	{
		CommandName = "dropAllAccounts";
		return this;
	}
}
