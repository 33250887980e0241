// Stand-in for the iTween plug-in, written from the game's calls: RotateBy, ScaleBy and
// PunchScale as a component on the tweened object, with ease, ping-pong loops, Stop and the
// "oncomplete" message sent to that object when a tween ends.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeOutQuad }
	public enum LoopType { none, loop, pingPong }

	enum Kind { Rotate, Scale, Punch }

	Kind kind;
	Vector3 amount, from;
	float time = 1f, elapsed, eased;
	EaseType ease = EaseType.linear;
	LoopType loop = LoopType.none;
	bool backward, stopped;
	string oncomplete;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	static iTween Launch(GameObject target, Kind kind, Hashtable args)
	{
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.amount = new Vector3(Get(args, "x", kind == Kind.Scale ? 1f : 0f), Get(args, "y", kind == Kind.Scale ? 1f : 0f), Get(args, "z", kind == Kind.Scale ? 1f : 0f));
		t.time = Get(args, "time", 1f);
		if (args.ContainsKey("easetype")) t.ease = (EaseType)args["easetype"];
		if (args.ContainsKey("looptype")) t.loop = (LoopType)args["looptype"];
		if (args.ContainsKey("oncomplete")) t.oncomplete = (string)args["oncomplete"];
		t.from = target.transform.localScale;
		return t;
	}

	static float Get(Hashtable args, string key, float fallback) { return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback; }

	/// <summary>Turns by the degrees given for the local axes x, y and z.</summary>
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, Kind.Rotate, args); }

	/// <summary>Multiplies the scale by the factors given for x, y and z.</summary>
	public static void ScaleBy(GameObject target, Hashtable args) { Launch(target, Kind.Scale, args); }

	/// <summary>Swells the scale by the amount and springs back to it.</summary>
	public static void PunchScale(GameObject target, Vector3 amount, float time)
	{
		iTween t = Launch(target, Kind.Punch, Hash("time", time));
		t.amount = amount;
	}

	/// <summary>Ends every tween at once, without their messages.</summary>
	public static void Stop()
	{
		foreach (iTween t in FindObjectsOfType<iTween>()) { t.stopped = true; Destroy(t); }
	}

	void Update()
	{
		if (stopped) return;
		elapsed += Time.deltaTime;
		float t = time <= 0 ? 1f : Mathf.Clamp01(elapsed / time);
		float p = ease == EaseType.easeOutQuad ? t * (2f - t) : t;
		if (backward) p = 1f - p;
		if (kind == Kind.Rotate) { transform.Rotate(amount * (p - eased)); eased = p; }
		if (kind == Kind.Scale) transform.localScale = Vector3.Lerp(from, Vector3.Scale(from, amount), p);
		if (kind == Kind.Punch) transform.localScale = from + amount * (Mathf.Sin(t * Mathf.PI * 2f) * (1f - t));
		if (t < 1f) return;
		elapsed = 0;
		if (loop != LoopType.none) { if (loop == LoopType.pingPong) backward = !backward; else eased = 0; return; }
		stopped = true;
		Destroy(this);
		if (!string.IsNullOrEmpty(oncomplete)) gameObject.SendMessage(oncomplete, null, SendMessageOptions.DontRequireReceiver);
	}
}
