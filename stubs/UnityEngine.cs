// Stand-in for the Unity engine (UnityEngine and UnityEngine.UI), which is not rebuilt here: only the members
// that src/ and host/ call, a plain frame loop that host/ drives, and a line printed for each thing a player
// would see or hear change. Nothing is drawn; objects are blank placeholders that are shown and hidden.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine
{
	public class Object
	{
		public string name;
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();
		bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			Engine.Print((value ? "shown " : "hidden ") + name);
			if (value && activeInHierarchy) Engine.Activate(this);
			if (!value) Engine.Deactivate(this);
		}

		public T GetComponent<T>()
		{
			foreach (var c in components) if (c is T t) return t;
			return default(T);
		}

		/// <summary>
		/// Awake is not run here: in Unity, adding a script to an active object runs its Awake at
		/// once, but in this stub Awake waits until the engine activates the object.
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this, name = name };
			components.Add(c);
			return c;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awake, on, started;

		public void StartCoroutine(string methodName)
		{
			StartCoroutine((IEnumerator)Engine.Call(this, methodName));
		}

		public void StartCoroutine(IEnumerator routine)
		{
			Engine.Run(this, routine);
		}

		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add(Tuple.Create(this, methodName, Engine.time + time));
		}
	}

	public class Transform : Component
	{
		/// <summary>
		/// A plain field: children do not move with their parent and reparenting changes nothing,
		/// unlike Unity's world-space position.
		/// </summary>
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Transform parent
		{
			get { return parentTransform; }
			set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
		}
		public Transform root { get { return parent == null ? this : parent.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public Vector3 normalized
		{
			get { float l = (float)Math.Sqrt(x * x + y * y + z * z); return l > 1e-5f ? this * (1 / l) : zero; }
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
		public static bool operator ==(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector3 v && v == this; }
		public override int GetHashCode() { return (x, y, z).GetHashCode(); }
		public override string ToString() { return string.Format("({0:0.##}, {1:0.##}, {2:0.##})", x, y, z); }
		internal N.Vector3 numerics { get { return new N.Vector3(x, y, z); } }
	}

	public struct Quaternion
	{
		N.Quaternion q;

		public static Quaternion identity { get { return new Quaternion { q = N.Quaternion.Identity }; } }

		public static Quaternion LookRotation(Vector3 forward, Vector3 up)
		{
			var z = N.Vector3.Normalize(forward.numerics);
			var x = N.Vector3.Normalize(N.Vector3.Cross(up.numerics, z));
			var y = N.Vector3.Cross(z, x);
			return new Quaternion { q = N.Quaternion.CreateFromRotationMatrix(new N.Matrix4x4(x.X, x.Y, x.Z, 0, y.X, y.Y, y.Z, 0, z.X, z.Y, z.Z, 0, 0, 0, 0, 1)) };
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			return new Quaternion { q = N.Quaternion.Slerp(a.q, b.q, Math.Clamp(t, 0, 1)) };
		}

		public static Quaternion Euler(float x, float y, float z)
		{
			const float radians = (float)(Math.PI / 180);
			return new Quaternion { q = N.Quaternion.CreateFromYawPitchRoll(y * radians, x * radians, z * radians) };
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) { return new Quaternion { q = a.q * b.q }; }
		public static Vector3 operator *(Quaternion a, Vector3 v)
		{
			var r = N.Vector3.Transform(v.numerics, a.q);
			return new Vector3(r.X, r.Y, r.Z);
		}
		public override string ToString() { return (this * Vector3.forward).ToString(); }
	}

	public static class Mathf
	{
		public static float Abs(float f) { return Math.Abs(f); }
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		public static int Range(int min, int max) { return random.Next(min, max); }
	}

	public static class Time
	{
		public static float timeScale = 1;
		/// <summary>
		/// A fixed 0.02 s per frame, scaled, and FixedUpdate runs once per frame; in Unity
		/// deltaTime varies with the frame and fixed steps are separate.
		/// </summary>
		public static float deltaTime { get { return Engine.frameTime * timeScale; } }
	}

	public static class Input
	{
		public static bool GetButton(string buttonName) { return Engine.held.Contains(buttonName); }
		public static bool GetButtonDown(string buttonName) { return Engine.pressed.Contains(buttonName); }
	}

	public static class Physics
	{
		// The ground is the plane y = 0; nothing else is solid.
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
		{
			return direction.y < 0 && origin.y >= 0 && origin.y <= -direction.y * maxDistance;
		}
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get { return Engine.objects.Find(o => o.tag == "MainCamera" && o.activeInHierarchy)?.GetComponent<Camera>(); }
		}
	}

	public struct Bounds
	{
		public Vector3 extents;
	}

	public class Collider : Component
	{
		/// <summary>
		/// A fixed box, whatever the shape or scale, unlike Unity, where bounds come from the
		/// collider's world shape.
		/// </summary>
		public Bounds bounds = new Bounds { extents = new Vector3(0.5f, 1, 0.5f) };
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
		public bool useGravity = true;
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		/// <summary>
		/// Mass is taken as 1 and velocity changes at once, where Unity divides by mass and applies
		/// the force at the next physics step.
		/// </summary>
		public void AddForce(Vector3 force) { velocity = velocity + force * Time.deltaTime; }
		public void MoveRotation(Quaternion rot) { rotation = rot; }

		internal void Step(float dt)
		{
			if (isKinematic) return;
			if (useGravity) velocity.y -= 9.81f * dt;
			transform.position = transform.position + velocity * dt;
			if (transform.position.y <= 0)
			{
				transform.position = new Vector3(transform.position.x, 0, transform.position.z);
				velocity = Vector3.zero;
			}
		}
	}

	public class Animator : Behaviour
	{
		static readonly List<string> hashes = new List<string>();
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		/// <summary>
		/// Returns the name's position in a list, not a hash as Unity does.
		/// </summary>
		public static int StringToHash(string name)
		{
			if (!hashes.Contains(name)) hashes.Add(name);
			return hashes.IndexOf(name);
		}

		void Set(string parameter, object value)
		{
			object old;
			if (!parameters.TryGetValue(parameter, out old)) old = value is bool ? (object)false : 0f;
			if (old.Equals(value)) return;
			parameters[parameter] = value;
			Engine.Print(string.Format("{0}: {1} = {2:0.##}", name, parameter, value));
		}

		public void SetFloat(string parameter, float value) { Set(parameter, value); }
		public void SetFloat(int id, float value) { Set(hashes[id], value); }
		/// <summary>
		/// dampTime and deltaTime are ignored, and the value is set at once instead of eased.
		/// </summary>
		public void SetFloat(string parameter, float value, float dampTime, float deltaTime) { Set(parameter, value); }
		public float GetFloat(string parameter) { object v; return parameters.TryGetValue(parameter, out v) ? (float)v : 0; }
		public void SetBool(string parameter, bool value) { Set(parameter, value); }
		public void SetBool(int id, bool value) { Set(hashes[id], value); }
	}

	public class Animation : Behaviour
	{
		/// <summary>
		/// A field that stays true until Stop, whereas Unity's read-only isPlaying turns false when
		/// the clip ends.
		/// </summary>
		public bool isPlaying;
		public void Play() { Play("its clip"); }
		public void Play(string clip) { isPlaying = true; Engine.Print(name + " plays " + clip); }
		public void Stop() { if (isPlaying) Engine.Print(name + " stops"); isPlaying = false; }
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1;
		public bool isPlaying;
		public void Play() { isPlaying = true; Engine.Print("sound " + name + " plays"); }
		public void Stop() { if (isPlaying) Engine.Print("sound " + name + " stops"); isPlaying = false; }
		public void Pause() { if (isPlaying) Engine.Print("sound " + name + " pauses"); isPlaying = false; }
	}

	public class WaitForSeconds
	{
		public readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Print("log: " + message); }
	}

	// Kept in a file, so that progress survives a restart; AUTOMECHANIC_PREFS points it elsewhere.
	public static class PlayerPrefs
	{
		static string file
		{
			get
			{
				return Environment.GetEnvironmentVariable("AUTOMECHANIC_PREFS") ?? Path.Combine(
					Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AutoMechanic", "PlayerPrefs.txt");
			}
		}

		static Dictionary<string, string> Load()
		{
			if (!File.Exists(file)) return new Dictionary<string, string>();
			return File.ReadAllLines(file).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]);
		}

		static string Get(string key) { string v; return Load().TryGetValue(key, out v) ? v : null; }

		static void Set(string key, IFormattable value)
		{
			var prefs = Load();
			prefs[key] = value.ToString(null, CultureInfo.InvariantCulture);
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
			File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value));
		}

		public static int GetInt(string key, int defaultValue) { var v = Get(key); return v == null ? defaultValue : int.Parse(v); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static float GetFloat(string key, float defaultValue)
		{
			var v = Get(key);
			return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
		}
		public static void SetFloat(string key, float value) { Set(key, value); }
	}

	public static class Application
	{
		public static string loadedLevelName { get { return Engine.scene; } }
		public static void LoadLevel(string name) { Engine.pending = name; }
		public static void OpenURL(string url) { Engine.Print("opens " + url); }
	}

	// The frame loop, driven by host/: frames of 0.02 s, in scaled time.
	public static class Engine
	{
		public const float frameTime = 0.02f;
		public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		public static readonly HashSet<string> held = new HashSet<string>(), pressed = new HashSet<string>();
		internal static List<GameObject> objects = new List<GameObject>();
		internal static string scene, pending;
		internal static double time;
		internal static readonly List<Tuple<MonoBehaviour, string, double>> invokes = new List<Tuple<MonoBehaviour, string, double>>();
		static readonly List<Tuple<MonoBehaviour, IEnumerator, double>> routines = new List<Tuple<MonoBehaviour, IEnumerator, double>>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static bool building;

		static Engine() { CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture; }

		public static void Print(string line)
		{
			if (!building) Console.WriteLine(line);
		}

		public static GameObject Find(string name)
		{
			return objects.Find(o => o.name == name && o.activeInHierarchy) ?? objects.Find(o => o.name == name);
		}

		// Builds the scene with the start's builder; Awake and OnEnable then run for what is active, and its first frame.
		public static void Load(string name)
		{
			objects = new List<GameObject>();
			routines.Clear();
			invokes.Clear();
			scene = name;
			pending = null;
			building = true;
			scenes[name]();
			building = false;
			Print("scene " + name);
			foreach (var o in objects.ToList()) if (o.transform.parent == null && o.activeSelf) Activate(o);
			Frame();
		}

		static IEnumerable<MonoBehaviour> Behaviours(GameObject o, bool activeOnly)
		{
			var own = o.components.OfType<MonoBehaviour>().ToList();
			for (int i = 0; i < o.transform.childCount; i++)
			{
				var child = o.transform.GetChild(i).gameObject;
				if (!activeOnly || child.activeSelf) own.AddRange(Behaviours(child, activeOnly));
			}
			return own;
		}

		internal static void Activate(GameObject o)
		{
			foreach (var b in Behaviours(o, true))
			{
				if (b.on || !b.gameObject.activeInHierarchy) continue;
				b.on = true;
				if (!b.awake) { b.awake = true; Call(b, "Awake"); }
				Call(b, "OnEnable");
			}
		}

		internal static void Deactivate(GameObject o)
		{
			foreach (var b in Behaviours(o, false)) b.on = false;
		}

		public static void Frame()
		{
			var live = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
			foreach (var b in live) if (!b.started && b.gameObject.activeInHierarchy) { b.started = true; Call(b, "Start"); }
			foreach (var b in live) if (b.gameObject.activeInHierarchy) Call(b, "FixedUpdate");
			foreach (var o in objects) if (o.activeInHierarchy) o.GetComponent<Rigidbody>()?.Step(Time.deltaTime);
			foreach (var b in live) if (b.gameObject.activeInHierarchy) Call(b, "Update");
			time += Time.deltaTime;
			foreach (var r in routines.ToList())
			{
				if (!r.Item1.gameObject.activeInHierarchy) routines.Remove(r);
				else if (time >= r.Item3) { routines.Remove(r); Run(r.Item1, r.Item2); }
			}
			foreach (var i in invokes.ToList()) if (time >= i.Item3) { invokes.Remove(i); Call(i.Item1, i.Item2); }
			pressed.Clear();
			if (pending != null) Load(pending);
		}

		// Runs a coroutine up to its next wait: a WaitForSeconds in scaled time, or one frame.
		internal static void Run(MonoBehaviour owner, IEnumerator routine)
		{
			if (!routine.MoveNext()) return;
			var wait = routine.Current as WaitForSeconds;
			routines.Add(Tuple.Create(owner, routine, time + (wait == null ? 0 : wait.seconds)));
		}

		// Calls a script's message by name, private ones included, if the script has it.
		public static object Call(object target, string method, params object[] args)
		{
			MethodInfo m;
			var key = (target.GetType(), method);
			if (!methods.TryGetValue(key, out m))
				methods[key] = m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null) return null;
			return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : args, null);
		}
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		/// <summary>
		/// Not clamped, unlike Unity, which keeps fillAmount within 0 to 1.
		/// </summary>
		public float fillAmount;
	}

	public class Text : Behaviour
	{
		string value = "";
		public string text
		{
			get { return value; }
			set { this.value = value; Engine.Print(name + ": " + value); }
		}
		public new bool enabled
		{
			get { return base.enabled; }
			set { if (value != base.enabled) Engine.Print((value ? "shown " : "hidden ") + name); base.enabled = value; }
		}
	}

	public class Slider : Behaviour
	{
		/// <summary>
		/// A bare value with no range clamp and no onValueChanged event, unlike Unity's Slider.
		/// </summary>
		public float value;
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
	}
}
