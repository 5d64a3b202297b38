// Stand-in for Unity's object model: Object with its fake null, Component, Behaviour, MonoBehaviour and GameObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Plugins")]
[assembly: InternalsVisibleTo("Game")]
[assembly: InternalsVisibleTo("Game.Tests")]

namespace UnityEngine
{
	public class Object
	{
		static int lastInstanceID;
		readonly int instanceID = ++lastInstanceID;
		internal bool destroyed;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public int GetInstanceID()
		{
			return instanceID;
		}

		public override bool Equals(object o)
		{
			Object other = o as Object;
			return (o == null || other != null) && this == other;
		}

		public override int GetHashCode()
		{
			return instanceID;
		}

		public override string ToString()
		{
			// The type's bare name is used; Unity's ToString gives the full name with its
			// namespace, as in "Cube (UnityEngine.GameObject)".
			return name + " (" + GetType().Name + ")";
		}

		static bool Alive(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			if (ReferenceEquals(x, null))
				return !Alive(y);
			if (ReferenceEquals(y, null))
				return !Alive(x);
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object exists)
		{
			return Alive(exists);
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (Alive(obj))
				PlayerLoop.ScheduleDestroy(obj, Time.time + t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (Alive(obj))
				obj.DestroyNow();
		}

		internal virtual void DestroyNow()
		{
			destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
				go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone(original, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Clone(original, null, null);
		}

		internal void CheckAlive()
		{
			if (destroyed)
				throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { CheckAlive(); return owner; } }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		[Obsolete]
		public bool active { get { return gameObject.active; } set { gameObject.active = value; } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }
		public Component[] GetComponentsInChildren(Type t) { return gameObject.GetComponentsInChildren(t, false); }
		public T[] GetComponentsInChildren<T>() where T : Component { return gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }

		internal override void DestroyNow()
		{
			// A Transform is removed like any other component here; Unity refuses to destroy a
			// Transform and logs an error that tells you to destroy the GameObject instead.
			if (destroyed)
				return;
			MonoBehaviour behaviour = this as MonoBehaviour;
			if (behaviour != null)
				behaviour.Shutdown();
			owner.components.Remove(this);
			base.DestroyNow();
		}
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value)
					return;
				isEnabled = value;
				MonoBehaviour behaviour = this as MonoBehaviour;
				if (behaviour != null && behaviour.awoken && owner.activeInHierarchy)
					behaviour.Message(value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		public static void print(object message)
		{
			Debug.Log(message);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine(this, routine);
			coroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

		// Unity stops this way only the coroutines that were started by name; the game starts none by name.
		public void StopCoroutine(string methodName)
		{
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine coroutine in coroutines.ToArray())
				coroutine.Stop();
		}

		public void Invoke(string methodName, float time)
		{
			PlayerLoop.AddInvoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			PlayerLoop.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke(string methodName)
		{
			PlayerLoop.CancelInvoke(this, methodName);
		}

		internal bool Runs
		{
			get { return !destroyed && isEnabled && owner.activeInHierarchy; }
		}

		internal bool Message(string methodName, params object[] args)
		{
			MethodInfo method = FindMethod(GetType(), methodName, args.Length);
			if (method == null)
				return false;
			object[] values = method.GetParameters().Length == 0 ? null : args;
			try
			{
				object result = method.Invoke(this, values);
				IEnumerator routine = result as IEnumerator;
				// Any message that returns IEnumerator becomes a coroutine here, Awake and Update
				// included, while Unity refuses those two as coroutines with a script error.
				if (routine != null)
					StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
			return true;
		}

		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		// Finds a message receiver as Unity does: public or private, declared here or in a base class; one
		// argument may be passed to a method that takes none.
		internal static MethodInfo FindMethod(Type type, string methodName, int argCount)
		{
			string key = type.FullName + ":" + methodName + ":" + argCount;
			MethodInfo found;
			if (methods.TryGetValue(key, out found))
				return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == methodName && m.GetParameters().Length <= argCount)
					.OrderByDescending(m => m.GetParameters().Length)
					.FirstOrDefault();
			methods[key] = found;
			return found;
		}

		internal void Wake()
		{
			if (awoken || !owner.activeInHierarchy)
				return;
			awoken = true;
			Message("Awake");
			if (isEnabled && !destroyed && owner.activeInHierarchy)
				Message("OnEnable");
		}

		internal void Shutdown()
		{
			if (awoken && isEnabled && owner.activeInHierarchy)
				Message("OnDisable");
			StopAllCoroutines();
			if (awoken)
				Message("OnDestroy");
		}
	}

	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool isTemplate;
		internal bool keepOnLoad;
		internal bool activeSelfValue = true;
		string tagValue = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			Transform t = new Transform();
			t.owner = this;
			components.Add(t);
			all.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { CheckAlive(); return (Transform)components[0]; } }
		/// <summary>
		/// Any number is kept; Unity allows only layers 0 to 31 and logs an error otherwise.
		/// </summary>
		public int layer { get; set; }
		public bool isStatic { get; set; }
		/// <summary>
		/// Any string is kept; Unity throws when the tag is not defined in its tag list.
		/// </summary>
		public string tag { get { return tagValue; } set { tagValue = value; } }
		public bool activeSelf { get { return activeSelfValue; } }

		internal bool activeInHierarchy
		{
			get
			{
				if (destroyed || !activeSelfValue)
					return false;
				Transform parent = ((Transform)components[0]).parentTransform;
				return parent == null ? !isTemplate : parent.owner.activeInHierarchy;
			}
		}

		[Obsolete]
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public bool CompareTag(string tag)
		{
			return tagValue == tag;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			CheckAlive();
			Component component = (Component)Activator.CreateInstance(type, true);
			component.owner = this;
			components.Add(component);
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour != null)
				behaviour.Wake();
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			CheckAlive();
			return components.FirstOrDefault(c => type.IsInstanceOfType(c));
		}

