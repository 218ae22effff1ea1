// Stand-in for the Unity engine: not the engine, only the members that src/, the example and the
// tests call, with plain rules where the engine does more. Engine.Frame runs one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}

	public static class Mathf
	{
		public static float Clamp(float v, float min, float max) => Math.Min(Math.Max(v, min), max);
		public static int Clamp(int v, int min, int max) => Math.Min(Math.Max(v, min), max);
	}

	public static class Random
	{
		static System.Random rng = new System.Random();
		// max included for floats, left out for ints, as in the engine.
		public static float Range(float min, float max) => min + (max - min) * rng.Next((1 << 24) + 1) / (float)(1 << 24);
		public static int Range(int min, int max) => rng.Next(min, max);
	}

	public static class Time
	{
		public static float timeScale = 1;
		public static float time => (float)Engine.now;
	}

	public enum ScreenOrientation { LandscapeLeft }

	public static class Screen
	{
		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static ScreenOrientation orientation => ScreenOrientation.LandscapeLeft;
		public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
	}

	/// <summary>
	/// Keys are kept only in memory and are emptied by Engine.Clear, unlike Unity, which saves them
	/// between runs.
	/// </summary>
	public static class PlayerPrefs
	{
		internal static Dictionary<string, int> keys = new Dictionary<string, int>();
		public static bool HasKey(string key) => keys.ContainsKey(key);
		public static void SetInt(string key, int value) => keys[key] = value;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public class Object
	{
		string _name;
		internal bool destroyed;
		public string name { get => this is Component c ? c.gameObject.name : _name; set => _name = value; }
		public static implicit operator bool(Object o) => o != null && !o.destroyed;

		/// <summary>
		/// This gives an empty object named after the original plus "(Clone)", unlike Unity, which
		/// copies the original with its components and children.
		/// </summary>
		public static Object Instantiate(Object original) => new GameObject(original.name + "(Clone)");
		/// <summary>
		/// The object and its children are destroyed at once, so they test false in the same frame,
		/// where Unity waits until the end of the frame. The cast accepts only GameObjects, while
		/// Unity's Destroy also takes components.
		/// </summary>
		public static void Destroy(Object o)
		{
			var t = ((GameObject)o).transform;
			t.parent = null;
			foreach (var g in t.Descendants())
			{
				g.destroyed = true;
				g.components.ForEach(c => c.destroyed = true);
				Engine.scene.Remove(g);
			}
		}
		public static T[] FindObjectsOfType<T>() =>
			Engine.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public bool activeSelf = true;
		internal List<Component> components = new List<Component>();
		public Transform transform { get; }

		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			transform = Add(new Transform());
			if (inScene) Engine.scene.Add(this);
		}
		public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value) => activeSelf = value;
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T AddComponent<T>() where T : Component, new() => Add(new T());
		T Add<T>(T c) where T : Component { c.gameObject = this; components.Add(c); return c; }
		/// <summary>
		/// A message that no behaviour receives is ignored here, where Unity by default logs an
		/// error.
		/// </summary>
		public void SendMessage(string method) { foreach (var b in components.OfType<MonoBehaviour>().ToList()) Engine.Call(b, method); }
		public static GameObject Find(string name) => Engine.scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Renderer renderer => GetComponent<Renderer>();
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	// A child's position is its parent's position plus its localPosition; scale and rotation do not carry.
	public class Transform : Component
	{
		Transform _parent;
		List<Transform> children = new List<Transform>();
		public Vector3 localPosition, localScale = new Vector3(1, 1, 1), eulerAngles;
		public Transform parent
		{
			get => _parent;
			set { _parent?.children.Remove(this); _parent = value; value?.children.Add(this); }
		}
		public Vector3 position
		{
			get => _parent == null ? localPosition : _parent.position + localPosition;
			set => localPosition = _parent == null ? value : value - _parent.position;
		}
		public Transform FindChild(string name) => children.FirstOrDefault(c => c.name == name);
		public void Rotate(Vector3 angles) => eulerAngles += angles;
		internal IEnumerable<GameObject> Descendants() => children.ToList().SelectMany(c => c.Descendants()).Prepend(gameObject);
	}

	public class Behaviour : Component { public bool enabled = true; }

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		public static void print(object message) => Console.WriteLine(message);
		public void StartCoroutine(IEnumerator routine)
		{
			var r = new Engine.Routine { owner = this, steps = routine };
			Engine.routines.Add(r);
			Engine.Step(r);
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// Orthographic: the view is orthographicSize * 2 high and aspect times that wide, centred on the camera.
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		/// <summary>
		/// This returns the first camera found and ignores the MainCamera tag that Unity's
		/// Camera.main looks for.
		/// </summary>
		public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault();
		public float aspect => (float)Screen.width / Screen.height;
		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3(c.x + (p.x / pixelWidth - 0.5f) * 2 * orthographicSize * aspect,
				c.y + (p.y / pixelHeight - 0.5f) * 2 * orthographicSize, c.z + p.z);
		}
	}

	public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public RigidbodyConstraints constraints;
	}

	// A box the size of its transform's localScale, centred on its position.
	public class Collider : Component { }

	public static class Physics
	{
		public static Collider[] OverlapSphere(Vector3 p, float radius) => Object.FindObjectsOfType<Collider>().Where(c =>
		{
			Vector3 q = c.transform.position, h = c.transform.localScale * 0.5f;
			float dx = Math.Max(Math.Abs(p.x - q.x) - h.x, 0), dy = Math.Max(Math.Abs(p.y - q.y) - h.y, 0), dz = Math.Max(Math.Abs(p.z - q.z) - h.z, 0);
			return dx * dx + dy * dy + dz * dz <= radius * radius;
		}).ToArray();
	}

	/// <summary>
	/// A renderer is visible whenever its object is active in the hierarchy, unlike Unity, where a
	/// camera must see it.
	/// </summary>
	public class Renderer : Component { public bool isVisible => gameObject.activeInHierarchy; }

	public class Animator : Behaviour
	{
		HashSet<string> triggers = new HashSet<string>();
		/// <summary>
		/// A trigger stays set for good and GetBool reports it, whereas in Unity a trigger resets
		/// once a transition uses it.
		/// </summary>
		public void SetTrigger(string name) => triggers.Add(name);
		public bool GetBool(string name) => triggers.Contains(name);
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour { public AudioClip clip; }

	// Prefabs and art are not written: a load gives a blank object named after the path's last part.
	public static class Resources
	{
		public static Object Load(string path) => new GameObject(path.Substring(path.LastIndexOf('/') + 1), false);
	}

	// The engine's own part: the scene, the clock and the frame loop.
	public static class Engine
	{
		internal class Routine { public MonoBehaviour owner; public IEnumerator steps; public double until; }
		internal static List<GameObject> scene = new List<GameObject>();
		internal static double now;
		internal static List<Routine> routines = new List<Routine>();

		// One frame of 0.02 s: Awake and Start for new behaviours, FixedUpdate and physics unless
		// paused, Update, then the coroutines whose wait, in scaled time, is over.
		public static void Frame()
		{
			// Awake and Start wait for the next Frame and skip disabled behaviours, where Unity
			// calls Awake as the object is created, even with the script disabled.
			var fresh = Behaviours().Where(b => !b.started).ToList();
			foreach (var b in fresh) Call(b, "Awake");
			foreach (var b in fresh) { b.started = true; Call(b, "Start"); }
			if (Time.timeScale > 0)
			{
				foreach (var b in Behaviours()) Call(b, "FixedUpdate");
				foreach (var r in Object.FindObjectsOfType<Rigidbody>())
					if (r.constraints != RigidbodyConstraints.FreezeAll) r.transform.position += r.velocity * 0.02f;
				now += 0.02 * Time.timeScale;
			}
			foreach (var b in Behaviours()) Call(b, "Update");
			foreach (var r in routines.ToList())
				if (r.owner.gameObject && now >= r.until - 1e-6) Step(r);
		}

		// Clears the scene, the clock, timeScale and PlayerPrefs.
		public static void Clear()
		{
			scene.Clear();
			routines.Clear();
			PlayerPrefs.keys.Clear();
			now = 0;
			Time.timeScale = 1;
		}

		static List<MonoBehaviour> Behaviours() => Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.enabled).ToList();

		internal static void Call(MonoBehaviour b, string method) =>
			b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(b, null);

		internal static void Step(Routine r)
		{
			if (!r.steps.MoveNext()) { routines.Remove(r); return; }
			r.until = now + ((r.steps.Current as WaitForSeconds)?.seconds ?? 0);
		}
	}
}
