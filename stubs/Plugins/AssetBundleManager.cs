// Stand-in of Unity's AssetBundleManager sample (namespace AssetBundles) as the game's ContentManager uses it: bundles downloaded with WWW and kept by name, levels loaded once their bundle is there.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AssetBundles
{
	public class AssetBundleManager : MonoBehaviour
	{
		static readonly Dictionary<string, AssetBundle> loadedBundles = new Dictionary<string, AssetBundle>();
		static readonly Dictionary<string, WWW> downloads = new Dictionary<string, WWW>();
		static readonly Dictionary<string, string> downloadingErrors = new Dictionary<string, string>();
		static readonly List<AssetBundleLoadOperation> operations = new List<AssetBundleLoadOperation>();
		static AssetBundleManager driver;

		// Raised with (bundle name, its download) when a download starts, and with (string.Empty, null) when none is left.
		public static event Action<string, WWW> DownloadingAsset;
		public static bool atleastOne { get; private set; }
		public static string BaseDownloadingURL { get; set; }
		public static AssetBundleManifest AssetBundleManifestObject { get; set; }

		public static void SetSourceAssetBundleURL(string absolutePath)
		{
			BaseDownloadingURL = absolutePath.EndsWith("/") ? absolutePath : absolutePath + "/";
		}

		/// <summary>
		/// Gives the AssetBundle itself, where the sample gives a LoadedAssetBundle wrapper holding
		/// it.
		/// </summary>
		public static AssetBundle GetLoadedAssetBundle(string assetBundleName, out string error)
		{
			if (downloadingErrors.TryGetValue(assetBundleName, out error)) return null;
			return loadedBundles.TryGetValue(assetBundleName, out var bundle) ? bundle : null;
		}

		// Bundles here have no dependencies, so the manifest flag changes nothing.
		public static void LoadAssetBundle(string assetBundleName, bool isLoadingAssetBundleManifest)
		{
			// An already loaded or downloading name returns at once with nothing counted; the
			// sample instead raises a reference count on the loaded bundle, which its unloading
			// relies on.
			if (loadedBundles.ContainsKey(assetBundleName) || downloads.ContainsKey(assetBundleName)) return;
			downloadingErrors.Remove(assetBundleName);
			Driver();
			var download = WWW.LoadFromCacheOrDownload(BaseDownloadingURL + assetBundleName, 0);
			downloads.Add(assetBundleName, download);
			DownloadingAsset?.Invoke(assetBundleName, download);
		}

		public static AssetBundleLoadOperation LoadLevelAsync(string assetBundleName, string levelName, bool isAdditive)
		{
			LoadAssetBundle(assetBundleName, false);
			Driver();
			var operation = new AssetBundleLoadLevelOperation(assetBundleName, levelName, isAdditive);
			operations.Add(operation);
			return operation;
		}

		static void Driver()
		{
			if (driver != null) return;
			var go = new GameObject("AssetBundleManager");
			DontDestroyOnLoad(go);
			driver = go.AddComponent<AssetBundleManager>();
		}

		void Update()
		{
			var finished = false;
			foreach (var pair in downloads.Where(d => d.Value.isDone).ToArray())
			{
				downloads.Remove(pair.Key);
				finished = true;
				var download = pair.Value;
				if (download.error == null && download.assetBundle != null)
				{
					loadedBundles[pair.Key] = download.assetBundle;
					atleastOne = true;
				}
				else
				{
					var error = string.Format("Failed downloading bundle {0} from {1}: {2}", pair.Key, download.url, download.error ?? "not an asset bundle");
					downloadingErrors[pair.Key] = error;
					Debug.LogError(error);
				}
				download.Dispose();
			}
			if (finished && downloads.Count == 0) DownloadingAsset?.Invoke(string.Empty, null);
			foreach (var operation in operations.ToArray())
				if (!operation.Update()) operations.Remove(operation);
		}
	}

	public abstract class AssetBundleLoadOperation : IEnumerator
	{
		public object Current { get { return null; } }
		public bool MoveNext() { return !IsDone(); }
		public void Reset() { }
		public abstract bool Update();
		public abstract bool IsDone();
	}

	public class AssetBundleLoadLevelOperation : AssetBundleLoadOperation
	{
		readonly string bundleName, levelName;
		readonly bool additive;
		int requestedFrame = -1;
		bool done;
		public string error { get; private set; }

		public AssetBundleLoadLevelOperation(string assetBundleName, string levelName, bool isAdditive)
		{
			bundleName = assetBundleName;
			this.levelName = levelName;
			additive = isAdditive;
		}

		// True while the operation still needs updates.
		public override bool Update()
		{
			if (done) return false;
			if (requestedFrame < 0)
			{
				var bundle = AssetBundleManager.GetLoadedAssetBundle(bundleName, out var bundleError);
				if (bundleError != null) Finish(bundleError);
				else if (bundle != null)
				{
					requestedFrame = Time.frameCount;
					SceneManager.sceneLoaded += Loaded;
					// Scenes load with the synchronous LoadScene and finish on sceneLoaded, where
					// the sample's operation starts LoadSceneAsync and is done when that request
					// is.
					SceneManager.LoadScene(levelName, additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
				}
			}
			// The engine loads a requested scene at the start of the next frame; if that did not happen, it is not there.
			else if (Time.frameCount > requestedFrame)
			{
				Finish("Scene '" + levelName + "' could not be loaded from bundle " + bundleName);
				Debug.LogError(error);
			}
			return !done;
		}

		public override bool IsDone() { return done; }

		void Loaded(Scene scene, LoadSceneMode mode) { if (scene.name == levelName) Finish(null); }

		void Finish(string failure)
		{
			SceneManager.sceneLoaded -= Loaded;
			error = failure;
			done = true;
		}
	}
}
