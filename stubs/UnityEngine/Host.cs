// Stands in for Unity's player loop (the loop part of the host API), plus Time, Random, Debug, Application, QualitySettings, RenderSettings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Host
	{
		public static float Step = 0.02f;
		public static bool Quitting { get; internal set; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Collider> colliders = new List<Collider>();
		internal static readonly List<Camera> cameras = new List<Camera>();
		internal static readonly List<Animation> animations = new List<Animation>();
		internal static readonly List<(Object obj, double due)> destroyQueue = new List<(Object, double)>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static bool focusSent, dirty;

		public static IEnumerable<GameObject> SceneObjects => objects.Where(g => g.Live).ToArray();

		public static void MakePrefab(GameObject go) => Mark(go.tr);
		static void Mark(Transform t)
		{
			t.go.template = true;
			foreach (var c in t.children) Mark(c);
		}

		internal static void Register(Component c)
		{
			switch (c)
			{
				case MonoBehaviour mb: mb.msgs = Messages.For(mb.GetType()); behaviours.Add(mb); break;
				case Collider col: colliders.Add(col); break;
				case Camera cam: cameras.Add(cam); break;
				case Animation an: animations.Add(an); break;
			}
		}

		internal static bool Ok(MonoBehaviour b) => b.enabled && !b.destroyed && b.go.Live;

		public static void Frame()
		{
			Input.BeginFrame();
			Time.Advance(Step);
			int n = behaviours.Count;
			for (int i = 0; i < n; i++)
			{
				var b = behaviours[i];
				if (b.started || !Ok(b)) continue;
				if (!b.awoken) Awake(b);
				b.started = true;
				Call(b.msgs.Start, b);
			}
			if (!focusSent)
			{
				focusSent = true;
				for (int i = 0; i < n; i++)
				{
					var b = behaviours[i];
					if (b.msgs.Focus != null && b.started && Ok(b)) Try(() => b.msgs.Focus(b, true));
				}
			}
			Each(m => m.Update);
			RunCoroutines();
			foreach (var a in animations) if (a.enabled && !a.destroyed && a.go.Live) a.Advance(Time.deltaTime);
			Each(m => m.LateUpdate);
			// Trigger messages are checked once per frame after LateUpdate, whereas Unity sends
			// them from its fixed-step physics phase, which runs before Update.
			Physics.CheckTriggers();
			GUI.BeginPass();
			Each(m => m.OnGUI);
			GUI.EndPass();
			RunDestroys();
			Input.EndFrame();
		}

		static void Each(Func<Messages, Action<MonoBehaviour>> pick)
		{
			int n = behaviours.Count;
			for (int i = 0; i < n; i++)
			{
				var b = behaviours[i];
				var m = pick(b.msgs);
				if (m != null && b.started && Ok(b)) Call(m, b);
			}
		}

		public static void Reset()
		{
			foreach (var g in objects)
			{
				g.destroyed = true;
				foreach (var c in g.comps) c.destroyed = true;
			}
			objects.Clear(); behaviours.Clear(); colliders.Clear(); cameras.Clear(); animations.Clear();
			destroyQueue.Clear(); coroutines.Clear();
			Physics.Reset();
			Time.Reset();
			Random.seed = 0;
			Quitting = false;
			focusSent = false;
			Input.Reset();
			GUI.Reset();
		}

		internal static void Awake(MonoBehaviour b)
		{
			b.awoken = true;
			Call(b.msgs.Awake, b);
			Call(b.msgs.Main, b);
		}
		internal static void AwakeTree(Transform t)
		{
			if (!t.go.active) return;
			foreach (var c in t.go.comps.ToArray()) if (c is MonoBehaviour b && !b.awoken && !b.destroyed) Awake(b);
			foreach (var ch in t.children.ToArray()) AwakeTree(ch);
		}

		static void Call(Action<MonoBehaviour> m, MonoBehaviour b)
		{
			if (m == null) return;
			try { m(b); } catch (Exception e) { Report(e); }
		}
		internal static void Try(Action a)
		{
			try { a(); } catch (Exception e) { Report(e); }
		}
		// One line, as Unity's console shows an uncaught exception; the loop goes on.
		static void Report(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			// The first frame in the game's own code, where the fault is.
			var frames = (e.StackTrace ?? "").Split('\n').Select(l => l.Trim()).ToArray();
			string top = frames.FirstOrDefault(l => !l.StartsWith("at System.") && !l.StartsWith("at UnityEngine.")) ?? frames[0];
			Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + " " + top);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner, routine = routine };
			StepCoroutine(c);
			if (!c.done) coroutines.Add(c);
			return c;
		}
		static void StepCoroutine(Coroutine c)
		{
			c.steppedFrame = Time.frameCount;
			try
			{
				if (!c.routine.MoveNext()) { c.done = true; return; }
			}
			catch (Exception e) { Report(e); c.done = true; return; }
			object w = c.routine.Current;
			if (w is WaitForSeconds ws) c.resumeAt = Time.timeD + ws.seconds;
			else if (w is IEnumerator ie) w = StartCoroutine(c.owner, ie);
			c.wait = w;
		}
		static void RunCoroutines()
		{
			int n = coroutines.Count;
			for (int i = 0; i < n; i++)
			{
				var c = coroutines[i];
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.go.Live) { c.done = true; continue; }
				if (c.steppedFrame == Time.frameCount) continue;
				bool ready = c.wait switch
				{
					WaitForSeconds _ => Time.timeD >= c.resumeAt - 1e-6,
					Coroutine o => o.done,
					_ => true
				};
				if (ready) StepCoroutine(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		static void RunDestroys()
		{
			if (destroyQueue.Count == 0) { Compact(); return; }
			double now = Time.timeD + 1e-6;
			var due = destroyQueue.Where(e => e.due <= now).ToList();
			destroyQueue.RemoveAll(e => e.due <= now);
			foreach (var e in due) DestroyNow(e.obj);
			Compact();
		}

		/// <summary>
		/// Calls no OnDestroy on the scripts it removes, whereas Unity sends OnDestroy to each
		/// destroyed script that had been awoken.
		/// </summary>
		internal static void DestroyNow(Object o)
		{
			if (Object.Dead(o)) return;
			switch (o)
			{
				case GameObject g:
					Kill(g.tr);
					g.tr.parentT?.children.Remove(g.tr);
					g.tr.parentT = null;
					break;
				case Transform _: break; // Unity refuses to destroy a Transform alone
				case Component c:
					c.destroyed = true;
					c.go.comps.Remove(c);
					break;
				default: o.destroyed = true; break;
			}
			dirty = true;
		}
		static void Kill(Transform t)
		{
			foreach (var ch in t.children) Kill(ch);
			foreach (var c in t.go.comps) c.destroyed = true;
			t.go.destroyed = true;
		}
		static void Compact()
		{
			if (!dirty) return;
			dirty = false;
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			colliders.RemoveAll(c => c.destroyed);
			cameras.RemoveAll(c => c.destroyed);
			animations.RemoveAll(a => a.destroyed);
		}
	}

	// The messages a script type implements, found once by reflection whatever their access, called through compiled delegates.
	internal sealed class Messages
	{
		internal Action<MonoBehaviour> Awake, Main, Start, Update, LateUpdate, OnGUI;
		internal Action<MonoBehaviour, Collider> TriggerEnter, TriggerStay, TriggerExit;
		internal Action<MonoBehaviour, bool> Focus;
		static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();

		internal static Messages For(Type t)
		{
			if (cache.TryGetValue(t, out var m)) return m;
			return cache[t] = new Messages
			{
				Awake = Make<Action<MonoBehaviour>>(t, "Awake"),
				Main = Make<Action<MonoBehaviour>>(t, "Main"),
				Start = Make<Action<MonoBehaviour>>(t, "Start"),
				Update = Make<Action<MonoBehaviour>>(t, "Update"),
				LateUpdate = Make<Action<MonoBehaviour>>(t, "LateUpdate"),
				OnGUI = Make<Action<MonoBehaviour>>(t, "OnGUI"),
				TriggerEnter = Make<Action<MonoBehaviour, Collider>>(t, "OnTriggerEnter", typeof(Collider)),
				TriggerStay = Make<Action<MonoBehaviour, Collider>>(t, "OnTriggerStay", typeof(Collider)),
				TriggerExit = Make<Action<MonoBehaviour, Collider>>(t, "OnTriggerExit", typeof(Collider)),
				Focus = Make<Action<MonoBehaviour, bool>>(t, "OnApplicationFocus", typeof(bool)),
			};
		}

		static D Make<D>(Type t, string name, params Type[] args) where D : Delegate
		{
			MethodInfo mi = null;
			for (var k = t; mi == null && k != null && k != typeof(MonoBehaviour); k = k.BaseType)
				mi = k.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
			if (mi == null || mi.IsGenericMethodDefinition) return null;
			var self = Expression.Parameter(typeof(MonoBehaviour));
			var ps = args.Select(a => Expression.Parameter(a)).ToArray();
			Expression call = Expression.Call(Expression.Convert(self, t), mi, ps);
			// A Start (or other message) written as a coroutine runs as one.
			if (typeof(IEnumerator).IsAssignableFrom(mi.ReturnType))
				call = Expression.Call(self, typeof(MonoBehaviour).GetMethod("StartCoroutine"), Expression.Convert(call, typeof(IEnumerator)));
			// Unity refuses an Update written as a coroutine, but here any message returning
			// IEnumerator starts a new coroutine each time it is called, so such an Update would
			// start one every frame.
			return Expression.Lambda<D>(call, new[] { self }.Concat(ps)).Compile();
		}
	}

	public static class Time
	{
		internal static double timeD, levelD, realD;
		static float scale = 1;
		public static float deltaTime { get; private set; }
		public static float timeScale { get => scale; set => scale = value < 0 ? 0 : value; }
		public static float time => (float)timeD;
		public static float timeSinceLevelLoad => (float)levelD;
		public static float realtimeSinceStartup => (float)realD;
		public static int frameCount { get; private set; }

		internal static void Advance(float step)
		{
			// deltaTime is always Step times timeScale, a fixed value, while Unity measures the
			// real length of each frame.
			deltaTime = step * scale;
			timeD += deltaTime;
			levelD += deltaTime;
			// realtimeSinceStartup advances by Step each frame instead of by wall-clock time as in
			// Unity, though, as in Unity, it ignores timeScale.
			realD += step;
			frameCount++;
		}
		internal static void Reset()
		{
			timeD = levelD = realD = 0;
			scale = 1;
			deltaTime = 0;
			frameCount = 0;
		}
	}

	// Xorshift128, seeded from Random.seed: the same numbers on every run and platform.
	public static class Random
	{
		static uint x, y, z, w;
		static int s;
		static Random() { seed = 0; }

		public static int seed
		{
			get => s;
			set
			{
				s = value;
				x = (uint)value;
				y = x * 1812433253u + 1;
				z = y * 1812433253u + 2;
				w = z * 1812433253u + 3;
			}
		}
		static uint Next()
		{
			uint t = x ^ (x << 11);
			x = y; y = z; z = w;
			return w = w ^ (w >> 19) ^ t ^ (t >> 8);
		}
		public static float value => (Next() & 0x7FFFFF) / 8388607f;
		public static float Range(float min, float max) => min + (max - min) * value;
		public static int Range(int min, int max) => max <= min ? min : (int)(min + Next() % (uint)((long)max - min));
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message?.ToString() ?? "Null");
		/// <summary>
		/// Empty body: Unity draws this line in the editor's Scene view for the given duration, but
		/// nothing is drawn here.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
	}

	public static class Application
	{
		/// <summary>
		/// Only sets Host.Quitting, and no OnApplicationQuit is sent, so the loop goes on until its
		/// caller reads the flag, whereas a Unity player shuts down.
		/// </summary>
		public static void Quit() => Host.Quitting = true;
	}

	public static class QualitySettings
	{
		/// <summary>
		/// Only stored: nothing here waits for vertical sync, unlike Unity, where this setting
		/// paces the frames.
		/// </summary>
		public static int vSyncCount { get; set; }
	}

	public static class RenderSettings
	{
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; } = 300;
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1);
		public static Color fogColor { get; set; } = Color.gray;
	}
}
