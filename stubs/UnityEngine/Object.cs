// Stand-in of the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour and the messages they receive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		int id = ++nextId;
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }
		public int GetInstanceID() { return id; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && !this; }
		public override int GetHashCode() { return id; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type)
		{
			foreach (var go in GameObject.live.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) return go;
				foreach (var c in go.components)
					if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			}
			return null;
		}

		public static Object Instantiate(Object original) { return Clone(original, null, false, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, null, false, t => { t.position = position; t.rotation = rotation; });
		}
		public static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
		{
			return Clone(original, parent, worldPositionStays, null);
		}

		static Object Clone(Object original, Transform parent, bool worldPositionStays, Action<Transform> place)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				var copy = (Object)original.MemberwiseClone();
				copy.id = ++nextId;
				copy.objectName = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>();
			var clone = source.CloneTree(map);
			clone.objectName = source.name + "(Clone)";
			foreach (var pair in map.ToArray())
				if (pair.Key is Component) RemapFields((Component)pair.Value, map);
			var t = clone.transform;
			if (parent != null)
			{
				if (worldPositionStays) t.SetParent(parent, true);
				else { t.SetParent(parent, false); }
			}
			place?.Invoke(t);
			clone.SetScene(parent != null ? parent.gameObject.scene : SceneManager.activeScene);
			clone.Activate();
			return original is GameObject ? clone : (Object)map[original];
		}

		static void RemapFields(Component c, Dictionary<object, object> map)
		{
			for (var type = c.GetType(); type != typeof(Component); type = type.BaseType)
				foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly && type.Assembly == typeof(Object).Assembly) continue;
					var value = f.GetValue(c);
					if (value == null) continue;
					// Any other reference, such as an instance of a plain serializable class,
					// stays shared between the original and the clone in this stub, unlike Unity,
					// which gives the clone its own copy of serialized nested objects.
					if (map.TryGetValue(value, out var mapped)) f.SetValue(c, mapped);
					else if (value is Events.UnityEventBase unityEvent) f.SetValue(c, unityEvent.CloneFor(map));
					else if (value is Array array && !(value is string))
					{
						var copy = (Array)array.Clone();
						for (int i = 0; i < copy.Length; i++)
						{
							var e = copy.GetValue(i);
							if (e != null && map.TryGetValue(e, out var m)) copy.SetValue(m, i);
						}
						f.SetValue(c, copy);
					}
					else if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
					{
						var copy = (IList)Activator.CreateInstance(value.GetType());
						foreach (var e in list) copy.Add(e != null && map.TryGetValue(e, out var m) ? m : e);
						f.SetValue(c, copy);
					}
				}
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Engine.ScheduleDestroy(obj, Time.time + t);
		}
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) obj.DestroyNow(); }
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			// Any object is moved together with its whole root in this stub, unlike Unity, which
			// keeps only root GameObjects across loads and logs a warning when given one that has
			// a parent.
			if (go != null) go.transform.root.gameObject.SetScene(SceneManager.dontDestroyOnLoad);
		}

		internal virtual void DestroyNow() { destroyed = true; }
		internal void NewId() { id = ++nextId; }
	}

	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> live = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset;
		bool active = true;
		internal Scene ownerScene;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			isAsset = Resources.creatingAsset;
			if (!isAsset) { live.Add(this); ownerScene = SceneManager.activeScene; }
			var transformType = components.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
			Attach(Create(transformType));
			foreach (var t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}
		GameObject(bool asset) { isAsset = asset; }

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted as a tag in this stub, unlike Unity, which throws when the tag is
		/// not defined in the tag manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public bool isStatic { get; set; }
		public Scene scene { get { return ownerScene; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get { return !destroyed && !isAsset && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		public bool CompareTag(string tag) { return this.tag == tag; }

		public void SetActive(bool value)
		{
			if (active == value) return;
			if (!value)
			{
				var wasActive = activeInHierarchy;
				if (wasActive) Deactivate();
				active = false;
			}
			else
			{
				active = true;
				Activate();
			}
		}

		internal void Activate()
		{
			if (!activeInHierarchy) return;
			foreach (var c in components.ToArray()) c.OnBecameActive();
			foreach (Transform child in transform.children.ToArray()) if (child.gameObject.active) child.gameObject.Activate();
		}

		void Deactivate()
		{
			foreach (Transform child in transform.children.ToArray()) if (child.gameObject.activeInHierarchy) child.gameObject.Deactivate();
			foreach (var c in components.ToArray()) c.OnBecameInactive();
		}

		internal void SetScene(Scene s)
		{
			ownerScene = s;
			foreach (Transform child in transform.children) child.gameObject.SetScene(s);
		}

		public T GetComponent<T>() { return transform.GetComponent<T>(); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
		public T GetComponentInChildren<T>() { return transform.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return transform.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return transform.GetComponentsInChildren<T>(includeInactive); }
		public T[] GetComponents<T>() { return transform.GetComponents<T>(); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type) == null) AddComponent(r.m_Type);
			var c = Create(type);
			Attach(c);
			if (activeInHierarchy) c.OnBecameActive();
			return c;
		}

		// Like Unity, a component is made even when its only constructors take arguments: the one with the fewest
		// required ones gets default values, so field initializers (enabled among them) still run.
		static Component Create(Type type)
		{
			var ctor = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.OrderBy(k => k.GetParameters().Count(p => !p.IsOptional && !p.IsDefined(typeof(ParamArrayAttribute)))).FirstOrDefault();
			if (ctor == null) return (Component)RuntimeHelpers.GetUninitializedObject(type);
			return (Component)ctor.Invoke(ctor.GetParameters().Select(p => p.IsOptional ? p.DefaultValue
				: p.IsDefined(typeof(ParamArrayAttribute)) ? Array.CreateInstance(p.ParameterType.GetElementType(), 0)
				: p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray());
		}

		void Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
		}

		/// <summary>
		/// A tag that is not defined gives null here, and an empty array in the method below,
		/// unlike Unity, which throws for an undefined tag.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			return live.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return live.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}
		public static GameObject Find(string name)
		{
			// The name is compared whole, so a path with slashes never matches in this stub,
			// unlike Unity, whose Find also follows a path made of a parent name, a slash and a
			// child name.
			return live.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		internal GameObject CloneTree(Dictionary<object, object> map)
		{
			var clone = new GameObject(false) { name = name, layer = layer, tag = tag, active = active };
			map[this] = clone;
			live.Add(clone);
			foreach (var c in components)
			{
				var copy = c.CloneFor(clone);
				map[c] = copy;
				clone.components.Add(copy);
			}
			foreach (Transform child in transform.children)
			{
				var childClone = child.gameObject.CloneTree(map);
				childClone.transform.parentTransform = clone.transform;
				clone.transform.children.Add(childClone.transform);
			}
			return clone;
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			if (activeInHierarchy) Deactivate();
			foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyNow();
			transform.parentTransform?.children.Remove(transform);
			foreach (var c in components.ToArray()) c.Destroyed();
			live.Remove(this);
			destroyed = true;
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public Transform transform { get { return owner.transform; } }
		public GameObject gameObject { get { return owner; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public bool CompareTag(string tag) { return owner.tag == tag; }

		internal virtual bool IsEnabled { get { return true; } }
		internal bool awoken, enabledCalled, started;

		public T GetComponent<T>()
		{
			foreach (var c in owner.components) if (c is T t && !c.destroyed) return t;
			return default(T);
		}
		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T[] GetComponents<T>() { return owner.components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Collect(transform, list, includeInactive);
			return list.ToArray();
		}
		static void Collect<T>(Transform t, List<T> list, bool includeInactive)
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy && !t.gameObject.isAsset) return;
			if (t.gameObject.isAsset && !includeInactive && !t.gameObject.activeSelf) return;
			list.AddRange(t.GetComponents<T>());
			foreach (Transform child in t.children) Collect(child, list, includeInactive);
		}
		public T GetComponentInParent<T>() { return GetComponentsInParent<T>().FirstOrDefault(); }
		public T[] GetComponentsInParent<T>()
		{
			var list = new List<T>();
			// Parents whose GameObject is inactive are searched as well in this stub, unlike
			// Unity, which skips inactive objects unless includeInactive is passed.
			for (var t = transform; t != null; t = t.parent) list.AddRange(t.GetComponents<T>());
			return list.ToArray();
		}

		internal Component CloneFor(GameObject go)
		{
			var copy = (Component)MemberwiseClone();
			copy.NewId();
			copy.owner = go;
			copy.awoken = copy.enabledCalled = copy.started = false;
			copy.ResetClone();
			return copy;
		}
		internal virtual void ResetClone() { }

		internal void OnBecameActive()
		{
			if (destroyed) return;
			if (!awoken) { awoken = true; Engine.Send(this, "Awake"); }
			if (IsEnabled && !enabledCalled && owner.activeInHierarchy && !destroyed)
			{
				enabledCalled = true;
				Engine.Register(this);
				Engine.Send(this, "OnEnable");
			}
		}
		internal void OnBecameInactive()
		{
			if (!enabledCalled) return;
			enabledCalled = false;
			Engine.Send(this, "OnDisable");
			StopActivity();
		}
		internal virtual void StopActivity() { }
		internal void Destroyed()
		{
			if (destroyed) return;
			OnBecameInactive();
			if (awoken) Engine.Send(this, "OnDestroy");
			owner.components.Remove(this);
			destroyed = true;
		}
		internal override void DestroyNow()
		{
			if (this is Transform) { owner.DestroyNow(); return; }
			Destroyed();
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (owner == null || !owner.activeInHierarchy) return;
				if (value) OnBecameActive(); else if (enabledCalled) { enabledCalled = false; Engine.Send(this, "OnDisable"); }
			}
		}
		internal override bool IsEnabled { get { return isEnabled; } }
		public bool isActiveAndEnabled { get { return isEnabled && owner != null && owner.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(this, routine);
			coroutines.Add(co);
			co.Step();
			return co;
		}
		public void StopCoroutine(IEnumerator routine)
		{
			foreach (var co in coroutines.Where(c => c.root == routine).ToArray()) co.Stop();
		}
		public void StopCoroutine(Coroutine routine) { routine?.Stop(); }
		public void StopAllCoroutines() { foreach (var co in coroutines.ToArray()) co.Stop(); }

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Engine.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
		public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }

		public static void print(object message) { Debug.Log(message); }

		internal override void StopActivity() { StopAllCoroutines(); }
		internal override void ResetClone()
		{
			typeof(MonoBehaviour).GetField(nameof(coroutines), BindingFlags.Instance | BindingFlags.NonPublic).SetValue(this, new List<Coroutine>());
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type;
		public RequireComponent(Type requiredComponent) { m_Type = requiredComponent; }
	}
	public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class PropertyAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
	public class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
	public class SpaceAttribute : PropertyAttribute { public readonly float height; public SpaceAttribute(float height) { this.height = height; } }
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public sealed class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public class TooltipAttribute : PropertyAttribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
}
