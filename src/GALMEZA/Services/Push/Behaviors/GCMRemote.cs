/*
 * Receives Google Cloud Messaging messages through GoogleCloudMessageService and passes them on as
 * RemoteData. The constructor initialises the service, registers the device, subscribes to its
 * events and asks once for the last stored message. Later LoadMessage calls ask again. A loaded
 * message is parsed from comma-separated key=value text and handed to the callback, and then the
 * service is told to remove it. Received or launched pushes are only logged.
 */
using System;
using System.Collections.Generic;
using GALMEZA.Services.Push.Data;
using UnityEngine;

namespace GALMEZA.Services.Push.Behaviors {
  public sealed class GCMRemote : IDisposable, IRemotePushService {
    private const string GCM_DEBUG_TITLE = "GCM_REMOTE::";
    private OnMessageRecievedDelegate _recivedCallback;

    private List<string> _ignore;

    public GCMRemote(OnMessageRecievedDelegate recievedCallback) {
      // Any parsed key that contains one of these substrings is left out of the payload, for
      // example gcm.notification.title or collapse_key.
      _ignore = new List<string> { "gcm", "from", "google", "android", "collapse_key" };
      _recivedCallback = recievedCallback;
      GoogleCloudMessageService.Instance.Init();

      GoogleCloudMessageService.Instance.RgisterDevice();
        
      GoogleCloudMessageService.ActionCouldMessageLoaded += OnMessageLoaded;
      GoogleCloudMessageService.ActionCMDRegistrationResult += OnRegistrationResult;
      GoogleCloudMessageService.ActionGCMPushReceived += OnPushRecieved;
      GoogleCloudMessageService.ActionGCMPushLaunched += OnPushRecieved;

      LoadMessage();
    }

    public void LoadMessage() {
              
      
      GoogleCloudMessageService.Instance.LoadLastMessage();
    }

    void OnPushRecieved(string message, Dictionary<string, object> data) {
      Debug.Log(GCM_DEBUG_TITLE + message);

      foreach (KeyValuePair<string, object> k in data) {
        Debug.Log(GCM_DEBUG_TITLE + "key:" + k.Key + " value:" + k.Value.ToString());
      }
    }

    void OnMessageLoaded(string lastMessage) {
      if (string.IsNullOrEmpty(lastMessage))
        return;

      // Logs the service's stored lastMessage rather than the parameter.
      Debug.Log(GoogleCloudMessageService.Instance.lastMessage);

      if (_recivedCallback != null)
        _recivedCallback(HandleMessage(lastMessage));
          
      GoogleCloudMessageService.Instance.RemoveLastMessageInfo();
      
    }

    void OnRegistrationResult(GP_GCM_RegistrationResult result) {
      Debug.LogFormat("GCM_REMOTE::On registration result.msg:{0},id:{1}", result.Message, result.RegistrationDeviceId);
    }

    public void Dispose() {            
      GoogleCloudMessageService.ActionCouldMessageLoaded -= OnMessageLoaded;
      GoogleCloudMessageService.ActionGCMPushReceived -= OnPushRecieved;
      GoogleCloudMessageService.ActionGCMPushLaunched -= OnPushRecieved;
      GoogleCloudMessageService.ActionGCMPushLaunched -= OnPushRecieved;
    }

    RemoteData HandleMessage(string msg) {
      // Splits on every comma. For example, "gcm.notification.title=Hi, gold=100" gives the title
      // Hi and a payload that holds only gold=100, because the first key contains "gcm". A part
      // with no '=' makes GetFromMessage throw IndexOutOfRangeException.
      string[] split = msg.Split(',');

      var dict = new Dictionary<string, string>();

      string title = string.Empty, message = string.Empty;
        
      foreach (var data in split) {
        var kvp = GetFromMessage(data);

        // The match is tested on the raw part with Contains, so the key text may appear anywhere
        // in it.
        if (data.Contains("gcm.notification.title"))
          title = kvp.Value;

        if (data.Contains("gcm.notification.body"))
          message = kvp.Value;

        bool add = true;
        foreach (var ignore in _ignore) {
          if (kvp.Key.Contains(ignore))
            add = false;
        }

        // Dictionary.Add throws on a duplicate key, so a key repeated in one message fails the
        // whole parse.
        if (add)
          dict.Add(kvp.Key, kvp.Value);
      }

      return new RemoteData(string.Empty, title, message, dict);
    }

    KeyValuePair<string, string> GetFromMessage(string pattern) {
      string[] split = pattern.Split('=');

      for (int i = 0; i < split.Length; i++) {
        split[i] = split[i].Trim();
      }

      // Only the first two pieces are used, so "a=b=c" yields the key a and the value b.
      return new KeyValuePair<string, string>(split[0], split[1]);
    }

    /// <summary>
    /// Converts milliseconds since the Unix epoch to a UTC DateTime; for example, 1000 gives one
    /// second past the epoch.
    /// </summary>
    DateTime UnixToDateTime(double timestamp) {
      System.DateTime dateTime = new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
      return dateTime.AddMilliseconds(timestamp);
    }

  }
}
