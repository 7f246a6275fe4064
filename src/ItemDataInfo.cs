/*
 * Serializable record of one item instance, as returned in endCraft replies.
 */
using UnityEngine;

[System.Serializable]
public class ItemDataInfo
{
    public long itemDataId;
    public int count;
    public int durability;
    public int placeId;
    public int slot;
    public int itemId;
    public int chestId;
    public int chestExtId;
}
