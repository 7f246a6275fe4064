/*
 * Serializable position records: LocationObject is the entry type of LocationView replies, while
 * Location and LocationByUserId share its pose fields, the latter adding start and end times and a
 * processing time string.
 */
using UnityEngine;

[System.Serializable]
public class LocationObject
{
    public int objectType;
    public int objectId;
    public int userId;
    public float posX;
    public float posY;
    public float posZ;
    public float quaternionW;
    public float quaternionX;
    public float quaternionY;
    public float quaternionZ;
    /// <summary>
    /// A float here, while LocationListItem holds animationID as a string.
    /// </summary>
    public float animationID;
    public int locationId;
    public string saveTime;
	
}


[System.Serializable]
public class Location
{
    public int userId;
    public float posX;
    public float posY;
    public float posZ;
    public float quaternionW;
    public float quaternionX;
    public float quaternionY;
    public float quaternionZ;
    public float animationID;
}

[System.Serializable]
public class LocationByUserId
{
    public int userId;
    public float posX;
    public float posY;
    public float posZ;
    public float quaternionW;
    public float quaternionX;
    public float quaternionY;
    public float quaternionZ;
    public float animationID;
    public long startTime;
    public long endTime;
    public string processTime;
}
