/*
 * Sends saveRating with a player's device and user ids, name, country and five score categories.
 * On a parsed reply it logs each returned accountId, raises NetworkController.RatingSaved and
 * calls the optional callback with true; on a failed parse the callback gets false instead.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SaveRatingInfoView
{
    public string cmd;
    public SaveRatingInfo[] data = new SaveRatingInfo[0];
}

[System.Serializable]
public class SaveRatingInfo
{
    public int accountId;
}

public class CmdSaveRating : CommandProcessor
{
    public string deviceUid;
    public string userUid;
    public string userName;
    public string userCountry;
    public int scoreVip;
    public int scoreSurvival;
    public int scoreHunting;
    public int scoreResource;
    public int scoreSaviour;

    /// <summary>
    /// May be null; the constructor's default argument leaves it so and both callback calls check
    /// first.
    /// </summary>
    public Action<bool> onSuccessCallback;

    public CmdSaveRating(Action<bool> onResultCallback = null) : base()
	{
        this.onSuccessCallback = onResultCallback;
	}
	
	public override bool ProcessCommand(string str)
	{
        SaveRatingInfoView view = JsonUtility.FromJson<SaveRatingInfoView>(str);
		NetworkController nc = NetworkController.Instance;
		if (view != null)
		{
			foreach (SaveRatingInfo item in view.data)
			{
                int accountId = item.accountId;
                Debug.Log("###### CmdSaveRating accountId : " + accountId);
			}
			// Set before the callback so code run by it already sees RatingSaved.
			nc.RatingSaved = true;

            if (onSuccessCallback != null)
            {
                onSuccessCallback(true);
            }

			return true;
		}

        if (onSuccessCallback != null)
        {
            onSuccessCallback(false);
        }

		return false;		
	}

    public CmdSaveRating Data(string deviceUid, string userUid, string userName, string userCountry, int scoreVip, int scoreSurvival, int scoreHunting, int scoreResources, int scoreSaviour)
    {
		CommandName = "saveRating";
        this.deviceUid = deviceUid;
        this.userUid = userUid;
        this.userName = userName;
        this.userCountry = userCountry;
        this.scoreVip = scoreVip;
        this.scoreSurvival = scoreSurvival;
        this.scoreHunting = scoreHunting;
        // The parameter scoreResources fills the field scoreResource.
        this.scoreResource = scoreResources;
        this.scoreSaviour = scoreSaviour;
		return this;
    }
}
