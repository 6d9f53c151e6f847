// Stand-in for Unity's engine (UnityEngine): Debug (printed), Resources, assets (Sprite, Texture, TextAsset, AudioClip,
// Material), AudioSource (printed), Renderer/SpriteRenderer, colliders, rigidbodies (velocity moves the object),
// Physics2D, Camera (orthographic, 72 px per world unit at 720 px), attributes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public sealed class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine(message); }
		public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Out.WriteLine("Error: " + message); }

		public static void LogException(Exception e)
		{
			// Only the first stack-trace line is printed, while Unity logs the whole trace.
			string at = e.StackTrace == null ? "" : " " + e.StackTrace.Split('\n')[0].Trim();
			Console.Out.WriteLine("Error: " + e.GetType().Name + ": " + e.Message + at);
		}
	}

	public sealed class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] images = { ".png", ".jpg", ".jpeg" };
		static readonly string[] texts = { ".txt", ".json", ".xml", ".csv", ".bytes" };

		public static Object Load(string path)
		{
			Object o;
			if (cache.TryGetValue(path, out o)) return o;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path.Replace('/', Path.DirectorySeparatorChar));
			string name = Path.GetFileName(path);
			foreach (string ext in images)
				if (File.Exists(file + ext)) return cache[path] = new Texture2D { name = name };
			foreach (string ext in texts)
				if (File.Exists(file + ext)) return cache[path] = new TextAsset(File.ReadAllText(file + ext)) { name = name };
			return null;
		}
	}

	public class Sprite : Object { }
	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class AudioClip : Object { }

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
		public override string ToString() { return text; }
	}

	public class Material : Object
	{
		[NonSerialized] public Dictionary<string, float> floats = new Dictionary<string, float>();
		public Color color = Color.white;
		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
		public float GetFloat(string propertyName) { float v; return floats.TryGetValue(propertyName, out v) ? v : 0f; }
	}

	public class AudioSource : Behaviour
	{
		public void PlayOneShot(AudioClip clip) { Console.Out.WriteLine("Sound: " + (clip == null ? "null" : clip.name)); }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		[NonSerialized] Material instance;
		internal override bool IsOn { get { return enabled; } }

		// Reading material gives this renderer its own material (a copy starts without one).
		public Material material
		{
			get { return instance ?? (instance = new Material()); }
			set { instance = value; }
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Collider : Component
	{
		public bool enabled = true;
		internal override bool IsOn { get { return enabled; } }
	}

	public class BoxCollider : Collider { }
	public class Collider2D : Behaviour { public Vector2 offset; }
	public sealed class BoxCollider2D : Collider2D { public Vector2 size = Vector2.one; }

	// Gravity follows Unity's defaults (Rigidbody.useGravity true, Rigidbody2D.gravityScale 1).
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool useGravity = true;

		/// <summary>
		/// Only gravity and velocity are integrated. Unlike Unity's physics, there is no mass, drag
		/// or collision response, so bodies pass through colliders.
		/// </summary>
		internal override void Tick(float dt)
		{
			if (useGravity) velocity += new Vector3(0f, -9.81f * dt, 0f);
			transform.position += velocity * dt;
		}
	}

	public sealed class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float gravityScale = 1f;

		internal override void Tick(float dt)
		{
			velocity += new Vector2(0f, -9.81f * gravityScale * dt);
			transform.position += (Vector3)(velocity * dt);
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
	}

	public class Physics2D
	{
		// The topmost (last created) enabled BoxCollider2D on an active object whose rectangle contains origin.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			// The direction argument is ignored, and so is rotation. Only colliders that contain
			// origin can be hit, while Unity casts along the direction and can hit colliders far
			// from origin.
			List<Object> all = Engine.FindAll(typeof(BoxCollider2D));
			for (int i = all.Count - 1; i >= 0; i--)
			{
				BoxCollider2D b = (BoxCollider2D)all[i];
				if (!b.enabled) continue;
				Vector3 s = b.transform.lossyScale, p = b.transform.position;
				float hw = Math.Abs(b.size.x * s.x) / 2, hh = Math.Abs(b.size.y * s.y) / 2;
				float cx = p.x + b.offset.x * s.x, cy = p.y + b.offset.y * s.y;
				if (Math.Abs(origin.x - cx) <= hw && Math.Abs(origin.y - cy) <= hh) return new RaycastHit2D { collider = b };
			}
			return new RaycastHit2D();
		}
	}

	public sealed class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public static Camera main
		{
			get
			{
				// The first enabled camera is returned whatever its tag, while Unity's Camera.main
				// looks only at cameras tagged MainCamera.
				foreach (Object o in Engine.FindAll(typeof(Camera))) if (((Camera)o).enabled) return (Camera)o;
				return null;
			}
		}

		float PixelsPerUnit { get { return Screen.height / (2f * orthographicSize); } }

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			// The z of position is dropped and the camera's z is kept, while Unity's orthographic
			// conversion puts the point position.z in front of the camera.
			return new Vector3(c.x + (position.x - Screen.width / 2f) / PixelsPerUnit, c.y + (position.y - Screen.height / 2f) / PixelsPerUnit, c.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			return new Vector3((position.x - c.x) * PixelsPerUnit + Screen.width / 2f, (position.y - c.y) * PixelsPerUnit + Screen.height / 2f, position.z - c.z);
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
}
