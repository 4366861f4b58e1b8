// Stand-in for DOTween (DG.Tweening): the Transform shortcuts and DOKill; each tween's target is the Transform it moves.
using System;
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
			Move(target, duration, () => target.position, v => target.position = v, endValue, snapping);

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
			Move(target, duration, () => target.localPosition, v => target.localPosition = v, endValue, snapping);

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
			Axis(target, duration, () => target.localPosition, v => target.localPosition = v, 0, endValue, snapping);

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
			Axis(target, duration, () => target.localPosition, v => target.localPosition = v, 1, endValue, snapping);

		public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false) =>
			Axis(target, duration, () => target.localPosition, v => target.localPosition = v, 2, endValue, snapping);

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
			Move(target, duration, () => target.localScale, v => target.localScale = v, endValue, false);

		public static Tweener DOScale(this Transform target, float endValue, float duration) =>
			target.DOScale(new Vector3(endValue, endValue, endValue), duration);

		public static Tweener DOScaleX(this Transform target, float endValue, float duration) =>
			Axis(target, duration, () => target.localScale, v => target.localScale = v, 0, endValue, false);

		// The scale shakes round its start value in vibrato * duration swings that fade out, and ends where it began;
		// elasticity scales the swings back past the start.
		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) =>
			new Tweener(target, duration, () =>
			{
				Vector3 start = target.localScale;
				int swings = Math.Max(2, (int)(vibrato * duration));
				return x =>
				{
					float p = Mathf.Clamp01(x);
					float wave = (float)Math.Sin(p * swings * Math.PI) * (1f - p);
					target.localScale = start + punch * (wave < 0f ? wave * Mathf.Clamp01(elasticity) : wave);
				};
			});

		// Fast: the shortest way to the end angles; FastBeyond360: the whole way from the start angles to the end angles;
		// LocalAxisAdd: endValue is added to the start rotation around the local axes.
		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
			new Tweener(target, duration, () =>
			{
				if (mode == RotateMode.LocalAxisAdd)
				{
					Quaternion from = target.localRotation;
					return x => target.localRotation = from * Quaternion.Euler(endValue * x);
				}
				Vector3 start = target.localEulerAngles;
				Vector3 change = mode == RotateMode.Fast
					? new Vector3(Mathf.DeltaAngle(start.x, endValue.x), Mathf.DeltaAngle(start.y, endValue.y), Mathf.DeltaAngle(start.z, endValue.z))
					: endValue - start;
				return x => target.localEulerAngles = start + change * x;
			});

		// Kills the tweens whose target is this component (not those of its Transform, nor DOTween.To tweens); returns how many.
		public static int DOKill(this Component target, bool complete = false) => TweenManager.Kill(target, complete);

		static Tweener Move(Transform target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end, bool snapping) =>
			new Tweener(target, duration, () =>
			{
				Vector3 start = get();
				return x => set(Snap(start + (end - start) * x, snapping));
			});

		// One axis moves; the others keep whatever they are at each update.
		static Tweener Axis(Transform target, float duration, Func<Vector3> get, Action<Vector3> set, int axis, float end, bool snapping) =>
			new Tweener(target, duration, () =>
			{
				float start = Get(get(), axis);
				return x =>
				{
					float a = start + (end - start) * x;
					set(With(get(), axis, snapping ? (float)Math.Round(a) : a));
				};
			});

		static float Get(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;

		static Vector3 With(Vector3 v, int axis, float a)
		{
			if (axis == 0) v.x = a; else if (axis == 1) v.y = a; else v.z = a;
			return v;
		}

		static Vector3 Snap(Vector3 v, bool snapping) =>
			snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;
	}
}
