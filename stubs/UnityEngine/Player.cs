// Stand-in for the Unity player: the scene's objects, the player loop (one Frame call a frame
// from the host), Time, Input, Screen, Application, SystemInfo and Debug. Player is the host's
// handle: it builds a scene (BeginLoad/EndLoad), runs frames and resizes the screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Player
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static readonly List<KeyValuePair<MonoBehaviour, KeyValuePair<string, float>>> invokes = new List<KeyValuePair<MonoBehaviour, KeyValuePair<string, float>>>();
		static int loading;
		internal static int cloning;

		/// <summary>Set by Application.Quit; the host ends its loop.</summary>
		public static bool quit;

		internal static List<GameObject> Objects() { return objects; }

		/// <summary>For the host: a scene object by name or path, an active one first, else an inactive one.</summary>
		public static GameObject Find(string path) { return GameObject.Find(path, true) ?? GameObject.Find(path, false); }
		internal static List<MonoBehaviour> Behaviours() { return behaviours; }

		/// <summary>Drops the whole scene and starts an empty one at time 0.</summary>
		public static void NewScene()
		{
			foreach (GameObject go in objects) { go.destroyed = true; foreach (Component c in go.comps) c.destroyed = true; }
			objects.Clear(); behaviours.Clear(); destroys.Clear(); invokes.Clear();
			loading = 0; cloning = 0; quit = false;
			Time.Reset();
			Input.Reset();
			Screen.Set(1280, 720);
			Physics.Reset();
			LeanTween.Reset();
		}

		/// <summary>While loading, added components wait for EndLoad to Awake, as in a scene load.</summary>
		public static void BeginLoad() { loading++; }

		public static void EndLoad()
		{
			if (--loading > 0) return;
			foreach (MonoBehaviour mb in behaviours.ToArray()) if (mb.go.activeInHierarchy) Wake(mb);
		}

		/// <summary>Turns a built hierarchy into a prefab: out of the scene, only to be instantiated.</summary>
		public static void MakeAsset(GameObject root)
		{
			root.asset = true;
			objects.Remove(root);
			foreach (Transform child in root.transform) MakeAsset(child.gameObject);
		}

		static void Wake(MonoBehaviour mb)
		{
			if (mb.destroyed) return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				Messages.Send(mb, "Awake", null);
			}
			if (mb.enabled && mb.go.activeInHierarchy) Messages.Send(mb, "OnEnable", null);
		}

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static void ComponentAdded(Component c)
		{
			Physics.Added(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			behaviours.Add(mb);
			if (loading == 0 && cloning == 0 && mb.go.activeInHierarchy) Wake(mb);
		}

		internal static List<GameObject> ActiveIn(GameObject root)
		{
			List<GameObject> list = new List<GameObject>();
			if (loading == 0 && cloning == 0) Gather(root, list);
			return list;
		}

		static void Gather(GameObject go, List<GameObject> list)
		{
			if (!go.activeInHierarchy) return;
			list.Add(go);
			foreach (Transform t in go.transform.kids) Gather(t.gameObject, list);
		}

		/// <summary>Awake/OnEnable for what became active, OnDisable for what became inactive.</summary>
		internal static void ActivationChanged(GameObject root, List<GameObject> before)
		{
			if (loading > 0 || cloning > 0) return;
			List<GameObject> after = ActiveIn(root);
			HashSet<GameObject> was = new HashSet<GameObject>(before), now = new HashSet<GameObject>(after);
			foreach (GameObject go in before)
				if (!now.Contains(go))
					foreach (Component c in go.comps.ToArray())
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb != null && mb.awoken && mb.enabled) Messages.Send(mb, "OnDisable", null);
					}
			foreach (GameObject go in after)
				if (!was.Contains(go))
					foreach (Component c in go.comps.ToArray())
						if (c is MonoBehaviour) Wake((MonoBehaviour)c);
		}

		internal static void QueueDestroy(Object o, float time) { destroys.Add(new KeyValuePair<Object, float>(o, time)); }

		internal static void QueueInvoke(MonoBehaviour mb, string method, float time)
		{
			invokes.Add(new KeyValuePair<MonoBehaviour, KeyValuePair<string, float>>(mb, new KeyValuePair<string, float>(method, time)));
		}

		/// <summary>One frame of the player loop, 1/60 s of game time.</summary>
		public static void Frame()
		{
			Time.Advance();
			MonoBehaviour[] snap = behaviours.ToArray();
			foreach (MonoBehaviour mb in snap)
				if (mb.awoken && !mb.started && Live(mb))
				{
					mb.started = true;
					Messages.Send(mb, "Start", null);
				}
			// FixedUpdate runs exactly once per frame here, with a single physics step between it
			// and Update; Unity runs it zero or more times a frame, depending on how much real
			// time has passed.
			Run(behaviours.ToArray(), "FixedUpdate");
			Physics.Step(Time.deltaTime);
			Run(behaviours.ToArray(), "Update");
			RunInvokes();
			Run(behaviours.ToArray(), "LateUpdate");
			RunDestroys();
			Input.EndFrame();
		}

		public static void Frames(int n) { for (int i = 0; i < n && !quit; i++) Frame(); }

		static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.go.activeInHierarchy; }

		static void Run(MonoBehaviour[] snap, string method)
		{
			foreach (MonoBehaviour mb in snap)
				if (mb.started && Live(mb) && Messages.Find(mb.GetType(), method) != null)
					Messages.Send(mb, method, null);
		}

		static void RunInvokes()
		{
			foreach (var inv in invokes.ToArray())
			{
				if (inv.Value.Value > Time.time) continue;
				invokes.Remove(inv);
				if (!inv.Key.destroyed) Messages.Send(inv.Key, inv.Value.Key, null);
			}
		}

		static void RunDestroys()
		{
			bool any = false;
			foreach (var d in destroys.ToArray())
			{
				if (d.Value > Time.time) continue;
				destroys.Remove(d);
				if (d.Key.destroyed) continue;
				any = true;
				GameObject go = d.Key as GameObject;
				if (go != null) DestroyTree(go, go.activeInHierarchy);
				else DestroyComponent((Component)d.Key, ((Component)d.Key).go.activeInHierarchy);
			}
			if (!any) return;
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			Physics.Sweep();
		}

		static void DestroyTree(GameObject go, bool active)
		{
			if (go.transform.parent != null) go.transform.parent.kids.Remove(go.transform);
			Ruin(go, active);
		}

		static void Ruin(GameObject go, bool active)
		{
			foreach (Transform t in go.transform.kids.ToArray()) Ruin(t.gameObject, active && t.gameObject.activeSelf);
			foreach (Component c in go.comps.ToArray()) DestroyComponent(c, active);
			go.destroyed = true;
		}

		static void DestroyComponent(Component c, bool active)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb.awoken)
			{
				if (active && mb.enabled) Messages.Send(mb, "OnDisable", null);
				Messages.Send(mb, "OnDestroy", null);
			}
			c.destroyed = true;
			if (!(c is Transform)) c.go.comps.Remove(c);
		}

		/// <summary>The host's screen size change; UI behaviours hear of it.</summary>
		public static void Resize(int width, int height)
		{
			Screen.Set(width, height);
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb is UnityEngine.EventSystems.UIBehaviour && Live(mb)) Messages.Send(mb, "OnRectTransformDimensionsChange", null);
		}
	}

	/// <summary>Instantiate: clones a hierarchy with its components and their serialized fields.</summary>
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly object Skip = new object();

		internal static Transform TransformOf(Object o)
		{
			GameObject go = o as GameObject;
			return go != null ? go.transform : ((Component)o).transform;
		}

		internal static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			Transform root = TransformOf(original);
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			Player.cloning++;
			GameObject clone;
			try
			{
				clone = CloneTree(root.gameObject, map, pairs);
				clone.name = root.gameObject.name + "(Clone)";
				clone.transform.localPosition = root.position;
				clone.transform.localRotation = root.rotation;
				clone.transform.localScale = root.localScale;
				foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
			}
			finally
			{
				Player.cloning--;
			}
			Player.ActivationChanged(clone, new List<GameObject>());
			return (T)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = src.transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
			go.layer = src.layer;
			go.tag = src.tag;
			if (!src.activeSelf) go.SetActive(false);
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (Component c in src.comps)
			{
				if (c is Transform || c.destroyed) continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType());
				Behaviour b = c as Behaviour;
				if (b != null) ((Behaviour)cc).enabled = b.enabled;
				go.Attach(cc);
				map[c] = cc;
				pairs.Add(new KeyValuePair<Component, Component>(c, cc));
			}
			foreach (Transform t in src.transform.kids)
			{
				GameObject child = CloneTree(t.gameObject, map, pairs);
				child.transform.SetParent(go.transform, false);
				child.transform.localPosition = t.localPosition;
				child.transform.localRotation = t.localRotation;
				child.transform.localScale = t.localScale;
			}
			return go;
		}

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			Dictionary<object, object> seen = new Dictionary<object, object>();
			for (Type t = src.GetType(); t != typeof(Behaviour) && t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
				CopyDeclared(t, src, dst, map, seen);
		}

		static bool Own(Type t) { return t.Assembly == typeof(Cloner).Assembly; }

		static void CopyDeclared(Type t, object src, object dst, Dictionary<Object, Object> map, Dictionary<object, object> seen)
		{
			foreach (FieldInfo f in t.GetFields(Fields))
			{
				if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
				// For types from this assembly, private fields without SerializeField are copied
				// too, so such fields carry over into clones; Unity copies only public fields and
				// fields marked SerializeField.
				if (!Own(t) && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
				object v = Copy(f.GetValue(src), map, seen);
				if (v != Skip) f.SetValue(dst, v);
			}
		}

		static object Copy(object v, Dictionary<Object, Object> map, Dictionary<object, object> seen)
		{
			if (v == null) return null;
			Object uo = v as Object;
			if (uo != null)
			{
				Object m;
				return map.TryGetValue(uo, out m) ? m : uo;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || (t.IsValueType && Own(t))) return v;
			object done;
			if (!t.IsValueType && seen.TryGetValue(v, out done)) return done;
			if (t.IsArray)
			{
				Array a = (Array)v, b = Array.CreateInstance(t.GetElementType(), a.Length);
				seen[v] = b;
				for (int i = 0; i < a.Length; i++) { object e = Copy(a.GetValue(i), map, seen); b.SetValue(e == Skip ? null : e, i); }
				return b;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList a = (IList)v, b = (IList)Activator.CreateInstance(t);
				seen[v] = b;
				foreach (object e in a) { object c = Copy(e, map, seen); b.Add(c == Skip ? null : c); }
				return b;
			}
			if (!t.IsValueType && !t.IsDefined(typeof(SerializableAttribute), false)) return Skip;
			object copy = t.IsValueType ? Activator.CreateInstance(t) : FormatterServicesNew(t);
			if (!t.IsValueType) seen[v] = copy;
			for (Type b = t; b != null && b != typeof(object) && b != typeof(ValueType); b = b.BaseType) CopyDeclared(b, v, copy, map, seen);
			return copy;
		}

		static object FormatterServicesNew(Type t)
		{
			ConstructorInfo c = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			return c != null ? c.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
		}
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static int frameCount { get; private set; }
		/// <summary>
		/// Fixed at 1/60 and read-only in this stub, while Unity's defaults to 0.02 and can be set.
		/// </summary>
		public static float fixedDeltaTime { get { return 1f / 60f; } }

		internal static void Reset() { time = 0; deltaTime = 0; frameCount = 0; }
		/// <summary>
		/// Every frame lasts exactly 1/60 s, so after 90 frames time is 1.5 whatever the wall clock
		/// says; Unity measures real elapsed time.
		/// </summary>
		internal static void Advance() { deltaTime = 1f / 60f; frameCount++; time = frameCount / 60f; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow
	}

	/// <summary>Keys and touches are set by the host; down and touch phases last one frame.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();
		static readonly List<Touch> list = new List<Touch>();

		/// <summary>
		/// Always true in this stub, whereas Unity reports whether the device actually supports
		/// touch.
		/// </summary>
		public static bool touchSupported { get { return true; } }
		public static bool GetKey(KeyCode k) { return held.Contains(k) || pressed.Contains(k); }
		public static bool GetKeyDown(KeyCode k) { return pressed.Contains(k); }
		public static int touchCount { get { return list.Count; } }
		public static Touch[] touches { get { return list.ToArray(); } }
		public static Touch GetTouch(int i) { return list[i]; }

		/// <summary>The first touch stands for the mouse, as on a phone.</summary>
		public static bool GetMouseButtonDown(int b) { return b == 0 && list.Count > 0 && list[0].phase == TouchPhase.Began; }
		public static bool GetMouseButton(int b) { return b == 0 && list.Count > 0 && list[0].phase != TouchPhase.Ended && list[0].phase != TouchPhase.Canceled; }
		public static Vector3 mousePosition { get { return list.Count > 0 ? (Vector3)list[0].position : Vector3.zero; } }

		public static void PressKey(KeyCode k) { held.Add(k); pressed.Add(k); }
		public static void ReleaseKey(KeyCode k) { held.Remove(k); }

		/// <summary>A finger goes down, moves or lifts at a screen point.</summary>
		public static void TouchAt(Vector2 pos)
		{
			if (list.Count == 0) { list.Add(new Touch { fingerId = 0, position = pos, phase = TouchPhase.Began }); return; }
			Touch t = list[0];
			t.phase = t.phase == TouchPhase.Began ? TouchPhase.Began : TouchPhase.Moved;
			t.position = pos;
			list[0] = t;
		}

		public static void Lift()
		{
			if (list.Count == 0) return;
			Touch t = list[0];
			t.phase = TouchPhase.Ended;
			list[0] = t;
		}

		internal static void Reset() { held.Clear(); pressed.Clear(); list.Clear(); }

		internal static void EndFrame()
		{
			pressed.Clear();
			for (int i = list.Count - 1; i >= 0; i--)
			{
				Touch t = list[i];
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) { list.RemoveAt(i); continue; }
				t.phase = TouchPhase.Stationary;
				list[i] = t;
			}
		}
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		internal static void Set(int w, int h) { width = w; height = h; }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	/// <summary>The Android player.</summary>
	public static class Application
	{
		/// <summary>
		/// Always Android in this stub, unlike Unity, which reports the platform the game actually
		/// runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isMobilePlatform { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static bool isWebPlayer { get { return false; } }

		/// <summary>UNITY_PERSISTENT_DATA_PATH moves it.</summary>
		public static string persistentDataPath
		{
			get
			{
				// Unity's persistentDataPath is fixed by the platform and cannot be moved by an
				// environment variable; this stub also creates the folder on every read.
				string p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-game");
				Directory.CreateDirectory(p);
				return p;
			}
		}

		public static void Quit() { Player.quit = true; }
	}

	public static class SystemInfo
	{
		/// <summary>Unknown on this device, as Unity reports it.</summary>
		public static int graphicsPixelFillrate { get { return -1; } }
		/// <summary>
		/// Fixed in this stub; Unity reports the shader level of the real graphics device.
		/// </summary>
		public static int graphicsShaderLevel { get { return 30; } }
	}

	public static class Debug
	{
		/// <summary>Every logged line, for the host and the tests.</summary>
		public static event Action<string> Logged;
		public static bool echo = true;

		static void Write(string line)
		{
			if (echo) Console.WriteLine(line);
			if (Logged != null) Logged(line);
		}

		public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Write("Warning: " + message); }
		public static void LogError(object message) { Write("Error: " + message); }
		public static void LogException(Exception e)
		{
			string[] stack = (e.StackTrace ?? string.Empty).Split('\n');
			// Only the exception's first stack line is written, while Unity logs the whole trace.
			Write("Exception: " + e.GetType().Name + ": " + e.Message + (stack.Length > 0 ? "\n" + stack[0] : ""));
		}
	}
}
