// Stand-in for the Unity engine (UnityEngine): objects, components, their message life cycle and the
// frame loop, as far as the game's scripts rely on them. Host is not Unity API: it is the host part
// that the example and the tests use to clear and load the scene, run frames and tap the screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		public string name;
		internal bool destroyed;

		// A destroyed object equals null, as in Unity.
		public static bool operator ==(Object a, Object b) => Alive(a) ? (object)a == b : !Alive(b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		static bool Alive(Object o) => o is not null && !o.destroyed;
		public override bool Equals(object o) => base.Equals(o);
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>Copies the whole hierarchy; references inside it point at the copies.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<Object, Object>();
			var copy = Copy(original as GameObject ?? ((Component)original).gameObject, null, map);
			copy.name += "(Clone)";
			// The rotation argument is ignored here, while Unity gives the clone that rotation.
			copy.transform.position = position;
			foreach (var c in map.Values.OfType<Component>())
				Fields(c, f => { if (f.GetValue(c) is Object o && map.TryGetValue(o, out var m)) f.SetValue(c, m); });
			Host.Activate(copy);
			return map[original];
		}

		static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name) { tag = source.tag, active = source.active };
			map[source] = copy;
			foreach (var c in source.components)
			{
				var n = c is Transform ? copy.transform : (Component)Activator.CreateInstance(c.GetType(), true);
				if (c is not Transform) { n.gameObject = copy; copy.components.Add(n); }
				// Each field value is copied as it stands, so a list or array field is the same
				// object in the original and the clone; Unity serializes such fields and gives the
				// clone its own copy.
				Fields(c, f => f.SetValue(n, f.GetValue(c)));
				map[c] = n;
			}
			copy.transform.SetParent(parent);
			foreach (var child in source.transform.children) Copy(child.gameObject, copy.transform, map);
			return copy;
		}

		// The fields a scene sets on a component (engine state and [NonSerialized] ones left out).
		static void Fields(Component c, Action<FieldInfo> action)
		{
			// Private fields count here unless marked NonSerialized; Unity copies only public or
			// [SerializeField] ones, so its clone gets other private fields at their initial
			// values.
			for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined(typeof(NonSerializedAttribute), false)) action(f);
		}

		/// <summary>
		/// Only a GameObject can be passed, and a component fails the cast; Unity's Destroy also
		/// takes a component and removes just that component.
		/// </summary>
		public static void Destroy(Object obj) => Host.toDestroy.Add((GameObject)obj);

		/// <summary>
		/// Does nothing in this stub; in Unity it keeps the object alive across scene loads, but
		/// Host.Clear here destroys it with the rest.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component>();
		internal bool active = true, isPrefab;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Host.objects.Add(this);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && !destroyed && (transform.parent is null ? !isPrefab : transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			active = value;
			if (Host.loading || was == activeInHierarchy) return;
			if (value) Host.Activate(this); else Host.Deactivate(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this };
			components.Add(c);
			if (!Host.loading) Host.Activate(this);
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
		/// <summary>
		/// Components on inactive children are included here, unlike Unity's default, which skips
		/// inactive objects unless includeInactive is passed.
		/// </summary>
		public T[] GetComponentsInChildren<T>() =>
			components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();

		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

		/// <summary>Calls the method, private ones too, on every component of an active object.</summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (var c in components.ToList()) received |= Host.Call(c, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Console.Error.WriteLine("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name) => Host.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		/// <summary>
		/// Any tag string is accepted and an unknown one gives null, where Unity throws for a tag
		/// that is not defined in the project.
		/// </summary>
		public static GameObject FindWithTag(string tag) => Host.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
	}

	public class Component : Object
	{
		public GameObject gameObject;
		internal bool awoken, enableSent, started;
		internal virtual bool isEnabled => true;

		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
	}

	public class Behaviour : Component
	{
		bool on = true;
		internal override bool isEnabled => on;

		public bool enabled
		{
			get => on;
			set { on = value; Host.Refresh(this); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time) => Host.invokes.Add(new Host.Pending(this, methodName, null, Time.time + time, false));
		public void CancelInvoke(string methodName) => Host.invokes.RemoveAll(p => p.target == this && p.method == methodName);
		public bool IsInvoking(string methodName) => Host.invokes.Any(p => p.target == this && p.method == methodName);
	}

	public class Transform : Component, IEnumerable
	{
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		[NonSerialized] Transform parentTransform;
		[NonSerialized] internal List<Transform> children = new List<Transform>();

		public Vector3 position
		{
			// The world position is only the sum of local positions up the chain; the parents'
			// rotation and localScale are not applied, as they are in Unity.
			get => parentTransform is null ? localPosition : parentTransform.position + localPosition;
			set => localPosition = parentTransform is null ? value : value - parentTransform.position;
		}

		/// <summary>Setting the parent keeps the world position.</summary>
		public Transform parent
		{
			get => parentTransform;
			set { var world = position; SetParent(value); position = world; }
		}

		internal void SetParent(Transform value)
		{
			parentTransform?.children.Remove(this);
			parentTransform = value;
			value?.children.Add(this);
		}

		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}

	/// <summary>Host part: the scene's objects and the frame loop.</summary>
	public static class Host
	{
		internal record Pending(MonoBehaviour target, string method, Action action, float at, bool unscaled);

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Pending> invokes = new List<Pending>();
		internal static readonly List<GameObject> toDestroy = new List<GameObject>();
		internal static bool loading = true;
		internal static float unscaledTime, fixedTime;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Set by Application.Quit.</summary>
		public static bool quit;

		/// <summary>Each call the service stand-ins got, as printed.</summary>
		public static readonly List<string> serviceCalls = new List<string>();

		/// <summary>The active objects in scene order.</summary>
		public static IEnumerable<GameObject> activeObjects => objects.Where(o => o.activeInHierarchy).ToList();

		/// <summary>Destroys every object and resets time, invokes, prefabs, physics and services; the
		/// scene built next gets no messages until Load.</summary>
		public static void Clear()
		{
			foreach (var o in objects.Where(o => o.transform.parent is null).ToList()) Kill(o);
			objects.Clear();
			invokes.Clear();
			toDestroy.Clear();
			serviceCalls.Clear();
			Resources.prefabs.Clear();
			Time.time = unscaledTime = fixedTime = 0;
			Time.timeScale = 1;
			Input.tapped = Input.down = quit = false;
			loading = true;
			PlayerPrefs.values = null;
			FarseerPhysics.Dynamics.World.Clear();
			GooglePlayConnection.Reset();
			GooglePlayManager.Reset();
			SPFacebook.Reset();
			AndroidAdMobController.Reset();
		}

		/// <summary>Keeps the object out of the scene as a prefab, registered with Resources under path.</summary>
		public static void Prefab(GameObject prefab, string path = null)
		{
			prefab.isPrefab = true;
			if (path != null) Resources.prefabs[path] = prefab;
		}

		/// <summary>The scene is loaded: its active objects get Awake and OnEnable.</summary>
		public static void Load()
		{
			loading = false;
			foreach (var o in objects.Where(o => o.transform.parent is null).ToList()) Activate(o);
		}

		public static void Tap() => Input.tapped = true;

		/// <summary>Runs the game for that much time in frames of 1/60 s.</summary>
		public static void Run(float seconds)
		{
			for (int i = (int)Math.Round(seconds * 60); i > 0; i--) Frame();
		}

		internal static void Later(float unscaledSeconds, Action action) =>
			invokes.Add(new Pending(null, null, action, unscaledTime + unscaledSeconds, true));

		static void Frame()
		{
			const float frame = 1f / 60;
			unscaledTime += frame;
			Time.deltaTime = frame * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.down = Input.tapped;
			Input.tapped = false;
			foreach (var c in Live().Where(c => !c.started))
				if (IsLive(c)) { c.started = true; Call(c, "Start"); }
			while (fixedTime + Time.fixedDeltaTime <= Time.time + 1e-4f)
			{
				fixedTime += Time.fixedDeltaTime;
				Send("FixedUpdate");
				FarseerPhysics.Dynamics.World.Step(Time.fixedDeltaTime);
			}
			foreach (var p in invokes.Where(p => p.at <= (p.unscaled ? unscaledTime : Time.time)).OrderBy(p => p.at).ToList())
			{
				if (!invokes.Remove(p)) continue;
				if (p.action != null) Guard(p.action); else Call(p.target, p.method);
			}
			Send("Update");
			foreach (var animator in Live().OfType<Animator>()) animator.Advance(Time.deltaTime);
			Send("LateUpdate");
			Send("OnGUI");
			foreach (var o in toDestroy.ToList()) Kill(o);
			toDestroy.Clear();
			Input.down = false;
		}

		static List<Component> Live() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).ToList();
		static bool IsLive(Component c) => c.isEnabled && !c.destroyed && c.gameObject.activeInHierarchy;

		static void Send(string message)
		{
			foreach (var c in Live())
				if (c.started && IsLive(c)) Call(c, message);
		}

		internal static void Activate(GameObject o)
		{
			if (!o.activeInHierarchy) return;
			foreach (var c in o.components.ToList())
			{
				if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
				Refresh(c);
			}
			foreach (var child in o.transform.children.ToList()) Activate(child.gameObject);
		}

		internal static void Deactivate(GameObject o)
		{
			foreach (var c in o.components.ToList()) Refresh(c);
			foreach (var child in o.transform.children.ToList()) Deactivate(child.gameObject);
		}

		/// <summary>Sends OnEnable or OnDisable where the component's state has changed.</summary>
		internal static void Refresh(Component c)
		{
			bool live = !loading && c.awoken && IsLive(c);
			if (live == c.enableSent) return;
			c.enableSent = live;
			Call(c, live ? "OnEnable" : "OnDisable");
		}

		static void Kill(GameObject o)
		{
			if (o.destroyed) return;
			o.active = false;
			Deactivate(o);
			foreach (var child in o.transform.children.ToList()) Kill(child.gameObject);
			foreach (var c in o.components)
			{
				if (c.awoken) Call(c, "OnDestroy");
				c.destroyed = true;
			}
			o.destroyed = true;
			o.transform.SetParent(null);
			objects.Remove(o);
			invokes.RemoveAll(p => p.target is not null && (object)p.target.gameObject == o);
		}

		/// <summary>Calls a message by reflection, as Unity finds private ones; false when there is none.</summary>
		internal static bool Call(Component c, string name, object arg = null)
		{
			var key = (c.GetType(), name);
			if (!methods.TryGetValue(key, out var m))
				methods[key] = m = c.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null) return false;
			Guard(() => m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }));
			return true;
		}

		/// <summary>An exception in a script is written to stderr with its stack and the frame goes on.</summary>
		internal static void Guard(Action action)
		{
			try { action(); }
			catch (Exception e) { Console.Error.WriteLine(e is TargetInvocationException t ? t.InnerException : e); }
		}
	}
}
