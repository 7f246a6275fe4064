/*
 * Requests getPersonByAccountId and logs every returned PersonInfo as a warning without storing
 * anything; ProcessCommand returns true even when the reply fails to parse.
 */
using UnityEngine;

[System.Serializable]
public class GetPersonByAccountIdView
{
	public string cmd;
	public PersonInfo[] data = new PersonInfo[0];
}

public class CmdGetPersonByAccountId : CommandProcessor 
{
	/// <summary>
	/// Held as a string here, although AccountInfo and PersonInfo use int account ids.
	/// </summary>
	public string accountId;
	
	public CmdGetPersonByAccountId()
		: base()
	{

	}
	
	public override bool ProcessCommand(string str)
	{
		GetPersonByAccountIdView view = JsonUtility.FromJson<GetPersonByAccountIdView>(str);
		NetworkController nc = NetworkController.Instance;
		if (view != null)
		{
			foreach (PersonInfo item in view.data)
			{
				Debug.LogWarning(item);
			}
		}
		return true;
	}
	
	public CmdGetPersonByAccountId Data(string accountId)
	{
		CommandName = "getPersonByAccountId";
		this.accountId = accountId;
		return this;
	}
}
