/*
 * Requests getRatingAll for a user and passes the parsed view to the callback given at
 * construction. Each entry of data holds its own results array of GetRatingInfo, whose length is
 * logged before the callback runs.
 */
using System;
using UnityEngine;

[Serializable]
public class GetRatingAllView
{
    public string cmd;
    public GetRatingAllResults[] data = new GetRatingAllResults[0];
}

[Serializable]
public class GetRatingAllResults
{
    public GetRatingInfo[] results;
}

public class CmdGetRatingAll : CommandProcessor
{
    public string userUid = string.Empty;
    public string userName = string.Empty;

    private Action<GetRatingAllView> onLoadDataCallback;

    public CmdGetRatingAll(Action<GetRatingAllView> onLoadDataCallback) : base () 
    { 
        this.onLoadDataCallback = onLoadDataCallback;
    }

    public override bool ProcessCommand(string str)
    {

        GetRatingAllView view = JsonUtility.FromJson<GetRatingAllView>(str);

		if (view != null)
		{
            GetRatingAllResults data;
            for (int i = 0, imax = view.data.Length; i < imax; ++i)
			{
                data = view.data[i];
                Debug.Log("###### CmdGetAllRatingAll data length : " + (data.results.Length));
			}

            // The callback runs only on a parsed reply; a failed parse returns false without
            // calling it. A null callback is skipped.
            if (onLoadDataCallback != null)
            {
                onLoadDataCallback(view);
            }

			return true;
		}
        return false;
    }

    public CmdGetRatingAll Data(string userUid, string userName)
    {
        CommandName = "getRatingAll";
        this.userUid = userUid;
        this.userName = userName;
        return this;
    }
}
