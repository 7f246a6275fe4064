// Stand-in of the Unity engine: the frame loop a host drives, Unity messages by name, coroutines, Invoke, Time, Debug and Application.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	// The one host-facing addition: the host calls Step (or Run) to play frames.
	public static class Engine
	{
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static readonly List<Component> updatables = new List<Component>();
		static readonly HashSet<Component> registered = new HashSet<Component>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(MonoBehaviour owner, string method, float time, float rate)> invokes = new List<(MonoBehaviour, string, float, float)>();
		static readonly List<(Object obj, float time)> destroys = new List<(Object, float)>();
		internal static readonly List<Action> pending = new List<Action>();

		// Like Unity, an exception no one catches on another thread (a socket callback, say) is logged and the game
		// plays on; the .NET host would end the process.
		static Engine()
		{
			System.Runtime.ExceptionServices.ExceptionHandling.SetUnhandledExceptionHandler(e => { Debug.LogException(e); return true; });
		}
		static float fixedAccumulator;
		public static bool quitRequested { get; internal set; }

		public static void Run(float seconds, float frameTime = 1f / 30f)
		{
			for (float t = 0; t < seconds && !quitRequested; t += frameTime) Step(frameTime);
		}

		public static void Step(float frameTime)
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = frameTime;
			Time.realtimeSinceStartup += frameTime;
			var delta = frameTime * Time.timeScale;
			foreach (var action in pending.ToArray()) { pending.Remove(action); action(); }

			fixedAccumulator += delta;
			// At most ten fixed steps run in one frame, and any backlog still left after them is
			// dropped, whereas Unity bounds the catch-up with Time.maximumDeltaTime.
			for (int i = 0; fixedAccumulator >= Time.fixedDeltaTime && i < 10; i++)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				ForEachActive("FixedUpdate");
				Physics.FixedStep();
			}
			if (fixedAccumulator >= Time.fixedDeltaTime) fixedAccumulator = 0;
			Time.time += delta;
			Time.deltaTime = delta;

			// Start is sent after the fixed steps, so a component gets no FixedUpdate in its first
			// frame, unlike Unity, where Start comes before the first FixedUpdate.
			foreach (var c in updatables.ToArray())
				if (Active(c) && !c.started) { c.started = true; Send(c, "Start"); }
			ForEachActive("Update");
			RunCoroutines(false);
			RunInvokes();
			ForEachActive("LateUpdate");
			RunCoroutines(true);
			foreach (var d in destroys.ToArray())
				if (d.time <= Time.time) { destroys.Remove(d); d.obj.DestroyNow(); }
			updatables.RemoveAll(c => c.destroyed && registered.Remove(c));
		}

		static bool Active(Component c) { return !c.destroyed && c.enabledCalled; }

		static void ForEachActive(string message)
		{
			foreach (var c in updatables.ToArray())
				if (Active(c) && c.started) Send(c, message);
		}

		internal static void Register(Component c)
		{
			if (registered.Add(c) && (Find(c.GetType(), "Start", 0) != null || Find(c.GetType(), "Update", 0) != null
				|| Find(c.GetType(), "LateUpdate", 0) != null || Find(c.GetType(), "FixedUpdate", 0) != null))
				updatables.Add(c);
			if (!updatables.Contains(c)) c.started = true;
		}

		static MethodInfo Find(Type type, string name, int argCount)
		{
			var key = (type, name, argCount);
			if (methods.TryGetValue(key, out var found)) return found;
			for (var t = type; t != null && t != typeof(Component); t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount && !m.IsAbstract);
				if (found != null) break;
			}
			return methods[key] = found;
		}

		// Calls a Unity message by name on one component, whatever its access level.
		internal static void Send(Component c, string message, params object[] args)
		{
			var m = Find(c.GetType(), message, args.Length);
			if (m == null) return;
			try
			{
				var result = m.Invoke(c, args);
				if (result is IEnumerator routine && c is MonoBehaviour mb && mb.gameObject.activeInHierarchy) mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}

		// Sends a message to every active component in the scene.
		internal static void Broadcast(string message, params object[] args)
		{
			foreach (var go in GameObject.live.ToArray())
				if (go.activeInHierarchy)
					foreach (var c in go.components.ToArray()) if (c.enabledCalled) Send(c, message, args);
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (var co in coroutines.ToArray())
				if (co.Ready(endOfFrame)) co.Step();
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate)
		{
			invokes.Add((owner, method, Time.time + delay, rate));
		}
		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
		}
		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return invokes.Any(i => i.owner == (object)owner && i.method == method);
		}
		static void RunInvokes()
		{
			foreach (var i in invokes.ToArray())
			{
				if (i.owner.destroyed) { invokes.Remove(i); continue; }
				if (i.time > Time.time) continue;
				invokes.Remove(i);
				if (i.rate >= 0) invokes.Add((i.owner, i.method, i.time + Math.Max(i.rate, 0.0001f), i.rate));
				if (i.owner.isActiveAndEnabled || i.rate < 0) Send(i.owner, i.method);
			}
		}

		internal static void ScheduleDestroy(Object obj, float time) { destroys.Add((obj, time)); }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		/// <summary>
		/// Advances only by the frame times passed to Step, never with the wall clock as in Unity,
		/// and WaitForSecondsRealtime waits on this same count.
		/// </summary>
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; internal set; }
	}

	public class YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float until;
		public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		/// <summary>
		/// Jumps from 0 to 1 when the operation is done; allowSceneActivation below is never read,
		/// so a load completes even when it is false, while Unity holds such a load at 0.9.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public bool allowSceneActivation { get; set; } = true;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator root;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waitingFor;
		float resumeAt;
		int steppedFrame = -1;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			root = routine;
			stack.Push(routine);
			Engine.coroutines.Add(this);
		}

		internal bool Ready(bool endOfFrame)
		{
			if (done || steppedFrame == Time.frameCount) return false;
			if (endOfFrame) return waitingFor is WaitForEndOfFrame;
			switch (waitingFor)
			{
				case WaitForEndOfFrame _: return false;
				case WaitForSeconds _: return Time.time >= resumeAt;
				case Coroutine other: return other.done;
				case AsyncOperation op: return op.isDone;
				default: return true;
			}
		}

		internal void Step()
		{
			steppedFrame = Time.frameCount;
			while (stack.Count > 0 && !done)
			{
				var top = stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Stop(); return; }
				if (!moved) { stack.Pop(); continue; }
				var current = top.Current;
				if (top is CustomYieldInstruction) { waitingFor = null; return; }
				if (current is IEnumerator nested) { stack.Push(nested); continue; }
				waitingFor = current;
				if (current is WaitForSeconds w) resumeAt = Time.time + w.seconds;
				return;
			}
			Stop();
		}

		internal void Stop()
		{
			done = true;
			Engine.coroutines.Remove(this);
			owner.coroutines.Remove(this);
		}
	}

	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		static void Write(LogType type, string message, string stackTrace)
		{
			Console.WriteLine((type == LogType.Log ? "" : type + ": ") + message);
			Application.Raise(message, stackTrace, type);
		}
		public static void Log(object message) { Write(LogType.Log, message?.ToString() ?? "Null", ""); }
		public static void LogWarning(object message) { Write(LogType.Warning, message?.ToString() ?? "Null", ""); }
		public static void LogError(object message) { Write(LogType.Error, message?.ToString() ?? "Null", Environment.StackTrace); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? ""); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static void Raise(string condition, string stackTrace, LogType type) { logMessageReceived?.Invoke(condition, stackTrace, type); }

		// Set by the host before the scene starts.
		public static string persistentDataPath { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-persistent");
		public static string streamingAssetsPath { get; set; } = "StreamingAssets";
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static string version { get; set; } = "1.0";
		public static string loadedLevelName { get; internal set; } = "";
		public static string lastOpenedURL { get; private set; }

		public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
		{
			var op = new AsyncOperation();
			SceneManager.Queue(levelName, LoadSceneMode.Additive, op);
			return op;
		}
		public static void CaptureScreenshot(string filename, int superSize)
		{
			// Writes an empty file and ignores superSize, while Unity saves a PNG image of the
			// rendered screen.
			System.IO.File.WriteAllBytes(System.IO.Path.Combine(persistentDataPath, filename), new byte[0]);
		}
		/// <summary>
		/// Nothing is opened; the URL is only recorded and logged.
		/// </summary>
		public static void OpenURL(string url) { lastOpenedURL = url; Debug.Log("OpenURL " + url); }
		public static void Quit()
		{
			// Nothing shuts down here: the flag ends the loop in Run, Step keeps working, and a
			// second call is ignored.
			if (Engine.quitRequested) return;
			Engine.quitRequested = true;
			Engine.Broadcast("OnApplicationQuit");
		}
	}

	// Assets the host registers by path; a prefab is an asset and runs no messages until instantiated.
	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		internal static bool creatingAsset;

		public static void Add(string path, Object asset)
		{
			if (string.IsNullOrEmpty(asset.name)) asset.name = path.Substring(path.LastIndexOf('/') + 1);
			assets[path] = asset;
		}
		public static GameObject AddPrefab(string path, Action<GameObject> build = null)
		{
			var was = creatingAsset;
			creatingAsset = true;
			try
			{
				var go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
				build?.Invoke(go);
				assets[path] = go;
				return go;
			}
			finally { creatingAsset = was; }
		}

		public static Object Load(string path) { return assets.TryGetValue(path, out var a) ? a : null; }
		public static T Load<T>(string path) where T : Object { return As<T>(Load(path)); }
		public static T[] LoadAll<T>(string path) where T : Object
		{
			var prefix = path.TrimEnd('/') + "/";
			return assets.Where(a => path == "" || a.Key.Equals(path, StringComparison.OrdinalIgnoreCase) || a.Key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
				.Select(a => As<T>(a.Value)).Where(a => a != null).ToArray();
		}
		/// <summary>
		/// Completes at once and frees nothing.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }

		static T As<T>(Object asset) where T : Object
		{
			if (asset is T t) return t;
			if (asset is GameObject go && typeof(Component).IsAssignableFrom(typeof(T))) return (T)(Object)go.GetComponent(typeof(T));
			return null;
		}
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
		/// <summary>
		/// Reports success without clearing anything.
		/// </summary>
		public static bool CleanCache() { return true; }
	}

	// A bundle file here is plain text: the names of the assets it holds, one a line.
	public class AssetBundle : Object
	{
		internal byte[] data;
		internal AssetBundle() { }
		public bool Contains(string assetName)
		{
			var text = System.Text.Encoding.UTF8.GetString(data ?? new byte[0]);
			return text.Split('\n').Any(l => l.Trim().Equals(assetName, StringComparison.OrdinalIgnoreCase));
		}
		public AssetBundleRequest LoadAssetAsync(string assetName, Type type)
		{
			Object asset = null;
			// The asset is a new default instance of the requested type named after the entry, not
			// loaded data; it is null when the name is not listed or the type has no public
			// parameterless constructor.
			if (Contains(assetName) && typeof(Object).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
			{
				asset = (Object)Activator.CreateInstance(type);
				asset.name = assetName;
			}
			return new AssetBundleRequest { asset = asset, isDone = true };
		}
	}
	public class AssetBundleManifest : Object { }
	public class AssetBundleRequest : AsyncOperation { public Object asset { get; internal set; } }
}

