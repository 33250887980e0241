// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour and the attributes and enums the game uses. The scene and the player loop that
// drive them live in Player.cs.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public class Object
	{
		static int lastId;
		readonly int id = ++lastId;
		internal bool destroyed;
		string objName = string.Empty;

		public virtual string name { get { return objName; } set { objName = value; } }

		public int GetInstanceID() { return id; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		/// <summary>A destroyed object compares equal to null.</summary>
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
		public override int GetHashCode() { return id; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object o) { Destroy(o, 0f); }
		public static void Destroy(Object o, float t) { if (!IsNull(o)) Player.QueueDestroy(o, Time.time + t); }

		public static T Instantiate<T>(T original) where T : Object { return Cloner.Instantiate(original, null); }

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			T clone = Cloner.Instantiate(original, null);
			Transform t = Cloner.TransformOf(clone);
			t.position = position;
			t.rotation = rotation;
			return clone;
		}

		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }

		/// <summary>Active objects only, in an array of the asked type.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Player.Objects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
				foreach (Component c in go.comps) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			Object[] arr = (Object[])Array.CreateInstance(type, found.Count);
			for (int i = 0; i < arr.Length; i++) arr[i] = found[i];
			return arr;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool asset;
		bool active = true;
		string goTag = "Untagged";
		Transform tr;

		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
			tr = rect ? new RectTransform() : new Transform();
			tr.go = this;
			comps.Add(tr);
			Player.Register(this);
			foreach (Type t in components) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string can be set as a tag in this stub, while Unity throws for a tag that is not
		/// defined in the project.
		/// </summary>
		public string tag { get { return goTag; } set { goTag = value; } }
		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return active && !asset && !destroyed && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (value == active) return;
			List<GameObject> before = Player.ActiveIn(this);
			active = value;
			Player.ActivationChanged(this, before);
		}

		/// <summary>
		/// A tag that is not defined simply compares as false here, unlike Unity, which reports an
		/// error for an undefined tag.
		/// </summary>
		public bool CompareTag(string t) { return goTag == t; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>For the host: runs Awake, then OnEnable, on an active object.</summary>
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			Attach(c);
			return c;
		}

		internal void Attach(Component c)
		{
			c.go = this;
			comps.Add(c);
			Player.ComponentAdded(c);
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in comps) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in comps) if (c is T && !c.destroyed) list.Add((T)(object)c);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		/// <summary>Active objects only unless asked, this object first, then its children depth first.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(this, list, includeInactive);
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, List<T> list, bool all)
		{
			if (!all && !go.activeInHierarchy && !go.asset) return;
			if (!all && go.asset && !go.activeSelf) return;
			foreach (Component c in go.comps) if (c is T && !c.destroyed) list.Add((T)(object)c);
			foreach (Transform child in go.tr.kids) Collect(child.gameObject, list, all);
		}

		public T GetComponentInParent<T>()
		{
			// Inactive parents are searched too in this stub, while Unity's GetComponentInParent
			// without arguments skips components on inactive objects.
			for (Transform t = tr; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public void SendMessage(string method) { SendMessage(method, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, object value) { SendMessage(method, value, SendMessageOptions.RequireReceiver); }

		/// <summary>Calls the method of that name, public or private, on every MonoBehaviour here.</summary>
		public void SendMessage(string method, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in comps.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				received |= Messages.Send(mb, method, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver on " + name + "!");
		}

		/// <summary>An active object by name, or by a path that matches the end of its hierarchy path.</summary>
		public static GameObject Find(string path) { return Find(path, true); }

		internal static GameObject Find(string path, bool activeOnly)
		{
			bool rooted = path.StartsWith("/");
			string p = rooted ? path.Substring(1) : path;
			foreach (GameObject go in Player.Objects())
			{
				if (activeOnly && !go.activeInHierarchy) continue;
				if (p.IndexOf('/') < 0 && !rooted) { if (go.name == p) return go; continue; }
				string full = go.Path();
				if (full == p || (!rooted && full.EndsWith("/" + p))) return go;
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string t)
		{
			foreach (GameObject go in Player.Objects()) if (go.activeInHierarchy && go.goTag == t) return go;
			return null;
		}

		internal string Path()
		{
			return tr.parent == null ? name : tr.parent.gameObject.Path() + "/" + name;
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public override string name { get { return go.name; } set { go.name = value; } }

		public bool CompareTag(string t) { return go.CompareTag(t); }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
		public void SendMessage(string method) { go.SendMessage(method); }
		public void SendMessage(string method, object value) { go.SendMessage(method, value); }
		public void SendMessage(string method, object value, SendMessageOptions options) { go.SendMessage(method, value, options); }
	}

	public class Behaviour : Component
	{
		bool on = true;

		/// <summary>OnEnable and OnDisable follow the flag on an active object.</summary>
		public bool enabled
		{
			get { return on; }
			set
			{
				if (on == value) return;
				on = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null && mb.awoken && go != null && go.activeInHierarchy)
					Messages.Send(mb, value ? "OnEnable" : "OnDisable", null);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		/// <summary>Calls the method after the delay, in the frame's Invoke phase.</summary>
		public void Invoke(string method, float time) { Player.QueueInvoke(this, method, Time.time + time); }

		public static void print(object message) { Debug.Log(message); }
	}

	/// <summary>Finds and calls the game's message methods (Awake, Update, OnTriggerEnter, ...).</summary>
	internal static class Messages
	{
		static readonly Dictionary<string, MethodInfo> cache = new Dictionary<string, MethodInfo>();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static MethodInfo Find(Type type, string method)
		{
			string key = type.FullName + ":" + method;
			MethodInfo found;
			if (cache.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Flags))
					if (m.Name == method && m.GetParameters().Length <= 1) { found = m; break; }
			cache[key] = found;
			return found;
		}

		internal static bool Send(MonoBehaviour mb, string method, object value)
		{
			MethodInfo m = Find(mb.GetType(), method);
			if (m == null) return false;
			object[] args = m.GetParameters().Length == 1 ? new object[] { value } : null;
			try
			{
				m.Invoke(mb, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}
	}
}
