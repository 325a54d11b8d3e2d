// Stand-in for iTween (host plugin, headless): a tween sets its end values once its delay + time have passed; easing, looping and fades have no effect; every rotation here is local.
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;

public class iTween : MonoBehaviour {
	public enum EaseType { linear, easeOutBounce, easeOutBack, easeOutElastic }
	public enum LoopType { loop }
	enum Kind { Move, Scale, Rotate }

	// Pending tween per object and kind: a newer one replaces it, as iTween does.
	static readonly ConditionalWeakTable<GameObject, iTween[]> pending = new ConditionalWeakTable<GameObject, iTween[]>();
	Kind kind;
	Hashtable args;
	float due;
	bool done;

	public static Hashtable Hash(params object[] args) {
		if (args.Length % 2 != 0) Debug.LogError("iTween.Hash: odd number of arguments");
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate); }
	public static void FadeFrom(GameObject target, Hashtable args) { }

	static void Launch(GameObject target, Hashtable args, Kind kind) {
		if (target == null) return;
		iTween[] slots = pending.GetValue(target, _ => new iTween[3]);
		iTween old = slots[(int)kind];
		if (old != null && !old.done) { old.done = true; Destroy(old); }
		slots[(int)kind] = null;
		float wait = Num(args, "delay", 0) + Num(args, "time", 1);
		if (wait <= 0) { Apply(target.transform, kind, args); return; }
		iTween tw = target.AddComponent<iTween>();
		tw.kind = kind;
		tw.args = args;
		tw.due = Time.time + wait;
		slots[(int)kind] = tw;
	}

	void Update() {
		if (done || Time.time + 1e-4f < due) return;
		done = true;
		if (pending.TryGetValue(gameObject, out iTween[] slots) && slots[(int)kind] == this) slots[(int)kind] = null;
		Apply(transform, kind, args);
		Destroy(this);
	}

	/// <summary>
	/// Only the x, y, z and islocal keys are read; iTween's position, scale, rotation and
	/// oncomplete keys are ignored here, so a Vector3 target or a completion callback has no
	/// effect.
	/// </summary>
	static void Apply(Transform t, Kind kind, Hashtable a) {
		bool local = a["islocal"] is bool b && b;
		Vector3 v = kind == Kind.Move ? (local ? t.localPosition : t.position)
			: kind == Kind.Scale ? t.localScale : t.localEulerAngles;
		v.x = Num(a, "x", v.x);
		v.y = Num(a, "y", v.y);
		v.z = Num(a, "z", v.z);
		if (kind == Kind.Move) { if (local) t.localPosition = v; else t.position = v; }
		else if (kind == Kind.Scale) t.localScale = v;
		else t.localEulerAngles = v;
	}

	static float Num(Hashtable a, string key, float otherwise) {
		return a.ContainsKey(key) ? Convert.ToSingle(a[key], System.Globalization.CultureInfo.InvariantCulture) : otherwise;
	}
}
