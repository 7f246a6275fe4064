// Stand-in of the Unity engine: the UI (UIVertex, UIBehaviour, graphics, text, buttons, sliders, toggles, mesh effects) and UnityEvent.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	/// <summary>
	/// Holds UI vertices, events and the common uGUI controls. A graphic builds its mesh as one
	/// quad sized by its RectTransform, and its mesh effects then modify that quad. Sliders and
	/// toggles fire their events straight from their value setters.
	/// </summary>
	public struct UIVertex
	{
		public Vector3 position;
		public Color32 color;
		public Vector2 uv0;

		public static UIVertex simpleVert = new UIVertex { color = new Color32(255, 255, 255, 255) };
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public abstract class UnityEventBase
	{
		// An instantiated clone's event: as Unity copies the persistent calls (those on objects), a call on an object
		// of the cloned tree goes to its clone; runtime listeners on other targets are not copied.
		internal abstract UnityEventBase CloneFor(Dictionary<object, object> map);
		/// <summary>
		/// Only delegates whose target is a UnityEngine.Object are kept. Those aimed at a cloned
		/// object are rebound to its clone, and the rest are copied as they are.
		/// </summary>
		internal static List<T> Rebind<T>(List<T> calls, Dictionary<object, object> map) where T : Delegate
		{
			var copy = new List<T>();
			foreach (var call in calls)
				if (call.Target is Object)
					copy.Add(map.TryGetValue(call.Target, out var clone) ? (T)Delegate.CreateDelegate(typeof(T), clone, call.Method) : call);
			return copy;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void RemoveListener(UnityAction call) { calls.Remove(call); }
		public void RemoveAllListeners() { calls.Clear(); }
		public void Invoke() { foreach (var call in calls.ToArray()) call(); }
		internal override UnityEventBase CloneFor(Dictionary<object, object> map) { var copy = (UnityEvent)MemberwiseClone(); copy.calls = Rebind(calls, map); return copy; }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { calls.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { calls.Remove(call); }
		public void RemoveAllListeners() { calls.Clear(); }
		public void Invoke(T0 arg0) { foreach (var call in calls.ToArray()) call(arg0); }
		internal override UnityEventBase CloneFor(Dictionary<object, object> map) { var copy = (UnityEvent<T0>)MemberwiseClone(); copy.calls = Rebind(calls, map); return copy; }
	}
}

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		Color graphicColor = Color.white;
		internal List<UIVertex> vertices = new List<UIVertex>();

		public virtual Color color { get { return graphicColor; } set { if (graphicColor == value) return; graphicColor = value; SetVerticesDirty(); } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }

		/// <summary>
		/// Unlike Unity, which only marks the graphic and rebuilds it at the next canvas update,
		/// this rebuilds at once. Text, sprite and fill amount leave the vertices unchanged. Only
		/// the size, the colour and the enabled mesh effects shape them.
		/// </summary>
		public virtual void SetVerticesDirty()
		{
			if (owner == null) return;
			var size = rectTransform != null ? rectTransform.sizeDelta : new Vector2(100f, 100f);
			float w = size.x / 2f, h = size.y / 2f;
			var corners = new[] { Corner(-w, -h, 0, 0), Corner(-w, h, 0, 1), Corner(w, h, 1, 1), Corner(w, -h, 1, 0) };
			var vh = new VertexHelper();
			vh.AddUIVertexTriangleStream(new List<UIVertex> { corners[0], corners[1], corners[2], corners[2], corners[3], corners[0] });
			foreach (var effect in GetComponents<BaseMeshEffect>()) effect.ModifyMesh(vh);
			vertices = new List<UIVertex>(vh.stream);
		}
		UIVertex Corner(float x, float y, float u, float v)
		{
			return new UIVertex { position = new Vector3(x, y, 0f), color = color, uv0 = new Vector2(u, v) };
		}
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }

		Sprite imageSprite;
		float fill = 1f;

		public Sprite sprite { get { return imageSprite; } set { if (imageSprite == value) return; imageSprite = value; SetVerticesDirty(); } }
		public float fillAmount { get { return fill; } set { value = Mathf.Clamp01(value); if (fill == value) return; fill = value; SetVerticesDirty(); } }
		public Type type { get; set; }
		public bool fillClockwise { get; set; } = true;
	}

	public class Text : MaskableGraphic
	{
		string content = "";
		readonly TextGenerator generator = new TextGenerator();

		public virtual string text { get { return content; } set { value = value ?? ""; if (content == value) return; content = value; SetVerticesDirty(); } }
		public int fontSize { get; set; } = 14;
		public bool resizeTextForBestFit { get; set; }
		public int resizeTextMaxSize { get; set; } = 40;
		/// <summary>
		/// With best fit on, this reports resizeTextMaxSize whatever the text, whereas Unity
		/// reports the size the fitted text actually got.
		/// </summary>
		public TextGenerator cachedTextGenerator
		{
			get { generator.fontSizeUsedForBestFit = resizeTextForBestFit ? resizeTextMaxSize : fontSize; return generator; }
		}
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }

		float min, max = 1f, current;
		bool whole;

		public float minValue { get { return min; } set { min = value; Set(current); } }
		public float maxValue { get { return max; } set { max = value; Set(current); } }
		public bool wholeNumbers { get { return whole; } set { whole = value; Set(current); } }
		public virtual float value { get { return current; } set { Set(value); } }
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();

		void Set(float input)
		{
			input = Mathf.Clamp(input, min, max);
			if (whole) input = MathF.Round(input);
			if (current == input) return;
			current = input;
			onValueChanged.Invoke(input);
		}
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool> { }

		bool on;

		public bool isOn { get { return on; } set { if (on == value) return; on = value; onValueChanged.Invoke(value); } }
		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
	}

	public abstract class BaseMeshEffect : UIBehaviour
	{
		public Graphic graphic { get { return GetComponent<Graphic>(); } }
		public abstract void ModifyMesh(VertexHelper vh);
		protected virtual void OnEnable() { if (graphic != null) graphic.SetVerticesDirty(); }
		protected virtual void OnDisable() { if (graphic != null) graphic.SetVerticesDirty(); }
	}

	public class VertexHelper
	{
		internal readonly List<UIVertex> stream = new List<UIVertex>();

		public int currentVertCount { get { return stream.Count; } }
		public void Clear() { stream.Clear(); }
		public void GetUIVertexStream(List<UIVertex> stream) { stream.Clear(); stream.AddRange(this.stream); }
		public void AddUIVertexTriangleStream(List<UIVertex> verts) { stream.AddRange(verts); }
	}
}
