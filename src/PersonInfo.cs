/*
 * Serializable person record returned by the getPersonByAccountId and getPersonByExternalId
 * requests, covering identity, appearance, ban state, room and save time.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PersonInfo
{
    public string token;
    public int userId;
    public int gender;
    public string skincolor;
    public int accountId;
    public DateTime banBegin;
    public DateTime banEnd;
    public int isBan;
    public Int32 deviceId;
    public string lastIP;
    public int roomId;
    public string userName;
    public DateTime saveTime;
}
