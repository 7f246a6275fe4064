/*
 * Builds a changeAccount request from a device id, name and external id, then copies the account
 * id from the server's reply into the shared NetworkController account info.
 */
using UnityEngine;

[System.Serializable]
public class ChangeAccountView
{
    public string cmd;
    public ChangeAccountInfo[] data = new ChangeAccountInfo[0];
}

[System.Serializable]
public class ChangeAccountInfo
{
    public int accountId;
}

public class CmdChangeAccount : CommandProcessor
{
    public int accountId;
    public string deviceId;
    public string accountName;
    public string externalId;
    /// <summary>
    /// NonSerialized keeps this flag out of Unity serialization; it is true only while
    /// ProcessCommand runs.
    /// </summary>
    [System.NonSerialized]
    public bool locked;

    public override bool ProcessCommand(string str)
    {
        locked = true;
        NetworkController NC = NetworkController.Instance;
        ChangeAccountView view = JsonUtility.FromJson<ChangeAccountView>(str);
        if (view != null)
        {
            // With several entries the last accountId wins; an empty data array leaves the stored
            // id unchanged.
            foreach (ChangeAccountInfo i in view.data)
            {
                NC.AccountInfo.accountId = i.accountId;
            }
        }
        locked = false;
        // A reply that parses to null still returns true.
        return true;
    }

    public CmdChangeAccount Data(string deviceId, string userName, string externalId)
    {
        CommandName = "changeAccount";
        this.deviceId = deviceId;
        this.accountName = userName;
        this.externalId = externalId;
        return this;
    }
}
