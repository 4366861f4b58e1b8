// Stand-in for DOTween (DG.Tweening): the tween itself, its settings and callbacks, and the eases.
using System;
using UnityEngine;

namespace DG.Tweening
{
	public abstract class Tween
	{
		internal UnityEngine.Object target;
		readonly float duration;
		readonly Func<Action<float>> startup;    // reads the start value, gives the setter of an eased position
		Action<float> apply;
		internal float delay;
		internal Ease ease = Ease.OutQuad;       // DOTween's default ease
		internal int loops = 1;                  // -1: endless
		internal LoopType loopType = LoopType.Restart;
		internal bool unscaled;
		internal TweenCallback onStart, onUpdate, onComplete;
		internal bool active = true;
		bool started;
		float elapsed;

		internal Tween(UnityEngine.Object target, float duration, Func<Action<float>> startup)
		{
			this.target = target;
			this.duration = duration;
			this.startup = startup;
			TweenManager.Add(this);
		}

		internal void Step()
		{
			if (!active) return;
			if (!ReferenceEquals(target, null) && target == null) { Drop(); return; }    // target destroyed: killed silently
			elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
			if (elapsed < delay) return;
			if (!Start()) return;
			float position = elapsed - delay;
			bool done = loops >= 0 && (duration <= 0f || position >= duration * loops);
			int loop;
			float fraction;
			if (done) { loop = loops - 1; fraction = 1f; }
			else if (duration <= 0f) { loop = 0; fraction = 1f; }
			else { loop = (int)(position / duration); fraction = position / duration - loop; }
			if (!Apply(loop, fraction)) return;
			Call(onUpdate);
			if (done) Finish();
		}

		internal void Kill(bool complete)
		{
			if (!active) return;
			if (complete && Start() && Apply(Math.Max(loops, 1) - 1, 1f)) { Finish(); return; }
			Drop();
		}

		// The start values are read when the delay is over; OnStart fires then.
		bool Start()
		{
			if (started) return true;
			started = true;
			try { apply = startup(); }
			catch (Exception e) { Fail(e); return false; }
			Call(onStart);
			return active;
		}

		bool Apply(int loop, float fraction)
		{
			float x = loopType == LoopType.Yoyo && loop % 2 == 1 ? Eases.Evaluate(ease, 1f - fraction)
				: loopType == LoopType.Incremental ? loop + Eases.Evaluate(ease, fraction)
				: Eases.Evaluate(ease, fraction);
			try { apply(x); }
			catch (Exception e) { Fail(e); return false; }
			return active;
		}

		void Finish()
		{
			if (!active) return;
			Drop();
			Call(onComplete);
		}

		void Drop()
		{
			active = false;
			TweenManager.Remove(this);
		}

		// As DOTween's safe mode: a failing setter kills its tween, a failing callback is logged.
		void Fail(Exception e)
		{
			Debug.LogWarning("DOTween: a tween's target or value failed and the tween was killed > " + e);
			Drop();
		}

		static void Call(TweenCallback callback)
		{
			if (callback == null) return;
			try { callback(); }
			catch (Exception e) { Debug.LogWarning("DOTween: an error inside a tween callback was taken care of > " + e); }
		}
	}

	public sealed class Tweener : Tween
	{
		internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> startup) : base(target, duration, startup) { }
	}

	public static class TweenSettingsExtensions
	{
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
		{
			t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
			t.loopType = loopType;
			return t;
		}
		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
		/// <summary>
		/// Only a UnityEngine.Object is kept as the target, and any other id, such as a string,
		/// becomes null. DOTween.Kill with that id then finds nothing, unlike DOTween, which keeps
		/// any object as the target.
		/// </summary>
		public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target as UnityEngine.Object; return t; }
		public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
	}

	public static class TweenExtensions
	{
		// complete = true jumps to the end and fires OnComplete; otherwise the tween stops where it is.
		public static void Kill(this Tween t, bool complete = false) => t.Kill(complete);
	}

	static class Eases
	{
		const float Back = 1.70158f;

		internal static float Evaluate(Ease ease, float t)
		{
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
				case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
				case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
				case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
				case Ease.InExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
				case Ease.OutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
				case Ease.OutBack: t -= 1f; return t * t * ((Back + 1f) * t + Back) + 1f;
				case Ease.InOutElastic:
				{
					if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
					const double p = 0.45, s = p / 4;
					double u = t * 2 - 1;
					double w = Math.Sin((u - s) * 2 * Math.PI / p);
					return u < 0 ? (float)(-0.5 * Math.Pow(2, 10 * u) * w) : (float)(0.5 * Math.Pow(2, -10 * u) * w + 1);
				}
				default: return -t * (t - 2f);    // OutQuad
			}
		}
	}
}
