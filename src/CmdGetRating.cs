/*
 * Requests a leaderboard with getRating and, once the reply parses, hands the whole view to the
 * virtual ProcessData hook, which does nothing here; Rating.CmdGetRatingSurvival overrides it to
 * forward view.data to a callback. A null parse returns false and skips the hook.
 */
using System;
using UnityEngine;

[Serializable]
public class GetRatingInfoView 
{
    public string cmd;
    public GetRatingInfo[] data = new GetRatingInfo[0];
}

[Serializable]
public class GetRatingInfo
{
    /// <summary>
    /// JsonUtility fills fields by exact name, so diviceUid must match the reply's key as spelled.
    /// </summary>
    public string diviceUid;
    public string userUid;
    public string userName;
    public string userCountry;    
    public int score;
    public int scoreType;
    public int level;
}

public class CmdGetRating : CommandProcessor
{
    public int ratingType;
    public string userUid = string.Empty;
    public string userName = string.Empty;


    public CmdGetRating() : base () { }
	
	public override bool ProcessCommand(string str)
	{
        GetRatingInfoView view = JsonUtility.FromJson<GetRatingInfoView>(str);
		NetworkController nc = NetworkController.Instance;
		if (view != null)
		{

            Debug.Log("###### CmdGetRating Sucsed::");
            // Runs only after a successful parse, so overrides can rely on view not being null.
            ProcessData(view);
			return true;
		}
		return false;
	}

    protected virtual void ProcessData(GetRatingInfoView view) {


    }
	
	/// <summary>
	/// Leaves userUid and userName as they were, empty unless set earlier.
	/// </summary>
	public CmdGetRating Data(int ratingType)
	{
		CommandName = "getRating";
		this.ratingType = ratingType;
		return this;
	}

    public CmdGetRating Data(int ratingType, string userUid, string userName)
    {
        CommandName = "getRating";
        this.ratingType = ratingType;
        this.userUid = userUid;
        this.userName = userName;
        return this;
    }    
}
