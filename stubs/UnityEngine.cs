// Stand-in for the Unity 4 engine (UnityEngine). Not the engine: a plain player loop that runs the scripts (objects and components,
// lifecycle messages, scenes, coroutines, Invoke, SendMessage, PlayerPrefs). Nothing is rendered, simulated or played; the start
// (example/) drives frames, taps, keys, pause and physics through Player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool x = a, y = b;
			return x || y ? ReferenceEquals(a, b) : true;
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.kept = true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			T[] found = FindObjectsOfType<T>();
			return found.Length > 0 ? found[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (GameObject go in Player.objects.ToArray())
			{
				if (!go.activeInHierarchy)
					continue;
				foreach (Component c in go.components)
				{
					if (c is T)
						found.Add((T)(Object)c);
				}
			}
			return found.ToArray();
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool kept;
		bool active = true;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			Player.objects.Add(this);
			AddComponent<Transform>();
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return active; }
		}

		public bool activeInHierarchy
		{
			get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			active = value;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(required.type) == null)
					AddComponent(required.type);
			}
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null)
				Player.Add(b);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c))
					return c;
			}
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			if (!activeInHierarchy)
				return null;
			T own = GetComponent<T>();
			if (own != null)
				return own;
			foreach (Transform child in transform.children)
			{
				T found = child.gameObject.GetComponentInChildren<T>();
				if (found != null)
					return found;
			}
			return null;
		}

		public void SendMessage(string methodName)
		{
			Send(methodName, new object[0]);
		}

		public void SendMessage(string methodName, object value)
		{
			Send(methodName, new object[] { value });
		}

		void Send(string methodName, object[] args)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				received |= Player.Call(c, methodName, args, out object result);
			}
			if (!received)
				Console.WriteLine("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>
		/// Compares whole names only; in Unity a name holding '/' is read as a path through the
		/// hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Player.objects)
			{
				if (go.name == name && go.activeInHierarchy)
					return go;
			}
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return gameObject.GetComponentInChildren<T>();
		}

		public void SendMessage(string methodName)
		{
			gameObject.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value)
		{
			gameObject.SendMessage(methodName, value);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		internal MethodInfo update;

		/// <summary>
		/// Returns nothing, where Unity returns a Coroutine, so a coroutine cannot yield here to
		/// wait for another one to finish.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			Player.StartCoroutine(this, routine);
		}

		public void Invoke(string methodName, float time)
		{
			Player.invokes.Add(new Player.Pending { owner = this, method = methodName, due = Player.time + time });
		}
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if (parentTransform != null)
					parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null)
					value.children.Add(this);
			}
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}
	}

	// The player loop: scenes, frames, lifecycle messages, coroutines and Invoke. The start drives it.
	public static class Player
	{
		internal class Pending
		{
			public MonoBehaviour owner;
			public string method;
			public double due;
			public IEnumerator routine;
			public object wait;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static List<MonoBehaviour> toAwake;
		internal static List<Pending> invokes = new List<Pending>();
		static List<Pending> coroutines = new List<Pending>();
		static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static int pendingScene = -1;
		internal static double time;
		internal static KeyCode? keyUp;
		static bool quitRequested;

		public static bool Running { get; private set; }

		public static void AddScene(string name, Action build)
		{
			scenes.Add(new KeyValuePair<string, Action>(name, build));
		}

		public static void Start()
		{
			Running = true;
			Load(0);
		}

		public static void Frame()
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (!b.started && Live(b))
				{
					b.started = true;
					if (Call(b, "Start", new object[0], out object routine) && routine is IEnumerator)
						StartCoroutine(b, (IEnumerator)routine);
				}
			}
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.update != null && b.started && Live(b))
					Invoke(b.update, b, null);
			}
			foreach (Pending p in invokes.ToArray())
			{
				if (time + 1e-6 >= p.due)
				{
					invokes.Remove(p);
					if (p.owner)
						Call(p.owner, p.method, new object[0], out object result);
				}
			}
			// A coroutine keeps running while its object is inactive, which Unity stops. One
			// started earlier in this same frame, from Start, Update or an invoked method, is
			// stepped again here at once if it yielded anything but WaitForSeconds or WWW, where
			// Unity resumes it on the next frame.
			foreach (Pending p in coroutines.ToArray())
			{
				if (!p.owner)
					coroutines.Remove(p);
				else if (Ready(p))
					Step(p);
			}
			keyUp = null;
			if (pendingScene >= 0)
			{
				int index = pendingScene;
				pendingScene = -1;
				Load(index);
			}
			time += Time.deltaTime;
			if (quitRequested && Running)
			{
				Running = false;
				Broadcast("OnApplicationQuit");
				PlayerPrefs.Save();
			}
		}

		public static void Pause(bool paused)
		{
			Broadcast("OnApplicationPause", paused);
		}

		public static void ReleaseKey(KeyCode key)
		{
			keyUp = key;
		}

		internal static void Quit()
		{
			quitRequested = true;
		}

		internal static void RequestLoad(string name)
		{
			RequestLoad(scenes.FindIndex(s => s.Key == name));
		}

		internal static void RequestLoad(int index)
		{
			if (index < 0 || index >= scenes.Count)
				Console.WriteLine("Level couldn't be loaded: " + index);
			else
				pendingScene = index;
		}

		static void Load(int index)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.kept && (go.transform.parent == null || !go.transform.parent.gameObject.kept))
					Destroy(go);
			}
			Application.loadedLevel = index;
			Application.loadedLevelName = scenes[index].Key;
			toAwake = new List<MonoBehaviour>();
			scenes[index].Value();
			List<MonoBehaviour> awaking = toAwake;
			toAwake = null;
			foreach (MonoBehaviour b in awaking)
				Call(b, "Awake", new object[0], out object result);
		}

		/// <summary>
		/// Awake runs here, or once a scene build is done, whether or not the object is active;
		/// Unity holds back Awake on an inactive object until it is first activated.
		/// </summary>
		internal static void Add(MonoBehaviour b)
		{
			behaviours.Add(b);
			b.update = Method(b.GetType(), "Update", 0);
			if (toAwake != null)
				toAwake.Add(b);
			else
				Call(b, "Awake", new object[0], out object result);
		}

		internal static void Destroy(GameObject go)
		{
			if (go.destroyed)
				return;
			go.destroyed = true;
			foreach (Transform child in go.transform.children.ToArray())
				Destroy(child.gameObject);
			foreach (Component c in go.components)
			{
				if (c is MonoBehaviour)
				{
					behaviours.Remove((MonoBehaviour)c);
					Call(c, "OnDestroy", new object[0], out object result);
				}
				c.destroyed = true;
			}
			objects.Remove(go);
		}

		static bool Live(MonoBehaviour b)
		{
			return b.enabled && !b.destroyed && b.gameObject.activeInHierarchy;
		}

		static void Broadcast(string method, params object[] args)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (Live(b))
					Call(b, method, args, out object result);
			}
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Pending p = new Pending { owner = owner, routine = routine };
			coroutines.Add(p);
			Step(p);
		}

		static bool Ready(Pending p)
		{
			if (p.wait is WaitForSeconds)
				return time + 1e-6 >= p.due;
			if (p.wait is WWW)
				return ((WWW)p.wait).isDone;
			return true;
		}

		static void Step(Pending p)
		{
			if (!p.routine.MoveNext())
			{
				coroutines.Remove(p);
				return;
			}
			p.wait = p.routine.Current;
			if (p.wait is WaitForSeconds)
				p.due = time + ((WaitForSeconds)p.wait).seconds;
		}

		internal static MethodInfo Method(Type type, string name, int parameters)
		{
			for (; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length == parameters)
						return m;
				}
			}
			return null;
		}

		// Calls a message method by name, private ones too; a string argument is converted to the parameter's type.
		internal static bool Call(object target, string name, object[] args, out object result)
		{
			result = null;
			MethodInfo m = Method(target.GetType(), name, args.Length);
			if (m == null)
				return false;
			if (args.Length == 1 && args[0] is string && m.GetParameters()[0].ParameterType != typeof(string))
				args = new object[] { Convert.ChangeType(args[0], m.GetParameters()[0].ParameterType) };
			result = Invoke(m, target, args);
			return true;
		}

		// As in the player, an exception in a script is printed and the frame goes on.
		static object Invoke(MethodInfo m, object target, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Console.WriteLine(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " in " + target.GetType().Name + "." + m.Name);
				return null;
			}
		}
	}

	public class YieldInstruction
	{
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero
		{
			get { return new Vector3(0, 0, 0); }
		}

		public float magnitude
		{
			get { return (float)Math.Sqrt(x * x + y * y + z * z); }
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity
		{
			get { return new Quaternion(0, 0, 0, 1); }
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			double dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			if (dot < 0)
			{
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
				dot = -dot;
			}
			double wa = 1 - t, wb = t;
			if (dot < 0.9995)
			{
				double angle = Math.Acos(dot), sin = Math.Sin(angle);
				wa = Math.Sin((1 - t) * angle) / sin;
				wb = Math.Sin(t * angle) / sin;
			}
			return new Quaternion((float)(wa * a.x + wb * b.x), (float)(wa * a.y + wb * b.y), (float)(wa * a.z + wb * b.z), (float)(wa * a.w + wb * b.w));
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white
		{
			get { return new Color(1, 1, 1, 1); }
		}

		public static Color grey
		{
			get { return new Color(.5f, .5f, .5f, 1); }
		}
	}

	public static class Mathf
	{
		public static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * Clamp01(t);
		}

		public static float Clamp(float value, float min, float max)
		{
			return value < min ? min : value > max ? max : value;
		}

		public static float Clamp01(float value)
		{
			return Clamp(value, 0, 1);
		}

		public static float Abs(float value)
		{
			return Math.Abs(value);
		}

		public static int RoundToInt(float value)
		{
			return (int)Math.Round(value);
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			// Printed the same as Log; Unity marks it as a warning in the console.
			Console.WriteLine(message);
		}
	}

	public static class Time
	{
		public static float timeScale = 1;

		public static float deltaTime
		{
			// Every frame is a fixed 1/60 second times timeScale, while Unity measures the real
			// time the last frame took; at timeScale 0.5 a frame advances Player time by about
			// 0.0083 s.
			get { return timeScale / 60f; }
		}
	}

	public enum KeyCode
	{
		Escape
	}

	public static class Input
	{
		public static bool GetKeyUp(KeyCode key)
		{
			return Player.keyUp == key;
		}
	}

	public enum RuntimePlatform
	{
		IPhonePlayer,
		Android
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		public static int targetFrameRate;
		/// <summary>
		/// A settable field, reachable by LAN by default, so the start can switch the network off;
		/// in Unity this is a read-only report from the device.
		/// </summary>
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static RuntimePlatform platform
		{
			// Fixed at Android; Unity reports the platform actually running.
			get { return RuntimePlatform.Android; }
		}

		public static string loadedLevelName { get; internal set; }

		public static int loadedLevel { get; internal set; }

		// The setting PERSISTENT_DATA_PATH names the folder for saved data; without it, "data" in the working folder.
		public static string persistentDataPath
		{
			get { return Directory.CreateDirectory(Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? "data").FullName; }
		}

		public static void LoadLevel(string name)
		{
			Player.RequestLoad(name);
		}

		public static void LoadLevel(int index)
		{
			Player.RequestLoad(index);
		}

		public static void OpenURL(string url)
		{
			// Only printed; Unity opens the address in the system's browser or handler.
			Console.WriteLine("OpenURL: " + url);
		}

		public static void Quit()
		{
			Player.Quit();
		}
	}

	// Kept in a text file under persistentDataPath, one "key<TAB>kind<TAB>value" line each, read back at the next start.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, object>();
					if (File.Exists(FilePath))
					{
						foreach (string line in File.ReadAllLines(FilePath))
						{
							string[] part = line.Split('\t');
							values[part[0]] = part[1] == "int" ? int.Parse(part[2]) : part[1] == "float" ? (object)float.Parse(part[2], System.Globalization.CultureInfo.InvariantCulture) : part[2];
						}
					}
				}
				return values;
			}
		}

		static T Get<T>(string key, T defaultValue)
		{
			return Values.TryGetValue(key, out object value) && value is T ? (T)value : defaultValue;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Get(key, defaultValue);
		}

		public static float GetFloat(string key, float defaultValue = 0)
		{
			return Get(key, defaultValue);
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Get(key, defaultValue);
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
		}

		public static void SetFloat(string key, float value)
		{
			Values[key] = value;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
		}

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> pair in Values)
			{
				string kind = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
				lines.Add(pair.Key + "\t" + kind + "\t" + string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}", pair.Value));
			}
			File.WriteAllLines(FilePath, lines);
		}
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			// The first Camera on any active object, with no check of its enabled flag or tag;
			// Unity returns the first enabled camera tagged MainCamera.
			get { return Object.FindObjectOfType<Camera>(); }
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
	}

	public class Animator : Behaviour
	{
	}

	public enum LightShadows
	{
		None,
		Soft
	}

	public class Light : Behaviour
	{
		public LightShadows shadows = LightShadows.Soft;
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool mute;

		// No device plays it: the play is printed, with the mute state.
		public void Play()
		{
			Console.WriteLine("Audio: play " + (clip != null ? clip.name : "nothing") + (mute ? " (muted)" : ""));
		}
	}

	public static class AudioListener
	{
		static bool paused;

		public static bool pause
		{
			get { return paused; }
			// Setting it only prints; Unity pauses or resumes the audio system.
			set
			{
				paused = value;
				Console.WriteLine("Audio: " + (value ? "paused" : "resumed"));
			}
		}
	}

	public enum TextureFormat
	{
		RGB24
	}

	public class Texture : Object
	{
	}

	// Holds the image's bytes; nothing decodes or draws them.
	public class Texture2D : Texture
	{
		byte[] data = new byte[0];

		/// <summary>
		/// Width, height, format and mipmap are all ignored.
		/// </summary>
		public Texture2D(int width, int height)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
		}

		/// <summary>
		/// Hands back the bytes last given to LoadImage, unchanged, or an empty array; Unity
		/// encodes the pixels as PNG.
		/// </summary>
		public byte[] EncodeToPNG()
		{
			return data;
		}

		public bool LoadImage(byte[] bytes)
		{
			// Always true, keeping any bytes; Unity's LoadImage returns false for data that is not
			// a PNG or JPG.
			data = bytes;
			return true;
		}
	}

	// Downloads http(s) addresses for real, in the background, and reads file addresses at once; a coroutine that yields it waits until it is done.
	public class WWW
	{
		static readonly HttpClient client = new HttpClient();
		readonly Task<byte[]> download;

		public WWW(string url)
		{
			Uri uri = new Uri(url);
			download = uri.IsFile ? Read(uri.LocalPath) : client.GetByteArrayAsync(uri);
		}

		static Task<byte[]> Read(string path)
		{
			try
			{
				return Task.FromResult(File.ReadAllBytes(path));
			}
			catch (Exception e)
			{
				return Task.FromException<byte[]>(e);
			}
		}

		public bool isDone
		{
			get { return download.IsCompleted; }
		}

		public string error
		{
			get { return download.IsFaulted ? download.Exception.InnerException.Message : null; }
		}

		public byte[] bytes
		{
			get { return download.Status == TaskStatus.RanToCompletion ? download.Result : null; }
		}

		public Texture2D texture
		{
			get
			{
				if (bytes == null)
					return null;
				Texture2D texture = new Texture2D(0, 0);
				texture.LoadImage(bytes);
				return texture;
			}
		}

		// The player frees the request's native buffers; here the download is a task that holds none.
		public void Dispose()
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SpaceAttribute : Attribute
	{
		public SpaceAttribute(float height)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspectorAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type type;

		public RequireComponent(Type type)
		{
			this.type = type;
		}
	}
}
