// Stand-in for the Unity engine (UnityEngine, .UI, .SceneManagement, .Analytics): the members the
// game's scripts call, and the host's part (Host: the player loop and scene building), so that the
// scripts run on .NET. The screen is standard output: each change of a text or of an object's
// active state prints a line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	public class HideInInspectorAttribute : Attribute { }

	public class Object
	{
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object obj) => obj != null && !obj.destroyed;

		public static T FindObjectOfType<T>() where T : Object =>
			GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();

		// Enabled behaviours get OnDisable, then the object and its components are gone.
		public static void DestroyImmediate(Object obj)
		{
			// Accepts only a GameObject. A component passed in fails the cast, unlike Unity, which
			// removes just that component. OnDestroy is not sent either, though Unity sends it.
			var gameObject = (GameObject)obj;
			foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().Where(b => b.enabled).ToList())
				Host.Call(behaviour, "OnDisable");
			gameObject.components.ForEach(c => c.destroyed = true);
			gameObject.destroyed = true;
			GameObject.all.Remove(gameObject);
		}

		public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
	}

	public class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;
		bool activeSelf = true;
		public string tag = "Untagged";
		public Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			all.Add(this);
			transform = AddComponent<Transform>();
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		/// <summary>
		/// Only prints; Unity would also send OnEnable or OnDisable to the object's behaviours.
		/// </summary>
		public void SetActive(bool value)
		{
			if (value != activeSelf)
				Console.WriteLine(name + (value ? " shown" : " hidden"));
			activeSelf = value;
		}

		/// <summary>
		/// Awake and OnEnable wait for the next Host.Frame, whereas Unity runs them inside
		/// AddComponent on an active object.
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { name = name, gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public static GameObject FindGameObjectWithTag(string tag) => all.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

		// As in Unity, an inactive object gets no messages.
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!activeInHierarchy)
				return;
			var received = false;
			foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
				received |= Host.Call(behaviour, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public bool CompareTag(string tag) => gameObject.tag == tag;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public void SendMessage(string methodName, SendMessageOptions options) => gameObject.SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
			gameObject.SendMessage(methodName, value, options);
	}

	public class Collider : Component { }

	// Plain values: no hierarchy math.
	public class Transform : Component
	{
		public Vector3 position, localPosition;
		public Quaternion rotation = new Quaternion(0, 0, 0, 1), localRotation = new Quaternion(0, 0, 0, 1);
		public Transform parent;
	}

	public class MonoBehaviour : Component
	{
		internal bool awoken, enabled;

		public void Invoke(string methodName, float time) => Host.After(time, this, () => Host.Call(this, methodName));

		public void StartCoroutine(IEnumerator routine)
		{
			// Any yield other than WaitForSeconds, null included, resumes among the timers of the
			// same frame, whereas Unity waits for the next frame.
			if (routine.MoveNext())
				Host.After((routine.Current as WaitForSeconds)?.seconds ?? 0, this, () => StartCoroutine(routine));
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		// Z turns to forward, Y stays as near the world up as it can.
		public static Quaternion LookRotation(Vector3 forward)
		{
			var basis = System.Numerics.Matrix4x4.CreateWorld(default, -new System.Numerics.Vector3(forward.x, forward.y, forward.z), System.Numerics.Vector3.UnitY);
			var q = System.Numerics.Quaternion.CreateFromRotationMatrix(basis);
			return new Quaternion(q.X, q.Y, q.Z, q.W);
		}
	}

	public static class Time
	{
		public static float timeScale = 1, deltaTime;
		internal static float time;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.Error.WriteLine(message);
	}

	public static class Application
	{
		public static string identifier;
		public static event Action quitting;
		public static void OpenURL(string url) => Console.WriteLine("Open " + url);
		public static void Quit() => quitting?.Invoke();
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> prefs = new Dictionary<string, int>();
		static string file;

		public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out var value) ? value : defaultValue;

		public static void SetInt(string key, int value)
		{
			prefs[key] = value;
			if (file != null)
				File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value));
		}

		public static void DeleteAll() => prefs.Clear();

		// Host side: keeps the prefs in a file, as a device does.
		public static void Keep(string path)
		{
			file = path;
			if (File.Exists(path))
				foreach (var line in File.ReadAllLines(path))
					prefs[line.Split('=')[0]] = int.Parse(line.Split('=')[1]);
		}
	}

	// Host side: the player loop, the timers of Invoke and coroutines, and the scene builder.
	public static class Host
	{
		static readonly List<(float due, MonoBehaviour owner, Action action)> timers = new List<(float, MonoBehaviour, Action)>();
		public static Action<string> buildScene;

		static IEnumerable<MonoBehaviour> Behaviours() => GameObject.all.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();

		// Awake and OnEnable of the new behaviours, their Start, Update, then the timers due.
		public static void Frame(float seconds)
		{
			Time.deltaTime = seconds * Time.timeScale;
			// Behaviours on inactive objects are woken and started here too, while Unity holds
			// Awake and Start back until the object becomes active.
			var fresh = Behaviours().Where(b => !b.awoken).ToList();
			foreach (var behaviour in fresh)
			{
				behaviour.awoken = true;
				Call(behaviour, "Awake");
				if (behaviour)
				{
					behaviour.enabled = true;
					Call(behaviour, "OnEnable");
				}
			}
			foreach (var behaviour in fresh.Where(b => b))
				Call(behaviour, "Start");
			foreach (var behaviour in Behaviours().Where(b => b && b.gameObject.activeInHierarchy))
				Call(behaviour, "Update");
			Time.time += Time.deltaTime;
			while (timers.Any(t => t.due <= Time.time))
			{
				var timer = timers.Where(t => t.due <= Time.time).OrderBy(t => t.due).First();
				timers.Remove(timer);
				if (timer.owner)
					timer.action();
			}
		}

		internal static void After(float seconds, MonoBehaviour owner, Action action) => timers.Add((Time.time + seconds, owner, action));

		// Calls a method of that name, public or private; false when there is none.
		internal static bool Call(MonoBehaviour behaviour, string methodName, object value = null)
		{
			var method = behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == (value == null ? 0 : 1));
			method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, value == null ? null : new[] { value }, null);
			return method != null;
		}

		// An empty world: every object gone, kept ones too, and time as at launch.
		public static void Clear()
		{
			foreach (var gameObject in GameObject.all.ToList())
				Object.DestroyImmediate(gameObject);
			timers.Clear();
			Time.timeScale = 1;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene { public string name; }

	public static class SceneManager
	{
		static Scene active;

		public static Scene GetActiveScene() => active;

		/// <summary>
		/// Loads at once, inside the caller; Unity completes a LoadScene on the next frame.
		/// </summary>
		public static void LoadScene(string sceneName)
		{
			foreach (var gameObject in GameObject.all.Where(g => !g.kept).ToList())
				Object.DestroyImmediate(gameObject);
			active.name = sceneName;
			Host.buildScene?.Invoke(sceneName);
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		string value;

		public string text
		{
			get => value;
			set
			{
				if (value != this.value)
					Console.WriteLine(name + ": " + value);
				this.value = value;
			}
		}
	}

	public class Button : Component { public bool interactable = true; }

	/// <summary>
	/// Setting isOn notifies no one, unlike Unity's Toggle, which raises onValueChanged.
	/// </summary>
	public class Toggle : Component { public bool isOn; }
}

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static void CustomEvent(string customEventName) => Console.WriteLine("Analytics: " + customEventName);
	}
}
