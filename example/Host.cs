// The Unity player's part: typed commands become frames, keys, touches, UI event calls and
// screen sizes for the game, and `show` reads an object back.
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Host
{
	static readonly string[] Cameras = { "GuiCamera", "TouchCamera", "Main Camera" };

	/// <summary>Runs one command line; returns what it prints, if anything.</summary>
	public static string Run(string line)
	{
		// Splitting on single spaces with empty entries dropped makes runs of spaces count as one:
		// "  press   A " gives the words press and A.
		string[] w = line.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) { Player.Frame(); return null; }
		// A path may hold spaces ("Main Camera"): it runs to the end, or up to the last word.
		string path = string.Join(" ", w, 1, w.Length - 1), head = string.Join(" ", w, 1, Math.Max(0, w.Length - 2));
		// Example: "call Main Camera OnTap" gives path "Main Camera OnTap" and head "Main Camera",
		// so a camera name with a space still works; a missing argument throws
		// IndexOutOfRangeException and a bad number FormatException, which Program prints as "?
		// message".
		switch (w[0])
		{
			case "frames": Player.Frames(int.Parse(w[1])); return null;
			// press keeps the key down for exactly one frame; hold and release split that so a key
			// can stay down across several frames or commands.
			case "press": Input.PressKey(Key(w[1])); Player.Frame(); Input.ReleaseKey(Key(w[1])); return null;
			case "hold": Input.PressKey(Key(w[1])); return null;
			case "release": Input.ReleaseKey(Key(w[1])); return null;
			// The touch stays down until lift; the invariant culture makes "1.5" parse the same
			// under any system locale.
			case "touch": Input.TouchAt(new Vector2(F(w[1]), F(w[2]))); return null;
			case "lift": Input.Lift(); return null;
			case "tap": return Tap(path);
			case "call": return Call(head, w[w.Length - 1]);
			case "drag": return Drag(head, F(w[w.Length - 1]));
			case "resize": Player.Resize(int.Parse(w[1]), int.Parse(w[2])); return null;
			case "show": return Show(path);
		}
		return "unknown command: " + w[0];
	}

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }

	/// <summary>
	/// Turns a path that finds nothing into an ArgumentException, which Program reports as a
	/// readable message before reading the next line.
	/// </summary>
	static GameObject Need(string path)
	{
		GameObject go = Player.Find(path);
		if (go == null) throw new ArgumentException("no object " + path);
		return go;
	}

	/// <summary>Where the object is seen: its screen point through the first camera that shows it.</summary>
	public static Vector2 ScreenPoint(string path)
	{
		GameObject go = Need(path);
		Collider c = go.GetComponent<Collider>();
		Vector3 p = c != null ? c.bounds.center : go.transform.position;
		foreach (string name in Cameras)
		{
			Camera cam = GameObject.Find(name).GetComponent<Camera>();
			Vector3 v = cam.WorldToViewportPoint(p);
			// The point must lie in front of the camera between its clip planes and inside the
			// 0..1 viewport on both axes; viewport (0.5, 0.25) on an 800x600 screen gives (400,
			// 150).
			if (v.z > cam.nearClipPlane && v.z < cam.farClipPlane && v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1)
				return new Vector2(v.x * Screen.width, v.y * Screen.height);
		}
		throw new ArgumentException(path + " is seen by no camera");
	}

	/// <summary>A touch that begins and ends where the object is seen.</summary>
	static string Tap(string path)
	{
		// Each half of the tap gets its own frame, so the game sees the touch begin on one frame
		// and end on the next.
		Input.TouchAt(ScreenPoint(path));
		Player.Frame();
		Input.Lift();
		Player.Frame();
		return null;
	}

	/// <summary>What a UI event binding does: calls the method on the object's behaviours.</summary>
	static string Call(string path, string method)
	{
		// SendMessage with no argument reaches every behaviour on this object that has a method of
		// that name; the frame after lets the game react first.
		Need(path).SendMessage(method, null, SendMessageOptions.RequireReceiver);
		Player.Frame();
		return null;
	}

	/// <summary>What Unity's ScrollRect does with a drag: StartDrag, the panel moves, EndDrag.</summary>
	static string Drag(string path, float dx)
	{
		ScrollRectSnap snap = Need(path).GetComponent<ScrollRectSnap>();
		snap.StartDrag();
		Player.Frame();
		// anchoredPosition is a struct property, so the moved value is built and assigned whole; a
		// positive dx moves the panel right, and the frames between steps let the snap see each
		// one separately.
		snap.panel.anchoredPosition = snap.panel.anchoredPosition + new Vector2(dx, 0);
		Player.Frame();
		snap.EndDrag();
		Player.Frame();
		return null;
	}

	public static string Show(string path)
	{
		GameObject go = Need(path);
		Transform t = go.transform;
		StringBuilder sb = new StringBuilder();
		sb.AppendLine(path + ": active " + go.activeInHierarchy + ", position " + t.position.ToString("0.00") + ", euler " + t.eulerAngles.ToString("0.0") + ", scale " + t.localScale.ToString("0.00"));
		TextMesh tm = go.GetComponent<TextMesh>();
		if (tm != null) sb.AppendLine("  text \"" + tm.text + "\"");
		Renderer r = go.GetComponent<Renderer>();
		if (r != null) sb.AppendLine("  renderer enabled " + r.enabled + (r is SpriteRenderer ? ", colour " + ((SpriteRenderer)r).color + ", sprite " + ((SpriteRenderer)r).sprite : ""));
		foreach (Behaviour b in go.GetComponents<Behaviour>())
			if (!(b is MonoBehaviour)) sb.AppendLine("  " + b.GetType().Name + " enabled " + b.enabled + (b is AudioSource ? ", playing " + ((AudioSource)b).isPlaying : ""));
		foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
		{
			sb.AppendLine("  " + mb.GetType().Name);
			foreach (FieldInfo f in mb.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
				sb.AppendLine("    " + f.Name + " = " + Value(f.GetValue(mb), true));
		}
		return sb.ToString().TrimEnd();
	}

	/// <summary>
	/// deeper is true only for a script's own field value, so lists and plain objects open one
	/// level: their elements and fields go through Value with deeper false, where a nested list
	/// shows elements by ToString and a nested object is not opened.
	/// </summary>
	static string Value(object v, bool deeper)
	{
		if (v == null) return "null";
		if (v is string) return "\"" + v + "\"";
		Type type = v.GetType();
		if (v is UnityEngine.Object || type.IsPrimitive || type.IsEnum || type.Namespace == "UnityEngine") return v.ToString();
		Array array = v as Array;
		// A multi-dimensional array shows only its shape: an int[3,4] prints as Int32[3 x 4].
		if (array != null && array.Rank > 1)
		{
			string lengths = array.GetLength(0).ToString();
			for (int d = 1; d < array.Rank; d++) lengths += " x " + array.GetLength(d);
			return type.GetElementType().Name + "[" + lengths + "]";
		}
		if (v is IList)
		{
			StringBuilder l = new StringBuilder("[");
			IList list = (IList)v;
			// At most 12 elements print; a 20-element list ends with ", ... 20 in all]".
			// One-dimensional arrays land here too, as arrays are ILists.
			for (int i = 0; i < list.Count && i < 12; i++) l.Append((i > 0 ? ", " : "") + (deeper ? Value(list[i], false) : list[i]));
			return l + (list.Count > 12 ? ", ... " + list.Count + " in all]" : "]");
		}
		if (!deeper) return v.ToString();
		StringBuilder sb = new StringBuilder("{");
		foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
			sb.Append((sb.Length > 1 ? ", " : "") + f.Name + " = " + Value(f.GetValue(v), false));
		return sb + "}";
	}
}
