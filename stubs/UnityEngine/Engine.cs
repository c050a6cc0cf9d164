// Stand-in for Unity's player loop (Unity engine): scene building, life cycle by name, frames, Invoke, coroutines, the main thread's await context, destruction.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

namespace UnityEngine
{
	public static class Engine
	{
		internal class Inv { public MonoBehaviour mb; public string name; public float due; }
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Collider> colliders = new List<Collider>();
		internal static List<Rigidbody> bodies = new List<Rigidbody>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		internal static List<Inv> invokes = new List<Inv>();
		internal static List<(Object obj, float due)> destroyQueue = new List<(Object, float)>();
		static bool building;
		static int frameCount;
		static float fixedAccum;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static readonly string[] hotNames = { "FixedUpdate", "Update", "LateUpdate", "OnGUI" };
		static MainThreadContext context = new MainThreadContext();

		// As Unity's: what a script awaits on the main thread goes on there in a later frame; async void methods count as running until they end.
		sealed class MainThreadContext : SynchronizationContext
		{
			internal readonly ConcurrentQueue<(SendOrPostCallback call, object state)> posted = new ConcurrentQueue<(SendOrPostCallback, object)>();
			internal int running;
			public override void Post(SendOrPostCallback d, object state) { posted.Enqueue((d, state)); }
			public override void OperationStarted() { Interlocked.Increment(ref running); }
			public override void OperationCompleted() { Interlocked.Decrement(ref running); }
		}

		// Whether a script's async work (a download) is still running.
		public static bool Awaiting => context.running > 0;

		public static void BeginScene()
		{
			objects.Clear(); behaviours.Clear(); colliders.Clear(); bodies.Clear(); routines.Clear(); invokes.Clear(); destroyQueue.Clear(); Physics.Reset();
			// Here Time.time restarts at 0 and timeScale returns to 1 with each scene. In Unity,
			// Time.time counts from the start of the game and timeScale carries over between
			// scenes.
			Time.frameTime = Time.fixedTime = fixedAccum = 0; Time.frameDelta = 0; Time.timeScale = 1; Time.inFixed = false;
			frameCount = 0; building = true; context = new MainThreadContext();
		}

		public static void MakePrefab(GameObject go) { foreach (var g in go.Tree(true)) g.asset = true; }

		public static void LoadScene()
		{
			building = false;
			Wake(behaviours.ToList());
			FlushDestroy();
		}

		public static void Frame(float dt)
		{
			SynchronizationContext old = SynchronizationContext.Current;
			SynchronizationContext.SetSynchronizationContext(context);
			try { RunFrame(dt); }
			finally { SynchronizationContext.SetSynchronizationContext(old); }
		}

		static void RunFrame(float dt)
		{
			frameCount++;
			Time.frameDelta = dt * Time.timeScale;
			Time.frameTime += Time.frameDelta;
			StartAll();
			// Here every whole fixed step owed is run, however long the frame was. Unity caps this
			// catch-up at Time.maximumDeltaTime.
			for (fixedAccum += Time.frameDelta; fixedAccum >= Time.fixedDeltaTime; fixedAccum -= Time.fixedDeltaTime)
			{
				Time.inFixed = true;
				Time.fixedTime += Time.fixedDeltaTime;
				Phase(0);
				Physics.Step(Time.fixedDeltaTime);
				Time.inFixed = false;
			}
			StartAll();
			Phase(1);
			foreach (var i in invokes.ToList())
			{
				if (!invokes.Contains(i) || Time.time < i.due) continue;
				invokes.Remove(i);
				Call(i.mb, i.name);
			}
			while (context.posted.TryDequeue(out var p))
				try { p.call(p.state); } catch (Exception ex) { Console.Error.WriteLine("[exception] awaited: " + ex); }
			foreach (var c in routines.ToList())
				if (!c.done && c.frame < frameCount && !(c.wait is WaitForEndOfFrame) && (c.wait is Coroutine w ? w.done : !(c.wait is WaitForSeconds) || Time.time >= c.until)) Step(c);
			Phase(2);
			// OnGUI runs once per frame here. Unity calls it once per GUI event, often several
			// times in a frame.
			Phase(3);
			foreach (var c in routines.ToList()) if (!c.done && c.wait is WaitForEndOfFrame) Step(c);
			routines.RemoveAll(c => c.done);
			FlushDestroy();
			Input.EndFrame();
		}

		public static void Run(float seconds, float dt = 1 / 60f)
		{
			for (float t = 0; t < seconds - 1e-4f; t += dt) Frame(dt);
		}

		public static void ApplicationPause(bool paused) { foreach (var b in Behaviours()) Call(b, "OnApplicationPause", paused); }
		public static void ApplicationQuit() { foreach (var b in Behaviours()) Call(b, "OnApplicationQuit"); PlayerPrefs.Save(); }

