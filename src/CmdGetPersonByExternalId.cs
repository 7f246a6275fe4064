/*
 * Requests getPersonByExternalId and logs every returned PersonInfo as a warning; unlike the
 * account-id variant, a reply that does not parse returns false. No state is stored.
 */
using UnityEngine;

[System.Serializable]
public class GetPersonByExternalIdView
{
    public string cmd;
    public PersonInfo[] data = new PersonInfo[0];
}

public class CmdGetPersonByExternalId : CommandProcessor
{
    public string externalId;

    public CmdGetPersonByExternalId()
        : base()
    {

    }

    public override bool ProcessCommand(string str)
    {
        GetPersonByExternalIdView view = JsonUtility.FromJson<GetPersonByExternalIdView>(str);
        NetworkController nc = NetworkController.Instance;
        if (view != null)
        {
            foreach (PersonInfo item in view.data)
            {
                Debug.LogWarning(item);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sets only the command name and external id, returning this for chaining.
    /// </summary>
    public CmdGetPersonByExternalId Data(string externalId)
    {
        CommandName = "getPersonByExternalId";
        this.externalId = externalId;
        return this;
    }
}
