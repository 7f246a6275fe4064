/*
 * Sends verifyCraftIngridients with the person's credentials, a craft id, a multiplier and a
 * workbench value, then parses the reply into VerifyCraftIngridientsInfo entries. ProcessCommand
 * reports only whether a view parsed; no shared state changes.
 */
using UnityEngine;

[System.Serializable]
public class VerifyCraftIngridientsInfo
{
    public int craftIngridientsId;
}

[System.Serializable]
public class VerifyCraftIngridientsInfoView
{
    public string cmd;
    public VerifyCraftIngridientsInfo[] data = new VerifyCraftIngridientsInfo[0];
}

public class CmdVerifyCraftIngridients : CommandProcessor
{
    public string personToken;
    public string personDeviceId;
    public int craftId;
    public int multi;
    public int enableWorkbenches;

	public CmdVerifyCraftIngridients() : base()
	{

	}
	
	public override bool ProcessCommand(string str)
	{
        NetworkController nc = NetworkController.Instance;
        VerifyCraftIngridientsInfoView view = JsonUtility.FromJson<VerifyCraftIngridientsInfoView>(str);
		if (view != null)
		{
            foreach (VerifyCraftIngridientsInfo item in view.data)
            {
                int verifyId = item.craftIngridientsId;
            }
			return true;
		}
		return false;		
	}
	
	/// <summary>
	/// Stores all five values and returns this, so a call reads new
	/// CmdVerifyCraftIngridients().Data(t, d, id, m, w).
	/// </summary>
	public CmdVerifyCraftIngridients Data(string personToken, string personDeviceId, int craftId, int multi, int enableWorkbenches)
	{
		CommandName = "verifyCraftIngridients";
        this.personToken = personToken;
		this.personDeviceId = personDeviceId;
        this.craftId = craftId;
        this.multi = multi;
        this.enableWorkbenches = enableWorkbenches;
		return this;
	}
}
