/*
 * Singleton front for local and remote pushes. OnAwake creates the Android local service and calls
 * UpdateRemoteMessages at once and then every five seconds. The first call lazily creates the GCM
 * remote service, whose constructor already loads a message. Each later call polls for the last
 * message. Remote messages reach OnRemoteMsgRecieved and are raised again to subscribers of
 * OnRemoteMessageRecievedEvent.
 */
using System;
using GALMEZA.Services.Push.Behaviors;
using GALMEZA.Services.Push.Data;
using UnityEngine;

namespace GALMEZA.Services.Push {
    public class PushController : SingletonMonoBehaviour<PushController>
    {
        private IRemotePushService _remoteBehavior;
        private ILocalPushService _localBehavior;
        private OnMessageRecievedDelegate remoteMessageRecieved;
        private IRemotePushService RemoteBehavior {
            get {
                if (_remoteBehavior != null)
                    return _remoteBehavior;
                
                _remoteBehavior = new GCMRemote(OnRemoteMsgRecieved);
                return _remoteBehavior;
            }
        }

        protected override void OnAwake() {
            base.OnAwake();
            _localBehavior = new AndroidPushService();
            // InvokeRepeating looks the method up by name, so renaming UpdateRemoteMessages stops
            // the polling without a compile error.
            InvokeRepeating("UpdateRemoteMessages", 0f, 5f);
        }

        /// <summary>
        /// CreatePush and CancelLocalPushes need OnAwake to have set _localBehavior first.
        /// </summary>
        public void CreatePush(string title, string msg, DateTime fireTime) {
            _localBehavior.CreatePush(title, msg, fireTime);
        }

        public void CancelLocalPushes() {
            _localBehavior.CancelAllNotifications();
        }

        private void UpdateRemoteMessages() {
            RemoteBehavior.LoadMessage();
        }

        private void OnRemoteMsgRecieved(RemoteData data) {
            Debug.Log("invoke callback in push controller");
            if (remoteMessageRecieved != null)
                remoteMessageRecieved(data);
        }

        /// <summary>
        /// Custom accessors keep the backing delegate private while listeners such as
        /// RemotePushListener subscribe and unsubscribe.
        /// </summary>
        public event OnMessageRecievedDelegate OnRemoteMessageRecievedEvent {
            add {
                remoteMessageRecieved += value;
            }

            remove {
                remoteMessageRecieved -= value;
            }
        }
    }

}
