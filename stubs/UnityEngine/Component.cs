// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (coroutines, Invoke).
using System;
using System.Collections;
using UnityStandIn;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] GameObject owner;
		[NonSerialized] internal bool awoken;

		public GameObject gameObject { get => owner; internal set => owner = value; }
		public Transform transform => owner?.transform;
		public override string name { get => owner != null ? owner.name : base.name; set { if (owner != null) owner.name = value; else base.name = value; } }
		public string tag { get => owner.tag; set => owner.tag = value; }
		/// <summary>
		/// Tags are compared as plain strings with no list of defined tags, so an undefined tag is
		/// just unequal here, not reported as undefined the way Unity does.
		/// </summary>
		public bool CompareTag(string tag) => owner.tag == tag;

		public T GetComponent<T>() => owner.GetComponent<T>();
		public Component GetComponent(Type type) => owner.GetComponent(type);
		public Component GetComponent(string type) => owner.GetComponent(type);
		public T[] GetComponents<T>() => owner.GetComponents<T>();
		public Component[] GetComponents(Type type) => owner.GetComponents(type);
		public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
		public T GetComponentInChildren<T>(bool includeInactive) => owner.GetComponentInChildren<T>(includeInactive);
		public Component GetComponentInChildren(Type type) => owner.GetComponentInChildren(type);
		public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => owner.GetComponentsInChildren<T>(includeInactive);
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) => owner.GetComponentsInChildren(type, includeInactive);
		public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
		public Component GetComponentInParent(Type type) => owner.GetComponentInParent(type);

	}

	public class Behaviour : Component
	{
		[NonSerialized] internal bool enabledValue = true;
		[NonSerialized] internal bool enabledCalled;    // OnEnable has run and OnDisable not yet

		public bool enabled
		{
			get => enabledValue;
			set
			{
				if (enabledValue == value) return;
				enabledValue = value;
				// On a destroyed behaviour the value is only stored, where Unity throws
				// MissingReferenceException. Otherwise Engine.EnabledChanged runs OnEnable or
				// OnDisable at once if the component is awake and its object is active.
				if (destroyed) return;
				Engine.EnabledChanged(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool started;

		// ---- coroutines ----
		public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Messages.Find(GetType(), methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var args = m.GetParameters().Length == 0 ? null : new[] { value };
			if (!(m.Invoke(this, args) is IEnumerator e)) return null;
			return Coroutines.Start(this, e, methodName);
		}
		public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(this, routine);
		public void StopCoroutine(Coroutine routine) => Coroutines.Stop(this, routine);
		public void StopCoroutine(string methodName) => Coroutines.Stop(this, methodName);

		// ---- invoke ----
		public void Invoke(string methodName, float time) => Invokes.Add(this, methodName, time, -1f);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Invokes.Add(this, methodName, time, repeatRate);
		public void CancelInvoke() => Invokes.Cancel(this, null);
		public void CancelInvoke(string methodName) => Invokes.Cancel(this, methodName);
	}
}
