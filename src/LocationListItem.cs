/*
 * Serializable saved-object record passed in bulk to NetworkController.PopulateEnvironmentList,
 * holding position, quaternion rotation, direction, type, id, animation and hp.
 */
using UnityEngine;

[System.Serializable]
public class LocationListItem
{
    public int locationId;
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
    public string saveTime;
    public int objectType;
    public long objectID;
    public string animationID;
    public float hp;
}
