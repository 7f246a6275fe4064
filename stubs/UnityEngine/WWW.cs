// Stand-in of the Unity engine: WWW downloads (HTTP and file:// URLs on a background task) and the Android Java bridge, which records its calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// Fetches the URL once on a background task. progress is only 0 or 1, unlike Unity's partial
	/// progress. LoadFromCacheOrDownload ignores the version and caches nothing. The Java bridge
	/// calls reach no Java.
	/// </summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		volatile bool done;
		byte[] data;
		string failure;
		AssetBundle bundle;

		public WWW(string url)
		{
			this.url = url;
			Task.Run(Fetch);
		}
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		async Task Fetch()
		{
			try
			{
				var uri = new Uri(url);
				if (uri.IsFile) data = await File.ReadAllBytesAsync(uri.LocalPath);
				else
					using (var response = await client.GetAsync(uri))
					{
						data = await response.Content.ReadAsByteArrayAsync();
						if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
			}
			catch (Exception e) { failure = e.Message; }
			done = true;
		}

		public string url { get; }
		public bool isDone { get { return done; } }
		public float progress { get { return done ? 1f : 0f; } }
		public string error { get { return done ? failure : null; } }
		public byte[] bytes { get { return done && data != null ? data : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public AssetBundle assetBundle
		{
			get
			{
				if (bundle == null && done && failure == null && data != null) { bundle = new AssetBundle(); bundle.data = data; }
				return bundle;
			}
		}
		public override bool keepWaiting { get { return !done; } }
		public void Dispose() { }
	}

	// The Android Java bridge: no Java runs here. An object keeps its class and constructor arguments, and every call
	// it gets is recorded in Calls and answers the default value.
	public class AndroidJavaObject : IDisposable
	{
		public static readonly List<AndroidJavaCall> Calls = new List<AndroidJavaCall>();
		public string className { get; }
		public object[] args { get; }
		public AndroidJavaObject(string className, params object[] args) { this.className = className; this.args = args; }
		public T Call<T>(string methodName, params object[] args) { Record(methodName, args); return default(T); }
		public void Call(string methodName, params object[] args) { Record(methodName, args); }
		public void CallStatic(string methodName, params object[] args) { Record(methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { Record(methodName, args); return default(T); }
		public T GetStatic<T>(string fieldName) { Record(fieldName, new object[0]); return default(T); }
		public void Dispose() { }
		void Record(string member, object[] args) { Calls.Add(new AndroidJavaCall(this, member, args)); }
	}

	public record AndroidJavaCall(AndroidJavaObject Target, string Member, object[] Args);

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
