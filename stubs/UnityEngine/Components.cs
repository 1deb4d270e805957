// Stand-in for Unity's components: camera, renderers, meshes, text, audio, 2D colliders and bodies.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		static Camera cached;

		public float orthographicSize = 5f;
		public Color backgroundColor = Color.black;

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>The active camera tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				if (cached != null && cached.owner.activeInHierarchy && cached.tag == "MainCamera")
					return cached;
				cached = null;
				foreach (GameObject go in Engine.objects)
					if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() != null)
						return cached = go.GetComponent<Camera>();
				return null;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x / Screen.width * 2f - 1f) * orthographicSize * aspect,
				c.y + (p.y / Screen.height * 2f - 1f) * orthographicSize, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(((p.x - c.x) / (orthographicSize * aspect) + 1f) / 2f * Screen.width,
				((p.y - c.y) / orthographicSize + 1f) / 2f * Screen.height, p.z - c.z);
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
		public UnityEngine.Rendering.ShadowCastingMode shadowCastingMode;
		public bool receiveShadows = true;

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;

		public SpriteRenderer() { material = new Material(Shader.Find("Sprites/Default")); }

		public override Bounds bounds
		{
			get
			{
				if (sprite == null)
					return base.bounds;
				return new Bounds(transform.position, Vector3.Scale(sprite.bounds.size, transform.lossyScale));
			}
		}
	}

	/// <summary>Draws a MeshFilter's mesh, or the text of a TextMesh on the same object.</summary>
	public class MeshRenderer : Renderer
	{
		public override Bounds bounds
		{
			get
			{
				Transform t = transform;
				TextMesh text = GetComponent<TextMesh>();
				if (text != null)
				{
					string[] lines = (text.text ?? string.Empty).Split('\n');
					int longest = 0;
					foreach (string line in lines)
						longest = Math.Max(longest, line.Length);
					Vector3 size = new Vector3(longest * 0.25f, lines.Length * 0.4f, 0);
					return new Bounds(t.position, Vector3.Scale(size, t.lossyScale));
				}
				MeshFilter filter = GetComponent<MeshFilter>();
				if (filter == null || filter.mesh == null || filter.mesh.vertices.Length == 0)
					return base.bounds;
				Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = min * -1f;
				foreach (Vector3 v in filter.mesh.vertices)
				{
					Vector3 w = t.TransformPoint(v);
					min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y), Math.Min(min.z, w.z));
					max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y), Math.Max(max.z, w.z));
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Color[] colors = new Color[0];
		public Vector2[] uv = new Vector2[0];

		public void Clear()
		{
			vertices = new Vector3[0];
			triangles = new int[0];
			colors = new Color[0];
			uv = new Vector2[0];
		}
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		public static Shader Find(string name)
		{
			Shader s;
			if (!shaders.TryGetValue(name, out s))
				shaders[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
		public Shader shader;
		public Texture mainTexture;

		public Material(Shader shader) { this.shader = shader; }
	}

	public class Texture : Object
	{
		public int width, height;
		public float mipMapBias;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect textureRect;
		public float pixelsPerUnit = 100f;

		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(textureRect.width / pixelsPerUnit, textureRect.height / pixelsPerUnit, 0.2f)); } }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { texture = texture, textureRect = rect, pixelsPerUnit = pixelsPerUnit, name = "Sprite" };
		}
	}

	public class Font : Object
	{
		public Material material;
	}

	public sealed class TextMesh : Component
	{
		public string text = string.Empty;
		public Color color = Color.white;
		public Font font;
		public TextAnchor anchor = TextAnchor.UpperLeft;
		public TextAlignment alignment = TextAlignment.Left;
	}

	public class AudioClip : Object
	{
		public float length;
	}

	/// <summary>Plays nothing aloud; keeps the clip's time so isPlaying follows it.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		bool playing, paused;
		float startTime, pausedAt;

		public bool isPlaying
		{
			get { return playing && !paused && (loop || clip == null || Time.time - startTime < clip.length); }
		}

		public void Play()
		{
			playing = true;
			paused = false;
			startTime = Time.time;
		}

		public void Stop() { playing = paused = false; }

		public void Pause()
		{
			if (isPlaying)
			{
				paused = true;
				pausedAt = Time.time;
			}
		}

		public void UnPause()
		{
			if (paused)
			{
				paused = false;
				startTime += Time.time - pausedAt;
			}
		}
	}

	public class Collider2D : Behaviour
	{
		public Vector2 offset;

		internal virtual bool Overlaps(Collider2D other) { return false; }
		public virtual bool OverlapPoint(Vector2 point) { return false; }

		/// <summary>The Rigidbody2D on this object or its nearest parent that has one.</summary>
		public Rigidbody2D attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody2D body = t.GetComponent<Rigidbody2D>();
					if (body != null)
						return body;
				}
				return null;
			}
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal Vector2 center { get { return transform.TransformPoint(offset); } }

		internal float worldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
			}
		}

		internal override bool Overlaps(Collider2D other)
		{
			CircleCollider2D c = other as CircleCollider2D;
			if (c == null)
				return false;
			Vector2 d = center - c.center;
			float r = worldRadius + c.worldRadius;
			return d.x * d.x + d.y * d.y < r * r;
		}

		public override bool OverlapPoint(Vector2 point)
		{
			Vector2 d = center - point;
			return d.x * d.x + d.y * d.y <= worldRadius * worldRadius;
		}
	}

	public class Rigidbody2D : Component
	{
		public float gravityScale = 1f;
		public bool isKinematic;
		public bool fixedAngle;
		public CollisionDetectionMode2D collisionDetectionMode;
		public RigidbodyInterpolation2D interpolation;
	}

	public enum CollisionDetectionMode2D { Discrete, Continuous }
	public enum RigidbodyInterpolation2D { None, Interpolate, Extrapolate }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
