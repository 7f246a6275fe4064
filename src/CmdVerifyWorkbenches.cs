/*
 * Sends verifyWorkbenches with the person's credentials and a workbench value, then writes the
 * workbenchesId from the reply to NetworkController.EnableWorkbenches and raises
 * WorkbenchesVerified.
 */
using UnityEngine;

[System.Serializable]
public class VerifyWorkbenchesInfo
{
    public int workbenchesId;
}

[System.Serializable]
public class VerifyWorkbenchesInfoView
{
    public string cmd;
    public VerifyWorkbenchesInfo[] data = new VerifyWorkbenchesInfo[0];
}

public class CmdVerifyWorkbenches : CommandProcessor
{
    public string personToken;
    public string personDeviceId;
    public int enableWorkbenches;

	public CmdVerifyWorkbenches() : base()
	{

	}
	
	public override bool ProcessCommand(string str)
	{
        NetworkController nc = NetworkController.Instance;
        VerifyWorkbenchesInfoView view = JsonUtility.FromJson<VerifyWorkbenchesInfoView>(str);
		if (view != null)
		{
            foreach (VerifyWorkbenchesInfo item in view.data)
            {
                // With several entries the last one wins.
                nc.EnableWorkbenches = item.workbenchesId;
                // Set inside the loop, so an empty data array returns true without raising the
                // flag.
                nc.WorkbenchesVerified = true;
            }
			return true;
		}
		return false;		
	}

    public CmdVerifyWorkbenches Data(string personToken, string personDeviceId, int enableWorkbenches)
	{
		CommandName = "verifyWorkbenches";
		this.personToken = personToken;
        this.personDeviceId = personDeviceId;
        this.enableWorkbenches = enableWorkbenches;
		return this;
	}
	

	
}
