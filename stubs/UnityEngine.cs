// Plain stand-in for the Unity engine, so that the game's scripts run headless: no drawing, no
// sound output, no physics beyond 2D box triggers. Engine.Step runs one step of the loop.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum TextAnchor { UpperCenter = 1, LowerCenter = 7 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	/// <summary>
	/// The host's side of the engine: the scene's live objects and the loop.
	/// </summary>
	public static class Engine
	{
		public const float WorldHeight = 16f;

		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
		static readonly Dictionary<(System.Type, string), MethodInfo> methods = new Dictionary<(System.Type, string), MethodInfo>();

		/// <summary>
		/// One step of dt seconds, in Unity's order: Start, Update, coroutines, triggers, destroys.
		/// </summary>
		public static void Step(float dt)
		{
			// smoothDeltaTime is just dt each step here, with no smoothing, while Unity averages
			// it over recent frames.
			Time.deltaTime = Time.smoothDeltaTime = dt;
			Time.now += dt;
			Time.frameCount++;
			List<MonoBehaviour> fresh;
			// Start goes to every new script whether enabled or not, and Awake and OnEnable are
			// never sent. Unity sends Awake and calls Start only for enabled scripts.
			while ((fresh = Behaviours().Where(b => !b.started).ToList()).Count > 0)
			{
				foreach (MonoBehaviour b in fresh)
				{
					b.started = true;
					Send(b, "Start", null, false);
				}
			}
			foreach (MonoBehaviour b in Behaviours())
			{
				if (b.started && b.enabled)
				{
					Send(b, "Update", null, false);
				}
			}
			foreach (MonoBehaviour b in Behaviours())
			{
				foreach (Coroutine c in b.coroutines.ToArray())
				{
					if (!b.destroyed && c.Ready && !c.Advance())
					{
						b.coroutines.Remove(c);
					}
				}
			}
			// Trigger messages come after Update and coroutines here, and need no Rigidbody2D.
			// Unity sends them from its physics step before Update, and only when a Rigidbody2D
			// takes part.
			Triggers();
			foreach (Object o in destroyQueue.ToList())
			{
				if (o is GameObject go) DestroyTree(go);
				else if (o is Component c && !c.destroyed) { c.destroyed = true; c.gameObject.components.Remove(c); }
			}
			destroyQueue.Clear();
		}

		/// <summary>
		/// What the phone does when the app leaves (true) and comes back (false).
		/// </summary>
		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour b in Behaviours())
			{
				Send(b, "OnApplicationPause", paused, false);
			}
		}

		/// <summary>
		/// Empties the scene, the clock and the touch listeners, for a new run in the same process.
		/// </summary>
		public static void Reset()
		{
			foreach (GameObject go in scene.ToList()) DestroyTree(go);
			destroyQueue.Clear();
			touching.Clear();
			Time.now = 0;
			Time.frameCount = 0;
			EasyTouch.Clear();
		}

		/// <summary>
		/// Takes an object the host built out of the scene: it only lives on in its copies.
		/// </summary>
		public static void MakePrefab(GameObject go)
		{
			scene.Remove(go);
			foreach (Transform child in go.transform.children) MakePrefab(child.gameObject);
		}

		public static Vector3 ScreenToWorld(Vector2 pixel)
		{
			float unit = WorldHeight / Screen.height;
			return new Vector3((pixel.x - Screen.width / 2f) * unit, (pixel.y - Screen.height / 2f) * unit, 0f);
		}

		internal static IEnumerable<MonoBehaviour> Behaviours()
		{
			return scene.ToList().SelectMany(go => go.components.ToList()).OfType<MonoBehaviour>().Where(b => !b.destroyed);
		}

		internal static IEnumerable<Component> Live(System.Type type)
		{
			return scene.ToList().SelectMany(go => go.components).Where(c => type.IsInstanceOfType(c));
		}

		/// <summary>
		/// Calls a script's method of that name, private ones too; a one-parameter method gets the
		/// value, or its default when there is none. An exception is printed as the console does.
		/// Returns whether the script has such a method.
		/// </summary>
		internal static bool Send(MonoBehaviour b, string name, object value, bool rethrow)
		{
			MethodInfo m = Method(b.GetType(), name);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Select((p, i) => i == 0 && value != null ? value : p.HasDefaultValue ? p.DefaultValue : null).ToArray();
			try
			{
				// A Start declared as IEnumerator only returns its iterator here, which is
				// dropped, so its body never runs; Unity runs such a Start as a coroutine.
				m.Invoke(b, args);
			}
			catch (TargetInvocationException e)
			{
				if (rethrow) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				Report(e.InnerException);
			}
			return true;
		}

		static MethodInfo Method(System.Type type, string name)
		{
			if (!methods.TryGetValue((type, name), out MethodInfo m))
			{
				for (System.Type t = type; m == null && t != null; t = t.BaseType)
				{
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
				}
				methods[(type, name)] = m;
			}
			return m;
		}

		internal static void Report(System.Exception e)
		{
			System.Console.Error.WriteLine(e);
		}

		static void Triggers()
		{
			List<BoxCollider2D> colliders = Live(typeof(BoxCollider2D)).Cast<BoxCollider2D>().Where(c => c.enabled).ToList();
			var rects = colliders.Select(c => c.WorldRect()).ToList();
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					var a = rects[i];
					var b = rects[j];
					if (colliders[i].gameObject != colliders[j].gameObject && (colliders[i].isTrigger || colliders[j].isTrigger)
						&& a.minX < b.maxX && b.minX < a.maxX && a.minY < b.maxY && b.minY < a.maxY)
					{
						now.Add(colliders[i].id < colliders[j].id ? (colliders[i], colliders[j]) : (colliders[j], colliders[i]));
					}
				}
			}
			foreach (var pair in now.Where(p => !touching.Contains(p)).ToList()) Touch(pair, "OnTriggerEnter2D");
			foreach (var pair in touching.Where(p => !now.Contains(p) && p.Item1 && p.Item2).ToList()) Touch(pair, "OnTriggerExit2D");
			touching = now;
		}

		static void Touch((Collider2D, Collider2D) pair, string message)
		{
			foreach (MonoBehaviour b in pair.Item1.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(b, message, pair.Item2, false);
			foreach (MonoBehaviour b in pair.Item2.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(b, message, pair.Item1, false);
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToList()) DestroyTree(child.gameObject);
			go.transform.Attach(null);
			go.destroyed = true;
			go.components.ForEach(c => c.destroyed = true);
			scene.Remove(go);
		}
	}

	public class Object
	{
		static int lastId;
		internal readonly int id = ++lastId;
		internal bool destroyed;

		public virtual string name { get; set; }

		public static implicit operator bool(Object o)
		{
			return !(o is null) && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			return a ? ReferenceEquals(a, b) : !b;
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return base.Equals(other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// A live copy of a GameObject with its children and components; fields that pointed into
		/// the original point into the copy. Public fields are copied, as Unity serializes them.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<Object, Object>();
			// The cast means only a GameObject can be copied; a Component original throws
			// InvalidCastException, whereas Unity also clones from a component.
			GameObject copy = Clone((GameObject)original, null, map);
			foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
			{
				// The loop stops at Behaviour, so enabled is not copied and every copied script or
				// collider starts enabled, unlike Unity. Only public fields and public read-write
				// properties are copied: private serialized fields keep their defaults. Lists and
				// arrays of non-Objects are shared with the original rather than rebuilt as Unity
				// does.
				for (System.Type t = pair.Key.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
					{
						f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
					}
					foreach (PropertyInfo p in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly).Where(p => p.CanRead && p.CanWrite))
					{
						p.SetValue(pair.Value, Remap(p.GetValue(pair.Key), map));
					}
				}
			}
			copy.name = original.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		static GameObject Clone(GameObject original, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(original.name) { tag = original.tag };
			Transform from = original.transform;
			copy.transform.localPosition = from.localPosition;
			copy.transform.localRotation = from.localRotation;
			copy.transform.localScale = from.localScale;
			copy.transform.Attach(parent);
			map[original] = copy;
			map[from] = copy.transform;
			foreach (Component c in original.components.Where(c => !(c is Transform)))
			{
				map[c] = copy.Add(c.GetType());
			}
			foreach (Transform child in from.children)
			{
				Clone(child.gameObject, copy.transform, map);
			}
			return copy;
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o && map.TryGetValue(o, out Object mapped)) return mapped;
			if (value is Object[] array)
			{
				var copy = (Object[])array.Clone();
				for (int i = 0; i < copy.Length; i++) copy[i] = (Object)Remap(copy[i], map);
				return copy;
			}
			return value;
		}

		/// <summary>
		/// Takes effect at the end of the step, children too.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj) Engine.destroyQueue.Add(obj);
		}

		public static Object FindObjectOfType(System.Type type)
		{
			return Engine.Live(type).FirstOrDefault();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Engine.Live(typeof(T)).Cast<T>().ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();

		public string tag = "Untagged";

		public Transform transform { get; }

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			transform = (Transform)Add(typeof(Transform));
			Engine.scene.Add(this);
		}

		internal Component Add(System.Type type)
		{
			var c = (Component)System.Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)Add(typeof(T));
		}

		public T GetComponent<T>() where T : Component
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
		}

		/// <summary>
		/// Calls the method of that name on every script of this object.
		/// </summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
			{
				received |= Engine.Send(b, methodName, value, true);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// A tag that is never used gives an empty array in this stub, while Unity throws for a
			// tag that is not defined.
			return Engine.scene.Where(go => go.tag == tag).ToArray();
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

		public string tag
		{
			get { return gameObject.tag; }
			set { gameObject.tag = value; }
		}

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			gameObject.SendMessage(methodName, value, options);
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field here: changing it sends no OnEnable or OnDisable, unlike Unity's property.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		/// <summary>
		/// Runs the routine up to its first yield now, the rest in later steps.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var c = new Coroutine(routine);
			if (c.Advance()) coroutines.Add(c);
			return c;
		}

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return StartCoroutine((IEnumerator)m.Invoke(this, null));
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		readonly IEnumerator routine;
		double resumeAt;
		int resumeFrame;
		WWW request;

		internal Coroutine(IEnumerator routine)
		{
			this.routine = routine;
		}

		internal bool Ready
		{
			get { return Time.frameCount >= resumeFrame && Time.now >= resumeAt - 1e-9 && (request == null || request.isDone); }
		}

		internal bool Advance()
		{
			try
			{
				if (!routine.MoveNext()) return false;
			}
			catch (System.Exception e)
			{
				Engine.Report(e);
				return false;
			}
			// Only WWW and WaitForSeconds are waited on. A yielded Coroutine waits one frame here,
			// while Unity waits for it to finish.
			request = routine.Current as WWW;
			resumeAt = routine.Current is WaitForSeconds wait ? Time.now + wait.seconds : 0;
			resumeFrame = Time.frameCount + 1;
			return true;
		}
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class Transform : Component
	{
		Vector3 _localPosition;
		Quaternion _localRotation = Quaternion.identity;
		Vector3 _localScale = Vector3.one;
		Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
		public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
		public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

		/// <summary>
		/// Setting it keeps the world position and rotation.
		/// </summary>
		public Transform parent
		{
			get { return _parent; }
			// World position and rotation are kept but not world scale, which Unity also keeps
			// when it can.
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				Attach(value);
				position = p;
				rotation = r;
			}
		}

		internal void Attach(Transform parent)
		{
			_parent?.children.Remove(this);
			_parent = parent;
			parent?.children.Add(this);
		}

		public Vector3 position
		{
			get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
			set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
			set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			return position + rotation * Vector3.Scale(lossyScale, point);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = Quaternion.Inverse(rotation) * (point - position);
			Vector3 s = lossyScale;
			return new Vector3(s.x == 0 ? 0 : p.x / s.x, s.y == 0 ? 0 : p.y / s.y, s.z == 0 ? 0 : p.z / s.z);
		}

		public void Rotate(Vector3 axis, float angle)
		{
			_localRotation = _localRotation * Quaternion.AngleAxis(angle, axis);
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);

		/// <summary>
		/// The box in the world, position, rotation and scale applied, z ignored.
		/// </summary>
		internal (float minX, float minY, float maxX, float maxY) WorldRect()
		{
			var corners = new[] { -1f, 1f }.SelectMany(sx => new[] { -1f, 1f }, (sx, sy) =>
				transform.TransformPoint(new Vector3(offset.x + sx * size.x / 2, offset.y + sy * size.y / 2, 0f))).ToList();
			// The result is the axis-aligned box around the turned corners, so a box turned 45
			// degrees is tested as a larger square. Unity tests the turned box itself.
			return (corners.Min(c => c.x), corners.Min(c => c.y), corners.Max(c => c.x), corners.Max(c => c.y));
		}
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public Color color = new Color(1, 1, 1, 1);
	}

	/// <summary>
	/// Prints its text when it changes.
	/// </summary>
	public class TextMesh : Component
	{
		string _text = "";

		public string text
		{
			get { return _text; }
			set
			{
				if (value != _text) System.Console.WriteLine("text " + name + ": " + value);
				_text = value;
			}
		}
	}

	/// <summary>
	/// Prints when it starts and stops emitting.
	/// </summary>
	public class ParticleEmitter : Component
	{
		bool _emit;

		public bool emit
		{
			get { return _emit; }
			set
			{
				if (value != _emit) System.Console.WriteLine("particles " + name + (value ? ": on" : ": off"));
				_emit = value;
			}
		}
	}

	/// <summary>
	/// Prints what plays; nothing is heard.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;

		public void Play()
		{
			System.Console.WriteLine((AudioListener.volume > 0 ? "sound: " : "sound (muted): ") + (clip ? clip.name : name));
		}
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	/// <summary>
	/// A named blank placeholder for a picture.
	/// </summary>
	public class Sprite : Object
	{
		public Sprite(string name)
		{
			this.name = name;
		}
	}

	/// <summary>
	/// A named blank placeholder for a sound.
	/// </summary>
	public class AudioClip : Object
	{
		public AudioClip(string name)
		{
			this.name = name;
		}
	}

	/// <summary>
	/// Holds the bytes it was loaded from.
	/// </summary>
	public class Texture2D : Object
	{
		byte[] data;

		public Texture2D(int width, int height)
		{
		}

		public bool LoadImage(byte[] bytes)
		{
			data = bytes;
			// Any non-null bytes count as loaded, with no decoding; Unity decodes PNG or JPG data
			// and returns false when it can't.
			return bytes != null;
		}

		public byte[] GetRawTextureData()
		{
			// Gives back the loaded file bytes as they came, whereas Unity gives the decoded pixel
			// data.
			return data;
		}
	}

	/// <summary>
	/// A real GET of an http(s) or file address, off the loop's thread. http addresses go through
	/// the proxy that the http_proxy setting names.
	/// </summary>
	public class WWW
	{
		static readonly List<Task> pending = new List<Task>();
		readonly Task task;

		public byte[] bytes { get; private set; }
		public string error { get; private set; }

		public bool isDone
		{
			get { return task.IsCompleted; }
		}

		public Texture2D texture
		{
			get
			{
				var texture = new Texture2D(2, 2);
				texture.LoadImage(bytes);
				return texture;
			}
		}

		public WWW(string url)
		{
			string proxy = System.Environment.GetEnvironmentVariable("http_proxy");
			task = Task.Run(() => Get(url, proxy));
			lock (pending)
			{
				pending.RemoveAll(t => t.IsCompleted);
				pending.Add(task);
			}
		}

		async Task Get(string url, string proxy)
		{
			try
			{
				var uri = new System.Uri(url);
				if (uri.IsFile)
				{
					bytes = File.ReadAllBytes(uri.LocalPath);
					return;
				}
				bool useProxy = uri.Scheme == "http" && !string.IsNullOrEmpty(proxy);
				using var handler = new HttpClientHandler { UseProxy = useProxy, Proxy = useProxy ? new WebProxy(proxy) : null };
				using var client = new HttpClient(handler) { Timeout = System.TimeSpan.FromSeconds(10) };
				using HttpResponseMessage response = await client.GetAsync(uri);
				bytes = await response.Content.ReadAsByteArrayAsync();
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (System.Exception e)
			{
				error = e.Message;
			}
		}

		public static string EscapeURL(string s)
		{
			return WebUtility.UrlEncode(s);
		}

		/// <summary>
		/// Lets the requests still on their way end, up to the given time, before a run quits.
		/// </summary>
		public static void WaitForPending(System.TimeSpan timeout)
		{
			lock (pending) Task.WaitAll(pending.ToArray(), timeout);
		}
	}

	public static class Time
	{
		internal static double now;

		public static float deltaTime;
		public static float smoothDeltaTime;
		public static int frameCount;
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		public static float value
		{
			// NextDouble stays below 1, while Unity's value can return 1.
			get { return (float)random.NextDouble(); }
		}

		public static int Range(int min, int max)
		{
			return random.Next(min, max);
		}

		public static void InitState(int seed)
		{
			random = new System.Random(seed);
		}
	}

	public static class Mathf
	{
		public static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * System.Math.Clamp(t, 0f, 1f);
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			System.Console.Error.WriteLine(message);
		}

		public static void LogError(object message)
		{
			System.Console.Error.WriteLine("error: " + message);
		}
	}

	/// <summary>
	/// One fixed portrait screen.
	/// </summary>
	public static class Screen
	{
		public static int width
		{
			get { return 720; }
		}

		public static int height
		{
			get { return 1280; }
		}
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Stable on a machine: made from its name.
		/// </summary>
		public static string deviceUniqueIdentifier
		{
			get { return System.Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(System.Environment.MachineName))).ToLowerInvariant(); }
		}
	}

	public static class Application
	{
		/// <summary>
		/// A phone on wifi; a test may set another.
		/// </summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static void OpenURL(string url)
		{
			System.Console.WriteLine("open url: " + url);
		}
	}

	/// <summary>
	/// Kept in a plain file of key=value lines; the host may point it at another file.
	/// </summary>
	public static class PlayerPrefs
	{
		static string _path = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "conveyor-game", "playerprefs.txt");
		static Dictionary<string, int> values;

		public static string path
		{
			get { return _path; }
			set { _path = value; values = null; }
		}

		static Dictionary<string, int> Values
		{
			get
			{
				return values ??= File.Exists(_path)
					? File.ReadAllLines(_path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
					: new Dictionary<string, int>();
			}
		}

		public static int GetInt(string key)
		{
			return Values.TryGetValue(key, out int value) ? value : 0;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
			Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(_path)));
			// The whole file is rewritten on every SetInt. Unity keeps changes in memory until
			// Save or quit.
			File.WriteAllLines(_path, Values.Select(p => p.Key + "=" + p.Value));
		}
	}

	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static implicit operator Vector3(Vector2 v)
		{
			return new Vector3(v.x, v.y, 0f);
		}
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

		public static Vector3 zero
		{
			get { return new Vector3(0f, 0f, 0f); }
		}

		public static Vector3 one
		{
			get { return new Vector3(1f, 1f, 1f); }
		}

		public static Vector3 forward
		{
			get { return new Vector3(0f, 0f, 1f); }
		}

		public float magnitude
		{
			get { return (float)System.Math.Sqrt(x * x + y * y + z * z); }
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }

		public static Vector3 Scale(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		public static float Distance(Vector3 a, Vector3 b)
		{
			return (a - b).magnitude;
		}

		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z);
		}
	}

	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity
		{
			get { return new Quaternion(0f, 0f, 0f, 1f); }
		}

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			double half = angle * System.Math.PI / 360;
			Vector3 a = axis * (float)(System.Math.Sin(half) / axis.magnitude);
			return new Quaternion(a.x, a.y, a.z, (float)System.Math.Cos(half));
		}

		/// <summary>
		/// Unity's order: z first, then x, then y.
		/// </summary>
		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, new Vector3(0, 1, 0)) * AngleAxis(x, new Vector3(1, 0, 0)) * AngleAxis(z, new Vector3(0, 0, 1));
		}

		public static Quaternion Euler(Vector3 euler)
		{
			return Euler(euler.x, euler.y, euler.z);
		}

		public Vector3 eulerAngles
		{
			get
			{
				double rad = 180 / System.Math.PI;
				double ex = System.Math.Asin(System.Math.Clamp(-2 * (y * z - w * x), -1, 1)) * rad;
				double ey = System.Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y)) * rad;
				double ez = System.Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z)) * rad;
				return new Vector3((float)((ex + 360) % 360), (float)((ey + 360) % 360), (float)((ez + 360) % 360));
			}
		}

		public static Quaternion Inverse(Quaternion q)
		{
			return new Quaternion(-q.x, -q.y, -q.z, q.w);
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0f) * Inverse(q);
			return new Vector3(r.x, r.y, r.z);
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = System.Math.Clamp(t, 0f, 1f);
			float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			float sign = dot < 0 ? -1f : 1f;
			double angle = System.Math.Acos(System.Math.Min(1.0, dot * sign));
			double s = System.Math.Sin(angle);
			float wa = s < 1e-6 ? 1 - t : (float)(System.Math.Sin((1 - t) * angle) / s);
			float wb = (s < 1e-6 ? t : (float)(System.Math.Sin(t * angle) / s)) * sign;
			return new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}
}