		internal static Object[] Find(Type type, bool all)
		{
			var l = objects.Where(g => all || !g.asset && g.activeInHierarchy).SelectMany(g => g.comps.Cast<Object>().Prepend(g)).Where(type.IsInstanceOfType).ToArray();
			var r = (Object[])Array.CreateInstance(type, l.Length);
			Array.Copy(l, r, l.Length);
			return r;
		}

		static List<MonoBehaviour> Behaviours() { return behaviours.Where(b => b.isOn).ToList(); }

		static void Phase(int k)
		{
			foreach (var b in behaviours.ToArray())
				if (b.isOn && b.started) { var m = (b.hot ??= hotNames.Select(n => Method(b.GetType(), n)).ToArray())[k]; if (m != null) Invoke(b, m, null, true); }
		}

		internal static void Attach(GameObject go, Component c)
		{
			c.go = go; go.comps.Add(c);
			if (c is MonoBehaviour b) behaviours.Add(b); else if (c is Collider k) colliders.Add(k); else if (c is Rigidbody r) bodies.Add(r);
		}

		static void StartAll()
		{
			foreach (var b in Behaviours()) if (b.isOn && !b.started) { b.started = true; Call(b, "Start"); }
		}

		static bool Live(MonoBehaviour b) { return !b.destroyed && !b.go.asset && b.go.activeInHierarchy; }

		internal static void Refresh(GameObject go, Component only = null)
		{
			if (!building) Wake((only != null ? new[] { only } : go.Tree(true).SelectMany(g => g.comps)).OfType<MonoBehaviour>().ToList());
		}

		static void Wake(List<MonoBehaviour> list)
		{
			// Here every Awake in the list runs before any OnEnable. Unity calls each script's
			// OnEnable right after its own Awake.
			foreach (var b in list) if (!b.awoken && Live(b)) { b.awoken = true; Call(b, "Awake"); }
			foreach (var b in list)
			{
				bool on = Live(b) && b.enabled && b.awoken;
				if (!Live(b)) b.StopAllCoroutines();
				if (on != b.isOn) { b.isOn = on; Call(b, on ? "OnEnable" : "OnDisable"); }
			}
		}

		internal static Component NewComponent(Type t)
		{
			try { return (Component)Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return (Component)RuntimeHelpers.GetUninitializedObject(t); }
		}

		static MethodInfo Method(Type type, string name)
		{
			if (!methods.TryGetValue((type, name), out var m))
			{
				for (var t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
				methods[(type, name)] = m;
			}
			return m;
		}

		internal static object Call(MonoBehaviour b, string name, object arg = null, bool run = true)
		{
			var m = Method(b.GetType(), name);
			return m == null ? null : Invoke(b, m, arg, run);
		}

		static object Invoke(MonoBehaviour b, MethodInfo m, object arg, bool run)
		{
			try
			{
				var r = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
				if (run && r is IEnumerator e) b.StartCoroutine(e);
				return r;
			}
			catch (TargetInvocationException ex) { Console.Error.WriteLine("[exception] " + b.GetType().Name + "." + m.Name + ": " + ex.InnerException); return null; }
		}

		internal static void Step(Coroutine c)
		{
			while (!c.done)
			{
				if (c.mb.destroyed) { c.done = true; return; }
				var e = c.stack[c.stack.Count - 1];
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Console.Error.WriteLine("[exception] coroutine of " + c.mb.GetType().Name + ": " + ex); c.done = true; return; }
				if (!more) { c.stack.RemoveAt(c.stack.Count - 1); c.done = c.stack.Count == 0; continue; }
				if (e.Current is IEnumerator inner) { c.stack.Add(inner); continue; }
				c.wait = e.Current; c.frame = frameCount;
				if (c.wait is WaitForSeconds w) c.until = Time.time + w.seconds;
				return;
			}
		}

		static void FlushDestroy()
		{
			foreach (var d in destroyQueue.ToList()) if (d.due <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.obj); }
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			var g = obj as GameObject;
			var comps = g != null ? g.Tree(true).SelectMany(x => x.comps).ToList() : new List<Component> { obj as Component };
			foreach (var b in comps.OfType<MonoBehaviour>())
			{
				if (b.isOn) { b.isOn = false; Call(b, "OnDisable"); }
				if (b.awoken) Call(b, "OnDestroy");
				b.StopAllCoroutines(); b.CancelInvoke();
			}
			if (g != null)
			{
				foreach (var x in g.Tree(true).ToList()) { x.destroyed = true; objects.Remove(x); }
				g.transform.SetParent(null);
			}
			else if (obj is Component c) c.go.comps.Remove(c);
			foreach (var c in comps) if (c != null) { c.destroyed = true; behaviours.Remove(c as MonoBehaviour); colliders.Remove(c as Collider); bodies.Remove(c as Rigidbody); }
			obj.destroyed = true;
		}
	}
}
