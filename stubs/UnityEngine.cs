// Stand-in for the Unity engine: only the members the game's scripts call, plus Host, a frame loop the
// example drives. No rendering, sound, real physics or scene loading.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
	}

	public struct Vector3
	{
		public float x, y, z;
		public static readonly Vector3 zero = new Vector3(0, 0, 0);
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
		public static float Distance(Vector3 a, Vector3 b) => (float)System.Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
	}

	public struct Quaternion
	{
		public static readonly Quaternion identity = new Quaternion();
	}

	public static class Mathf
	{
		public static float Clamp01(float value) => System.Math.Clamp(value, 0f, 1f);
		public static int FloorToInt(float f) => (int)System.Math.Floor(f);
	}

	public static class Random
	{
		static readonly System.Random rng = new System.Random();
		/// <summary>
		/// A whole number from min up to max, max excluded.
		/// </summary>
		public static int Range(int min, int max) => rng.Next(min, max);
	}

	public static class Debug
	{
		public static void Log(object message) => System.Console.WriteLine(message);
	}

	public enum KeyCode { None, Space }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public class HideInInspector : System.Attribute { }

	public static class Time
	{
		public static float deltaTime;
		public static float timeScale = 1;
	}

	public static class Input
	{
		internal static KeyCode down;
		public static bool GetKeyDown(KeyCode key) => key == down;
	}

	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		public static int GetInt(string key) => ints.GetValueOrDefault(key);
		public static void SetInt(string key, int value) => ints[key] = value;
	}

	public static class Application
	{
		public static string loadedLevelName;
		public static void LoadLevel(string name)
		{
			loadedLevelName = name;
			System.Console.WriteLine("LoadLevel " + name);
		}
	}

	public class Object
	{
		public string name;
		bool destroyed;

		/// <summary>
		/// False when null or destroyed.
		/// </summary>
		public static implicit operator bool(Object o) => o != null && !o.destroyed;

		public static void Destroy(Object obj, float t = 0)
		{
			Host.Later(null, null, t, -1, () =>
			{
				obj.destroyed = true;
				Host.objects.Remove(obj as GameObject);
			});
		}

		/// <summary>
		/// Copies a GameObject and each of its components with their field values into the scene.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var copy = (GameObject)original.MemberwiseClone();
			copy.name += "(Clone)";
			copy.components = ((GameObject)original).components.Select(c =>
			{
				var k = (Component)c.MemberwiseClone();
				k.gameObject = copy;
				return k;
			}).ToList();
			copy.transform.position = position;
			Host.objects.Add(copy);
			return copy;
		}
	}

	public class GameObject : Object
	{
		public string tag = "";
		internal List<Component> components = new List<Component>();
		public bool activeSelf { get; private set; } = true;
		public Transform transform => GetComponent<Transform>();

		/// <summary>
		/// A new object in the running scene, with a Transform.
		/// </summary>
		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			Host.objects.Add(this);
		}

		public void SetActive(bool value) => activeSelf = value;
		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this };
			components.Add(c);
			return c;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

		/// <summary>
		/// Calls methodName on each component of this object and of its parents that has it.
		/// </summary>
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			for (var t = transform; t != null; t = t.parent)
			{
				foreach (var c in t.gameObject.components.ToList())
				{
					Host.Call(c, methodName, value);
				}
			}
		}
	}

	/// <summary>
	/// Position only: under a parent, position is the parent's position plus localPosition.
	/// </summary>
	public class Transform : Component
	{
		public Transform parent;
		public Vector3 localPosition;

		public Vector3 position
		{
			get => parent == null ? localPosition : parent.position + localPosition;
			set => localPosition = parent == null ? value : value - parent.position;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Host.Later(this, methodName, time, repeatRate, () => Host.Call(this, methodName));
		public void CancelInvoke(string methodName) => Host.timers.RemoveAll(t => t.owner == this && t.name == methodName);

		/// <summary>
		/// Runs the routine up to its first yield, then resumes it after each WaitForSeconds, or the next frame.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext())
			{
				Host.Later(this, null, (routine.Current as WaitForSeconds)?.seconds ?? 0, -1, () => StartCoroutine(routine));
			}
		}
	}

	public class WaitForSeconds
	{
		public float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Camera : Behaviour
	{
		public static Camera main;
		public float aspect = 16f / 9;
		public Camera() { main = this; }
	}

	/// <summary>
	/// An axis-aligned box of size around its transform's position.
	/// </summary>
	public class Collider : Component
	{
		public Vector3 size = new Vector3(1, 1, 1);

		public Vector3 ClosestPointOnBounds(Vector3 p)
		{
			var s = transform.position;
			return new Vector3(System.Math.Clamp(p.x, s.x - size.x / 2, s.x + size.x / 2), System.Math.Clamp(p.y, s.y - size.y / 2, s.y + size.y / 2), System.Math.Clamp(p.z, s.z - size.z / 2, s.z + size.z / 2));
		}
	}

	/// <summary>
	/// Moves its transform; the ground is y = 0.
	/// </summary>
	public class CharacterController : Collider
	{
		public bool isGrounded;

		public void Move(Vector3 motion)
		{
			var p = transform.position + motion;
			isGrounded = p.y <= 0;
			if (isGrounded)
			{
				p.y = 0;
			}
			transform.position = p;
		}
	}

	public static class Physics
	{
		/// <summary>
		/// The active colliders whose closest bounds point lies within radius.
		/// </summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius) =>
			Host.objects.Where(g => g.activeSelf).SelectMany(g => g.components.OfType<Collider>()).Where(c => Vector3.Distance(c.ClosestPointOnBounds(position), position) <= radius).ToArray();
	}

	/// <summary>
	/// Forces change the velocity of a unit mass; nothing moves it.
	/// </summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity;

		public void AddForce(Vector3 force) => velocity = velocity + force;

		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
		{
			var distance = Vector3.Distance(transform.position, explosionPosition);
			if (distance > explosionRadius)
			{
				return;
			}
			var direction = transform.position - (explosionPosition - new Vector3(0, upwardsModifier, 0));
			AddForce(direction * (explosionForce * (1 - distance / explosionRadius) / Vector3.Distance(direction, Vector3.zero)));
		}
	}

	public class Collision
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
	}

	public class AnimationState
	{
		public string name;
		public float speed = 1;
	}

	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> states = new List<AnimationState>();
		public string playing;

		public void AddClip(string name) => states.Add(new AnimationState { name = name });
		public void Play(string name) => playing = name;
		public IEnumerator GetEnumerator() => states.GetEnumerator();
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public bool isPlaying;
		public void Play() => isPlaying = true;
	}

	public class ParticleEmitter : Component
	{
		public bool emit;
	}

	/// <summary>
	/// The engine's part: the scene's objects, the scaled clock and its timers, stepped by the host.
	/// </summary>
	public static class Host
	{
		internal class Timer
		{
			public Component owner;
			public string name;
			public double due;
			public float repeat;
			public System.Action run;
		}

		public static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Timer> timers = new List<Timer>();
		static double now;

		/// <summary>
		/// An empty scene at time 0 with no saved prefs.
		/// </summary>
		public static void Reset()
		{
			objects.Clear();
			timers.Clear();
			PlayerPrefs.ints.Clear();
			now = 0;
			Time.timeScale = 1;
			Application.loadedLevelName = null;
		}

		/// <summary>
		/// One frame: Awake, then Start and Update of the active objects' enabled behaviours, then the
		/// timers that are due on scaled time.
		/// </summary>
		public static void Step(float dt)
		{
			Time.deltaTime = dt * Time.timeScale;
			now += Time.deltaTime;
			var behaviours = objects.Where(g => g.activeSelf).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
			foreach (var b in behaviours.Where(b => !b.awoken))
			{
				b.awoken = true;
				Call(b, "Awake");
			}
			foreach (var b in behaviours.Where(b => b.enabled))
			{
				if (!b.started)
				{
					b.started = true;
					if (Call(b, "Start") is IEnumerator routine)
					{
						b.StartCoroutine(routine);
					}
				}
				Call(b, "Update");
			}
			foreach (var t in timers.Where(t => t.due <= now).ToList())
			{
				if (!timers.Contains(t))
				{
					continue;
				}
				t.run();
				if (t.repeat < 0)
				{
					timers.Remove(t);
				}
				else
				{
					t.due += t.repeat;
				}
			}
		}

		public static void Run(float seconds, float dt = 0.02f)
		{
			for (int i = (int)System.Math.Round(seconds / dt); i > 0; i--)
			{
				Step(dt);
			}
		}

		/// <summary>
		/// One frame in which key is down.
		/// </summary>
		public static void Press(KeyCode key, float dt = 0.02f)
		{
			Input.down = key;
			Step(dt);
			Input.down = KeyCode.None;
		}

		public static void Collide(GameObject target, GameObject other)
		{
			foreach (var c in target.components.ToList())
			{
				Call(c, "OnCollisionEnter", new Collision { gameObject = other });
			}
		}

		internal static object Call(object target, string methodName, params object[] args) =>
			target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DoNotWrapExceptions)?.Invoke(target, args);

		internal static void Later(Component owner, string name, float delay, float repeat, System.Action run) =>
			timers.Add(new Timer { owner = owner, name = name, due = now + delay, repeat = repeat, run = run });
	}
}
