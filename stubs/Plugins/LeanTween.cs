// Stand-in for the LeanTween plug-in, written from the game's calls: tweens of a GameObject's
// alpha, scale and local rotation, with delay, ease, ping-pong loops, pause, resume and cancel
// and an on-complete action. One hidden updater object runs them each frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { notUsed, once, clamp, pingPong, linear, easeInCirc, easeOutQuad, punch }

public class LTDescr
{
	public int id;
	internal GameObject target;
	internal float delay, time, elapsed;
	internal LeanTweenType ease = LeanTweenType.linear, loop = LeanTweenType.once;
	internal int roundTrips;
	internal bool paused, backward, started, done, completeOnRepeat;
	internal Action onComplete;
	internal Action begin;
	internal Action<float> apply;

	public LTDescr setDelay(float d) { delay = d; return this; }
	public LTDescr setEase(LeanTweenType t) { ease = t; return this; }
	/// <summary>Back and forth without end.</summary>
	public LTDescr setLoopPingPong() { return setLoopPingPong(-1); }
	/// <summary>Back and forth the given number of times.</summary>
	public LTDescr setLoopPingPong(int loops) { loop = LeanTweenType.pingPong; roundTrips = loops; return this; }
	public LTDescr setOnComplete(Action a) { onComplete = a; return this; }
	public LTDescr setOnCompleteOnRepeat(bool b) { completeOnRepeat = b; return this; }

	internal static float Ease(LeanTweenType e, float t)
	{
		if (e == LeanTweenType.easeInCirc) return 1f - Mathf.Sqrt(1f - t * t);
		if (e == LeanTweenType.easeOutQuad) return t * (2f - t);
		// punch here is one sine hump that rises to 1 at the midpoint and falls back to 0;
		// LeanTween's own punch curve instead peaks early and wobbles about 0 before settling.
		if (e == LeanTweenType.punch) return Mathf.Sin(t * Mathf.PI);
		return t;
	}

	internal void Step(float dt)
	{
		if (paused || done) return;
		if (delay > 0) { delay -= dt; return; }
		if (!started) { started = true; begin(); }
		elapsed += dt;
		float t = time <= 0 ? 1f : Mathf.Clamp01(elapsed / time);
		apply(Ease(ease, backward ? 1f - t : t));
		if (t < 1f) return;
		elapsed = 0;
		if (loop == LeanTweenType.pingPong && (roundTrips != 0 || !backward))
		{
			if (backward && roundTrips > 0) roundTrips--;
			backward = !backward;
			if (!backward && roundTrips == 0) { done = true; }
			else { if (!backward && completeOnRepeat && onComplete != null) onComplete(); return; }
		}
		done = true;
		if (onComplete != null) onComplete();
	}
}

public class LeanTween
{
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static int lastId;
	static GameObject updater;

	internal static void Reset() { tweens.Clear(); updater = null; }

	static LTDescr Add(GameObject go, float time)
	{
		if (updater == null) updater = new GameObject("~LeanTween", typeof(LeanTweenUpdater));
		LTDescr d = new LTDescr { id = ++lastId, target = go, time = time };
		tweens.Add(d);
		return d;
	}

	/// <summary>The alpha of the object's text colour, else of its renderer's colour.</summary>
	public static LTDescr alpha(GameObject go, float to, float time)
	{
		LTDescr d = Add(go, time);
		float from = 0;
		d.begin = () => from = GetAlpha(go);
		d.apply = p => SetAlpha(go, from + (to - from) * p);
		return d;
	}

	public static LTDescr scale(GameObject go, Vector3 to, float time)
	{
		LTDescr d = Add(go, time);
		Vector3 from = Vector3.zero;
		d.begin = () => from = go.transform.localScale;
		d.apply = p => go.transform.localScale = from + (to - from) * p;
		return d;
	}

	/// <summary>Turns the object by the degrees about its local axis.</summary>
	public static LTDescr rotateAroundLocal(GameObject go, Vector3 axis, float degrees, float time)
	{
		LTDescr d = Add(go, time);
		float done = 0;
		d.begin = () => done = 0;
		d.apply = p => { go.transform.Rotate(axis, degrees * p - done); done = degrees * p; };
		return d;
	}

	/// <summary>Ends the object's tweens without their on-complete.</summary>
	public static void cancel(GameObject go) { foreach (LTDescr d in tweens) if (d.target == go) d.done = true; }
	public static void pause(int id) { foreach (LTDescr d in tweens) if (d.id == id) d.paused = true; }
	public static void resume(int id) { foreach (LTDescr d in tweens) if (d.id == id) d.paused = false; }

	internal static void Update(float dt)
	{
		foreach (LTDescr d in tweens.ToArray())
			if (d.target) d.Step(dt);
		tweens.RemoveAll(d => d.done || !d.target);
	}

	static float GetAlpha(GameObject go)
	{
		TextMesh tm = go.GetComponent<TextMesh>();
		if (tm != null) return tm.color.a;
		SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
		if (sr != null) return sr.color.a;
		Renderer r = go.GetComponent<Renderer>();
		return r != null ? r.material.color.a : 1f;
	}

	static void SetAlpha(GameObject go, float a)
	{
		TextMesh tm = go.GetComponent<TextMesh>();
		if (tm != null) { Color c = tm.color; c.a = a; tm.color = c; return; }
		SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
		if (sr != null) { Color c = sr.color; c.a = a; sr.color = c; return; }
		Renderer r = go.GetComponent<Renderer>();
		if (r != null) { Color c = r.material.color; c.a = a; r.material.color = c; }
	}
}

/// <summary>The hidden object that advances the tweens each frame.</summary>
public class LeanTweenUpdater : MonoBehaviour
{
	void Update() { LeanTween.Update(Time.deltaTime); }
}
