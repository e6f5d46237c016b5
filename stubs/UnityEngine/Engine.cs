// The stand-in engine's running part (not Unity itself): the objects of the loaded scene, the prefab
// registry, the lifecycle calls (Awake, Start, Update, OnDestroy, called by name as Unity does),
// frames with a fixed time step, scene loads at the end of a frame, and the input of the current frame.
// The program that starts the game (player/) registers the scenes and prefabs and feeds the input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Each Frame adds exactly this much to time, whereas in Unity a frame adds the real time
		/// it took. So 20 frames always move time forward by about 1.
		/// </summary>
		public const float FrameTime = 0.05f;
		public static float time { get; private set; }
		public static string CurrentScene { get; private set; }
		public static bool QuitRequested { get; internal set; }
		public static int ExceptionCount { get; private set; }
		public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
		/// <summary>Every log line (Debug.Log, warnings, errors, sounds, exceptions).</summary>
		public static event Action<string> Logged;
		/// <summary>Raised in every frame after the Start calls, before Update: where Unity's event system handles UI input.</summary>
		public static event Action StartsDone;
		/// <summary>Raised in every frame after the Update calls, before the end of the frame: where networking handles its messages.</summary>
		public static event Action UpdatesDone;
		public static bool PointerOverUI;

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<Component> pendingAwake = new List<Component>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static int building;
		static string pendingLoad;

		public static void Log(string line)
		{
			Console.WriteLine(line);
			Logged?.Invoke(line);
		}

		// ---- scenes and frames ----

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		internal static void RequestLoad(string name)
		{
			if (!scenes.ContainsKey(name))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			pendingLoad = name;
		}

		/// <summary>Loads a scene at once: every object not kept by DontDestroyOnLoad goes, the scene is built and woken.</summary>
		public static void LoadScene(string name)
		{
			pendingLoad = null;
			foreach (GameObject g in objects.ToArray())
				if (!g.destroyed && g.transform.parent == null && !g.keep) DestroyTree(g);
			Compact();
			CurrentScene = name;
			Log("[Scene] " + name);
			Build(scenes[name]);
		}

		/// <summary>Builds objects with their Awake calls held back until the whole build is done, as a scene load does.</summary>
		public static void Build(Action build)
		{
			building++;
			try { build(); }
			finally
			{
				building--;
				if (building == 0)
				{
					Component[] pending = pendingAwake.ToArray();
					pendingAwake.Clear();
					foreach (Component c in pending) Wake(c);
				}
			}
		}

		/// <summary>
		/// This frame runs only Start and then Update. Unity also calls LateUpdate after Update and
		/// FixedUpdate on its own fixed step, and this method calls neither.
		/// </summary>
		public static void Frame()
		{
			time += FrameTime;
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject g in objects)
				foreach (Component c in g.components)
					if (c is MonoBehaviour mb) list.Add(mb);
			foreach (MonoBehaviour mb in list)
				if (Live(mb) && !mb.started) { mb.started = true; Call(mb, "Start"); }
			Run(() => StartsDone?.Invoke());
			foreach (MonoBehaviour mb in list)
				if (Live(mb) && mb.started) Call(mb, "Update");
			Run(() => UpdatesDone?.Invoke());
			EndOfFrame();
			Input.NextFrame();
		}

		static bool Live(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.awoken && mb.enabled && !mb.owner.isAsset && mb.owner.activeInHierarchy;
		}

		static void EndOfFrame()
		{
			while (destroyQueue.Count > 0)
			{
				Object[] queue = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in queue)
				{
					if (o.destroyed) continue;
					if (o is GameObject g) DestroyTree(g);
					else if (o is Component c) DestroyComponent(c);
					else o.destroyed = true;
				}
			}
			Compact();
			if (pendingLoad != null) LoadScene(pendingLoad);
		}

		/// <summary>Destroys every object, kept ones included, and forgets pending loads and input (for a fresh start).</summary>
		public static void Reset()
		{
			foreach (GameObject g in objects.ToArray())
				if (!g.destroyed && g.transform.parent == null) DestroyTree(g);
			Compact();
			destroyQueue.Clear(); pendingAwake.Clear();
			pendingLoad = null; CurrentScene = null; QuitRequested = false; PointerOverUI = false; ExceptionCount = 0;
			Input.Clear();
		}

		public static void Run(Action a)
		{
			try { a(); }
			catch (Exception e) { Report(e); }
		}

		static void Report(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			ExceptionCount++;
			string at = e.StackTrace == null ? "" : e.StackTrace.Split('\n')[0].Trim();
			Log("[Exception] " + e.GetType().Name + ": " + e.Message + " " + at);
		}

		// ---- objects ----

		internal static void Register(GameObject g) { objects.Add(g); }

		public static IEnumerable<GameObject> SceneObjects
		{
			get { foreach (GameObject g in objects) if (!g.destroyed) yield return g; }
		}

		internal static GameObject Find(string name)
		{
			// The whole name is compared, so a name containing '/' is not followed as a hierarchy
			// path the way Unity's GameObject.Find does. The first active, undestroyed match in
			// creation order wins.
			foreach (GameObject g in objects)
				if (!g.destroyed && g.name == name && g.activeInHierarchy) return g;
			return null;
		}

		internal static void Added(Component c)
		{
			if (c.owner.isAsset || !(c is MonoBehaviour)) return;
			if (c.owner.activeInHierarchy) { if (building > 0) pendingAwake.Add(c); else Wake(c); }
		}

		internal static void AwakeTree(GameObject g)
		{
			if (g.isAsset || !g.activeInHierarchy) return;
			foreach (Component c in g.components.ToArray())
				if (c is MonoBehaviour mb && !mb.awoken)
				{
					if (building > 0) { if (!pendingAwake.Contains(c)) pendingAwake.Add(c); }
					else Wake(c);
				}
			foreach (Transform t in g.transform.children.ToArray()) AwakeTree(t.gameObject);
		}

		static void Wake(Component c)
		{
			if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed && !mb.owner.isAsset && mb.owner.activeInHierarchy)
			{
				mb.awoken = true;
				Call(mb, "Awake");
			}
		}

		/// <summary>Calls a method by name on a script, as the engine does for its messages; exceptions are reported and the frame goes on.</summary>
		public static void Call(MonoBehaviour mb, string method)
		{
			MethodInfo m = FindMethod(mb.GetType(), method);
			if (m == null) return;
			try { m.Invoke(mb, null); }
			catch (Exception e) { Report(e); }
		}

		static MethodInfo FindMethod(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (found != null) break;
			}
			methods[(type, name)] = found;
			return found;
		}

		internal static void Destroy(Object o)
		{
			if (ReferenceEquals(o, null) || o.destroyed) return;
			// Destroying a prefab registered as an asset, or a component on one, is silently
			// ignored here, whereas Unity refuses to destroy an asset and logs an error.
			if (o is GameObject g && g.isAsset) return;
			if (o is Component c && c.owner != null && c.owner.isAsset) return;
			if (!destroyQueue.Contains(o)) destroyQueue.Add(o);
		}

		static void DestroyTree(GameObject g)
		{
			foreach (Transform child in g.transform.children.ToArray()) DestroyTree(child.gameObject);
			foreach (Component c in g.components.ToArray()) DestroyComponent(c);
			Transform p = g.transform.parent;
			if (p != null) p.children.Remove(g.transform);
			g.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
			c.destroyed = true;
			if (!(c is Transform)) c.owner.components.Remove(c);
		}

		static void Compact() { objects.RemoveAll(g => g.destroyed); }

		internal static void KeepOnLoad(Object target)
		{
			GameObject g = target is Component c ? c.gameObject : target as GameObject;
			if (g == null) return;
			while (g.transform.parent != null) g = g.transform.parent.gameObject;
			g.keep = true;
		}

		// ---- prefabs and Instantiate ----

		/// <summary>Turns a built object into a prefab asset under a Resources path: it leaves the scene and runs no lifecycle.</summary>
		public static GameObject RegisterPrefab(string path, GameObject prefab)
		{
			MakeAsset(prefab);
			objects.Remove(prefab);
			prefabs[path] = prefab;
			return prefab;
		}

		static void MakeAsset(GameObject g)
		{
			g.isAsset = true;
			objects.Remove(g);
			pendingAwake.RemoveAll(c => c.owner == g);
			foreach (Transform t in g.transform.children) MakeAsset(t.gameObject);
		}

		internal static GameObject Prefab(string path, bool placeholder)
		{
			if (prefabs.TryGetValue(path, out GameObject p)) return p;
			// With placeholder set, a path with no registered prefab still gives an object: an
			// empty asset named after the last path part, made once per path and reused. Unity's
			// Resources.Load returns null for a missing asset.
			if (!placeholder) return null;
			if (!placeholders.TryGetValue(path, out Object o))
				placeholders[path] = o = new GameObject(LastPart(path), true);
			return (GameObject)o;
		}

		internal static List<GameObject> PrefabsIn(string folder)
		{
			List<string> paths = new List<string>();
			foreach (string key in prefabs.Keys) if (key.StartsWith(folder.TrimEnd('/') + "/")) paths.Add(key);
			paths.Sort(StringComparer.Ordinal);
			return paths.ConvertAll(k => prefabs[k]);
		}

		internal static T Placeholder<T>(string path) where T : Object, new()
		{
			if (!placeholders.TryGetValue(typeof(T).Name + ":" + path, out Object o))
				placeholders[typeof(T).Name + ":" + path] = o = new T { name = LastPart(path) };
			return (T)o;
		}

		internal static string LastPart(string path) { return path.Substring(path.LastIndexOf('/') + 1); }

		internal static Object Clone(Object original, Action<Transform> place)
		{
			if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) return original.ShallowCopy();
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject copy = CopyTree(source, map);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
			place?.Invoke(copy.transform);
			AwakeTree(copy);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name, false);
			map[source] = copy;
			if (!source.activeSelf) copy.SetActive(false);
			Transform st = source.transform;
			Transform ct = st is RectTransform ? copy.AddComponent<RectTransform>() : copy.transform;
			if (st is RectTransform sr) ((RectTransform)ct).rect = sr.rect;
			ct.localPosition = st.localPosition; ct.localRotation = st.localRotation; ct.localScale = st.localScale;
			map[st] = ct;
			objects.Add(copy);
			foreach (Component c in source.components)
				if (!(c is Transform) && !c.destroyed)
				{
					Component n = (Component)Activator.CreateInstance(c.GetType(), true);
					copy.Attach(n);
					map[c] = n;
				}
			foreach (Transform child in st.children)
			{
				if (child.gameObject.destroyed) continue;
				GameObject cc = CopyTree(child.gameObject, map);
				ct.Adopt(cc.transform);
			}
			return copy;
		}

		// Public fields of scripts are copied as Unity serializes them; the stand-in's own components copy all their state.
		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
					bool engineType = t.Assembly == typeof(Engine).Assembly;
					// Scripts get only their public fields of the types Serializable accepts
					// copied. Unity's Instantiate also copies private fields marked
					// [SerializeField] and fields of custom [Serializable] classes; those keep
					// their default values in the clone here.
					if (!engineType && !(f.IsPublic && Serializable(f.FieldType))) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
		}

		static bool Serializable(Type t)
		{
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
			if (t.IsArray) return Serializable(t.GetElementType());
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
		}

		internal static object Remap(object value, Dictionary<object, object> map)
		{
			if (value == null || value is string || value.GetType().IsValueType) return value;
			if (map.TryGetValue(value, out object mapped)) return mapped;
			if (value is UnityEventBase e) return e.CopyFor(map);
			if (value is Array a)
			{
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map), i);
				return n;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList n = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) n.Add(Remap(item, map));
				return n;
			}
			return value;
		}

		// ---- input, set by the program before each frame ----

		public static void SetKey(KeyCode key, bool held) { Input.Set(key, held); }
		public static Vector3 MousePosition { get { return Input.mousePosition; } set { Input.mouse = value; } }
		public static float Scroll { set { Input.scroll = value; } }
	}
}
