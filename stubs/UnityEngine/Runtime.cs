// Stand-in for Unity's static services (not Unity itself): input, time, logging, application, resources, physics.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		LeftBracket = 91, Backslash = 92, RightBracket = 93,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		internal static Vector3 mouse;
		internal static float scroll;

		internal static void Set(KeyCode key, bool isHeld)
		{
			if (isHeld && held.Add(key)) down.Add(key);
			if (!isHeld && held.Remove(key)) up.Add(key);
		}
		internal static void NextFrame() { down.Clear(); up.Clear(); scroll = 0; }
		internal static void Clear() { held.Clear(); NextFrame(); }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
		public static bool anyKeyDown { get { return down.Count > 0; } }
		public static Vector3 mousePosition { get { return mouse; } }
		/// <summary>
		/// Any other axis name reads 0 in this stub, where Unity reads the axis set up in its input
		/// settings.
		/// </summary>
		public static float GetAxis(string axisName) { return axisName == "Mouse ScrollWheel" ? scroll : 0f; }
	}

	public static class Time
	{
		public static float deltaTime { get { return Engine.FrameTime; } }
		public static float time { get { return Engine.time; } }
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 1920 by 1080 in this stub; Unity gives the size of the actual screen or window.
		/// </summary>
		public static int width { get { return 1920; } }
		public static int height { get { return 1080; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Log("[Log] " + message); }
		public static void LogWarning(object message) { Engine.Log("[Warning] " + message); }
		public static void LogError(object message) { Engine.Log("[Error] " + message); }
	}

	public static class Application
	{
		public static void LoadLevel(string name) { Engine.RequestLoad(name); }
		public static void Quit() { Engine.QuitRequested = true; }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		// Art is not shipped: previews are absent (callers check for null), other art is a blank placeholder.
		static bool NoArt(string path) { return path.StartsWith("MapPreviews/"); }

		public static Object Load(string path)
		{
			return NoArt(path) ? null : Engine.Prefab(path, true);
		}

		public static T Load<T>(string path) where T : Object
		{
			Type t = typeof(T);
			if (t == typeof(TextAsset)) return (T)(Object)ReadText(path);
			if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
			{
				GameObject prefab = Engine.Prefab(path, !NoArt(path));
				if (prefab == null) return null;
				if (t == typeof(GameObject)) return (T)(Object)prefab;
				return prefab.GetComponent<T>();
			}
			if (NoArt(path)) return null;
			if (t == typeof(Sprite)) return (T)(Object)Engine.Placeholder<Sprite>(path);
			if (t == typeof(AudioClip)) return (T)(Object)Engine.Placeholder<AudioClip>(path);
			if (t == typeof(Texture2D)) return (T)(Object)Engine.Placeholder<Texture2D>(path);
			if (t == typeof(Material)) return (T)(Object)Engine.Placeholder<Material>(path);
			return null;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<T> found = new List<T>();
			if (typeof(T) == typeof(TextAsset))
			{
				string dir = Path.Combine(Engine.ResourcesRoot, path);
				if (Directory.Exists(dir))
				{
					List<string> files = new List<string>(Directory.GetFiles(dir, "*", SearchOption.AllDirectories));
					files.Sort(StringComparer.Ordinal);
					foreach (string f in files)
						found.Add((T)(Object)new TextAsset { name = Path.GetFileNameWithoutExtension(f), text = File.ReadAllText(f) });
				}
				return found.ToArray();
			}
			foreach (GameObject g in Engine.PrefabsIn(path))
			{
				T item = typeof(T) == typeof(GameObject) ? (T)(Object)g : g.GetComponent<T>();
				if (item != null) found.Add(item);
			}
			return found.ToArray();
		}

		static TextAsset ReadText(string path)
		{
			string dir = Path.Combine(Engine.ResourcesRoot, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
				return new TextAsset { name = Path.GetFileNameWithoutExtension(f), text = File.ReadAllText(f) };
			return null;
		}
	}

	public class Collider : Component
	{
		bool isEnabled = true;
		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
	}

	/// <summary>A box around its object's world position, sized by size and the object's scale (rotation ignored).</summary>
	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center;

		internal void Box(out Vector3 min, out Vector3 max)
		{
			Vector3 s = Vector3.Scale(size, transform.lossyScale), h = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) * 0.5f;
			Vector3 c = transform.position + center;
			min = c - h; max = c + h;
		}
	}

	public static class Physics
	{
		static IEnumerable<BoxCollider> Colliders()
		{
			foreach (GameObject g in Engine.SceneObjects)
				if (g.activeInHierarchy)
					foreach (Component c in g.components)
						if (c is BoxCollider b && b.enabled && !b.destroyed) yield return b;
		}

		static bool Hit(BoxCollider b, Ray ray, out float t)
		{
			b.Box(out Vector3 min, out Vector3 max);
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-8f)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) { t = 0; return false; }
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			// A ray that starts inside a box hits it here at distance 0; Unity reports no hit on a
			// collider that holds the ray's origin.
			t = Math.Max(near, 0);
			return near <= far && far >= 0;
		}

		/// <summary>As in Unity, the hits come in no set order (here, the order of the scene's objects).</summary>
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (BoxCollider b in Colliders())
				if (Hit(b, ray, out float t) && t <= maxDistance) hits.Add(new RaycastHit { collider = b, distance = t });
			return hits.ToArray();
		}

		/// <summary>The nearest hit.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			List<RaycastHit> hits = new List<RaycastHit>(RaycastAll(ray, maxDistance));
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
			return hits.Count > 0;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			List<Collider> found = new List<Collider>();
			foreach (BoxCollider b in Colliders())
			{
				b.Box(out Vector3 min, out Vector3 max);
				Vector3 p = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
				if (Vector3.Distance(p, position) <= radius) found.Add(b);
			}
			return found.ToArray();
		}
	}
}
