// Stand-in for the Unity engine: the frame loop the host drives (not Unity API), object registry and lifecycle.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.SceneManagement;

namespace UnityStandIn
{
	public static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<(Object obj, float due)> pendingDestroys = new List<(Object, float)>();
		static readonly ConcurrentQueue<Action> mainThreadActions = new ConcurrentQueue<Action>();
		static HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static int suspended;          // > 0 while a hierarchy is being built: Awake waits for the end
		internal static bool inEndOfFrame;

		/// <summary>Raised once per frame after coroutines and invokes, before LateUpdate (tweens hook here).</summary>
		public static event Action Updated;
		/// <summary>Raised by Reset() so plug-in stand-ins clear their static state.</summary>
		public static event Action Resetting;

		public static bool QuitRequested { get; set; }
		public static string LastOpenedUrl { get; set; }

		/// <summary>Every live scene object, in creation order.</summary>
		public static IEnumerable<GameObject> AllObjects => objects.Where(o => !o.destroyed).ToArray();
		/// <summary>The scene's root objects, in creation order.</summary>
		public static IEnumerable<GameObject> RootObjects => objects.Where(o => !o.destroyed && o.transform.parent == null).ToArray();

		/// <summary>Queues an action to run on the main thread at the start of the next Step (thread-safe).</summary>
		public static void RunOnMainThread(Action a) => mainThreadActions.Enqueue(a);

		/// <summary>The key counts as pressed (down, held and up) during the next frame only.</summary>
		public static void PressKey(KeyCode k) { lock (nextKeys) nextKeys.Add(k); }

		/// <summary>Runs frames of 1/30 s for the given game time.</summary>
		public static void Run(float seconds)
		{
			const float dt = 1f / 30f;
			int frames = Math.Max(1, (int)Math.Round(seconds / dt));
			for (int i = 0; i < frames; i++) Step(dt);
		}

		/// <summary>Runs one frame of dt seconds.</summary>
		public static void Step(float dt)
		{
			Time.Advance(dt);
			lock (nextKeys) { keys = nextKeys; nextKeys = new HashSet<KeyCode>(); }
			while (mainThreadActions.TryDequeue(out var a)) Guard(a);
			SceneManager.ProcessPending();
			StartPending();
			CallAll("Update");
			Coroutines.ResumeFrame();
			Invokes.Run();
			if (Updated != null) Guard(Updated);
			CallAll("LateUpdate");
			inEndOfFrame = true;
			Coroutines.ResumeEndOfFrame();
			inEndOfFrame = false;
			ProcessDestroys();
		}

		/// <summary>Sends OnApplicationPause(paused) to every active behaviour.</summary>
		public static void Pause(bool paused)
		{
			foreach (var mb in ActiveBehaviours())
				Messages.Call(mb, "OnApplicationPause", paused);
		}

		/// <summary>Destroys every object at once and clears all engine state (tests call it between cases).</summary>
		public static void Reset()
		{
			// As when the player quits: every object gets its OnDestroy, then goes.
			foreach (var go in objects.ToArray()) if (!go.destroyed && go.transform.parentValue == null) Guard(() => CallOnDestroy(go));
			foreach (var go in objects.ToArray()) MarkDestroyed(go);
			objects.Clear();
			pendingDestroys.Clear();
			while (mainThreadActions.TryDequeue(out _)) { }
			lock (nextKeys) nextKeys.Clear();
			keys = new HashSet<KeyCode>();
			Coroutines.Clear();
			Invokes.Clear();
			SceneManager.Clear();
			Time.Clear();
			PlayerPrefs.Clear();
			Resources.Clear();
			RenderSettings.Clear();
			suspended = 0;
			inEndOfFrame = false;
			QuitRequested = false;
			LastOpenedUrl = null;
			Resetting?.Invoke();
		}

		// ---------------- internals ----------------

		static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		internal static void Register(GameObject go)
		{
			if (!go.template) objects.Add(go);
		}

		internal static IEnumerable<GameObject> SceneObjects() => objects.Where(o => !o.destroyed).ToArray();

		internal static IEnumerable<MonoBehaviour> ActiveBehaviours()
		{
			foreach (var go in objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (var c in go.components.ToArray())
					if (c is MonoBehaviour mb && !mb.destroyed && mb.awoken && go.activeInHierarchy) yield return mb;
			}
		}

