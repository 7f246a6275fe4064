/*
 * Sends the player's position, rotation, direction and animation id as separate floats and a
 * string under the changePersonLocation command; the reply is parsed only to decide the return
 * value.
 */
using UnityEngine;


public class ChangePersonLocationView
{
    public string cmd;
    /// <summary>
    /// Unlike the other views this array has no default, so it stays null when the reply omits it.
    /// </summary>
    public ChangePersonLocation[] data;
}

public class ChangePersonLocation
{
   public int locationId;
}

public class CmdChangePersonLocation : CommandProcessor
{
    public string personToken;
    public string personDeviceId;
    public float posX;
    public float posY;
    public float posZ;
    public float quaternionW;
    public float quaternionX;
    public float quaternionY;
    public float quaternionZ;
    public float dirX;
    public float dirY;
    public float dirZ;
    public string animationID;

    public override bool ProcessCommand(string str)
    {       
        ChangePersonLocationView view = JsonUtility.FromJson<ChangePersonLocationView>(str);
        NetworkController NC = NetworkController.Instance;
        if (view != null)
        {
            // Guards the loop against that null array; a reply with no data still returns true.
            if (view.data != null)
            {
                foreach (ChangePersonLocation location in view.data)
                {
                    int id = location.locationId;
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Takes the quaternion and direction already split into components, in w, x, y, z and x, y, z
    /// order, and returns this for chaining.
    /// </summary>
    public CmdChangePersonLocation Data(string personToken, string personDeviceId, float posx, float posy, float posz, float quaternionW, float quaternionX,
        float quaternionY, float quaternionZ, float dirX, float dirY, float dirZ, string animationID)
    {
        CommandName = "changePersonLocation";
        this.personToken = personToken;
        this.personDeviceId = personDeviceId;
        posX = posx;
        posY = posy;
        posZ = posz;
        this.quaternionW = quaternionW;
        this.quaternionX = quaternionX;
        this.quaternionY = quaternionY;
        this.quaternionZ = quaternionZ;
        this.dirX = dirX;
        this.dirY = dirY;
        this.dirZ = dirZ;
        this.animationID = animationID;
        return this;
    }
}