// Namespaces src imports without using anything from them.
namespace UnityEngine.Networking { internal static class NamespaceMarker { } }
namespace UnityEngine.Serialization { internal static class NamespaceMarker { } }

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.SceneManagement
{
	using UnityEngine.Events;

	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		internal Scene(string name, int index) { this.name = name; buildIndex = index; }
		public string name { get; }
		public int buildIndex { get; }
		public bool isLoaded { get { var n = name; return SceneManager.loaded.Any(s => s.name == n); } }
		public bool IsValid() { return name != null; }
		/// <summary>
		/// Scenes are equal when their names are, unlike Unity, which compares scene handles.
		/// </summary>
		public static bool operator ==(Scene a, Scene b) { return a.name == b.name; }
		public static bool operator !=(Scene a, Scene b) { return a.name != b.name; }
		public override bool Equals(object o) { return o is Scene s && s == this; }
		public override int GetHashCode() { return name?.GetHashCode() ?? 0; }
	}

	// Named scenes: the host registers what each one holds; a load happens at the start of the next frame.
	public static class SceneManager
	{
		static readonly List<string> buildOrder = new List<string>();
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		internal static readonly List<Scene> loaded = new List<Scene>();
		internal static Scene activeScene = new Scene("", -1);
		internal static readonly Scene dontDestroyOnLoad = new Scene("DontDestroyOnLoad", -1);

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static void AddScene(string name, Action build)
		{
			if (!buildOrder.Contains(name)) buildOrder.Add(name);
			builders[name] = build;
		}

		public static int sceneCount { get { return Math.Max(1, loaded.Count); } }
		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(sceneName, mode, null); }
		internal static void Queue(string sceneName, LoadSceneMode mode, AsyncOperation op)
		{
			Engine.pending.Add(() => { Load(sceneName, mode); if (op != null) op.isDone = true; });
		}

		// Loads a scene at once; Engine calls it at the start of the frame after LoadScene.
		public static void Load(string sceneName, LoadSceneMode mode)
		{
			if (!builders.TryGetValue(sceneName, out var build))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (mode == LoadSceneMode.Single)
			{
				foreach (var go in GameObject.live.ToArray())
					if (!go.destroyed && go.transform.parent == null && go.scene != dontDestroyOnLoad) go.DestroyNow();
				loaded.Clear();
			}
			var scene = new Scene(sceneName, buildOrder.IndexOf(sceneName));
			loaded.Add(scene);
			var previous = activeScene;
			activeScene = scene;
			build?.Invoke();
			// After an additive load the previous scene becomes active again, as in Unity, except
			// when no scene with a build index had been active, which leaves the added scene
			// active.
			if (mode == LoadSceneMode.Additive && previous.buildIndex >= 0) activeScene = previous;
			Application.loadedLevelName = sceneName;
			sceneLoaded?.Invoke(scene, mode);
			Engine.Broadcast("OnLevelWasLoaded", scene.buildIndex);
		}

		public static bool UnloadScene(string sceneName)
		{
			var index = loaded.FindIndex(s => s.name == sceneName);
			if (index < 0) return false;
			loaded.RemoveAt(index);
			foreach (var go in GameObject.live.ToArray())
				if (!go.destroyed && go.transform.parent == null && go.scene.name == sceneName) go.DestroyNow();
			return true;
		}

		public static void MoveGameObjectToScene(GameObject go, Scene scene) { go.transform.root.gameObject.SetScene(scene); }
		public static Scene GetSceneByName(string name) { return loaded.FirstOrDefault(s => s.name == name); }
		public static Scene GetActiveScene() { return activeScene; }
	}
}
