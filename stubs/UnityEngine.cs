// A plain stand-in for the Unity engine: what the scripts and the example call, run by a small frame loop (Engine.Frame)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator *(Vector2 a, float f) => new Vector2(a.x * f, a.y * f);
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
	}

	public struct Quaternion { }

	// Square bounds in x and y
	public struct Bounds {
		public Vector3 center;
		public float extents;
		public bool Contains(Vector3 p) => Math.Abs(p.x - center.x) <= extents && Math.Abs(p.y - center.y) <= extents;
		public bool Intersects(Bounds b) => new Bounds { center = center, extents = extents + b.extents }.Contains(b.center);
	}

	public static class Mathf {
		public static float Clamp(float v, float min, float max) => Math.Clamp(v, min, max);
	}

	public static class Random {
		static System.Random random = new();
		public static int Range(int min, int max) => random.Next(min, max);
		/// <summary>
		/// Max is never returned here, since NextDouble stays below 1; Unity's float Range can
		/// return max.
		/// </summary>
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	public static class Time {
		public static float deltaTime, time;
	}

	// The example sets the axes and the keys down this frame
	public static class Input {
		public static Dictionary<string, float> axes = new();
		public static HashSet<string> down = new();
		public static float GetAxis(string name) => axes.GetValueOrDefault(name);
		public static bool GetKeyDown(string key) => down.Contains(key);
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Application {
		public static bool hasQuit;
		public static void Quit() => hasQuit = true;
		public static void LoadLevel(int index) => Engine.next = index;
	}

	public class Object {
		public string name;

		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
		{
			// The clone keeps the original's name; Unity appends "(Clone)".
			var g = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
			g.transform = new Transform { position = position, rotation = rotation, localScale = original.transform.localScale };
			foreach (var c in original.components)
			{
				var copy = (Component)c.MemberwiseClone();
				copy.gameObject = g;
				g.components.Add(copy);
			}
			return g;
		}

		// Takes effect at the end of the frame
		public static void Destroy(GameObject g) => Engine.dying.Add(g);
	}

	public class Transform {
		public Vector3 position;
		public Quaternion rotation;
		public Vector3 localScale = new Vector3(1, 1, 1);
	}

	public class GameObject : Object {
		/// <summary>
		/// Any string can be set as the tag in this stub; Unity throws on a tag that is not
		/// defined.
		/// </summary>
		public string tag = "Untagged";
		public bool activeSelf = true;
		public Transform transform = new();
		public List<Component> components = new();

		// A prefab is made with inScene false
		public GameObject(string name, bool inScene = true)
		{
			this.name = name;
			if (inScene) Engine.objects.Add(this);
		}

		/// <summary>
		/// Only sets the flag; Unity also sends OnEnable or OnDisable.
		/// </summary>
		public void SetActive(bool value) => activeSelf = value;
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this };
			components.Add(c);
			return c;
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
	}

	public class MonoBehaviour : Component {
		internal bool started;

		// Runs the routine up to its first yield
		public void StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext()) Engine.routines.Add((this, routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
		}
	}

	public class WaitForSeconds(float seconds) {
		public float seconds = seconds;
	}

	public class Sprite : Object { }

	public class SpriteRenderer : Component {
		public Sprite sprite;
	}

	public class AudioSource : Component {
		/// <summary>
		/// Prints the source's name instead of playing a clip as Unity does, and the tests read
		/// this from the console.
		/// </summary>
		public void Play() => Console.WriteLine("Play " + name);
	}

	public class Collider2D : Component {
		public float size = 1;
		public Bounds bounds => new Bounds { center = transform.position, extents = size / 2 };
	}

	// Mass 1; velocity shrinks by drag
	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float drag;
		public void AddForce(Vector2 force) => velocity += force * Time.deltaTime;
	}

	// The frame loop: physics, trigger enters, Start and Update, coroutines, then destroys and a level load
	public static class Engine {
		public static List<GameObject> objects = new();
		public static List<Action> levels = new();
		internal static List<GameObject> dying = new();
		internal static List<(MonoBehaviour owner, IEnumerator routine, float at)> routines = new();
		internal static int? next;
		static HashSet<(Collider2D, Collider2D)> touching = new();

		static T[] All<T>() => objects.Where(g => g.activeSelf).SelectMany(g => g.GetComponents<T>()).ToArray();

		/// <summary>
		/// Only non-public instance methods are found, so a public Start or Update is never called
		/// here, unlike Unity, which calls them whatever their access.
		/// </summary>
		static void Send(Component c, string message, params object[] args) =>
			c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(c, args);

		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			foreach (var body in All<Rigidbody2D>())
			{
				body.velocity = body.velocity * (1 / (1 + body.drag * deltaTime));
				body.transform.position += new Vector3(body.velocity.x, body.velocity.y) * deltaTime;
			}
			var colliders = All<Collider2D>();
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Length; i++)
				for (int j = i + 1; j < colliders.Length; j++)
				{
					var (a, b) = (colliders[i], colliders[j]);
					if (a.bounds.Intersects(b.bounds) && now.Add((a, b)) && !touching.Contains((a, b)))
					{
						foreach (var c in a.GetComponents<MonoBehaviour>()) Send(c, "OnTriggerEnter2D", b);
						foreach (var c in b.GetComponents<MonoBehaviour>()) Send(c, "OnTriggerEnter2D", a);
					}
				}
			touching = now;
			foreach (var m in All<MonoBehaviour>())
			{
				if (!m.started) Send(m, "Start");
				m.started = true;
				Send(m, "Update");
			}
			foreach (var r in routines.ToArray())
				if (!objects.Contains(r.owner.gameObject)) routines.Remove(r);
				else if (r.at <= Time.time)
				{
					routines.Remove(r);
					r.owner.StartCoroutine(r.routine);
				}
			while (dying.Count > 0)
			{
				var g = dying[0];
				dying.RemoveAt(0);
				if (objects.Remove(g))
					foreach (var c in g.components.ToArray()) Send(c, "OnDestroy");
			}
			Input.down.Clear();
			if (next != null) Load(next.Value);
		}

		// Destroys every object in the scene and builds the level again
		public static void Load(int index)
		{
			foreach (var g in objects.ToArray())
				foreach (var c in g.components.ToArray()) Send(c, "OnDestroy");
			objects.Clear();
			routines.Clear();
			dying.Clear();
			touching.Clear();
			next = null;
			levels[index]();
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		public string text = "";
	}
}
