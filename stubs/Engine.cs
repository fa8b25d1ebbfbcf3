// Stand-in for the game engine (UnityEngine): objects and components, the transform hierarchy, the
// behaviour lifecycle, coroutines and invokes, timed Destroy, PlayerPrefs and scene loading through
// builders that a host registers, with Engine.Frame to run one frame. No renderer, no physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		/// <summary>False when null or destroyed, as == null is.</summary>
		public static implicit operator bool(Object o) => o is not null && !o.destroyed;
		public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => base.Equals(o);
		public override int GetHashCode() => base.GetHashCode();

		public static void Destroy(Object obj) => Destroy(obj, 0);
		public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);
		public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

		/// <summary>Places a copy in the scene; the originals here are the blank Resources placeholders.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject clone = new GameObject(original.name + "(Clone)");
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			return clone;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;

		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; }
		public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			if (inScene) Engine.objects.Add(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType);
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour m && !Engine.building && activeInHierarchy) m.Activate();
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

		/// <summary>The active ones: this object's first, then its children's, depth first.</summary>
		public T[] GetComponentsInChildren<T>() => Tree(true).SelectMany(g => g.components.OfType<T>()).ToArray();

		internal IEnumerable<GameObject> Tree(bool activeOnly)
		{
			yield return this;
			foreach (Transform child in transform.children.ToArray())
				if (!activeOnly || child.gameObject.activeSelf)
					foreach (GameObject g in child.gameObject.Tree(activeOnly)) yield return g;
		}

		/// <summary>OnEnable or OnDisable runs on every behaviour whose object this turns on or off;
		/// turning off stops their coroutines.</summary>
		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			activeSelf = value;
			if (Engine.building || was == activeInHierarchy) return;
			foreach (GameObject g in Tree(true).ToArray())
				foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToArray())
					if (value) m.Activate(); else m.Deactivate();
		}

		public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		public static GameObject FindWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);

		/// <summary>Calls the named method on every behaviour of this object that has one.</summary>
		public void SendMessage(string methodName, object value)
		{
			foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToArray()) m.Call(methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		internal Quaternion localRotation = Quaternion.identity;

		public Vector3 localPosition;

		public Vector3 position
		{
			get => parent ? parent.position + parent.rotation * localPosition : localPosition;
			set => localPosition = parent ? parent.rotation.inverse * (value - parent.position) : value;
		}

		public Quaternion rotation
		{
			get => parent ? parent.rotation * localRotation : localRotation;
			set => localRotation = parent ? parent.rotation.inverse * value : value;
		}

		public Vector3 eulerAngles
		{
			get => rotation.eulerAngles;
			set => rotation = Quaternion.Euler(value.x, value.y, value.z);
		}

		public Vector3 up => rotation * Vector3.up;

		/// <summary>A child keeps its place in the world when it changes parent.</summary>
		public Transform parent
		{
			get => parentTransform;
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = p;
				rotation = r;
			}
		}

		public void Translate(Vector3 translation) => position += rotation * translation;
		public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation *= Quaternion.Euler(xAngle, yAngle, zAngle);
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal bool awake, started;

		public void StartCoroutine(string methodName) => Engine.Run(this, methodName, (IEnumerator)Method(methodName).Invoke(this, null));
		public void StartCoroutine(IEnumerator routine) => Engine.Run(this, null, routine);
		public void StopCoroutine(string methodName) => Engine.Stop(r => r.owner == this && r.name == methodName);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.invokes.Add(new Engine.Invoke { owner = this, method = methodName, next = Engine.time + time, rate = repeatRate });
		public static void print(object message) => Debug.Log(message);

		MethodInfo Method(string name)
		{
			if (!methods.TryGetValue((GetType(), name), out MethodInfo m))
				methods[(GetType(), name)] = m = GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return m;
		}

		/// <summary>Runs a message if this behaviour has it; what it throws is logged, as the engine's
		/// console would, and the frame goes on.</summary>
		internal void Call(string name, params object[] args)
		{
			MethodInfo m = Method(name);
			try { m?.Invoke(this, m.GetParameters().Length == 0 ? null : args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}

		internal void Activate()
		{
			if (!awake) { awake = true; Call("Awake"); }
			if (enabled) Call("OnEnable");
		}

		internal void Deactivate()
		{
			if (awake && enabled) Call("OnDisable");
			Engine.Stop(r => r.owner == this);
		}
	}

	/// <summary>What the host drives: the scene builders, the objects in the scene, and one frame.</summary>
	public static class Engine
	{
		internal class Routine { public MonoBehaviour owner; public string name; public IEnumerator body; public int frame; public double until; public bool realtime, stopped; }
		internal class Invoke { public MonoBehaviour owner; public string method; public double next; public float rate; }

		public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		public static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Invoke> invokes = new List<Invoke>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly Dictionary<Object, double> doomed = new Dictionary<Object, double>();
		internal static bool building;
		internal static string levelToLoad;
		internal static double time, realtime;
		static int frame;

		/// <summary>Starts afresh: every object gone, PlayerPrefs empty, time at 0, then the scene.</summary>
		public static void Start(string scene)
		{
			foreach (GameObject g in objects.ToArray()) Kill(g);
			PlayerPrefs.prefs.Clear();
			Time.timeScale = 1;
			time = realtime = 0;
			levelToLoad = scene;
			EndFrame();
		}

		/// <summary>Start on new behaviours, Update, coroutines and invokes that are due, LateUpdate,
		/// then a pending scene load and the Destroys that are due.</summary>
		public static void Frame(float seconds)
		{
			frame++;
			Time.deltaTime = seconds * Time.timeScale;
			time += Time.deltaTime;
			realtime += seconds;
			Each(m => { if (!m.started) { m.started = true; m.Call("Start"); } });
			Each(m => { if (m.started) m.Call("Update"); });
			foreach (Routine r in routines.ToArray())
				if (!r.stopped && frame > r.frame && (r.realtime ? realtime : time) >= r.until) Step(r);
			foreach (Invoke i in invokes.ToArray())
				if (time >= i.next) { i.next += i.rate; i.owner.Call(i.method); }
			Each(m => { if (m.started) m.Call("LateUpdate"); });
			EndFrame();
		}

		static void Each(Action<MonoBehaviour> message)
		{
			foreach (GameObject g in objects.ToArray())
				foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToArray())
					if (!m.destroyed && m.enabled && g.activeInHierarchy) message(m);
		}

		static void EndFrame()
		{
			if (levelToLoad != null)
			{
				string scene = levelToLoad;
				levelToLoad = null;
				Load(scene);
			}
			foreach (KeyValuePair<Object, double> d in doomed.ToArray())
				if (d.Value <= time) Kill(d.Key);
		}

		/// <summary>Everything not kept by DontDestroyOnLoad goes (a kept object under one that goes is
		/// set loose first); the builder makes the scene's objects, then those that are active wake.</summary>
		static void Load(string scene)
		{
			if (!scenes.TryGetValue(scene, out Action build))
			{
				Console.WriteLine("Error: scene '" + scene + "' couldn't be loaded: it is not in the build");
				return;
			}
			foreach (GameObject g in objects.ToArray())
				if (g.kept && g.transform.parent && !g.transform.parent.gameObject.kept) g.transform.parent = null;
			foreach (GameObject g in objects.ToArray())
				if (!g.kept && !g.transform.parent) Kill(g);
			int first = objects.Count;
			building = true;
			try { build(); }
			finally { building = false; }
			foreach (GameObject g in objects.Skip(first).ToArray())
				if (g.activeInHierarchy)
					foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToArray()) m.Activate();
		}

		internal static void Destroy(Object obj, float t)
		{
			double at = time + t;
			if (!doomed.TryGetValue(obj, out double before) || at < before) doomed[obj] = at;
		}

		/// <summary>An asset such as a Mesh is only marked; a GameObject goes with its children.</summary>
		static void Kill(Object o)
		{
			if (o.destroyed) return;
			doomed.Remove(o);
			if (!(o is GameObject g)) { o.destroyed = true; return; }
			foreach (Transform child in g.transform.children.ToArray()) Kill(child.gameObject);
			if (g.activeInHierarchy)
				foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>()) m.Deactivate();
			g.destroyed = true;
			foreach (Component c in g.components) c.destroyed = true;
			g.transform.parent?.children.Remove(g.transform);
			objects.Remove(g);
			invokes.RemoveAll(i => i.owner.destroyed);
			Stop(r => r.owner.destroyed);
		}

		internal static void Run(MonoBehaviour owner, string name, IEnumerator body)
		{
			Routine r = new Routine { owner = owner, name = name, body = body };
			routines.Add(r);
			Step(r);
		}

		/// <summary>Runs a coroutine to its next yield: null waits a frame, WaitForSeconds that much
		/// game time (real time for WaitForSecondsRealtime); a WWW has finished by then.</summary>
		static void Step(Routine r)
		{
			bool more;
			try { more = r.body.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more || r.stopped)
			{
				routines.Remove(r);
				return;
			}
			WaitForSeconds wait = r.body.Current as WaitForSeconds;
			r.frame = frame;
			r.realtime = wait is WaitForSecondsRealtime;
			r.until = (r.realtime ? realtime : time) + (wait?.seconds ?? 0);
		}

		/// <summary>A coroutine that stops itself ends at its next yield.</summary>
		internal static void Stop(Predicate<Routine> which)
		{
			foreach (Routine r in routines.Where(r => which(r))) r.stopped = true;
			routines.RemoveAll(which);
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForSecondsRealtime : WaitForSeconds
	{
		public WaitForSecondsRealtime(float time) : base(time) { }
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }

		/// <summary>0 freezes deltaTime, waits, invokes and timed Destroys.</summary>
		public static float timeScale = 1;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);

		internal static void LogException(Exception e) => Console.WriteLine(e.GetType().Name + ": " + e.Message + " (in " + e.TargetSite?.DeclaringType?.Name + "." + e.TargetSite?.Name + ")");
	}

	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, int> prefs = new Dictionary<string, int>();

		public static int GetInt(string key) => prefs.TryGetValue(key, out int value) ? value : 0;
		public static void SetInt(string key, int value) => prefs[key] = value;
	}

	public static class Application
	{
		/// <summary>Loads at the end of the frame.</summary>
		public static void LoadLevel(string name) => Engine.levelToLoad = name;

		/// <summary>No browser here: prints the address.</summary>
		public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
	}

	public static class Resources
	{
		/// <summary>The art is not here: a blank object of that name, outside the scene.</summary>
		public static Object Load(string path) => new GameObject(path, false);
	}

	public static class RenderSettings
	{
		public static bool fog;
		public static Color fogColor;
		public static Material skybox;
	}
}
