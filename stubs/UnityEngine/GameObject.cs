// Stand-in for the Unity engine: GameObject, its components, messages and lookups.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityStandIn;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool template;            // a prefab asset: outside the scene, never awakes
		internal bool placeholder;         // stands for prefab content the project lacks
		internal bool dontDestroyOnLoad;
		Transform transformValue;

		public string tag { get; set; } = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool template)
		{
			this.name = name;
			this.template = template;
			transformValue = new Transform();
			transformValue.gameObject = this;
			this.components.Add(transformValue);
			Engine.Register(this);
		}

		public GameObject gameObject => this;
		public Transform transform => transformValue;
		internal void SetTransform(Transform t) { components[components.IndexOf(transformValue)] = t; transformValue = t; t.gameObject = this; }

		/// <summary>Gives the object a RectTransform in place of its Transform, keeping its place and values.</summary>
		internal RectTransform UseRectTransform()
		{
			if (transformValue is RectTransform rt) return rt;
			var old = transformValue;
			rt = new RectTransform();
			rt.CopyLocal(old);
			rt.parentValue = old.parentValue;
			if (old.parentValue != null) old.parentValue.children[old.parentValue.children.IndexOf(old)] = rt;
			foreach (var c in old.children) { c.parentValue = rt; rt.children.Add(c); }
			old.children.Clear();
			old.parentValue = null;
			SetTransform(rt);
			return rt;
		}

		public bool activeSelf => activeSelfValue;
		public bool activeInHierarchy => !template && !destroyed && ActiveChain;
		internal bool ActiveChain
		{
			get
			{
				for (Transform t = transformValue; t != null; t = t.parentValue)
					if (!t.gameObject.activeSelfValue) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			// Returns silently on a destroyed object, where Unity throws
			// MissingReferenceException.
			if (destroyed || activeSelfValue == value) return;
			bool wasActive = activeInHierarchy;
			activeSelfValue = value;
			bool nowActive = activeInHierarchy;
			if (!wasActive && nowActive) Engine.Activate(this);
			else if (wasActive && !nowActive) Engine.Deactivate(this);
		}

		public bool CompareTag(string tag) => this.tag == tag;

		// ---- components ----
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type componentType) => Engine.AddComponent(this, componentType);

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type)
		{
			// A destroyed object answers null here, where Unity throws MissingReferenceException.
			if (destroyed) return null;
			foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			// Unlike Unity, a placeholder object never answers null for a component type: a
			// missing RectTransform replaces its Transform, and any other missing component is
			// added on the spot through Engine.AddPlaceholderComponent.
			if (placeholder && type == typeof(RectTransform)) return UseRectTransform();
			if (placeholder && typeof(Component).IsAssignableFrom(type)) return Engine.AddPlaceholderComponent(this, type);
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (var c in components) if (!c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
			return null;
		}
		public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();
		public Component[] GetComponents(Type type) => components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();

		public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T), false);
		public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			var found = FindInChildren(this, type, includeInactive);
			// A placeholder with no such component anywhere in its subtree gets one added on
			// itself, where Unity returns null.
			if (found == null && placeholder && !destroyed && typeof(Component).IsAssignableFrom(type)) return Engine.AddPlaceholderComponent(this, type);
			return found;
		}
		static Component FindInChildren(GameObject go, Type type, bool includeInactive)
		{
			if (go.destroyed || (!includeInactive && !go.activeSelfValue)) return null;
			foreach (var c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			foreach (var child in go.transformValue.children.ToArray())
			{
				var r = FindInChildren(child.gameObject, type, includeInactive);
				if (r != null) return r;
			}
			return null;
		}
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren(typeof(T), false).Cast<T>().ToArray();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		public Component[] GetComponentsInChildren(Type type) => GetComponentsInChildren(type, false);
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			var list = new List<Component>();
			CollectInChildren(this, type, includeInactive, list);
			return list.ToArray();
		}
		static void CollectInChildren(GameObject go, Type type, bool includeInactive, List<Component> list)
		{
			if (go.destroyed || (!includeInactive && !go.activeSelfValue)) return;
			foreach (var c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
			foreach (var child in go.transformValue.children.ToArray()) CollectInChildren(child.gameObject, type, includeInactive, list);
		}

		public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
		public Component GetComponentInParent(Type type)
		{
			// Active state is ignored here, so components on inactive parents are returned,
			// whereas Unity's GetComponentInParent returns only components on active GameObjects.
			for (Transform t = transformValue; t != null; t = t.parentValue)
				foreach (var c in t.gameObject.components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		// ---- messages ----
		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = activeInHierarchy && Messages.Send(this, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// ---- find ----
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			bool rooted = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (var go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
				Transform t = go.transform;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--)
				{
					t = t.parentValue;
					ok = t != null && t.gameObject.name == parts[i];
				}
				if (ok && rooted && t.parentValue != null) ok = false;
				if (ok) return go;
			}
			return null;
		}
	}
}
