// Stand-in for Unity's rendering, audio and animation components (not Unity itself): nothing is drawn;
// they keep the state the game's scripts set and read. Sounds are printed (a device stand-in).
namespace UnityEngine
{
	public sealed class Coroutine { Coroutine() { } }

	public interface ICanvasRaycastFilter
	{
		bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Material() { }
		public Material(Shader shader) { name = shader == null ? "Material" : shader.name; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; } = 256;
		public virtual int height { get; set; } = 256;
	}

	public class Texture2D : Texture { }

	public class Sprite : Object
	{
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { name = texture == null ? "Sprite" : texture.name }; }
	}

	public class Renderer : Component
	{
		bool isEnabled = true;
		Material mat;
		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
		public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
		/// <summary>A unit mesh around the object, scaled by the object's scale.</summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}

	public class SpriteRenderer : Renderer
	{
		public Color color { get; set; } = Color.white;
	}

	public class MeshRenderer : Renderer { }
	public class TrailRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		Vector3[] points = new Vector3[0];
		public bool useWorldSpace { get; set; } = true;
		public void SetVertexCount(int count) { System.Array.Resize(ref points, count); }
		public void SetPosition(int index, Vector3 position) { if (index >= 0 && index < points.Length) points[index] = position; }
		public void SetWidth(float start, float end) { }
		public void SetColors(Color start, Color end) { }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;

		/// <summary>The active camera whose object is named "Main Camera" (Unity's MainCamera tag).</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject g in Engine.SceneObjects)
				{
					Camera c = g.GetComponent<Camera>();
					if (c != null && c.enabled && g.name == "Main Camera" && g.activeInHierarchy) return c;
				}
				return null;
			}
		}

		/// <summary>A plain top-down stand-in: the ray goes straight down through world x = p.x, z = p.y.</summary>
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(new Vector3(p.x, 250f, p.y), Vector3.down); }
	}

	public enum LightType { Spot, Directional, Point, Area }

	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
		public Color color { get; set; } = Color.white;
		public LightType type { get; set; } = LightType.Point;
		public float range { get; set; } = 10f;
	}

	/// <summary>A glow around an object; scripts reach it by its type name only, as in Unity.</summary>
	public class Halo : Behaviour { }

	public class Animator : Behaviour
	{
		public void SetTrigger(string name) { }
		public void SetInteger(string name, int value) { }
		public void Play(string stateName) { }
		public void Stop() { }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public void Play() { if (clip != null) Engine.Log("[Sound] " + clip.name); }
		public void Stop() { }
		public void PlayOneShot(AudioClip oneShot) { if (oneShot != null) Engine.Log("[Sound] " + oneShot.name); }
	}
}
