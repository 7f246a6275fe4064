// Stand-in of the Unity engine: animation, audio, rendering, camera, assets and the settings that go with them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
	}

	public class TrackedReference
	{
		public static implicit operator bool(TrackedReference r) { return !ReferenceEquals(r, null); }
	}

	public sealed class AnimationState : TrackedReference
	{
		public float speed { get; set; } = 1f;
		public string name { get; set; }
		public AnimationClip clip { get; set; }
		public float time { get; set; }
	}

	public sealed class Animation : Behaviour
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		AnimationState playing;

		public AnimationClip clip { get; set; }
		public AnimationState this[string name] { get { return name != null && states.TryGetValue(name, out var s) ? s : null; } }
		public bool isPlaying { get { return playing != null; } }
		public bool IsPlaying(string name) { return playing != null && playing.name == name; }
		/// <summary>
		/// The state switches at once and fadeLength is ignored, while Unity blends the two states
		/// over that time.
		/// </summary>
		public void CrossFade(string name, float fadeLength) { Play(name); }
		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string name)
		{
			var s = this[name];
			if (s == null) return false;
			playing = s;
			s.time = 0f;
			return true;
		}
		public void Stop() { playing = null; }
		public AnimationClip GetClip(string name) { return this[name]?.clip; }
		public void AddClip(AnimationClip clip, string newName) { states[newName] = new AnimationState { clip = clip, name = newName }; }

		internal override void ResetClone()
		{
			base.ResetClone();
			var current = playing?.name;
			states = states.ToDictionary(p => p.Key, p => new AnimationState { clip = p.Value.clip, name = p.Value.name, speed = p.Value.speed, time = p.Value.time });
			playing = this[current];
		}
	}

	public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

	public struct AnimatorStateInfo
	{
		internal AnimatorStateInfo(float normalizedTime) { this.normalizedTime = normalizedTime; }
		public float normalizedTime { get; }
	}

	public class Animator : Behaviour
	{
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, int> ints = new Dictionary<string, int>();
		HashSet<string> triggers = new HashSet<string>();
		float changedAt;

		public float speed { get; set; } = 1f;
		public void SetBool(string name, bool value)
		{
			if (GetBool(name) != value) changedAt = Time.time;
			bools[name] = value;
		}
		public bool GetBool(string name) { return bools.TryGetValue(name, out var v) && v; }
		public void SetFloat(string name, float value) { floats[name] = value; }
		/// <summary>
		/// dampTime and deltaTime are ignored and the value is set at once, while Unity moves it
		/// gradually toward the target.
		/// </summary>
		public void SetFloat(string name, float value, float dampTime, float deltaTime) { floats[name] = value; }
		public float GetFloat(string name) { return floats.TryGetValue(name, out var v) ? v : 0f; }
		public void SetInteger(string name, int value) { ints[name] = value; }
		public int GetInteger(string name) { return ints.TryGetValue(name, out var v) ? v : 0; }
		public void SetTrigger(string name) { triggers.Add(name); changedAt = Time.time; }
		public void ResetTrigger(string name) { triggers.Remove(name); }
		/// <summary>
		/// normalizedTime here is the seconds since the last bool change or trigger, while Unity
		/// gives the time as a fraction of the current state's length.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(Time.time - changedAt); }

		internal override void ResetClone()
		{
			base.ResetClone();
			bools = new Dictionary<string, bool>(bools);
			floats = new Dictionary<string, float>(floats);
			ints = new Dictionary<string, int>(ints);
			triggers = new HashSet<string>(triggers);
		}
	}

	public class AudioClip : Object { }

	public sealed class AudioSource : Behaviour
	{
		internal AudioClip lastPlayed;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = clip != null; if (clip != null) lastPlayed = clip; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale) { if (clip != null) lastPlayed = clip; }
	}

	public class Renderer : Component
	{
		Material shared;
		bool instanced;

		public bool enabled { get; set; } = true;
		public Material material
		{
			get
			{
				if (!instanced) { shared = shared == null ? new Material() : new Material(shared); instanced = true; }
				return shared;
			}
			set { shared = value; instanced = true; }
		}
		public Material sharedMaterial { get { return shared; } set { shared = value; instanced = false; } }
		public bool receiveShadows { get; set; } = true;
		public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
		public Rendering.ReflectionProbeUsage reflectionProbeUsage { get; set; } = Rendering.ReflectionProbeUsage.BlendProbes;
		/// <summary>
		/// A unit cube at the transform's position, while Unity returns the world-space bounds of
		/// the rendered geometry.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.one); } }

		internal override void ResetClone() { base.ResetClone(); instanced = false; }
	}

	public class MeshRenderer : Renderer { }
	public class TrailRenderer : Renderer { }

	public class Material : Object
	{
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public Material() { }
		internal Material(Material source)
		{
			name = source.name;
			color = source.color;
			floats = new Dictionary<string, float>(source.floats);
			textures = new Dictionary<string, Texture>(source.textures);
		}

		public Color color { get; set; } = Color.white;
		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { return floats.TryGetValue(name, out var v) ? v : 0f; }
		public void SetTexture(string name, Texture value) { textures[name] = value; }
		public Texture GetTexture(string name) { return textures.TryGetValue(name, out var v) ? v : null; }
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		internal Texture2D() : this(1, 1) { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public int width { get; }
		public int height { get; }
	}

	public sealed class Sprite : Object { }

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (var go in GameObject.live)
				{
					if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
					var c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		public float farClipPlane { get; set; } = 1000f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float fieldOfView { get; set; } = 60f;

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			var p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			// The aspect ratio is fixed at 16:9 here, while Unity uses the camera's own aspect.
			float halfHeight = MathF.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f) * p.z, halfWidth = halfHeight * 16f / 9f;
			return new Vector3(0.5f + p.x / (2f * halfWidth), 0.5f + p.y / (2f * halfHeight), p.z);
		}
	}

	public sealed class Canvas : Behaviour { }

	public sealed class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		/// <summary>
		/// The draw methods do nothing, while Unity draws these shapes in the Scene view.
		/// </summary>
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	public sealed class RenderSettings
	{
		public static bool fog { get; set; }
		public static float fogDensity { get; set; } = 0.01f;
		public static Color fogColor { get; set; } = Color.gray;
	}

	public sealed class QualitySettings
	{
		static int level;
		public static void SetQualityLevel(int index) { level = index; }
		public static int GetQualityLevel() { return level; }
	}

	public sealed class SystemInfo
	{
		public static int systemMemorySize { get { return 4096; } }
		public static string deviceUniqueIdentifier { get; } = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
		public static string deviceModel { get { return "Stand-in"; } }
	}

	public sealed class TextGenerator
	{
		public int fontSizeUsedForBestFit { get; set; }
	}
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
	public enum ReflectionProbeUsage { Off, BlendProbes, BlendProbesAndSkybox, Simple }
}
