// A plain stand-in for the Unity engine, which is not rebuilt: the members that the game's scripts call, and what the
// host's part (the example) needs to build a scene and run it: AddComponent<T>, the keys held, Engine.Step and Reset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		/// <summary>
		/// Only null reads as false here; in Unity a destroyed object also reads as false.
		/// </summary>
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null); }
	}

	public class GameObject : Object
	{
		public static List<GameObject> all = new List<GameObject>();
		public List<Component> components = new List<Component>();
		public Transform transform;
		bool isActiveSelf = true;
		public GameObject(string name) { this.name = name; transform = AddComponent<Transform>(); all.Add(this); }
		public T AddComponent<T>() where T : Component, new() { var c = new T(); c.gameObject = this; components.Add(c); return c; }
		public void SetActive(bool value) { isActiveSelf = value; }
		public bool activeSelf { get { return isActiveSelf; } }
		public bool active { get { return isActiveSelf; } }
		public bool activeInHierarchy { get { return isActiveSelf && (!transform.parent || transform.parent.gameObject.activeInHierarchy); } }
		public static GameObject Find(string name) { return all.Find(g => g.name == name && g.activeInHierarchy); }
		public Component GetComponent(Type type) { return components.Find(type.IsInstanceOfType); }
		public AudioSource audio { get { return GetComponent(typeof(AudioSource)) as AudioSource; } }
		/// <summary>
		/// A script without the named method is passed over silently, while Unity's default
		/// SendMessage logs an error when no component receives it.
		/// </summary>
		public void SendMessage(string method) { foreach (var b in components.OfType<MonoBehaviour>().ToList()) Engine.Call(b, method); }
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public AudioSource audio { get { return gameObject.audio; } }
		public Rigidbody2D rigidbody2D { get { return GetComponent(typeof(Rigidbody2D)) as Rigidbody2D; } }
		public GUIText guiText { get { return GetComponent(typeof(GUIText)) as GUIText; } }
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		Transform parentTransform;
		List<Transform> children = new List<Transform>();
		public Transform parent
		{
			get { return parentTransform; }
			set { if (parentTransform) parentTransform.children.Remove(this); parentTransform = value; if (parentTransform) parentTransform.children.Add(this); }
		}
		public Vector3 position
		{
			// Positions are simply summed up the parent chain; Unity's Transform also applies each
			// parent's rotation and scale.
			get { return parentTransform ? parentTransform.position + localPosition : localPosition; }
			set { localPosition = parentTransform ? value - parentTransform.position : value; }
		}
		public Transform Find(string name) { return children.Find(c => c.gameObject.name == name); }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		public static void print(object message) { Console.WriteLine(message); }
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var c = new Coroutine { routine = routine, owner = this };
			Engine.routines.Add(c);
			c.Next();
			return c;
		}
	}

	public class Coroutine
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal bool done;
		object wait;
		int frame;
		float until;
		internal void Next()
		{
			if (!routine.MoveNext()) { done = true; return; }
			wait = routine.Current;
			frame = Engine.frame;
			if (wait is WaitForSeconds) until = Time.time + ((WaitForSeconds)wait).seconds;
		}
		internal bool Ready()
		{
			if (wait is Coroutine) return ((Coroutine)wait).done;
			if (wait is WaitForSeconds) return Time.time + 1e-4f >= until;
			return Engine.frame > frame;
		}
	}

	public class WaitForSeconds
	{
		public float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForFixedUpdate
	{
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z); }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public static class Time
	{
		public static float time, deltaTime = 0.02f, timeScale = 1;
	}

	public static class Application
	{
		public static int targetFrameRate;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public enum KeyCode { UpArrow, LeftArrow, DownArrow, RightArrow, LeftShift, RightShift }

	public static class Input
	{
		public static HashSet<string> held = new HashSet<string>(), last = new HashSet<string>();
		public static bool GetKey(string key) { return held.Contains(key); }
		/// <summary>
		/// A KeyCode is looked up by its lowercased enum name, such as "leftshift", not Unity's
		/// "left shift"; an unknown string reads as not held, where Unity throws.
		/// </summary>
		public static bool GetKey(KeyCode key) { return GetKey(key.ToString().ToLower()); }
		public static bool GetKeyDown(KeyCode key) { return GetKey(key) && !last.Contains(key.ToString().ToLower()); }
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool isPlaying;
		public void Play() { isPlaying = true; Say(clip); }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip one) { Say(one); }
		void Say(AudioClip c) { Console.WriteLine("[sound] " + gameObject.name + " plays " + (c ? c.name : "nothing")); }
	}

	public class Rigidbody2D : Component
	{
		public float gravityScale;
	}

	public class GUIText : Behaviour
	{
		public string text;
	}

	public class SpriteRenderer : Component
	{
		public Color color = new Color(1, 1, 1, 1);
	}

	public class LineRenderer : Component
	{
		public Vector3[] points = new Vector3[0];
		public void SetVertexCount(int count) { Array.Resize(ref points, count); }
		public void SetPosition(int index, Vector3 position) { points[index] = position; }
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public float radius;
	}

	public static class Engine
	{
		internal static int frame;
		internal static List<Coroutine> routines = new List<Coroutine>();
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		public static void Reset()
		{
			GameObject.all.Clear(); routines.Clear(); touching.Clear(); Input.held.Clear(); Input.last.Clear();
			Time.time = 0; Time.deltaTime = 0.02f; frame = 0;
		}

		public static void Step()
		{
			frame++;
			Time.time += Time.deltaTime;
			foreach (var b in Live(GameObject.all)) if (!b.started) { b.started = true; Call(b, "Start"); }
			foreach (var b in Live(GameObject.all)) if (b.started) Call(b, "FixedUpdate");
			var colliders = GameObject.all.Where(g => g.activeInHierarchy).Select(g => g.GetComponent(typeof(Collider2D)) as Collider2D).Where(c => c).ToList();
			var now = new HashSet<(Collider2D, Collider2D)>();
			foreach (var t in colliders.Where(c => c.isTrigger))
				foreach (var o in colliders.Where(c => !c.isTrigger))
				{
					var d = t.transform.position - o.transform.position;
					if (d.x * d.x + d.y * d.y > (t.radius + o.radius) * (t.radius + o.radius)) continue;
					now.Add((t, o));
					// Only the trigger's own scripts get the call, and OnTriggerExit2D is never
					// sent; Unity sends trigger messages to both objects and also reports exits.
					foreach (var b in Live(new[] { t.gameObject })) Call(b, touching.Contains((t, o)) ? "OnTriggerStay2D" : "OnTriggerEnter2D", o);
				}
			touching = now;
			foreach (var b in Live(GameObject.all)) if (b.started) Call(b, "Update");
			foreach (var c in routines.ToList())
				if (!c.done && c.owner.enabled && c.owner.gameObject.activeInHierarchy && c.Ready()) c.Next();
			routines.RemoveAll(c => c.done);
			Input.last = new HashSet<string>(Input.held);
		}

		static IEnumerable<MonoBehaviour> Live(IEnumerable<GameObject> objects)
		{
			return objects.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>().ToList()).Where(b => b.enabled && b.gameObject.activeInHierarchy);
		}

		internal static void Call(MonoBehaviour b, string method, params object[] args)
		{
			var m = b.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (m == null) return;
			var routine = m.Invoke(b, m.GetParameters().Length == 0 ? null : args) as IEnumerator;
			if (routine != null) b.StartCoroutine(routine);
		}
	}
}
