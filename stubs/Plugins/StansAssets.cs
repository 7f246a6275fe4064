// Stand-in of Stan's Assets plugins (Android Native, Google Analytics): no Google Play, GCM or analytics service here; calls keep their state and log, local notifications are kept as scheduled.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SA.Common.Pattern
{
	public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		static T instance;
		public static T Instance
		{
			get
			{
				if (instance != null) return instance;
				instance = FindObjectOfType<T>();
				if (instance == null)
				{
					var go = new GameObject(typeof(T).Name);
					instance = go.AddComponent<T>();
					DontDestroyOnLoad(go);
				}
				return instance;
			}
		}
	}
}

namespace SA.Analytics.Google
{
	public record EventHit(string Category, string Action, string Label, int Value, bool InteractionHit);

	public class GoogleAnalyticsClient
	{
		readonly List<EventHit> hits = new List<EventHit>();
		public IReadOnlyList<EventHit> Hits { get { return hits; } }
		public void SendEventHit(string category, string action, string label, int value, bool interactionHit)
		{
			var hit = new EventHit(category, action, label, value, interactionHit);
			hits.Add(hit);
			Debug.Log("Google Analytics: " + hit);
		}
	}

	public static class Manager
	{
		public static GoogleAnalyticsClient Client { get; } = new GoogleAnalyticsClient();
	}
}

public enum GP_ConnectionResultCode
{
	SUCCESS = 0, SERVICE_MISSING = 1, SERVICE_VERSION_UPDATE_REQUIRED = 2, SERVICE_DISABLED = 3, SIGN_IN_REQUIRED = 4,
	INVALID_ACCOUNT = 5, RESOLUTION_REQUIRED = 6, NETWORK_ERROR = 7, INTERNAL_ERROR = 8, SERVICE_INVALID = 9
}

public class GP_GCM_RegistrationResult
{
	public string Message { get; }
	public string RegistrationDeviceId { get; }
	public bool IsSucceeded { get; }
	public GP_GCM_RegistrationResult(string message, string registrationDeviceId, bool isSucceeded)
	{
		Message = message; RegistrationDeviceId = registrationDeviceId; IsSucceeded = isSucceeded;
	}
}

public class GP_Snapshot
{
	public byte[] bytes { get; }
	public GP_Snapshot(byte[] bytes) { this.bytes = bytes; }
}

public class GP_SpanshotLoadResult
{
	public bool IsSucceeded { get; }
	public GP_Snapshot Snapshot { get; }
	public GP_SpanshotLoadResult(bool isSucceeded, GP_Snapshot snapshot) { IsSucceeded = isSucceeded; Snapshot = snapshot; }
}

public class GooglePlayConnection : SA.Common.Pattern.Singleton<GooglePlayConnection>
{
	public bool IsConnected { get; set; }
}

public record LocalNotification(int Id, string Title, string Message, int Seconds);

// The device's notification scheduler: scheduled notifications are kept (and logged) until cancelled.
public class AndroidNotificationManager : SA.Common.Pattern.Singleton<AndroidNotificationManager>
{
	readonly List<LocalNotification> scheduled = new List<LocalNotification>();
	int lastId;
	public string lastToast { get; private set; }
	public IReadOnlyList<LocalNotification> Scheduled { get { return scheduled; } }
	public void ShowToastNotification(string text) { lastToast = text; Debug.Log("Toast: " + text); }

	/// <summary>
	/// The seconds are only stored: a notification never fires and never leaves Scheduled on its
	/// own, only through CancelAllLocalNotifications; ids count up from 1.
	/// </summary>
	public int ScheduleLocalNotification(string title, string message, int seconds)
	{
		var notification = new LocalNotification(++lastId, title, message, seconds);
		scheduled.Add(notification);
		Debug.Log("Local notification scheduled: " + notification);
		return notification.Id;
	}

	public void CancelAllLocalNotifications()
	{
		Debug.Log("Local notifications cancelled: " + scheduled.Count);
		scheduled.Clear();
	}
}

public class GoogleCloudMessageService : SA.Common.Pattern.Singleton<GoogleCloudMessageService>
{
	public static event Action<string> ActionCouldMessageLoaded;
	public static event Action<GP_GCM_RegistrationResult> ActionCMDRegistrationResult;
	/// <summary>
	/// Nothing in this stub raises ActionGCMPushReceived or ActionGCMPushLaunched.
	/// </summary>
	public static event Action<string, Dictionary<string, object>> ActionGCMPushReceived;
	public static event Action<string, Dictionary<string, object>> ActionGCMPushLaunched;

	string storedMessage;
	public string lastMessage { get; private set; }

	public void Init() { Debug.Log("GCM: init"); }

	// The plugin's spelling. The result comes a frame later, as from a service, so callers that subscribe after the call hear it.
	public void RgisterDevice() { StartCoroutine(RegistrationResult()); }
	/// <summary>
	/// Always reports failure with a null device id.
	/// </summary>
	IEnumerator RegistrationResult()
	{
		yield return null;
		ActionCMDRegistrationResult?.Invoke(new GP_GCM_RegistrationResult("no registration service in this build", null, false));
	}

	/// <summary>
	/// PutMessage stands for a message the device received; LoadLastMessage raises
	/// ActionCouldMessageLoaded at once with it, or with null when none was put.
	/// </summary>
	public void PutMessage(string message) { storedMessage = message; }
	public void LoadLastMessage() { lastMessage = storedMessage; ActionCouldMessageLoaded?.Invoke(lastMessage); }
	public void RemoveLastMessageInfo() { storedMessage = null; lastMessage = null; }
}
