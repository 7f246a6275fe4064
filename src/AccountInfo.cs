/*
 * Serializable account record parsed from JSON, keeping ban times as strings and isBan as an int.
 */
using System;

[System.Serializable]
public class AccountInfo
{
    public int accountId;
    public string accountName;
    public string externalId;
    public int isBan;
    public string banBegin;
    public string banEnd;
    public float money;
    public string token;
}
