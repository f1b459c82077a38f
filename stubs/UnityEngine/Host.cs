// Stand-in for the Unity engine's player loop. Not part of Unity's API: the host (the start, a test)
// drives it one frame at a time with Host.Step, as the Unity player would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Behaviour> behaviours = new List<Behaviour>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static readonly List<Action> later = new List<Action>();
		internal static bool buildingAsset;
		static int building;
		static bool inEndOfFrame;
		static int yields;

		/// <summary>Exceptions thrown by the game's callbacks; Unity logs them and goes on, and so does this.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();

		public static int FrameCount { get; private set; }

		/// <summary>Runs one frame: Start, Update, coroutines, end-of-frame coroutines, Destroy, a pending scene load.</summary>
		public static void Step(float deltaTime)
		{
			FrameCount++;
			Time.Advance(deltaTime);
			// Only Start and Update are sent each frame; unlike Unity, which also sends
			// FixedUpdate and LateUpdate, neither message is ever called here, so a behaviour that
			// relies on them never runs that code.
			foreach (Behaviour b in behaviours.ToList())
				if (b.awoken && !b.started && Live(b) && b.enabled) { b.started = true; Call(b, "Start"); }
			foreach (Behaviour b in behaviours.ToList())
				if (b.started && Live(b) && b.enabled) Call(b, "Update");
			RunRoutines(false);
			inEndOfFrame = true;
			RunRoutines(true);
			inEndOfFrame = false;
			DestroyPending();
			Input.EndFrame();
			SceneManagement.SceneManager.LoadPending();
			foreach (Action action in later.ToList()) { later.Remove(action); action(); }
		}

		/// <summary>Destroys every object and forgets all state, as a new start of the player would.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToList()) if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
			objects.Clear(); behaviours.Clear(); routines.Clear(); toDestroy.Clear(); later.Clear(); Errors.Clear();
			Time.Reset();
			Input.Reset();
			SceneManagement.SceneManager.Reset();
		}

		// Runs an answer on the next frame, as an outside service's callback would arrive.
		internal static void Later(Action action) => later.Add(action);

		static bool Live(Behaviour b) => !b.destroyed && b.gameObject.activeInHierarchy;

		internal static void Register(GameObject go)
		{
			if (!go.asset) objects.Add(go);
		}

		internal static void Added(Behaviour b)
		{
			if (b.gameObject.asset) return;
			behaviours.Add(b);
			if (building == 0 && b.gameObject.activeInHierarchy) Awake(b);
		}

		/// <summary>Builds objects without waking them; Awake and OnEnable run once the whole build is done.</summary>
		internal static void Build(Action build)
		{
			building++;
			try { build(); }
			finally { building--; }
			if (building == 0) AwakePending();
		}

		/// <summary>
		/// Reactivating an object only wakes behaviours that never had Awake; Unity sends OnEnable
		/// to enabled behaviours each time their object becomes active again, and OnDisable when it
		/// goes inactive, while here neither is sent to a behaviour that is already awake.
		/// </summary>
		internal static void ActiveChanged(GameObject go)
		{
			if (go.asset) return;
			if (building == 0) AwakePending();
			if (!go.activeInHierarchy)
				routines.RemoveAll(r => !r.owner.gameObject.activeInHierarchy);
		}

		static void AwakePending()
		{
			foreach (Behaviour b in behaviours.ToList())
				if (!b.awoken && Live(b)) Awake(b);
		}

		static void Awake(Behaviour b)
		{
			b.awoken = true;
			Call(b, "Awake");
			if (b.enabled && Live(b)) Call(b, "OnEnable");
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name);
			return methods[(type, name)] = found;
		}

		internal static void Call(Behaviour b, string message)
		{
			MethodInfo method = FindMethod(b.GetType(), message);
			if (method == null || method.GetParameters().Length != 0) return;
			try { method.Invoke(b, null); }
			catch (TargetInvocationException e) { Report(e.InnerException); }
		}

		static void Report(Exception e)
		{
			Errors.Add(e);
			Debug.LogException(e);
		}

		// ---- Coroutines ----

		sealed class Routine
		{
			public MonoBehaviour owner;
			public string name;
			public IEnumerator body;
			public bool stopped, endOfFrame;
			public int frame, order;
			public float resumeTime;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body, string name)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine '" + name + "' couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var routine = new Routine { owner = owner, name = name, body = body };
			routines.Add(routine);
			Advance(routine);
			return new Coroutine();
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (Routine r in routines)
				if (r.owner == owner && (name == null || r.name == name)) r.stopped = true;
			routines.RemoveAll(r => r.stopped);
		}

		static void Advance(Routine r)
		{
			bool more;
			try { more = r.body.MoveNext(); }
			catch (Exception e) { Report(e); more = false; }
			if (r.stopped || !more) { r.stopped = true; routines.Remove(r); return; }
			r.frame = FrameCount;
			r.order = ++yields;
			// Only WaitForEndOfFrame and WaitForSeconds are told apart; any other yielded value, a
			// Coroutine or a nested IEnumerator included, resumes on the next frame, whereas Unity
			// waits for a yielded coroutine to finish.
			r.endOfFrame = r.body.Current is WaitForEndOfFrame;
			r.resumeTime = r.body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
			if (r.endOfFrame && inEndOfFrame) r.frame = FrameCount; else if (r.endOfFrame) r.frame = FrameCount - 1;
		}

		static void RunRoutines(bool endOfFrame)
		{
			// Waits that end on the same frame resume in the order they began.
			foreach (Routine r in routines.OrderBy(r => r.order).ToList())
			{
				if (r.stopped || r.endOfFrame != endOfFrame || r.frame >= FrameCount) continue;
				if (!endOfFrame && Time.time + 1e-5f < r.resumeTime) continue;
				if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) { routines.Remove(r); continue; }
				Advance(r);
			}
		}

		// ---- Destroy ----

		internal static void Destroy(Object obj)
		{
			if (obj != null && !toDestroy.Contains(obj)) toDestroy.Add(obj);
		}

		static void DestroyPending()
		{
			while (toDestroy.Count > 0)
			{
				Object obj = toDestroy[0];
				toDestroy.RemoveAt(0);
				if (obj.destroyed) continue;
				if (obj is GameObject go) DestroyNow(go);
				else if (obj is Component c) DestroyComponent(c);
			}
		}

		internal static void DestroyNow(GameObject go)
		{
			go.transform.parent?.children.Remove(go.transform);
			go.transform.parentTransform = null;
			DestroyTree(go);
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToList()) DestroyTree(child.gameObject);
			foreach (Component c in go.components.ToList()) DestroyComponent(c);
			go.destroyed = true;
			objects.Remove(go);
		}

		static void DestroyComponent(Component c)
		{
			if (c is Behaviour b)
			{
				// Only OnDestroy is sent here; Unity sends OnDisable before OnDestroy to a
				// behaviour that is enabled and active when it is destroyed.
				if (b.awoken) Call(b, "OnDestroy");
				behaviours.Remove(b);
				if (b is MonoBehaviour mb) StopCoroutines(mb, null);
			}
			c.destroyed = true;
			if (!(c is Transform)) c.gameObject.components.Remove(c);
		}

		// Every object in the scene that is not kept by DontDestroyOnLoad.
		internal static void UnloadScene()
		{
			foreach (GameObject go in objects.ToList())
				if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = null;
			Build(() =>
			{
				copy = CloneTree(source, null, map);
				copy.name = source.name + "(Clone)";
				foreach (var pair in map.ToList())
					if (pair.Key is Component from && !(from is Transform)) Serialization.CopyFields(from, (Component)pair.Value, map);
			});
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name) { tag = source.tag, activeFlag = source.activeFlag };
			if (source.transform is RectTransform rect)
			{
				go.AddComponent<RectTransform>();
				var to = (RectTransform)go.transform;
				to.anchorMin = rect.anchorMin; to.anchorMax = rect.anchorMax; to.sizeDelta = rect.sizeDelta;
			}
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localScale = source.transform.localScale;
			if (parent != null) { go.transform.parentTransform = parent; parent.children.Add(go.transform); }
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (Component c in source.components.Skip(1)) map[c] = go.AddComponent(c.GetType());
			foreach (Transform child in source.transform.children) CloneTree(child.gameObject, go.transform, map);
			return go;
		}
	}
}