		static void StartPending()
		{
			foreach (var mb in ActiveBehaviours())
			{
				if (mb.started || !mb.enabledValue || mb.destroyed) continue;
				mb.started = true;
				if (Messages.Call(mb, "Start", null) is System.Collections.IEnumerator e) mb.StartCoroutine(e);
			}
		}

		static void CallAll(string message)
		{
			foreach (var mb in ActiveBehaviours())
				if (mb.started && mb.enabledValue && !mb.destroyed && mb.gameObject.activeInHierarchy)
					Messages.Call(mb, message, null);
		}

		internal static IEnumerable<Object> FindObjects(Type type)
		{
			foreach (var go in objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (var c in go.components.ToArray())
					if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		// ---- components and activation ----

		internal static Component AddComponent(GameObject go, Type type) => AddComponent(go, type, true);

		/// <summary>Adds a component; wire = false leaves its inspector fields to the caller (prefab loading).</summary>
		internal static Component AddComponent(GameObject go, Type type, bool wire)
		{
			if (Object.IsNull(go)) throw new NullReferenceException("AddComponent on a destroyed GameObject");
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || typeof(Transform).IsAssignableFrom(type))
			{
				Debug.LogError("AddComponent: cannot add a component of type " + type);
				return null;
			}
			var componentsBefore = go.components.ToArray();
			var childrenBefore = go.transform.children.ToArray();
			suspended++;
			Component comp;
			try
			{
				foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
					foreach (var rt in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
						if (rt != null && Wiring.Concrete(rt) != null && !typeof(Transform).IsAssignableFrom(rt) && go.components.All(c => !rt.IsInstanceOfType(c)))
							AddComponent(go, Wiring.Concrete(rt));
				comp = (Component)Activator.CreateInstance(type, true);
				comp.gameObject = go;
				go.components.Add(comp);
				if (wire) Wiring.Fill(comp);
			}
			finally { suspended--; }
			// Only what this call made wakes now (the component, what it requires, the placeholders wired for it).
			if (suspended == 0 && go.activeInHierarchy)
			{
				foreach (var c in go.components.Except(componentsBefore).ToArray())
					if (go.activeInHierarchy) Wake(c);
				foreach (var child in go.transform.children.Except(childrenBefore).ToArray())
					if (go.activeInHierarchy) Activate(child.gameObject);
			}
			return comp;
		}

		internal static Component AddPlaceholderComponent(GameObject go, Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type)) return null;
			type = Wiring.Concrete(type);
			return type == null ? null : AddComponent(go, type);
		}

		internal static void BeginBuild() => suspended++;
		internal static void EndBuild() => suspended--;

		/// <summary>Wakes and enables everything under go that is active in the hierarchy.</summary>
		internal static void Activate(GameObject go)
		{
			if (suspended > 0 || go.destroyed || !go.activeInHierarchy) return;
			foreach (var c in go.components.ToArray())
			{
				if (!go.activeInHierarchy) return;
				Wake(c);
			}
			foreach (var child in go.transform.children.ToArray())
				if (go.activeInHierarchy) Activate(child.gameObject);
		}

		/// <summary>Awake (once), then OnEnable if enabled, for one component of an active object.</summary>
		static void Wake(Component c)
		{
			if (c.destroyed) return;
			if (!c.awoken)
			{
				c.awoken = true;
				if (c is MonoBehaviour) Messages.Call(c, "Awake", null);
			}
			if (c is Behaviour b && b.enabledValue && !b.enabledCalled && !b.destroyed && b.gameObject.activeInHierarchy)
			{
				b.enabledCalled = true;
				if (b is MonoBehaviour) Messages.Call(b, "OnEnable", null);
			}
		}

		/// <summary>Disables everything under go that was enabled, and stops its coroutines.</summary>
		internal static void Deactivate(GameObject go)
		{
			if (go.destroyed) return;
			foreach (var c in go.components.ToArray())
			{
				if (c is Behaviour b && b.enabledCalled)
				{
					b.enabledCalled = false;
					if (b is MonoBehaviour) Messages.Call(b, "OnDisable", null);
				}
				if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
			}
			foreach (var child in go.transform.children.ToArray()) Deactivate(child.gameObject);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (suspended > 0 || !b.awoken || b.gameObject == null || !b.gameObject.activeInHierarchy) return;
			if (b.enabledValue && !b.enabledCalled)
			{
				b.enabledCalled = true;
				if (b is MonoBehaviour) Messages.Call(b, "OnEnable", null);
			}
			else if (!b.enabledValue && b.enabledCalled)
			{
				b.enabledCalled = false;
				if (b is MonoBehaviour) Messages.Call(b, "OnDisable", null);
			}
		}

