// Stand-in for DOTween (DG.Tweening): tweens run on the stand-in's frame loop and move their targets' values; nothing is drawn.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using UnityStandIn;

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease { Linear, InSine, OutSine, InOutSine, OutQuad, InOutQuad, InExpo, OutExpo, OutBack, InOutElastic }
	public enum LoopType { Restart, Yoyo, Incremental }
	public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }

	public static class DOTween
	{
		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
			new Tweener(null, duration, () => { float s = getter(); return x => setter(s + (endValue - s) * x); });

		public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
			new Tweener(null, duration, () => { int s = getter(); return x => setter((int)Math.Round(s + (endValue - s) * x)); });

		// Only the alpha moves; the other channels are read anew at each update.
		public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration) =>
			new Tweener(null, duration, () =>
			{
				float s = getter().a;
				return x => { Color c = getter(); c.a = s + (endValue - s) * x; setter(c); };
			});

		// Kills the tweens whose target is targetOrId; returns how many.
		public static int Kill(object targetOrId, bool complete = false) => TweenManager.Kill(targetOrId, complete);
	}

	// The live tweens, stepped once per frame by UnityStandIn.Engine.Updated and dropped by Engine.Resetting.
	static class TweenManager
	{
		static readonly List<Tween> live = new List<Tween>();
		static bool hooked;

		internal static void Add(Tween t)
		{
			if (!hooked)
			{
				hooked = true;
				Engine.Updated += Update;
				Engine.Resetting += Reset;
			}
			live.Add(t);
		}

		internal static void Remove(Tween t) => live.Remove(t);

		internal static int Kill(object target, bool complete)
		{
			int n = 0;
			foreach (Tween t in live.ToArray())
				if (t.active && ReferenceEquals(t.target, target)) { t.Kill(complete); n++; }
			return n;
		}

		// Tweens made during this update start at the next one.
		static void Update()
		{
			foreach (Tween t in live.ToArray()) t.Step();
		}

		static void Reset()
		{
			foreach (Tween t in live) t.active = false;
			live.Clear();
			Engine.Updated -= Update;
			Engine.Resetting -= Reset;
			hooked = false;
		}
	}
}
