// Stand-in for the Unity engine, which is not on these machines: only the UnityEngine members that
// src/, example/ and tests/ use, and Engine, the host's side: the scene, scene loads and the frame loop
// that calls Awake, Start and Update and runs coroutines as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static List<GameObject> scene = new List<GameObject>();
		public static string[] buildOrder = { };
		// Told of every load, so that the host builds that scene's objects.
		public static Action<string> onLoad;
		public static float step = 0.02f;
		internal static string pendingLoad;
		internal static List<AsyncOperation> asyncLoads = new List<AsyncOperation>();
		private static List<Routine> routines = new List<Routine>();
		private static float time;
		private static int frame;

		private class Routine
		{
			public IEnumerator body;
			public int frame;
			public float until;
		}

		// A new scene, fresh PlayerPrefs and time running.
		public static void Reset()
		{
			scene.Clear();
			routines.Clear();
			asyncLoads.Clear();
			pendingLoad = null;
			PlayerPrefs.DeleteAll();
			Time.timeScale = 1;
		}

		public static void Run(float seconds)
		{
			for (float t = 0; t < seconds; t += step)
			{
				Frame();
			}
		}

		public static void Frame()
		{
			frame++;
			time += Time.deltaTime;
			List<Component> live = scene.Where(o => o.activeSelf).SelectMany(o => o.components).ToList();
			List<Component> fresh = live.FindAll(c => !c.started);
			// Here Awake waits for the next Frame after the object is made and runs beside Start.
			// Unity calls Awake as the object is created or its scene loads.
			foreach (Component c in fresh.FindAll(c => !c.awoken))
			{
				c.awoken = true;
				call(c, "Awake");
			}
			foreach (Component c in fresh)
			{
				c.started = true;
				if (call(c, "Start") is IEnumerator routine) StartCoroutine(routine);
			}
			foreach (Component c in live)
			{
				call(c, "Update");
			}
			foreach (AsyncOperation load in asyncLoads.ToList())
			{
				// A load here always takes four frames, while in Unity the time depends on the
				// scene.
				load.progress = Math.Min(1f, load.progress + 0.25f);
				if (load.progress < 1) continue;
				load.isDone = true;
				asyncLoads.Remove(load);
				Application.LoadLevel(load.sceneName);
			}
			foreach (Routine r in routines.ToList())
			{
				object wait = r.body.Current;
				if (wait is AsyncOperation a ? a.isDone : wait is WaitForSeconds ? time >= r.until : frame > r.frame) next(r);
			}
			// A load ends the scene at the end of the frame: its objects and their coroutines are gone.
			if (pendingLoad == null) return;
			Application.loadedLevelName = pendingLoad;
			Application.loadedLevel = Array.IndexOf(buildOrder, pendingLoad);
			pendingLoad = null;
			scene.Clear();
			routines.Clear();
			onLoad?.Invoke(Application.loadedLevelName);
		}

		// Runs the routine at once up to its first yield.
		internal static void StartCoroutine(IEnumerator body)
		{
			Routine r = new Routine { body = body };
			routines.Add(r);
			next(r);
		}

		private static void next(Routine r)
		{
			if (!r.body.MoveNext())
			{
				routines.Remove(r);
				return;
			}
			r.frame = frame;
			r.until = r.body.Current is WaitForSeconds w ? time + w.seconds : 0;
		}

		private static object call(Component c, string method)
		{
			MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			return m?.Invoke(c, null);
		}
	}

	public class Object
	{
		public string name;

		/// <summary>
		/// This tests only for null. Unity's operator also gives false for an object that has been
		/// destroyed.
		/// </summary>
		public static implicit operator bool(Object exists)
		{
			return !ReferenceEquals(exists, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = (GameObject)original;
			GameObject copy = new GameObject(source.name + "(Clone)") { tag = source.tag };
			copy.SetActive(source.activeSelf);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			copy.components.AddRange(source.components.Select(c => c.copyTo(copy)));
			return copy;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return Engine.scene.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<T>().FirstOrDefault();
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public Transform transform { get; }
		public bool activeSelf { get; private set; } = true;
		internal List<Component> components = new List<Component>();

		// A new object belongs to the current scene.
		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.scene.Add(this);
		}

		/// <summary>
		/// This only sets the flag. Unity also calls OnDisable or OnEnable and stops the coroutines
		/// of an object it deactivates.
		/// </summary>
		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return FindGameObjectsWithTag(tag).FirstOrDefault();
		}

		/// <summary>
		/// Objects are matched on their own active flag with no check of parents, and an undefined
		/// tag gives an empty array, where Unity throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.scene.Where(o => o.activeSelf && o.tag == tag).ToArray();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		internal bool awoken;
		internal bool started;

		internal Component copyTo(GameObject owner)
		{
			Component copy = (Component)MemberwiseClone();
			copy.gameObject = owner;
			copy.awoken = copy.started = false;
			return copy;
		}
	}

	public class MonoBehaviour : Component
	{
		public void StartCoroutine(IEnumerator routine)
		{
			Engine.StartCoroutine(routine);
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation;
		public Transform parent;

		public void Rotate(Vector3 eulerAngles)
		{
			rotation.eulerAngles += eulerAngles;
		}
	}

	// A turn, kept as its Euler angles in degrees.
	public struct Quaternion
	{
		public Vector3 eulerAngles;
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3(0, 0, 0);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		public override bool Equals(object other) => other is Vector3 v && v == this;
		public override int GetHashCode() => (x, y, z).GetHashCode();
		public override string ToString() => string.Format("({0:0.00}, {1:0.00}, {2:0.00})", x, y, z);

		// A critically damped spring that eases toward the target over about smoothTime.
		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 velocity, float smoothTime)
		{
			float omega = 2f / smoothTime;
			float t = omega * Time.deltaTime;
			float decay = 1f / (1f + t + 0.48f * t * t + 0.235f * t * t * t);
			float ease(float from, float to, ref float speed)
			{
				float change = from - to;
				float pull = (speed + omega * change) * Time.deltaTime;
				speed = (speed - omega * pull) * decay;
				return from + ((change + pull) * decay - change);
			}
			return new Vector3(ease(current.x, target.x, ref velocity.x), ease(current.y, target.y, ref velocity.y), ease(current.z, target.z, ref velocity.z));
		}
	}

	public static class Random
	{
		private static System.Random random = new System.Random();

		public static int Range(int min, int max)
		{
			return random.Next(min, max);
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.Error.WriteLine(message);
	}

	public static class Time
	{
		public static float timeScale = 1;
		public static float deltaTime => Engine.step * timeScale;
	}

	// Kept in memory for the run.
	public static class PlayerPrefs
	{
		private static Dictionary<string, object> prefs = new Dictionary<string, object>();

		public static int GetInt(string key, int defaultValue = 0) => prefs.GetValueOrDefault(key) is int value ? value : defaultValue;
		public static string GetString(string key) => prefs.GetValueOrDefault(key) as string ?? "";
		public static void SetInt(string key, int value) => prefs[key] = value;
		public static void SetString(string key, string value) => prefs[key] = value;
		public static void DeleteAll() => prefs.Clear();
	}

	public static class Resources
	{
		// The asset at that path, extension aside, in the Resources folder beside the program.
		public static Object Load(string path)
		{
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			string name = Path.GetFileName(path);
			if (name == "" || !Directory.Exists(folder) || Directory.GetFiles(folder, name + ".*").Length == 0) return null;
			// The result is an empty object named after the file, not the asset's content. A
			// missing asset gives null, as in Unity.
			GameObject asset = new GameObject(name);
			Engine.scene.Remove(asset);
			return asset;
		}
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; }
		public static int loadedLevel { get; internal set; }

		// The scene ends at the end of the frame.
		public static void LoadLevel(string name)
		{
			Engine.pendingLoad = name;
		}

		public static void LoadLevel(int index)
		{
			LoadLevel(Engine.buildOrder[index]);
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation load = new AsyncOperation { sceneName = name };
			Engine.asyncLoads.Add(load);
			return load;
		}
	}

	public class AsyncOperation
	{
		public float progress;
		public bool isDone;
		internal string sceneName;
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public enum RigidbodyInterpolation { None, Interpolate }

	public class Rigidbody : Component
	{
		public RigidbodyInterpolation interpolation;
	}

	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	public class SpaceAttribute : Attribute
	{
		public SpaceAttribute(float height) { }
	}

	public class SerializeField : Attribute { }
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text;
	}
}
