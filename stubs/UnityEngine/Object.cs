// Stands in for UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour, Coroutine and WaitForSeconds.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal string objName = "";
		internal bool destroyed;

		public string name
		{
			get => this is Component c && c.go != null ? c.go.objName : objName;
			set { if (this is Component c && c.go != null) c.go.objName = value; else objName = value; }
		}

		internal static bool Dead(Object o) => (object)o == null || o.destroyed;
		public static bool operator ==(Object a, Object b)
		{
			bool an = Dead(a), bn = Dead(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Dead(o);
		public override bool Equals(object o) => o is Object x ? this == x : o == null && destroyed;
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t)
		{
			if (!Dead(obj)) Host.destroyQueue.Add((obj, Time.timeD + t));
		}
		public static void DestroyImmediate(Object obj) => Host.DestroyNow(obj);
		/// <summary>
		/// allowDestroyingAssets is ignored in this stub, unlike Unity, which refuses to destroy an
		/// asset unless it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => Host.DestroyNow(obj);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Instantiate(original, position, rotation);
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal readonly Transform tr;
		internal bool active = true, template;
		string tagName = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			objName = name;
			tr = new Transform { go = this };
			comps.Add(tr);
			Host.objects.Add(this);
		}

		public Transform transform => tr;
		public GameObject gameObject => this;
		/// <summary>
		/// Any string is accepted here, and null becomes "Untagged", unlike Unity, which throws
		/// when the tag is not defined in the project.
		/// </summary>
		public string tag { get => tagName; set => tagName = value ?? "Untagged"; }
		/// <summary>
		/// Any int is stored, unlike Unity, where a layer must lie in 0..31 and an out-of-range
		/// value is rejected with an error.
		/// </summary>
		public int layer { get; set; }
		public bool activeSelf => active;
		public bool activeInHierarchy
		{
			get { for (var t = tr; t != null; t = t.parentT) if (!t.go.active) return false; return true; }
		}
		// Active in the scene: not destroyed, active and not a template up its parents.
		internal bool Live
		{
			get
			{
				if (destroyed) return false;
				for (var t = tr; t != null; t = t.parentT) if (!t.go.active || t.go.template) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			active = value;
			if (value && Live) Host.AwakeTree(tr);
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (var c in comps) if (c is T t && !c.destroyed) return t;
			return null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			var list = new List<T>();
			Collect(tr, list);
			return list.ToArray();
		}
		static void Collect<T>(Transform t, List<T> list) where T : Component
		{
			if (!t.go.active) return;
			foreach (var c in t.go.comps) if (c is T x && !c.destroyed) list.Add(x);
			foreach (var ch in t.children) Collect(ch, list);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			var c = Cloner.Create(type, this);
			Serializer.Defaults(c);
			if (c is MonoBehaviour mb && Live) Host.Awake(mb);
			return c;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go.tr;
		public string tag { get => go.tag; set => go.tag = value; }
		public T GetComponent<T>() where T : Component => go.GetComponent<T>();
		public T[] GetComponentsInChildren<T>() where T : Component => go.GetComponentsInChildren<T>();

		public Renderer renderer => go.GetComponent<Renderer>();
		public Collider collider => go.GetComponent<Collider>();
		public Rigidbody rigidbody => go.GetComponent<Rigidbody>();
		public Light light => go.GetComponent<Light>();
		public AudioSource audio => go.GetComponent<AudioSource>();
		public Animation animation => go.GetComponent<Animation>();
		public Camera camera => go.GetComponent<Camera>();
		public GUIText guiText => go.GetComponent<GUIText>();
		public ParticleSystem particleSystem => go.GetComponent<ParticleSystem>();

		// Copies the engine's own data of a component of the same type when cloning.
		internal virtual void CopyFrom(Component src) { }
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
		internal override void CopyFrom(Component src) => enabled = ((Behaviour)src).enabled;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal Messages msgs;

		public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
		public static void print(object message) => Debug.Log(message);
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;     // what the last yield returned
		internal double resumeAt; // for WaitForSeconds
		internal int steppedFrame;
		internal bool done;
	}

	public sealed class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
