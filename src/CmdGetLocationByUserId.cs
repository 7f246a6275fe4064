/*
 * Requests getLocationByUserId for one userId and reads each returned LocationObject's position
 * and rotation as Unity types; ProcessCommand returns true even when the reply fails to parse.
 */
using UnityEngine;

public class CmdGetLocationByUserId : CommandProcessor
{
    public int userId;
	
	public CmdGetLocationByUserId()
		: base()
	{

	}
	
	public override bool ProcessCommand(string str)
	{
		LocationView view = JsonUtility.FromJson<LocationView>(str);
		NetworkController nc = NetworkController.Instance;
		if (view != null)
		{
			foreach (LocationObject item in view.data)
			{
				Vector3 pos = new Vector3(item.posX, item.posY, item.posZ);
                // Unity's Quaternion constructor takes x, y, z, w, so W is passed last.
                Quaternion rotation = new Quaternion(item.quaternionX, item.quaternionY, item.quaternionZ, item.quaternionW);
			}
		}
		return true;
	}
	
	public CmdGetLocationByUserId Data(int userId)
	{
		CommandName = "getLocationByUserId";
        this.userId = userId;
		return this;
	}
}
