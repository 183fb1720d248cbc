// Stand-in for the game engine (UnityEngine): the built-in components (camera, renderer, colliders,
// audio, animation, text) and physics raycasts. Nothing is drawn or heard; state is kept as the
// scripts read it back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TransparencySortMode { Default, Perspective, Orthographic }

	/// <summary>Looks straight down -y from its position; orthographicSize is the world distance from the screen's centre to its top edge.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 10, fieldOfView = 60;
		public TransparencySortMode transparencySortMode;

		public static Camera main
		{
			get
			{
				// This stub ignores tags and returns the first active, enabled camera in component
				// order, while Unity's Camera.main returns only a camera tagged MainCamera.
				foreach (var c in Engine.components) if (c is Camera cam && !cam.destroyed && cam.enabled && cam.gameObject.activeInHierarchy) return cam;
				return null;
			}
		}

		float Scale { get { return orthographicSize / (Screen.height / 2f); } }

		/// <summary>
		/// This stub ignores the camera's rotation and fieldOfView, so the mapping is always a
		/// top-down orthographic one, while Unity uses the camera's full transform and projection.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * Scale, c.y - p.z, c.z + (p.y - Screen.height / 2f) * Scale);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v) { return ScreenToWorldPoint(new Vector3(v.x * Screen.width, v.y * Screen.height, v.z)); }
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / Scale + Screen.width / 2f, (p.z - c.z) / Scale + Screen.height / 2f, c.y - p.y);
		}
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), new Vector3(0, -1, 0)); }
	}

	public class Material { public Color color; public int renderQueue; }

	public class Renderer : Component
	{
		public bool enabled = true;
		Material mat;
		public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
	}

	public class Collider : Component { public bool enabled = true; }
	public class BoxCollider : Collider { public Vector3 center, size = Vector3.one; }

	public class TextMesh : Component { public string text = string.Empty; public float characterSize = 1; }
	public class ParticleSystem : Component { public bool enableEmission; }

	public class AudioClip : Object { }
	/// <summary>A clip's only curves here are the objects it shows and hides when it plays (IsActive curves)
	/// and one object it moves from one local position to another over its length.</summary>
	public class AnimationClip : Object
	{
		public float length;
		public List<GameObject> shows = new List<GameObject>(), hides = new List<GameObject>();
		public Transform moves;
		public Vector3 from, to;
	}
	public class GUISkin : Object { }
	public class Texture : Object { }
	public enum TextureFormat { RGB24 }

	/// <summary>Blank pixels: reading the screen gives nothing, encoding gives the blank image's bytes.</summary>
	public class Texture2D : Texture
	{
		public int width, height;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		public void ReadPixels(Rect source, int x, int y) { }
		public void Apply() { }
		public byte[] EncodeToJPG(int quality) { return new byte[width * height * 3]; }
	}

	/// <summary>Keeps clip, volume, pitch and whether it plays; makes no sound.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool playOnAwake = true;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// In this stub, isPlaying stays true until Stop is called, while in Unity it turns false
		/// once a non-looping clip reaches its end.
		/// </summary>
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip shot, float volumeScale = 1) { }
	}

	public class AnimationState { public string name; public float time, speed = 1, length; internal bool playing, applied; internal AnimationClip clip; }

	/// <summary>Clips run for their length, backwards at a negative speed: isPlaying until then, time and speed as set.</summary>
	public class Animation : Behaviour
	{
		public AnimationClip clip;
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name] { get { states.TryGetValue(name, out var s); return s; } }
		public void AddClip(AnimationClip c, string name) { states[name] = new AnimationState { name = name, length = c.length, clip = c }; if (clip == null) clip = c; }
		public bool isPlaying { get { foreach (var s in states.Values) if (s.playing) return true; return false; } }

		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string name)
		{
			var state = this[name];
			if (state == null) { Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!"); return false; }
			foreach (var s in states.Values) s.playing = false;
			state.playing = true;
			state.applied = false;
			return true;
		}
		/// <summary>
		/// This stub ignores fadeLength and switches at once with no blending.
		/// </summary>
		public void CrossFade(string name, float fadeLength) { Play(name); }
		public void Stop() { foreach (var s in states.Values) { s.playing = false; s.time = 0; } }
		public void Stop(string name) { var s = this[name]; if (s != null) { s.playing = false; s.time = 0; } }
		public void Rewind(string name) { var s = this[name]; if (s != null) s.time = 0; }
		/// <summary>
		/// This stub does nothing here, while Unity applies the current animation state to the
		/// objects at once.
		/// </summary>
		public void Sample() { }

		internal void Tick(float dt)
		{
			foreach (var s in states.Values)
			{
				if (!s.playing) continue;
				if (!s.applied)
				{
					s.applied = true;
					foreach (var go in s.clip.hides) go.SetActive(false);
					foreach (var go in s.clip.shows) go.SetActive(true);
				}
				s.time += dt * s.speed;
				if (s.clip.moves != null) s.clip.moves.localPosition = s.clip.from + (s.clip.to - s.clip.from) * Math.Max(0, Math.Min(1, s.time / s.length));
				if (s.time > s.length || s.time < 0) { s.playing = false; s.time = 0; }
			}
		}

		internal void CloneStates()
		{
			var copy = new Dictionary<string, AnimationState>();
			foreach (var s in states) copy[s.Key] = new AnimationState { name = s.Value.name, length = s.Value.length, speed = s.Value.speed, clip = s.Value.clip };
			states = copy;
		}
	}

	public static class GUI
	{
		public static int depth;
		public static Matrix4x4 matrix;
		public static Color color;
		public static void DrawTexture(Rect position, Texture image) { }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Transform transform;
		public Collider collider;
		public float distance;
		public Vector3 point;
	}

	/// <summary>Rays against the axis-aligned BoxColliders of active objects, nearest first.</summary>
	public static class Physics
	{
		public static RaycastHit[] RaycastAll(Ray ray)
		{
			var hits = new List<RaycastHit>();
			foreach (var c in Engine.components.ToArray())
			{
				if (!(c is BoxCollider box) || !box.enabled || c.destroyed || !c.gameObject.activeInHierarchy) continue;
				Vector3 centre = box.transform.position + box.center;
				// Because near starts at 0, a ray that begins inside a box hits it at distance 0,
				// while Unity's raycasts don't report colliders the ray starts inside. The box's
				// rotation and scale are also ignored here.
				float near = 0, far = float.MaxValue;
				float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
				float[] lo = { centre.x - box.size.x / 2, centre.y - box.size.y / 2, centre.z - box.size.z / 2 };
				float[] hi = { centre.x + box.size.x / 2, centre.y + box.size.y / 2, centre.z + box.size.z / 2 };
				for (int i = 0; i < 3 && near <= far; i++)
				{
					if (d[i] == 0) { if (o[i] < lo[i] || o[i] > hi[i]) far = -1; continue; }
					float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (near <= far) hits.Add(new RaycastHit { transform = box.transform, collider = box, distance = near, point = ray.origin + ray.direction * near });
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			var hits = RaycastAll(ray);
			hit = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0 && hit.distance <= maxDistance;
		}
	}

	/// <summary>A form as the scripts fill it; the Facebook stand-in prints it.</summary>
	public class WWWForm
	{
		public readonly List<string> fields = new List<string>();
		public void AddField(string fieldName, string value) { fields.Add(fieldName + "=" + value); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { fields.Add(fieldName + "=" + fileName + " (" + contents.Length + " bytes)"); }
	}
}
