// Stand-in of the Firebase Unity SDK (App, Messaging): everything it needs is in-process, and messages and tokens come only from the host.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase
{
	public enum DependencyStatus
	{
		Available, UnavailableDisabled, UnavailableInvalid, UnavailableMissing, UnavailablePermission,
		UnavailableUpdaterequired, UnavailableUpdating, UnavailableOther
	}

	public class FirebaseApp
	{
		// Nothing outside this build is needed, so the callers subscribe at once on the calling thread.
		public static DependencyStatus CheckDependencies() { return DependencyStatus.Available; }
		/// <summary>
		/// Completes at once without changing anything.
		/// </summary>
		public static Task FixDependenciesAsync() { return Task.CompletedTask; }
	}
}

namespace Firebase.Messaging
{
	public class FirebaseNotification
	{
		public string Title { get; set; }
		public string Body { get; set; }
	}

	public class FirebaseMessage
	{
		public string CollapseKey { get; set; }
		public IDictionary<string, string> Data { get; set; } = new Dictionary<string, string>();
		public string Error { get; set; }
		public string ErrorDescription { get; set; }
		public string From { get; set; }
		public string MessageId { get; set; }
		public string MessageType { get; set; }
		public FirebaseNotification Notification { get; set; }
		public string Priority { get; set; }
		public byte[] RawData { get; set; }
		public TimeSpan TimeToLive { get; set; }
		public string To { get; set; }
	}

	public class MessageReceivedEventArgs : EventArgs
	{
		public FirebaseMessage Message { get; }
		public MessageReceivedEventArgs(FirebaseMessage message) { Message = message; }
	}

	public class TokenReceivedEventArgs : EventArgs
	{
		public string Token { get; }
		public TokenReceivedEventArgs(string token) { Token = token; }
	}

	public static class FirebaseMessaging
	{
		public static event EventHandler<MessageReceivedEventArgs> MessageReceived;
		public static event EventHandler<TokenReceivedEventArgs> TokenReceived;
		/// <summary>
		/// Deliver and DeliverToken raise the events synchronously on the caller's thread; nothing
		/// else in this stub raises them.
		/// </summary>
		public static void Deliver(FirebaseMessage message) { MessageReceived?.Invoke(null, new MessageReceivedEventArgs(message)); }
		public static void DeliverToken(string token) { TokenReceived?.Invoke(null, new TokenReceivedEventArgs(token)); }
	}
}
