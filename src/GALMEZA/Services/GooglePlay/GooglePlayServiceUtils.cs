/*
 * Checks whether Google Play services can be used on this device. On Android it gets the current
 * Unity activity and asks the GoogleApiAvailability singleton for a status code. It logs that code
 * as a GP_ConnectionResultCode and returns true only for SUCCESS. Any other platform returns false
 * without calling into Java.
 */
using UnityEngine;

namespace GALMEZA.Services.GooglePlay {
  public static class GooglePlayServiceUtils {

    public static bool IsServicesAvailable() {
      if (Application.platform == RuntimePlatform.Android) {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaClass googleApi = new AndroidJavaClass("com.google.android.gms.common.GoogleApiAvailability");

        AndroidJavaObject googleApiInstance = googleApi.CallStatic<AndroidJavaObject>("getInstance");

        int result = googleApiInstance.Call<int>("isGooglePlayServicesAvailable", activity);
        // The cast maps the Java integer onto the enum by value, so the log shows the member with
        // the same number.
        GP_ConnectionResultCode googlePlayResult = (GP_ConnectionResultCode)result;
        Debug.Log("PLAY_SERVICE_AVAILABLE_STATE::" + googlePlayResult.ToString());

        return googlePlayResult == GP_ConnectionResultCode.SUCCESS;
      }

      return false;
    }

  }
}
