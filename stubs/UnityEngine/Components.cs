// Stand-in for the Unity engine (headless): renderers, sprites and textures, audio, colliders, Camera, Screen and GUI.
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material mat;
		public bool enabled = true;
		public int sortingOrder;
		public Material material => mat ??= new Material();

		// The drawn rectangle in local units, before scale and rotation: a unit square about the pivot here.
		internal virtual Rect LocalRect => new Rect(-0.5f, -0.5f, 1f, 1f);

		// World box around the scaled and rotated rectangle at transform.position.
		public Bounds bounds
		{
			get
			{
				Rect r = LocalRect;
				Transform t = transform;
				Vector3 s = t.localScale, lo = Vector3.one * float.MaxValue, hi = -lo;
				for (int i = 0; i < 4; i++)
				{
					float cx = (i & 1) == 0 ? r.x : r.x + r.width, cy = (i & 2) == 0 ? r.y : r.y + r.height;
					// Only the object's own localScale scales the rectangle, so a parent's scale
					// is left out; Unity's bounds use the full world transform.
					Vector3 w = t.position + t.rotation * new Vector3(cx * s.x, cy * s.y, 0f);
					lo = Vector3.Min(lo, w);
					hi = Vector3.Max(hi, w);
				}
				return new Bounds((lo + hi) * 0.5f, hi - lo);
			}
		}

		internal override void Cloned()
		{
			if (mat != null) mat = new Material { name = mat.name, mainTexture = mat.mainTexture };
		}
	}

	/// <summary>
	/// Counts as a unit square in bounds whatever mesh it draws; Unity measures the mesh.
	/// </summary>
	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;

		internal override Rect LocalRect
		{
			get
			{
				if (sprite == null) return new Rect();
				Bounds b = sprite.bounds;
				return new Rect(b.min.x, b.min.y, b.size.x, b.size.y);
			}
		}
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public sealed class Sprite : Object
	{
		Vector2 pivotN;

		Sprite() { }

		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public float pixelsPerUnit { get; private set; }

		// Local bounds in world units; the pivot (0..1 of the rect) sits at the origin.
		public Bounds bounds
		{
			get
			{
				float w = rect.width / pixelsPerUnit, h = rect.height / pixelsPerUnit;
				return new Bounds(new Vector3((0.5f - pivotN.x) * w, (0.5f - pivotN.y) * h, 0f), new Vector3(w, h, 0f));
			}
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
			new Sprite { texture = texture, rect = rect, pivotN = pivot, pixelsPerUnit = pixelsPerUnit, name = texture ? texture.name : "" };
	}

	public sealed class AudioClip : Object
	{
		AudioClip() { }

		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
	}

	// Nothing is heard: isPlaying holds until the clip's length has passed in game time (always, when looping).
	public class AudioSource : Behaviour
	{
		bool playing;
		double end, oneShotEnd;
		public AudioClip clip;
		public bool loop;

		public bool isPlaying => playing && (loop || Time.now < end) || Time.now < oneShotEnd;

		public void Play()
		{
			playing = clip != null;
			end = Time.now + (playing ? clip.length : 0f);
		}

		public void Stop()
		{
			playing = false;
			oneShotEnd = 0;
		}

		public void PlayOneShot(AudioClip clip)
		{
			if (clip != null) oneShotEnd = Math.Max(oneShotEnd, Time.now + clip.length);
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider { }

	public class Collider2D : Behaviour { }

	public class BoxCollider2D : Collider2D { }

	// Orthographic only: 2 * orthographicSize world units = Screen.height pixels, screen centre = camera position.
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public static Camera main
		{
			get
			{
				foreach (GameObject g in EngineHost.objects)
				{
					if (g.tag != "MainCamera" || !g.activeInHierarchy) continue;
					Camera c = g.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		float UnitsPerPixel => 2f * orthographicSize / Screen.height;

		/// <summary>
		/// Camera rotation is applied in neither conversion here, unlike Unity.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 c = transform.position;
			return new Vector3((w.x - c.x) / UnitsPerPixel + Screen.width / 2f, (w.y - c.y) / UnitsPerPixel + Screen.height / 2f, w.z - c.z);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// The screen is a fixed 480 by 800 pixels at 160 dpi; Unity reports the real window or
		/// device.
		/// </summary>
		public static int width => 480;
		public static int height => 800;
		public static float dpi => 160f;
	}

	public class TouchScreenKeyboard { }

	public class GUIStyle { }

	// Draws nothing; Button returns true once for a label the host pressed (EngineHost.PressGui).
	public static class GUI
	{
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static bool Button(Rect position, string text) => EngineHost.guiPresses.Remove(text);
		public static void Label(Rect position, string text) { }
		public static void DrawTexture(Rect position, Texture image) { }
	}
}
