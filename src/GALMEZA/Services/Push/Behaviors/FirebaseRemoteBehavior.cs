/*
 * Receives Firebase Cloud Messaging messages and hands them to a callback as RemoteData. The
 * constructor checks Firebase dependencies. If they are available it subscribes at once. Otherwise
 * it asks Firebase to fix them and subscribes in the continuation only if a recheck succeeds,
 * logging an error if it fails. Each message without an error is logged field by field, copied
 * into a RemoteData and passed to the callback. Dispose removes both subscriptions.
 */
using System;
using System.Collections.Generic;
using Firebase;
using Firebase.Messaging;
using GALMEZA.Services.Push.Data;
using UnityEngine;

namespace GALMEZA.Services.Push.Behaviors {
  public sealed class FirebaseRemoteBehavior : IDisposable, IRemotePushService {
    private OnMessageRecievedDelegate _recievedCallback;
    const string DEBUG_TITLE = "REMOTE_MSG_RECIEVED::";

    /// <summary>
    /// The callback is stored after the subscriptions; OnMessageRecieved checks it for null before
    /// calling it.
    /// </summary>
    private void Initialize(OnMessageRecievedDelegate recievedCallback) {
      FirebaseMessaging.MessageReceived += OnMessageRecieved;
      FirebaseMessaging.TokenReceived += OnTokenRecieved;

      _recievedCallback = recievedCallback;
    }

    /// <summary>
    /// Only logs the registration token; it is neither stored nor passed on.
    /// </summary>
    void OnTokenRecieved(object sender, TokenReceivedEventArgs e) {
      Debug.Log("Token recieved:" + e.Token);
    }

    /// <summary>
    /// Starts as UnavailableOther and is overwritten by the constructor's check; the continuation
    /// may write it again after the constructor has returned.
    /// </summary>
    Firebase.DependencyStatus dependencyStatus = Firebase.DependencyStatus.UnavailableOther;
    public FirebaseRemoteBehavior(OnMessageRecievedDelegate recievedCallback) {
      this.dependencyStatus = FirebaseApp.CheckDependencies();
      if (this.dependencyStatus != Firebase.DependencyStatus.Available) {
        // Until this task completes and the recheck reports Available, no handlers are attached
        // and no messages arrive.
        FirebaseApp.FixDependenciesAsync().ContinueWith(task => {
          this.dependencyStatus = FirebaseApp.CheckDependencies();
          if (this.dependencyStatus == Firebase.DependencyStatus.Available) {
            this.Initialize(recievedCallback);
          }
          else {
            Debug.LogError(
              "Could not resolve all Firebase dependencies: " + this.dependencyStatus);
          }
        });
      }
      else {
        this.Initialize(recievedCallback);
      }
    }

    public void OnMessageRecieved(object sender, MessageReceivedEventArgs e) {
      if (e == null) {
        Debug.Log("remote message event args is null");
        return;
      }

      if (e.Message == null) {
        Debug.Log("remote message is null");
        return;
      }

      // A message carrying an error is logged with its description and is not delivered.
      if (!string.IsNullOrEmpty(e.Message.Error)) {
        Debug.LogFormat("{0}{1}:{2}", DEBUG_TITLE, e.Message.Error, e.Message.ErrorDescription);
        return;
      }


      DebugMsg(e);
      var payload = new Dictionary<string, string>();
      // A null Data leaves payload as an empty dictionary, so this path never builds a RemoteData
      // with a null dictionary; otherwise the pairs are copied into a new dictionary.
      if (e.Message != null && e.Message.Data != null) {
        payload = new Dictionary<string, string>(e.Message.Data);
      }

      string title = string.Empty, message = string.Empty;

      // Without a notification part, title and message stay empty strings; with one, they take its
      // Title and Body as given.
      if (e.Message.Notification != null) {
        title = e.Message.Notification.Title;
        message = e.Message.Notification.Body;
      }
      
      var data = new RemoteData(e.Message.MessageId, title, message, payload);
      if (_recievedCallback != null)
        _recievedCallback(data);
    }

    /// <summary>
    /// Logs for diagnostics only and changes nothing.
    /// </summary>
    void DebugMsg(MessageReceivedEventArgs e) {
      Debug.LogFormat("{0}CollapseKey:{1}", DEBUG_TITLE, e.Message.CollapseKey);
      Debug.LogFormat("{0}Error:{1}", DEBUG_TITLE, e.Message.Error);
      Debug.LogFormat("{0}ErrorDescription:{1}", DEBUG_TITLE, e.Message.ErrorDescription);
      Debug.LogFormat("{0}FROM:{1}", DEBUG_TITLE, e.Message.From);
      Debug.LogFormat("{0}MSG_ID:{1}", DEBUG_TITLE, e.Message.MessageId);
      Debug.LogFormat("{0}MSG_TYPE:{1}", DEBUG_TITLE, e.Message.MessageType);
      Debug.LogFormat("{0}Notification:{1}", DEBUG_TITLE, e.Message.Notification);
      Debug.LogFormat("{0}Priority:{1}", DEBUG_TITLE, e.Message.Priority);
      Debug.LogFormat("{0}Time_to_Live:{1}", DEBUG_TITLE, e.Message.TimeToLive);
      Debug.LogFormat("{0}To:{1}", DEBUG_TITLE, e.Message.To);

      if (e.Message.Notification != null) {
        if (!string.IsNullOrEmpty(e.Message.Notification.Title))
          Debug.LogFormat("{0}Title:{1}", DEBUG_TITLE, e.Message.Notification.Title);

        if (!string.IsNullOrEmpty(e.Message.Notification.Body))
          Debug.LogFormat("{0}Body:{1}", DEBUG_TITLE, e.Message.Notification.Body);
      }
      else
        Debug.Log("e.message.notification is null");

      foreach (var item in e.Message.Data) {
        Debug.LogFormat("KEY:{0},VALUE:{1}", item.Key, item.Value);
      }

      Debug.LogFormat("{0}raw notification data:{1}", DEBUG_TITLE, e.Message.RawData);
    }

    public void Dispose() {
      FirebaseMessaging.MessageReceived -= OnMessageRecieved;
      FirebaseMessaging.TokenReceived -= OnTokenRecieved;
    }

    /// <summary>
    /// Does nothing, because messages arrive through events; PushController's polling has no work
    /// to do here.
    /// </summary>
    public void LoadMessage() {
    }
  }
}
