// Stand-in for the Unity engine (headless): EngineHost (scenes, the frame loop, input driving), Time and Application.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<(Object obj, double due)> destroys = new List<(Object, double)>();
		internal static readonly List<string> guiPresses = new List<string>();
		internal static string pendingLevel;
		internal static int building;
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly ConcurrentQueue<Action> posts = new ConcurrentQueue<Action>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static readonly Stopwatch clock = Stopwatch.StartNew();
		static double lastReal;

		public static bool Paced;
		public static event Action FrameStarted;

		public static void RegisterScene(string name, Action build) => scenes[name] = build;
		public static string Setting(string key) => Environment.GetEnvironmentVariable(key);
		public static void Post(Action a) => posts.Enqueue(a);
		public static void PressGui(string label) => guiPresses.Add(label);
		// Every Debug line since the last Reset, for tests.
		public static string[] Log() => Debug.Lines(false);
		public static IEnumerable<GameObject> ActiveObjects() => objects.Where(g => g.activeInHierarchy).ToList();

		public static void LoadScene(string name)
		{
			if (!scenes.TryGetValue(name, out Action build))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject g in objects.ToArray())
				if (g.transform.par is null && !g.kept) DestroyNow(g);
			Application.loadedLevelName = name;
			building++;
			try { build(); }
			finally { building--; }
			foreach (GameObject g in objects.ToArray())
				if (g.transform.par is null) g.SyncTree();
		}

		public static void Frame()
		{
			// Every frame here advances Time by a fixed 1/30 s unless Paced is set, and even then
			// the step is clamped to between 0.001 and 1/3 s; Unity instead measures the real time
			// each frame took.
			double dt = 1.0 / 30;
			if (Paced)
			{
				double now = clock.Elapsed.TotalSeconds;
				dt = Math.Clamp(now - lastReal, 0.001, 1.0 / 3);
				lastReal = now;
			}
			Time.Advance(dt);
			try { FrameStarted?.Invoke(); }
			catch (Exception e) { Debug.LogException(e); }
			while (posts.TryDequeue(out Action a))
			{
				try { a(); }
				catch (Exception e) { Debug.LogException(e); }
			}

			List<MonoBehaviour> live = Live();
			foreach (MonoBehaviour b in live)
				if (b.live && !b.started)
				{
					b.started = true;
					if (b.Call("Start") is IEnumerator e) b.StartCoroutine(e);
				}
			foreach (MonoBehaviour b in live)
				if (b.live && b.started) b.Call("Update");

			foreach (Invocation i in invokes.ToArray())
			{
				if (i.dead || Time.now + 1e-6 < i.due) continue;
				if (i.owner.gone) { i.dead = true; continue; }
				if (i.repeat < 0) i.dead = true;
				else i.due += Math.Max(i.repeat, 0.001);
				if (Method(i.owner.GetType(), i.method) == null)
					Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
				else i.owner.Call(i.method);
			}
			invokes.RemoveAll(i => i.dead);

			// Newest first, so a nested coroutine that ends lets its caller go on in the same frame.
			Coroutine[] cs = coroutines.ToArray();
			for (int k = cs.Length - 1; k >= 0; k--)
			{
				Coroutine c = cs[k];
				if (c.done) continue;
				if (c.owner.gone) c.done = true;
				else if (c.Due) c.Step();
			}
			coroutines.RemoveAll(c => c.done);

			foreach (MonoBehaviour b in Live())
				if (b.live) b.Call("OnGUI");

			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadScene(level);
			}
			var due = destroys.Where(d => Time.now + 1e-6 >= d.due).ToList();
			destroys.RemoveAll(d => Time.now + 1e-6 >= d.due);
			foreach (var d in due) DestroyNow(d.obj);
			Input.EndFrame();
		}

		public static void Run(float seconds)
		{
			double end = Time.now + seconds;
			if (Paced) lastReal = clock.Elapsed.TotalSeconds - 1.0 / 30;
			while (Time.now + 1e-6 < end)
			{
				double start = clock.Elapsed.TotalSeconds;
				Frame();
				double rest = 1.0 / 30 - (clock.Elapsed.TotalSeconds - start);
				if (Paced && rest > 0) Thread.Sleep(TimeSpan.FromSeconds(rest));
			}
		}

		public static bool Click(string name)
		{
			GameObject g = Target(name);
			if (g == null) return false;
			Press(g);
			Frame();
			Release(g);
			Frame();
			return true;
		}

		public static bool Drag(string name, float dx, float dy)
		{
			GameObject g = Target(name);
			if (g == null) return false;
			Vector3 start = g.transform.position;
			Press(g);
			Frame();
			for (int i = 1; i <= 10; i++)
			{
				Input.mousePosition = ScreenPoint(start + new Vector3(dx, dy, 0f) * (i / 10f));
				Send(g, "OnMouseDrag");
				Frame();
			}
			Release(g);
			Frame();
			return true;
		}

		public static void MakePrefab(GameObject go)
		{
			go.transform.lp = go.transform.position;
			go.transform.par?.kids.Remove(go.transform);
			go.transform.par = null;
			TakeOut(go);
		}

		public static void Reset()
		{
			foreach (GameObject g in objects.ToArray())
				if (g.transform.par is null) DestroyNow(g);
			objects.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroys.Clear();
			guiPresses.Clear();
			posts.Clear();
			methods.Clear();
			pendingLevel = null;
			building = 0;
			Application.loadedLevelName = "";
			GUI.matrix = Matrix4x4.identity;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Forget();
			Debug.Lines(true);
		}

		static void TakeOut(GameObject g)
		{
			g.inScene = false;
			objects.Remove(g);
			foreach (Transform k in g.transform.kids) TakeOut(k.gameObject);
		}

		static GameObject Target(string name) => objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy
			&& g.comps.Any(c => c is Collider k && k.enabled || c is Collider2D k2 && k2.enabled));

		static Vector3 ScreenPoint(Vector3 world)
		{
			Camera cam = Camera.main;
			return cam ? cam.WorldToScreenPoint(world) : new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
		}

		static void Press(GameObject g)
		{
			Input.mousePosition = ScreenPoint(g.transform.position);
			Input.down = true;
			Send(g, "OnMouseDown");
		}

		static void Release(GameObject g)
		{
			Send(g, "OnMouseUp");
			Input.up = true;
		}

		static void Send(GameObject g, string message)
		{
			if (!g) return;
			foreach (Component c in g.comps.ToArray())
				if (c is MonoBehaviour b && b.live) b.Call(message);
		}

		static List<MonoBehaviour> Live()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject g in objects)
				if (g.activeInHierarchy)
					foreach (Component c in g.comps)
						if (c is MonoBehaviour b && b.live) list.Add(b);
			return list;
		}

		internal static IEnumerable<Object> Find(Type t)
		{
			foreach (GameObject g in objects.ToArray())
			{
				if (!g.activeInHierarchy) continue;
				if (t.IsInstanceOfType(g)) yield return g;
				foreach (Component c in g.comps)
					if (t.IsInstanceOfType(c)) yield return c;
			}
		}

		internal static MethodInfo Method(Type type, string name)
		{
			if (!methods.TryGetValue((type, name), out MethodInfo m))
			{
				for (Type t = type; t != null && m == null; t = t.BaseType)
					m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				methods[(type, name)] = m;
			}
			return m;
		}

		internal static void DestroyNow(Object o)
		{
			// Destroying a Transform is silently ignored here; Unity also refuses to destroy a
			// Transform, but it logs an error that tells the caller to destroy the GameObject
			// instead.
			if (o is null || o.gone || o is Transform) return;
			if (o is GameObject g)
			{
				foreach (Transform k in g.transform.kids.ToArray()) DestroyNow(k.gameObject);
				foreach (MonoBehaviour b in g.comps.OfType<MonoBehaviour>().ToArray()) Unhook(b);
				foreach (Component c in g.comps) c.gone = true;
				g.gone = true;
				objects.Remove(g);
				g.transform.par?.kids.Remove(g.transform);
				return;
			}
			o.gone = true;
			(o as Component)?.gameObject.comps.Remove((Component)o);
		}

		static void Unhook(MonoBehaviour b)
		{
			b.StopAllCoroutines();
			if (!b.live) return;
			b.live = false;
			b.Call("OnDisable");
		}

		// Every Instantiate here copies a GameObject.
		internal static Object Clone(Object original)
		{
			GameObject g = (GameObject)original;
			GameObject k = CloneTree(g, null);
			k.name = g.name + "(Clone)";
			k.transform.lp = g.transform.position;
			k.transform.lr = g.transform.rotation;
			if (building == 0) k.SyncTree();
			return k;
		}

		static GameObject CloneTree(GameObject src, Transform parent)
		{
			var g = (GameObject)src.CloneRaw();
			g.comps = new List<Component>();
			g.gone = g.kept = false;
			g.inScene = true;
			foreach (Component c in src.comps)
			{
				// Each component is copied field by field with MemberwiseClone, so a field that
				// points at another object inside the copied tree still points into the original
				// tree. Unity's Instantiate redirects such references to the matching objects of
				// the new copy.
				var k = (Component)c.CloneRaw();
				k.gameObject = g;
				g.comps.Add(k);
				k.Cloned();
			}
			g.transform = (Transform)g.comps[0];
			g.transform.par = parent;
			parent?.kids.Add(g.transform);
			objects.Add(g);
			foreach (Transform kid in src.transform.kids) CloneTree(kid.gameObject, g.transform);
			return g;
		}
	}

	public static class Time
	{
		internal static double now;
		public static float time => (float)now;
		public static float deltaTime { get; private set; } = 1f / 30;
		public static float smoothDeltaTime { get; private set; } = 1f / 30;
		public static int frameCount { get; private set; }

		internal static void Advance(double dt)
		{
			frameCount++;
			now += dt;
			deltaTime = (float)dt;
			smoothDeltaTime = smoothDeltaTime * 0.8f + deltaTime * 0.2f;
		}

		internal static void Reset()
		{
			now = 0;
			frameCount = 0;
			deltaTime = smoothDeltaTime = 1f / 30;
		}
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static void LoadLevel(string name) => EngineHost.pendingLevel = name;
	}
}
