// Stand-in for the Unity engine (headless): Object, GameObject, Component, Behaviour, Transform and the component attributes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		string objName = "";
		internal bool gone;

		public virtual string name { get => objName; set => objName = value; }

		// As in Unity: a destroyed object tests false and equals null.
		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.gone;
		public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (!a && !b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => gone ? "null" : name + " (" + GetType().FullName + ")";
		internal Object CloneRaw() => (Object)MemberwiseClone();

		public static void Destroy(Object obj, float t = 0f)
		{
			if (obj) EngineHost.destroys.Add((obj, Time.now + t));
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target as Component)?.gameObject;
			if (g) g.transform.Root.gameObject.kept = true;
		}

		public static Object Instantiate(Object original) => EngineHost.Clone(original);
		public static Object FindObjectOfType(Type type) => EngineHost.Find(type).FirstOrDefault();
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static T[] FindObjectsOfType<T>() where T : Object => EngineHost.Find(typeof(T)).Cast<T>().ToArray();
	}

	public sealed class GameObject : Object
	{
		internal List<Component> comps = new List<Component>();
		internal bool active = true, kept, inScene = true;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			comps.Add(transform);
			EngineHost.objects.Add(this);
		}

		public Transform transform { get; internal set; }
		public GameObject gameObject => this;
		public Renderer renderer => GetComponent<Renderer>();
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.par is null || transform.par.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			SyncTree();
		}

		public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
		public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			comps.Add(c);
			(c as MonoBehaviour)?.Sync();
			return c;
		}

		/// <summary>
		/// Only an exact match on the whole name is found here, whereas Unity's GameObject.Find
		/// also accepts a hierarchy path such as "Parent/Child".
		/// </summary>
		public static GameObject Find(string name) => EngineHost.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws
		/// a UnityException for an undefined tag.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => EngineHost.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();

		// Brings every behaviour of this object and its children in line with its active state.
		internal void SyncTree()
		{
			foreach (var c in comps.ToArray()) (c as MonoBehaviour)?.Sync();
			foreach (var k in transform.kids.ToArray()) k.gameObject.SyncTree();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public Renderer renderer => gameObject.renderer;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		internal virtual void Cloned() { }
	}

	public class Behaviour : Component
	{
		bool on = true;

		public bool enabled
		{
			get => on;
			set
			{
				if (on == value) return;
				on = value;
				(this as MonoBehaviour)?.Sync();
			}
		}
	}

	// World position = parent world position + localPosition (parent rotation and scale are not applied to it).
	public class Transform : Component
	{
		internal Vector3 lp;
		internal Quaternion lr = Quaternion.identity;
		internal Vector3 ls = Vector3.one;
		internal Transform par;
		internal List<Transform> kids = new List<Transform>();

		public Vector3 localPosition { get => lp; set => lp = value; }
		public Quaternion localRotation { get => lr; set => lr = value; }
		public Vector3 localScale { get => ls; set => ls = value; }
		public Vector3 position { get => par is null ? lp : par.position + lp; set => lp = par is null ? value : value - par.position; }
		public Quaternion rotation { get => par is null ? lr : par.rotation * lr; set => lr = par is null ? value : Quaternion.Inverse(par.rotation) * value; }
		public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
		public int childCount => kids.Count;
		public Transform GetChild(int index) => kids[index];
		public Transform FindChild(string name) => kids.FirstOrDefault(k => k.gameObject.name == name);
		internal Transform Root => par is null ? this : par.Root;

		// Keeps the world position and rotation, as Unity does.
		public Transform parent
		{
			get => par;
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				par?.kids.Remove(this);
				par = value;
				par?.kids.Add(this);
				position = p;
				rotation = r;
				gameObject.SyncTree();
			}
		}

		public void Translate(Vector3 translation) => position += rotation * translation;
		public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
		public void Rotate(Vector3 eulers) => lr = lr * Quaternion.Euler(eulers);
		public void LookAt(Transform target) => LookAt(target, Vector3.up);

		public void LookAt(Transform target, Vector3 worldUp)
		{
			Vector3 d = target.position - position;
			if (d.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(d, worldUp);
		}

		internal override void Cloned()
		{
			kids = new List<Transform>();
			par = null;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		/// <summary>
		/// The limits are dropped in this stub, while Unity's RangeAttribute keeps them in its min
		/// and max fields.
		/// </summary>
		public RangeAttribute(float min, float max) { }
	}
}
