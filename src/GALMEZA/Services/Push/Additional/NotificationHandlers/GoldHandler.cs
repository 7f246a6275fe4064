/*
 * Acts on remote notification payloads that grant gold or reset a stored running total.
 * HandleNotification runs both steps on every payload and returns true if either one acted. Gold
 * runs first, so a payload carrying both keys adds the gold, then deletes the total it has just
 * updated.
 */
using System;
using GALMEZA.Services.Push.Data;
using UnityEngine;

namespace GALMEZA.Services.Push.Additional.NotificationHandlers {
  public class GoldHandler : INotificationHandler {
    const string GOLD_DATA_KEY = "gold";
    const string CLEAR_DATA_KEY = "clr";
    const string PUSH_GOLD_PREFS = "gldfpsh";


    public bool HandleNotification(RemoteData data) {
      bool success = false;

      // A bitwise OR rather than || is used so that HandleClear still runs when HandleGold
      // succeeds.
      success |= HandleGold(data);
      success |= HandleClear(data);

      return success;
    }

    /// <summary>
    /// Each push gives its own amount; PUSH_GOLD_PREFS keeps the running total. For example,
    /// pushes of 100 then 50 store 150 and give 100 and 50.
    /// </summary>
    bool HandleGold(RemoteData data) {
      String goldString = GetValueFromData(data, GOLD_DATA_KEY);
      if (!string.IsNullOrEmpty(goldString)) {
        int pushGold;
        // Rejects text that is not numeric and negative numbers; zero passes and adds nothing.
        if (!int.TryParse(goldString, out pushGold) || pushGold < 0) {
          Debug.LogFormat("GOLD_HANDLER::Invalid gold value:{0} in notification", goldString);
          return false;
        }

        int addedGold;
        addedGold = PlayerPrefs.GetInt(PUSH_GOLD_PREFS, 0);
        // The sum is widened to long so the total stops at int.MaxValue instead of wrapping; for
        // example, 2147483600 plus 100 stores 2147483647.
        addedGold = (int)Math.Min((long)addedGold + pushGold, int.MaxValue);

        PlayerPrefs.SetInt(PUSH_GOLD_PREFS, addedGold);
          
        PlayerStats.CallAddGold(pushGold, false);
        Debug.LogFormat("GOLD_HANDLER::Gold cnt:{0} added via notification", pushGold);
        return true;
      }
      else {
        Debug.Log("GOLD_HANDLER::Not found gold key in notification");
        return false;
      }
    }

    bool HandleClear(RemoteData data) {
      String clearString = GetValueFromData(data, CLEAR_DATA_KEY);
      // Any non-empty value under the clear key triggers the reset; the value itself is not read.
      if (!string.IsNullOrEmpty(clearString)) {
        PlayerPrefs.DeleteKey(PUSH_GOLD_PREFS);
        
        Debug.Log("GOLD_HANDLER::Gold clear via notification");
        return true;
      }
      else {
        Debug.Log("GOLD_HANDLER::Not found clear key in notification");
        return false;
      }
    }

    string GetValueFromData(RemoteData data, string key) {
      string value = string.Empty;
      // When the key is missing, TryGetValue sets value to null, so callers get null rather than
      // the empty string. recievedData must not be null, which RemotePushListener checks before
      // calling.
      data.recievedData.TryGetValue(key, out value);
      return value;
    }

  }
}
