// Stand-in for the game engine (UnityEngine): the frame loop that the host drives, scene loading,
// coroutines, messages, and the static services (Application, Time, Random, PlayerPrefs, Resources,
// Input, Debug, Screen). No renderer, no sound. See README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>The engine's part that the host calls: scene list, frame loop, pointer and keys.</summary>
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Component> components = new List<Component>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static bool building;
		static string pendingLevel;
		static List<Routine> routines = new List<Routine>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		public static string[] scenes = new string[0];
		public static Action<string> sceneBuilder;
		public static Vector3 pointer;
		public static bool pointerDown, quit;
		public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static bool prevPointerDown;
		internal static HashSet<KeyCode> prevKeys = new HashSet<KeyCode>();
		public static int errors;

		internal class Routine { public MonoBehaviour owner; public IEnumerator e; public float until; public int frame; }

		/// <summary>All objects of the scene, for the host's look.</summary>
		public static IEnumerable<GameObject> SceneObjects { get { return objects.ToArray(); } }

		public static void LoadNow(string scene)
		{
			foreach (var go in objects.ToArray()) if (!go.kept) DestroyNow(go);
			Application.loadedLevelName = scene;
			Application.loadedLevel = Array.IndexOf(scenes, scene);
			int first = objects.Count;
			building = true;
			try { sceneBuilder(scene); } finally { building = false; }
			foreach (var go in objects.GetRange(first, objects.Count - first).ToArray())
				if (go.transform.parent == null && go.activeInHierarchy) Wake(go);
			FlushDestroyed();
		}

		static void FlushDestroyed()
		{
			foreach (var o in destroyQueue.ToArray()) DestroyNow(o);
			destroyQueue.Clear();
		}

		/// <summary>Destroys everything, kept objects too, and clears the stored preferences (tests).</summary>
		public static void Reset()
		{
			foreach (var go in objects.ToArray()) DestroyNow(go);
			destroyQueue.Clear(); routines.Clear(); keys.Clear(); prevKeys.Clear();
			pendingLevel = null; pointerDown = prevPointerDown = quit = false; errors = 0;
			Time.timeScale = 1; Time.time = 0;
			PlayerPrefs.DeleteAll();
		}

		public static void Frame(float dt)
		{
			Time.unscaledDeltaTime = dt;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.frameCount++;
			for (bool any = true; any; )
			{
				any = false;
				foreach (var b in Behaviours()) if (!b.started) { b.started = any = true; Call(b, "Start"); }
			}
			// Only Start, Update and OnGUI run each frame. Unity also calls FixedUpdate and
			// LateUpdate, which this stub never calls, and Unity may call OnGUI several times a
			// frame, once per event.
			foreach (var b in Behaviours()) Call(b, "Update");
			foreach (var c in components.ToArray())
				if (c is Animation a) { if (a.gameObject.activeInHierarchy) a.Tick(Time.deltaTime); else a.Stop(); }
			RunRoutines(false);
			foreach (var b in Behaviours()) Call(b, "OnGUI");
			RunRoutines(true);
			prevPointerDown = pointerDown;
			prevKeys = new HashSet<KeyCode>(keys);
			FlushDestroyed();
			if (pendingLevel != null) { string s = pendingLevel; pendingLevel = null; LoadNow(s); }
		}

		/// <summary>Ends the run as the engine does on quit: OnApplicationQuit, then the preferences are written.</summary>
		public static void Shutdown()
		{
			foreach (var b in Behaviours()) Call(b, "OnApplicationQuit");
			PlayerPrefs.Save();
		}

		/// <summary>Takes an object out of the scene: an asset (prefab) that Instantiate copies.</summary>
		public static void MakeAsset(GameObject go) { go.isAsset = true; objects.Remove(go); }

		internal static void RequestLevel(string scene) { pendingLevel = scene; }

		static List<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (var c in components.ToArray())
				if (c is MonoBehaviour b && !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy) list.Add(b);
			return list;
		}

		internal static void Awake(Behaviour b)
		{
			if (b.awoken) return;
			b.awoken = true;
			Call(b, "Awake");
			if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
		}

		internal static void Wake(GameObject go)
		{
			foreach (var b in go.GetComponentsInChildren<Behaviour>())
			{
				if (!b.gameObject.activeInHierarchy) continue;
				if (!b.awoken) Awake(b);
				else if (b.enabled) Call(b, "OnEnable");
			}
		}

		/// <summary>Calls a script method by name, private ones too; one without parameters is called without the value.</summary>
		internal static bool Call(Component c, string method, object value = null)
		{
			if (!(c is MonoBehaviour)) return false;
			var key = (c.GetType(), method);
			if (!methods.TryGetValue(key, out MethodInfo m))
			{
				for (Type t = c.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (var candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (candidate.Name == method && candidate.GetParameters().Length <= 1) { m = candidate; break; }
				methods[key] = m;
			}
			if (m == null) return false;
			try
			{
				object result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
				if (result is IEnumerator e) ((MonoBehaviour)c).StartCoroutine(e);
			}
			catch (TargetInvocationException ex)
			{
				errors++;
				Debug.LogError(ex.InnerException.ToString());
			}
			return true;
		}

		/// <summary>Runs a coroutine to its next yield; a new one is kept with its owner until it ends.</summary>
		internal static bool Step(IEnumerator e, MonoBehaviour owner, Routine r = null)
		{
			bool more;
			try { more = e.MoveNext(); }
			catch (Exception ex) { errors++; Debug.LogError(ex.ToString()); return false; }
			if (!more) return false;
			if (r == null) routines.Add(r = new Routine { owner = owner, e = e });
			r.frame = Time.frameCount;
			if (e.Current is WaitForSeconds w) r.until = Time.time + w.seconds;
			return true;
		}

		static void RunRoutines(bool endOfFrame)
		{
			foreach (var r in routines.ToArray())
			{
				if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) { routines.Remove(r); continue; }
				if ((r.e.Current is WaitForEndOfFrame) != endOfFrame) continue;
				// Any yielded value other than WaitForSeconds or WaitForEndOfFrame resumes on the
				// next frame, a nested coroutine included, while Unity waits for a yielded
				// Coroutine to finish.
				if (!endOfFrame && (r.frame == Time.frameCount || (r.e.Current is WaitForSeconds && Time.time < r.until))) continue;
				if (!Step(r.e, r.owner, r)) routines.Remove(r);
			}
		}

		internal static void StopRoutines(MonoBehaviour owner) { routines.RemoveAll(r => r.owner == owner); }

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject go)
			{
				foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (var c in go.components.ToArray()) DestroyNow(c);
				go.destroyed = true;
				go.transform.parentValue?.children.Remove(go.transform);
				objects.Remove(go);
			}
			else if (o is Component c)
			{
				// Only OnDestroy is called here, while Unity calls OnDisable first on a script
				// that is enabled.
				if (c is Behaviour b && b.awoken) Call(c, "OnDestroy");
				if (c is MonoBehaviour m) StopRoutines(m);
				c.destroyed = true;
				components.Remove(c);
				if (!(c is Transform)) c.gameObject.components.Remove(c);
				else DestroyNow(c.gameObject);
			}
		}

		/// <summary>Fills null public arrays, lists and strings of a script with empty ones, as the serializer does.</summary>
		internal static void SerializerDefaults(Component c)
		{
			if (!(c is MonoBehaviour)) return;
			foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (f.GetValue(c) != null) continue;
				Type t = f.FieldType;
				if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
				else if (t == typeof(string)) f.SetValue(c, string.Empty);
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(t));
			}
		}

		static MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		internal static GameObject Clone(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			var copy = new GameObject(parent == null ? src.name + "(Clone)" : src.name);
			map[src] = copy;
			copy.activeSelfValue = src.activeSelfValue;
			copy.transform.parentValue = parent;
			parent?.children.Add(copy.transform);
			copy.transform.localPosition = src.transform.localPosition;
			copy.transform.localRotation = src.transform.localRotation;
			map[src.transform] = copy.transform;
			foreach (var c in src.components)
			{
				if (c is Transform) continue;
				// MemberwiseClone copies every field shallowly, private ones included, so a list
				// or array is shared between the original and the copy. Unity's Instantiate copies
				// only serialized fields and gives the copy its own lists and arrays.
				var cc = (Component)memberwiseClone.Invoke(c, null);
				cc.gameObject = copy;
				if (cc is Behaviour b) { b.awoken = b.started = false; }
				if (cc is Animation a) a.CloneStates();
				copy.components.Add(cc);
				components.Add(cc);
				map[c] = cc;
			}
			foreach (var child in src.transform.children) Clone(child.gameObject, copy.transform, map);
			return copy;
		}

		/// <summary>References inside a copied object lead to the copy, as in the engine's Instantiate.</summary>
		internal static void Remap(Dictionary<object, object> map)
		{
			foreach (var copy in new List<object>(map.Values))
			{
				if (!(copy is MonoBehaviour)) continue;
				foreach (var f in copy.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (f.DeclaringType.Assembly != copy.GetType().Assembly || f.DeclaringType.Namespace == "UnityEngine") continue;
					object v = f.GetValue(copy);
					// Only a field that directly holds a mapped object is redirected, so
					// references inside lists or arrays still lead to the original, while Unity
					// remaps those too.
					if (v != null && map.TryGetValue(v, out object mapped)) f.SetValue(copy, mapped);
				}
			}
		}
	}

	public class WaitForSeconds { public float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame { }

	public enum RuntimePlatform { LinuxPlayer, Android }
	public enum SystemLanguage { English, Spanish, German, Chinese, French, Japanese, Portuguese, Russian, Italian, Unknown }

	public static class Application
	{
		public static string loadedLevelName = string.Empty;
		public static int loadedLevel;
		/// <summary>
		/// This stub always answers LinuxPlayer, while Unity reports the platform actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static void LoadLevel(string name) { Engine.RequestLevel(name); }
		public static void Quit() { Engine.quit = true; }
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

		public static SystemLanguage systemLanguage
		{
			get
			{
				switch (System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
				{
					case "es": return SystemLanguage.Spanish;
					case "de": return SystemLanguage.German;
					case "zh": return SystemLanguage.Chinese;
					case "fr": return SystemLanguage.French;
					case "ja": return SystemLanguage.Japanese;
					case "pt": return SystemLanguage.Portuguese;
					case "ru": return SystemLanguage.Russian;
					case "it": return SystemLanguage.Italian;
					case "en": return SystemLanguage.English;
					default: return SystemLanguage.Unknown;
				}
			}
		}
	}

	public static class Time
	{
		public static float deltaTime, unscaledDeltaTime, time, timeScale = 1;
		public static int frameCount;
		static System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
	}

	/// <summary>A deterministic generator of its own (xorshift): the same seed gives the same sequence.</summary>
	public static class Random
	{
		static int seedValue;
		static uint state = (uint)Environment.TickCount | 1;

		public static int seed
		{
			get { return seedValue; }
			set { seedValue = value; state = (uint)value * 2654435761u ^ 0x9E3779B9u; if (state == 0) state = 1; }
		}

		static uint Next()
		{
			state ^= state << 13;
			state ^= state >> 17;
			state ^= state << 5;
			return state;
		}

		public static int Range(int min, int max) { return max <= min ? min : min + (int)(Next() % (uint)(max - min)); }
		public static float Range(float min, float max) { return min + (max - min) * (Next() / (float)uint.MaxValue); }
	}

	/// <summary>Preferences kept in a file in the current folder, so a second run continues.</summary>
	public static class PlayerPrefs
	{
		const string FileName = "playerprefs.json";
		static Dictionary<string, JsonElement> store;

		static Dictionary<string, JsonElement> Store
		{
			get
			{
				if (store == null)
					store = File.Exists(FileName) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FileName)) : new Dictionary<string, JsonElement>();
				return store;
			}
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int def) { return Store.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : def; }
		public static string GetString(string key) { return GetString(key, string.Empty); }
		public static string GetString(string key, string def) { return Store.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : def; }
		public static void SetInt(string key, int value) { Store[key] = JsonSerializer.SerializeToElement(value); }
		public static void SetString(string key, string value) { Store[key] = JsonSerializer.SerializeToElement(value); }
		public static bool HasKey(string key) { return Store.ContainsKey(key); }
		public static void DeleteKey(string key) { Store.Remove(key); }
		public static void DeleteAll() { Store.Clear(); }
		public static void Save() { File.WriteAllText(FileName, JsonSerializer.Serialize(Store)); }
	}

	public class TextAsset : Object { public string text; }

	/// <summary>Reads text files from the Resources folder beside the program.</summary>
	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(TextAsset)); }
		/// <summary>
		/// The type argument is ignored here: any match comes back as a TextAsset with the file's
		/// text, while Unity loads an asset of the requested type.
		/// </summary>
		public static Object Load(string path, Type type)
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			if (!Directory.Exists(dir)) return null;
			foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
				return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
			return null;
		}
	}

	public enum KeyCode { None, Escape, Space, Home, Menu }

	/// <summary>Pointer and key state as the host sets it for the frame.</summary>
	public static class Input
	{
		public static Vector3 mousePosition { get { return Engine.pointer; } }
		/// <summary>
		/// The button number is ignored in this stub, so every button reads the one pointer state,
		/// while Unity tracks each mouse button on its own.
		/// </summary>
		public static bool GetMouseButton(int button) { return Engine.pointerDown; }
		public static bool GetMouseButtonDown(int button) { return Engine.pointerDown && !Engine.prevPointerDown; }
		public static bool GetMouseButtonUp(int button) { return !Engine.pointerDown && Engine.prevPointerDown; }
		public static bool GetKey(KeyCode key) { return Engine.keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return Engine.keys.Contains(key) && !Engine.prevKeys.Contains(key); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public static class Screen
	{
		/// <summary>
		/// These are fixed values that scripts or the host may set, while Unity reports the actual
		/// window size.
		/// </summary>
		public static int width = 1920, height = 1440;
	}
}
