// Stand-in for NGUI: buttons forward their messages, sliders raise onChange, TweenColor fades a widget; no input device.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnPress, OnRelease, OnDoubleClick }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren;

	void OnClick() { if (enabled && trigger == Trigger.OnClick) Send(); }
	void OnDoubleClick() { if (enabled && trigger == Trigger.OnDoubleClick) Send(); }
	void OnPress(bool isPressed)
	{
		if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))) Send();
	}

	// Sends functionName to the target (this object when none), with this button's object as the argument.
	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		if (target == null) target = gameObject;
		if (includeChildren)
		{
			foreach (Transform t in target.GetComponentsInChildren<Transform>())
				t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
		else target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

// Scales its button on hover and press: nothing to do without a pointer.
public class UIButtonScale : MonoBehaviour { }

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
	// The camera of the first active UICamera, as NGUI's event handler; null when there is none.
	public static Camera mainCamera
	{
		get
		{
			UICamera handler = FindObjectOfType<UICamera>();
			return handler != null ? handler.GetComponent<Camera>() : null;
		}
	}
}

public class UISlider : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[HideInInspector][SerializeField] float mValue = 1f;

	// 0..1; a change raises onChange.
	public float value
	{
		get => mValue;
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == mValue) return;
			mValue = v;
			EventDelegate.Execute(onChange);
		}
	}
}

[Serializable]
public class EventDelegate
{
	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	// Calls the parameterless method of that name on the target, private ones included.
	public bool Execute()
	{
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
		for (Type type = mTarget.GetType(); type != null; type = type.BaseType)
		{
			MethodInfo method = type.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (method == null) continue;
			method.Invoke(mTarget, null);
			return true;
		}
		return false;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray())
		{
			if (del == null) continue;
			try { del.Execute(); }
			catch (Exception ex) { Debug.LogError((ex.InnerException ?? ex).ToString()); }
		}
	}
}

// Fades the colour of the widget on its object (or below it) to a colour, in real time.
public class TweenColor : MonoBehaviour
{
	public Color from = Color.white;
	public Color to = Color.white;
	public float duration = 1f;
	float factor;
	UIWidget widget;

	Color value
	{
		get { Cache(); return widget != null ? widget.color : Color.white; }
		set { Cache(); if (widget != null) widget.color = value; }
	}

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = go.GetComponent<TweenColor>();
		if (comp == null) comp = go.AddComponent<TweenColor>();
		comp.duration = duration;
		comp.factor = 0f;
		comp.from = comp.value;
		comp.to = color;
		if (duration <= 0f)
		{
			comp.value = color;
			comp.enabled = false;
		}
		else comp.enabled = true;
		return comp;
	}

	void Update()
	{
		factor = duration > 0f ? Mathf.Clamp01(factor + Time.unscaledDeltaTime / duration) : 1f;
		value = Color.Lerp(from, to, factor);
		if (factor >= 1f) enabled = false;
	}

	void Cache()
	{
		if (widget != null) return;
		widget = GetComponent<UIWidget>();
		if (widget == null) widget = GetComponentInChildren<UIWidget>();
	}
}