		public Component GetComponent(string type)
		{
			CheckAlive();
			return components.FirstOrDefault(c => c.GetType().Name == type);
		}

		public T[] GetComponents<T>() where T : Component
		{
			CheckAlive();
			return components.OfType<T>().ToArray();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return (T)GetComponentInChildren(typeof(T));
		}

		public Component GetComponentInChildren(Type type)
		{
			return GetComponentsInChildren(type, false).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		}

		internal Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			CheckAlive();
			return Subtree().Where(go => includeInactive || go.activeInHierarchy)
				.SelectMany(go => go.components).Where(c => type.IsInstanceOfType(c)).ToArray();
		}

		// This object and all below it, parents before children.
		internal IEnumerable<GameObject> Subtree()
		{
			yield return this;
			foreach (Transform child in ((Transform)components[0]).children.ToArray())
				foreach (GameObject go in child.owner.Subtree())
					yield return go;
		}

		public void SetActive(bool value)
		{
			CheckAlive();
			if (activeSelfValue == value)
				return;
			List<MonoBehaviour> before = Subtree().Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
			activeSelfValue = value;
			if (value)
			{
				foreach (GameObject go in Subtree().Where(go => go.activeInHierarchy).ToList())
					foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToList())
					{
						if (!behaviour.awoken)
							behaviour.Wake();
						else if (behaviour.isEnabled && !before.Contains(behaviour))
							behaviour.Message("OnEnable");
					}
			}
			else
			{
				foreach (MonoBehaviour behaviour in before)
				{
					if (behaviour.isEnabled && behaviour.awoken)
						behaviour.Message("OnDisable");
					behaviour.StopAllCoroutines();
				}
			}
		}

		[Obsolete]
		public void SetActiveRecursively(bool state)
		{
			foreach (GameObject go in Subtree().ToList())
				go.SetActive(state);
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null);
		}

		public void SendMessage(string methodName, object value)
		{
			CheckAlive();
			object[] args = value == null ? new object[0] : new[] { value };
			// A name that no behaviour answers passes silently; Unity's SendMessage by default
			// logs an error that the message has no receiver.
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
				behaviour.Message(methodName, args);
		}

		public static GameObject Find(string name)
		{
			if (!name.Contains("/"))
				return PlayerLoop.Scene().FirstOrDefault(go => go.name == name);
			bool fromRoot = name.StartsWith("/");
			string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (GameObject go in PlayerLoop.Scene())
			{
				if (go.name != parts[0] || fromRoot && go.transform.parent != null)
					continue;
				Transform found = parts.Length == 1 ? go.transform : go.transform.Find(parts[1]);
				if (found != null && found.gameObject.activeInHierarchy)
					return found.gameObject;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectWithTag(tag);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// An undefined tag gives null here; Unity throws a UnityException for a tag that is
			// not defined.
			return PlayerLoop.Scene().FirstOrDefault(go => go.tagValue == tag);
		}

		internal override void DestroyNow()
		{
			if (destroyed)
				return;
			Transform t = (Transform)components[0];
			foreach (Transform child in t.children.ToArray())
				child.owner.DestroyNow();
			foreach (Component component in components.Skip(1).Reverse().ToList())
				component.DestroyNow();
			t.parent = null;
			// Removed while alive: a destroyed object equals no other, as Unity's fake null does.
			all.Remove(this);
			t.destroyed = true;
			destroyed = true;
		}
	}
}
