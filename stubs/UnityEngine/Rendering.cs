// Stand-in for the Unity engine's cameras, and for rendering, text, sound and particles as data:
// nothing is drawn or heard, but what the game reads back (bounds, colours, visibility, playing)
// follows what it set. Also the UI types it uses (RectTransform, Canvas, UI.Button, UI.Text,
// EventSystems.UIBehaviour) and the empty AOT and Mad namespaces.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		float HalfHeight(float depth) { return orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Math.PI / 360.0) * depth; }

		/// <summary>x and y across the view from 0 to 1, z the distance along the view axis.</summary>
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float hh = HalfHeight(v.z);
			if (Math.Abs(hh) < 1e-9f) return new Vector3(0.5f, 0.5f, v.z);
			return new Vector3(0.5f + v.x / (2 * hh * aspect), 0.5f + v.y / (2 * hh), v.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float hh = HalfHeight(v.z);
			Vector3 local = new Vector3((v.x - 0.5f) * 2 * hh * aspect, (v.y - 0.5f) * 2 * hh, v.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
		public Vector3 ScreenToViewportPoint(Vector3 s) { return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }

		/// <summary>From the near plane through the screen point.</summary>
		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 o = ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane));
			Vector3 d = orthographic ? transform.forward : o - transform.position;
			return new Ray(o, d);
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;

		public Material() { }
		public Material(Material source) { color = source.color; name = source.name; }
	}

	public class Sprite : Object { }

	public class Renderer : Component
	{
		bool on = true;
		public Material sharedMaterial;
		[NonSerialized] bool ownMaterial;

		public bool enabled { get { return on; } set { on = value; } }

		/// <summary>This renderer's own material, made from the shared one when first asked.</summary>
		public Material material
		{
			get
			{
				if (!ownMaterial) { sharedMaterial = sharedMaterial == null ? new Material() : new Material(sharedMaterial); ownMaterial = true; }
				return sharedMaterial;
			}
			set { sharedMaterial = value; ownMaterial = true; }
		}

		public bool isVisible { get { return on && !destroyed && gameObject.activeInHierarchy; } }

		/// <summary>A unit box through the transform; a text's box grows with its lines and length.</summary>
		public Bounds bounds
		{
			get
			{
				TextMesh tm = GetComponent<TextMesh>();
				return Shape.Box(transform, Vector3.zero, tm == null ? Vector3.one : tm.Size()).Aabb();
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Light : Behaviour { }

	public struct CharacterInfo
	{
		public float width;
	}

	public class Font : Object
	{
		/// <summary>Every printable character is 6 units wide.</summary>
		public bool GetCharacterInfo(char c, out CharacterInfo info)
		{
			info = new CharacterInfo();
			if (c < ' ' || c > '~') return false;
			info.width = 6f;
			return true;
		}
	}

	public class TextMesh : Component
	{
		static readonly Font builtin = new Font();

		public string text = string.Empty;
		public Color color = Color.white;
		public float characterSize = 1f;
		public Font font = builtin;

		/// <summary>The unscaled size: the longest line's glyph widths, 10 units a line, by 0.1 per unit.</summary>
		internal Vector3 Size()
		{
			string[] lines = (text ?? string.Empty).Split('\n');
			float w = 0;
			foreach (string l in lines)
			{
				float lw = 0;
				CharacterInfo ci;
				foreach (char c in l) if (font.GetCharacterInfo(c, out ci)) lw += ci.width;
				w = Math.Max(w, lw);
			}
			float k = characterSize * 0.1f;
			return new Vector3(w * k, lines.Length * 10f * k, 0f);
		}
	}

	/// <summary>No sound device: playing is a state, a clip lasts length seconds unless it loops.</summary>
	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public float length = 1f;
		[NonSerialized] bool playing;
		[NonSerialized] float started;

		public bool isPlaying { get { return playing && (loop || Time.time - started < length); } }
		public void Play() { playing = true; started = Time.time; }
		public void Stop() { playing = false; }
	}

	/// <summary>Alive for its duration after Play.</summary>
	public class ParticleSystem : Component
	{
		public float duration = 1f;
		[NonSerialized] bool played;
		[NonSerialized] float started;

		public void Play() { played = true; started = Time.time; }
		public bool IsAlive() { return played && Time.time - started < duration; }
	}

	/// <summary>anchoredPosition is the local x and y.</summary>
	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition
		{
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
	}

	public class Canvas : Behaviour { }
}

namespace UnityEngine.UI
{
	public class Button : Behaviour { }

	public class Text : Behaviour
	{
		public string text = string.Empty;
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
		/// <summary>Called when the host changes the screen size; the game overrides it.</summary>
		protected virtual void OnRectTransformDimensionsChange() { }
	}
}

namespace AOT
{
	/// <summary>Holds the namespace the game names; nothing of it is used.</summary>
	internal static class Namespace { }
}

namespace Mad
{
	/// <summary>Holds the namespace the game names; nothing of it is used.</summary>
	internal static class Namespace { }
}
