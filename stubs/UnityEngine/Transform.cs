// Stand-in for the Unity engine's Transform: the hierarchy and the local and world pose.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps a parent link, the child list and the local pose, and works out the world matrix,
	/// rotation and scale lazily: any local change marks the whole subtree dirty, and a read
	/// refreshes from the parent down.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		Vector3 lp;
		Quaternion lr = Quaternion.identity;
		Vector3 ls = Vector3.one;
		Transform par;
		internal readonly List<Transform> kids = new List<Transform>();

		bool dirty = true;
		Matrix4x4 l2w, w2l;
		Quaternion wr;
		Vector3 wscale;

		/// <summary>Setting the parent keeps the world pose.</summary>
		public Transform parent { get { return par; } set { SetParent(value, true); } }

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == par) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			List<GameObject> before = Player.ActiveIn(gameObject);
			if (par != null) par.kids.Remove(this);
			par = p;
			if (p != null) p.kids.Add(this);
			Dirty();
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			Player.ActivationChanged(gameObject, before);
		}

		static float Div(float a, float b) { return b == 0f ? a : a / b; }

		void Dirty()
		{
			if (dirty) return;
			dirty = true;
			foreach (Transform k in kids) k.Dirty();
		}

		void Refresh()
		{
			if (!dirty) return;
			Matrix4x4 local = Matrix4x4.TRS(lp, lr, ls);
			if (par == null)
			{
				l2w = local; wr = lr; wscale = ls;
			}
			else
			{
				par.Refresh();
				l2w = par.l2w * local;
				wr = par.wr * lr;
				wscale = Vector3.Scale(par.wscale, ls);
			}
			w2l = l2w.inverse;
			dirty = false;
		}

		public Vector3 localPosition { get { return lp; } set { lp = value; Dirty(); } }
		public Quaternion localRotation { get { return lr; } set { lr = value.Normalized(); Dirty(); } }
		public Vector3 localScale { get { return ls; } set { ls = value; Dirty(); } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { Refresh(); return new Vector3(l2w.m03, l2w.m13, l2w.m23); }
			set { localPosition = par == null ? value : par.worldToLocalMatrix.MultiplyPoint3x4(value); }
		}

		public Quaternion rotation
		{
			get { Refresh(); return wr; }
			set { localRotation = par == null ? value : Quaternion.Inverse(par.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		/// <summary>
		/// In this stub the world scale is just the axis-by-axis product of the local scales,
		/// ignoring rotation; Unity also accounts for rotation, so the results differ under a
		/// rotated, non-uniformly scaled parent.
		/// </summary>
		public Vector3 lossyScale { get { Refresh(); return wscale; } }
		public Matrix4x4 localToWorldMatrix { get { Refresh(); return l2w; } }
		public Matrix4x4 worldToLocalMatrix { get { Refresh(); return w2l; } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint3x4(p); }

		/// <summary>Turns in local space.</summary>
		public void Rotate(float x, float y, float z) { localRotation = lr * Quaternion.Euler(x, y, z); }
		public void Rotate(Vector3 eulers) { Rotate(eulers.x, eulers.y, eulers.z); }
		public void Rotate(Vector3 axis, float angle) { localRotation = lr * Quaternion.AngleAxis(angle, axis); }

		/// <summary>Points forward at the target, with the world up.</summary>
		public void LookAt(Vector3 target)
		{
			Vector3 d = target - position;
			if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, Vector3.up);
		}

		public void LookAt(Transform target) { LookAt(target.position); }

		public int childCount { get { return kids.Count; } }
		public Transform GetChild(int i) { return kids[i]; }
		public IEnumerator GetEnumerator() { return kids.ToArray().GetEnumerator(); }

		/// <summary>A child by a relative path, inactive ones too.</summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform k in t.kids) if (k.gameObject.name == part) { next = k; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string path) { return Find(path); }
	}
}
