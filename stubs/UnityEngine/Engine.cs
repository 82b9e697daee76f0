// Stand-in for the Unity engine: objects, components, messages, coroutines, frames and scenes, so that
// the game's scripts run without Unity. Nothing is drawn and no physics is simulated.
using System.Collections;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
#pragma warning disable 660, 661
	public class Object
	{
		public string name;
		internal bool dead;

		// A destroyed object compares equal to null, as in Unity.
		public static bool operator ==(Object a, Object b) => a is null || a.dead ? b is null || b.dead : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);

		/// <summary>
		/// In this stub only a GameObject can be destroyed and there is no delay argument, while
		/// Unity's Destroy takes any Object and an optional delay.
		/// </summary>
		public static void Destroy(GameObject obj) => Engine.doomed.Add(obj);

		// Copies the hierarchy, components and serialized fields; a reference inside it points to the copy.
		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
		{
			var map = new Dictionary<Object, Object>();
			var copy = Clone(original, map);
			foreach (var (from, to) in map)
				for (var t = from.GetType(); t != null; t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.IsPublic || f.IsDefined(typeof(SerializeField)))
							f.SetValue(to, Map(f.GetValue(from), map));
			copy.transform.SetParent(parent);
			copy.transform.position = position;
			Engine.Wake(copy);
			return copy;
		}

		static GameObject Clone(GameObject o, Dictionary<Object, Object> map)
		{
			var g = new GameObject();
			map[o] = g;
			map[o.transform] = g.transform;
			foreach (var c in o.comps.Skip(1))
				map[c] = g.Add((Component)Activator.CreateInstance(c.GetType()));
			foreach (Transform child in o.transform)
				Clone(child.gameObject, map).transform.SetParent(g.transform);
			return g;
		}

		static object Map(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o && map.TryGetValue(o, out var copy))
				return copy;
			if (value is not Array a)
				return value;
			a = (Array)a.Clone();
			for (var i = 0; i < a.Length; i++)
				a.SetValue(Map(a.GetValue(i), map), i);
			return a;
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		/// <summary>
		/// activeSelf is a writable field here and setting it sends no Awake, whereas in Unity it
		/// is read-only and activation goes through SetActive.
		/// </summary>
		public bool activeSelf = true;
		internal readonly List<Component> comps = new();
		public Transform transform { get; }

		public GameObject(string name = null)
		{
			this.name = name;
			Engine.Objects.Add(this);
			transform = Add(new Transform());
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		/// <summary>
		/// Only Awake is sent here, whereas Unity also sends OnEnable and OnDisable on activation
		/// changes.
		/// </summary>
		public void SetActive(bool value)
		{
			activeSelf = value;
			Engine.Wake(this);
		}

		public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
		public T AddComponent<T>() where T : Component, new() => Add(new T());

		internal T Add<T>(T c) where T : Component
		{
			c.gameObject = this;
			comps.Add(c);
			return c;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		/// <summary>
		/// StartCoroutine returns nothing here, whereas Unity's returns a Coroutine.
		/// </summary>
		public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => StartCoroutine(Repeat(methodName, time, repeatRate));

		IEnumerator Repeat(string methodName, float time, float repeatRate)
		{
			yield return new WaitForSeconds(time);
			while (true)
			{
				Engine.Call(this, methodName);
				yield return new WaitForSeconds(repeatRate);
			}
		}
	}

	public class Transform : Component, IEnumerable
	{
		public Vector3 localPosition, localScale = new(1, 1, 1);
		internal readonly List<Transform> children = new();
		public Transform parent { get; private set; }

		/// <summary>
		/// Position only adds the parents' positions here, unlike Unity, which also applies their
		/// rotation and scale.
		/// </summary>
		public Vector3 position
		{
			get => parent == null ? localPosition : parent.position + localPosition;
			set => localPosition = parent == null ? value : value - parent.position;
		}

		public void SetParent(Transform p)
		{
			parent?.children.Remove(this);
			(parent = p)?.children.Add(this);
		}

		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}

	public class SerializeField : Attribute { }
	public record WaitForSeconds(float seconds);

	public class AsyncOperation
	{
		public bool allowSceneActivation = true;
		internal string scene;
	}

	// The host's side: the scenes' builders by name, the live objects, frames and contacts.
	public static class Engine
	{
		public static readonly Dictionary<string, Action> Scenes = new();
		public static readonly List<GameObject> Objects = new();
		public static string Scene;
		internal static readonly List<GameObject> doomed = new();
		static readonly Dictionary<IEnumerator, (MonoBehaviour owner, float at)> routines = new();
		static bool loading;
		static float time;

		// One frame: a pending scene switch, Start, Update, due coroutines, then destroyed objects go.
		public static void Frame()
		{
			time += Time.deltaTime;
			if (SceneManager.pending is { allowSceneActivation: true } load)
				Load(load.scene);
			var scripts = Objects.SelectMany(g => g.comps).OfType<MonoBehaviour>().Where(Runs).ToList();
			foreach (var s in scripts.Where(s => !s.started))
			{
				s.started = true;
				Call(s, "Start");
			}
			foreach (var s in scripts.Where(Runs))
				Call(s, "Update");
			foreach (var (routine, (owner, at)) in routines.ToList())
				if (owner == null)
					routines.Remove(routine);
				else if (time > at)
					Run(owner, routine);
			doomed.ToList().ForEach(Kill);
			doomed.Clear();
			Input.Pressed.Clear();
		}

		// Two colliders meet: each side's scripts hear it, and so does the Rigidbody2D's object above it.
		public static void Touch(Collider2D a, Collider2D b)
		{
			Hit(a, b);
			Hit(b, a);
		}

		static void Hit(Collider2D c, Collider2D other)
		{
			var body = c.transform;
			while (body != null && body.GetComponent<Rigidbody2D>() == null)
				body = body.parent;
			foreach (var g in new[] { c.gameObject, body?.gameObject }.Distinct().Where(g => g != null))
				foreach (var s in g.comps.OfType<MonoBehaviour>().ToList())
					Call(s, "OnTriggerEnter2D", other);
		}

		static bool Runs(MonoBehaviour s) => s.enabled && s.gameObject.activeInHierarchy;

		static void Load(string scene)
		{
			SceneManager.pending = null;
			Objects.ToList().ForEach(Kill);
			routines.Clear();
			Scene = scene;
			loading = true;
			Scenes[scene]();
			loading = false;
			Objects.Where(g => g.transform.parent == null).ToList().ForEach(Wake);
		}

		static void Kill(GameObject g)
		{
			if (g.dead)
				return;
			g.dead = true;
			Objects.Remove(g);
			g.comps.ForEach(c => c.dead = true);
			foreach (Transform child in g.transform)
				Kill(child.gameObject);
			g.transform.SetParent(null);
		}

		internal static void Wake(GameObject g)
		{
			if (loading || !g.activeInHierarchy)
				return;
			foreach (var s in g.comps.OfType<MonoBehaviour>().Where(s => !s.awoken).ToList())
			{
				s.awoken = true;
				Call(s, "Awake");
			}
			foreach (Transform child in g.transform)
				Wake(child.gameObject);
		}

		internal static void Run(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine.MoveNext())
				routines[routine] = (owner, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0));
			else
				routines.Remove(routine);
		}

		internal static void Call(MonoBehaviour s, string method, params object[] args) =>
			s.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(s, args);
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		internal static AsyncOperation pending;

		// A switch happens at the start of the next frame, once the operation allows it.
		public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName);
		public static AsyncOperation LoadSceneAsync(string sceneName) => pending = new AsyncOperation { scene = sceneName };
	}
}