		// ---- destruction ----

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			if (pendingDestroys.Any(p => ReferenceEquals(p.obj, obj))) return;
			pendingDestroys.Add((obj, Time.time + Math.Max(0, delay)));
		}

		static void ProcessDestroys()
		{
			var due = pendingDestroys.Where(p => p.due <= Time.time).ToList();
			pendingDestroys.RemoveAll(p => p.due <= Time.time);
			foreach (var p in due) DestroyNow(p.obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj)) return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy) Deactivate(go);
				CallOnDestroy(go);
				go.transform.parentValue?.children.Remove(go.transform);
				go.transform.parentValue = null;
				MarkDestroyed(go);
			}
			else if (obj is Transform)
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (obj is Component c)
			{
				if (c is Behaviour b && b.enabledCalled)
				{
					b.enabledCalled = false;
					if (b is MonoBehaviour) Messages.Call(b, "OnDisable", null);
				}
				if (c is MonoBehaviour mb) { Coroutines.StopAll(mb); Invokes.Cancel(mb, null); }
				if (c.awoken && c is MonoBehaviour) Messages.Call(c, "OnDestroy", null);
				c.gameObject?.components.Remove(c);
				c.destroyed = true;
			}
			else obj.destroyed = true;
		}

		static void CallOnDestroy(GameObject go)
		{
			foreach (var c in go.components.ToArray())
				if (c.awoken && !c.destroyed && c is MonoBehaviour) Messages.Call(c, "OnDestroy", null);
			foreach (var child in go.transform.children.ToArray()) CallOnDestroy(child.gameObject);
		}

		static void MarkDestroyed(GameObject go)
		{
			foreach (var child in go.transform.children.ToArray()) MarkDestroyed(child.gameObject);
			foreach (var c in go.components)
			{
				if (c is MonoBehaviour mb) { Coroutines.StopAll(mb); Invokes.Cancel(mb, null); }
				c.destroyed = true;
			}
			go.destroyed = true;
			objects.Remove(go);
		}
	}

	/// <summary>Finds and calls script methods by name, any visibility, as Unity's messages do.</summary>
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static MethodInfo[] Candidates(Type type, string name)
		{
			lock (cache)
			{
				if (cache.TryGetValue((type, name), out var found)) return found;
				var list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
					foreach (var m in t.GetMethods(Flags))
						if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition
							&& !list.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
							list.Add(m);
				found = list.ToArray();
				cache[(type, name)] = found;
				return found;
			}
		}

		internal static MethodInfo Find(Type type, string name) => Candidates(type, name).FirstOrDefault();

		// A sent value goes to a method taking it, else to a parameterless one; no value only to a parameterless one.
		static MethodInfo Choose(MethodInfo[] ms, object value)
		{
			if (value != null)
				foreach (var m in ms)
				{
					var ps = m.GetParameters();
					if (ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(value)) return m;
				}
			foreach (var m in ms) if (m.GetParameters().Length == 0) return m;
			return null;
		}

		static object[] Args(MethodInfo m, object value) => m.GetParameters().Length == 0 ? null : new[] { value };

		/// <summary>Calls the named method if the object has it; exceptions are logged.</summary>
		internal static object Call(object target, string name, object value)
		{
			var m = Choose(Candidates(target.GetType(), name), value);
			return m == null ? null : Invoke(target, m, value);
		}

		internal static object Invoke(object target, MethodInfo m, object value)
		{
			try { return m.Invoke(target, Args(m, value)); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogException(e); }
			return null;
		}

		internal static bool Has(object target, string name) => Choose(Candidates(target.GetType(), name), null) != null;

		/// <summary>SendMessage on one object: every script that has the method receives it.</summary>
		internal static bool Send(GameObject go, string name, object value)
		{
			bool received = false;
			foreach (var c in go.components.ToArray())
			{
				if (c.destroyed || !(c is MonoBehaviour)) continue;
				var ms = Candidates(c.GetType(), name);
				if (ms.Length == 0) continue;
				received = true;
				var m = Choose(ms, value);
				if (m != null) Invoke(c, m, value);
				else Debug.LogError("Failed to call function " + name + " of class " + c.GetType().Name + ": it takes a "
					+ ms[0].GetParameters()[0].ParameterType.Name + ", and " + (value == null ? "no value" : "a " + value.GetType().Name) + " was sent");
			}
			return received;
		}
	}
}
