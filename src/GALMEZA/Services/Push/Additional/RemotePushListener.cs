/*
 * Passes remote push messages on to notification handlers. Start registers a GoldHandler and
 * subscribes to PushController's remote message event. Each message that has a payload dictionary
 * then goes to every handler in list order, and their results are ignored.
 */
using System.Collections.Generic;
using GALMEZA.Services.Push.Additional.NotificationHandlers;
using GALMEZA.Services.Push.Data;
using UnityEngine;

namespace GALMEZA.Services.Push.Additional {
	public class RemotePushListener : MonoBehaviour {
		const string GOLD_DATA = "gold";

    List<INotificationHandler> _handlers = new List<INotificationHandler>();

		void Start () {
      _handlers.Add(new GoldHandler());

      SingletonMonoBehaviour<PushController>.Instance.OnRemoteMessageRecievedEvent += OnRemoteMessageRecievedEventHandler;
		}

	  void OnDisable() {
	    SingletonMonoBehaviour<PushController>.Instance.OnRemoteMessageRecievedEvent -= OnRemoteMessageRecievedEventHandler;
	  }

		void OnRemoteMessageRecievedEventHandler (RemoteData data)
		{
			Debug.Log("LISTENER::RECIEVED DATA");

			// Stops here because handlers read recievedData directly.
			if (data == null || data.recievedData == null)
				return;

      foreach (var handler in _handlers) {
        handler.HandleNotification(data);
      }
		}
	}
}
