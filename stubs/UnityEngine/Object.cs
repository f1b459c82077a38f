// Stand-in for the Unity engine (UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour):
// not Unity's code, only the members this project uses, behaving as Unity does where the game relies on it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string m_Name;
		internal bool destroyed;

		public virtual string name { get => m_Name; set => m_Name = value; }

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

		public static implicit operator bool(Object o) => !IsNull(o);

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a), bNull = IsNull(b);
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);

		public override bool Equals(object other) => base.Equals(other);
		public override int GetHashCode() => base.GetHashCode();
		/// <summary>
		/// Gives the bare name; Unity's Object.ToString also appends the type name in parentheses.
		/// </summary>
		public override string ToString() => name;

		public static Object Instantiate(Object original) => Host.Clone(original);
		public static void Destroy(Object obj) => Host.Destroy(obj);

		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

		public static T[] FindObjectsOfType<T>() where T : Object =>
			Host.objects.Where(o => !o.destroyed && o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// For a GameObject with a parent, this marks its root so the root survives scene
			// loads; Unity instead logs a warning that DontDestroyOnLoad only works for root
			// objects and leaves the object unmarked.
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true;
		internal bool keepOnLoad;
		internal readonly bool asset;

		public string tag { get; set; } = "Untagged";
		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;

		public GameObject(string name)
		{
			this.name = name;
			asset = Host.buildingAsset;
			AttachTransform(new Transform());
			Host.Register(this);
		}

		void AttachTransform(Transform t)
		{
			t.gameObject = this;
			if (components.Count == 0) components.Add(t); else components[0] = t;
		}

		public bool activeInHierarchy => activeFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (activeFlag == value) return;
			activeFlag = value;
			Host.ActiveChanged(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform) || type == typeof(Transform))
			{
				if (type == typeof(RectTransform) && !(transform is RectTransform)) transform.CopyTo(new RectTransform(), this);
				return transform;
			}
			foreach (RequireComponent required in type.GetCustomAttributes<RequireComponent>(true))
				if (GetComponent(required.m_Type0) == null) AddComponent(required.m_Type0);

			var component = (Component)Activator.CreateInstance(type, true);
			component.gameObject = this;
			Serialization.FillDefaults(component);
			components.Add(component);
			if (component is Behaviour behaviour) Host.Added(behaviour);
			return component;
		}

		internal void ReplaceTransform(Transform t) => AttachTransform(t);

		public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c));
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T[] GetComponentsInChildren<T>()
		{
			var found = new List<T>();
			Collect(this, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, List<T> found)
		{
			if (!go.activeInHierarchy) return;
			found.AddRange(go.components.OfType<T>());
			foreach (Transform child in go.transform.children) Collect(child.gameObject, found);
		}

		public static GameObject Find(string name) => Host.objects.FirstOrDefault(o => !o.destroyed && o.activeInHierarchy && o.name == name);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;
		internal bool awoken, started;

		public bool enabled
		{
			get => m_Enabled;
			set
			{
				// Turning a behaviour off sends nothing; Unity sends OnDisable when an enabled,
				// active behaviour is disabled.
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (value && awoken && gameObject.activeInHierarchy) Host.Call(this, "OnEnable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine, null);

		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo method = Host.FindMethod(GetType(), methodName);
			object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
			return Host.StartCoroutine(this, (IEnumerator)method.Invoke(this, args), methodName);
		}

		public void StopCoroutine(string methodName) => Host.StopCoroutines(this, methodName);
	}

	public sealed class Coroutine
	{
		internal Coroutine() { }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
}
