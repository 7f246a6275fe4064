/*
 * Shows ads through Appodeal and pays out rewards for finished rewarded videos. Start initializes
 * interstitial, rewarded and skippable video and registers this object as the rewarded-video
 * listener. Loading a scene listed in adsLevels asks for a skippable ad, limited by a static
 * cooldown. ShowRewardedVideo stores the reward index in the static rewartId before showing the
 * ad. The SDK's finish callback only raises a flag, and the next Update runs
 * expireanceList[rewartId]. In creative mode, Checkcreative applies rewards at once and no ad is
 * shown.
 */
using UnityEngine;

using GameItems;

using AppodealAds.Unity.Api;
using System.Collections.Generic;
using AppodealAds.Unity.Common;

public class AdvertiseService : MonoBehaviour, IRewardedVideoAdListener
{
	const string appKey = "YOUR_APPODEAL_APP_KEY";
	/// <summary>
	/// Index into expireanceList for the reward to pay out; it is set just before an ad is shown so
	/// the later finish callback knows which reward to give.
	/// </summary>
	public static  int rewartId = -1;
	public bool isTest;
	public bool precache;
	public bool dontDestoy;
	public static AdvertiseService Instance;
	/// <summary>
	/// Time.time of the last skippable-ad request that passed the cooldown; it is static, so every
	/// caller shares it.
	/// </summary>
	public static float timer;
	public static float adsCooldown = 10;
	/// <summary>
	/// Scene names that OnLevelWasLoaded compares with Application.loadedLevelName.
	/// </summary>
	string[] adsLevels = {"GameScene", "TutorialEvolve"};

	void Awake()
	{
		// The most recent Awake wins; earlier instances are overwritten without a check.
		Instance = this;
	}

	void Start () 
	{
		Initialize();
		Appodeal.setAutoCache(100000000, false);
	}

	void OnLevelWasLoaded(int level)
	{
		foreach(string levelName in adsLevels)
			if (levelName == Application.loadedLevelName)
				ShowSkipableAds();
	}

	void Initialize()
	{
		Appodeal.setTesting(isTest); 
		Appodeal.setLogging(true);
		Appodeal.confirm(Appodeal.SKIPPABLE_VIDEO);
		Appodeal.initialize (appKey, Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO | Appodeal.SKIPPABLE_VIDEO);
		Appodeal.setRewardedVideoCallbacks (this);
		if (precache)
			Appodeal.cache (Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO | Appodeal.SKIPPABLE_VIDEO);	
	}

	/// <summary>
	/// Reward actions indexed by rewartId: 0 only logs (ShowNonSkipableAds uses it), 1 adds 5 gold,
	/// 2 heals, 3 skips crafting, 4 adds the necessary items, and 5 resets stats and position and
	/// calls GameOver(false).
	/// </summary>
	List<System.Action> expireanceList = new List<System.Action>()
	{
	() => {Debug.Log("Null Reward");},
	()=>{Debug.Log("AddGold"); GameEvents.EventManager.Instance.AddGold(5);},
		() => { PlayerStats.instance.HealUp(); },
		() => { GameItems.CraftManager.instance.Skip(); },
		() => { GameItems.CraftManager.instance.AddNessesaryItems(); },
		() => { 
			PlayerStats.instance.SetDefaultStats();
			PlayerStats.instance.SetDefaultPosition();
			SaveController.instance.GameOver(false); 
		}
	};
	public static void ShowNonSkipableAds()
	{
		if (Appodeal.isLoaded(Appodeal.REWARDED_VIDEO))
		{
			rewartId = 0;
			Appodeal.show(Appodeal.REWARDED_VIDEO);
		}
	}

	public static bool ShowSkipableAds()
	{
		Debug.Log("Show SkipableAds");
		// Example: with timer 30 and cooldown 10, any call before Time.time 40 returns false
		// without showing anything.
		if (timer + adsCooldown > Time.time)
			return false;
		// The timer moves before the load check, so a request that finds no ad loaded still starts
		// a new cooldown.
		timer = Time.time;
		
		if (Appodeal.isLoaded(Appodeal.INTERSTITIAL | Appodeal.SKIPPABLE_VIDEO))
		{
			Appodeal.show(Appodeal.INTERSTITIAL | Appodeal.SKIPPABLE_VIDEO);
			Appodeal.show(Appodeal.INTERSTITIAL);
			Appodeal.show(Appodeal.INTERSTITIAL);
			return true;
		}
		return false;
	}

	public void RestorePlayer()
	{
	}

	/// <summary>
	/// Applies rewards 2 to 5 directly in creative mode, matching expireanceList, and returns true
	/// so the caller skips the ad; ids 0 and 1 give nothing there.
	/// </summary>
	bool Checkcreative(int id)
	{
		if (MySingleton.isCreative)
		{
			switch (id)
			{
			case 2:
				PlayerStats.instance.HealUp();
				break;

			case 3:
				GameItems.CraftManager.instance.Skip();
				break;

			case 4:
				GameItems.CraftManager.instance.AddNessesaryItems();
				break;

			case 5:
				PlayerStats.instance.SetDefaultStats();
				PlayerStats.instance.SetDefaultPosition();
				SaveController.instance.GameOver(false);
				break;
			}
		}
		return MySingleton.isCreative;
	}

	public void ShowRewardedVideo(int id)
	{
		if (Checkcreative(id))
			return;
		
		if (Appodeal.isLoaded(Appodeal.REWARDED_VIDEO))
		{
			rewartId = id;
			Appodeal.show(Appodeal.REWARDED_VIDEO);
			// The analytics event is sent when the ad is requested, not when it finishes.
			MySingleton.Instance.googleAnalytics.SendEvent("Default Category", "onRewardedVideoFinished " + rewartId, "RewardedAds", 1);
		}
		else
		{
			ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.RewardNotReady, ErrorDialog.ActionType.onlyCansel);
		}
	}

	public void onRewardedVideoLoaded(){
		
	}

	public void onRewardedVideoFailedToLoad(){
		
	}

	public void onRewardedVideoShown(){
		
	}

	/// <summary>
	/// Hands the reward from the SDK callback over to Update, so reward code runs inside Unity's
	/// frame loop.
	/// </summary>
	bool getReward = false;
	void Update()
	{
		if (getReward )
		{
			// Cleared before invoking, so an action that throws is not retried every frame.
			getReward = false;
			Debug.Log("expireanceList " + rewartId);
			Debug.Log(expireanceList[rewartId]);
			expireanceList[rewartId].Invoke();
		}	
	}

	public void onRewardedVideoFinished(int amount, string name){

		Debug.Log("onRewardedVideoFinished");
		// amount and name are ignored; the reward comes only from rewartId.
		getReward = true;
	}

	public void onRewardedVideoClosed(){
		Debug.Log("onRewardedVideoFinished");

	}
}
