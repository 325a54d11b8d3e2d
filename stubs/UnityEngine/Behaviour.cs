// Stand-in for the Unity engine (headless): MonoBehaviour with its lifecycle messages, coroutines and Invoke.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, live, started;

		// Runs a message (Awake, Update, OnMouseDown, ...) found by name; an exception is logged, as Unity does.
		internal object Call(string method)
		{
			MethodInfo m = EngineHost.Method(GetType(), method);
			if (m == null) return null;
			try { return m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null); }
			catch (Exception e) { Debug.LogException(e); return null; }
		}

		// Awake once the object is first active, OnEnable/OnDisable as enabled-and-active changes.
		internal void Sync()
		{
			if (EngineHost.building > 0 || gone || !gameObject.inScene) return;
			bool active = gameObject.activeInHierarchy;
			if (active && !awoken)
			{
				awoken = true;
				Call("Awake");
				if (gone) return;
				active = gameObject.activeInHierarchy;
			}
			if (!active) StopAllCoroutines();
			bool want = active && enabled;
			if (want && !live)
			{
				live = true;
				Call("OnEnable");
			}
			else if (!want && live)
			{
				live = false;
				Call("OnDisable");
			}
		}

		internal override void Cloned() => awoken = live = started = false;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = this, routine = routine };
			EngineHost.coroutines.Add(c);
			c.Step();
			return c;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in EngineHost.coroutines)
				if (ReferenceEquals(c.owner, this)) c.done = true;
		}

		public void StopCoroutine(Coroutine routine) => routine.done = true;

		public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1f);

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			EngineHost.invokes.Add(new Invocation { owner = this, method = methodName, due = Time.now + time, repeat = repeatRate });
		}

		public void CancelInvoke(string methodName)
		{
			foreach (Invocation i in EngineHost.invokes)
				if (ReferenceEquals(i.owner, this) && i.method == methodName) i.dead = true;
		}

		public static void print(object message) => Debug.Log(message);
	}

	internal sealed class Invocation
	{
		internal MonoBehaviour owner;
		internal string method;
		internal double due;
		internal float repeat;
		internal bool dead;
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		Coroutine wait;
		double resumeAt;
		int frame;

		internal Coroutine() { }

		internal bool Due => wait != null ? wait.done : frame < Time.frameCount && Time.now + 1e-6 >= resumeAt;

		// Runs to the next yield and notes what it waits for: a frame, some seconds, or a nested coroutine.
		internal void Step()
		{
			try
			{
				if (!routine.MoveNext()) done = true;
			}
			catch (Exception e)
			{
				done = true;
				Debug.LogException(e);
			}
			if (done) return;
			object y = routine.Current;
			wait = null;
			frame = Time.frameCount;
			resumeAt = 0;
			// Only WaitForSeconds and Coroutine are told apart; any other yielded value resumes on
			// a later frame. Unity instead resumes WaitForEndOfFrame at the end of the same frame
			// and waits for an AsyncOperation to finish.
			if (y is WaitForSeconds w) resumeAt = Time.now + w.seconds;
			else if (y is Coroutine c) wait = c;
		}
	}
}
