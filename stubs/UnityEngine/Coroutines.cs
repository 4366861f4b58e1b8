// Stand-in for the Unity engine: coroutines, yield instructions and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	/// <summary>
	/// Only isDone and progress exist here. Unity's AsyncOperation also has allowSceneActivation,
	/// priority and a completed event.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
		internal bool done;
		internal float progressValue;
		public bool isDone => done;
		public float progress => done ? 1f : progressValue;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		// what it waits for
		internal int yieldFrame;
		internal bool yieldedInEndOfFrame;
		internal float resumeTime = float.NegativeInfinity;
		internal bool endOfFrame;
		internal Coroutine waitCoroutine;
		internal AsyncOperation waitOperation;
		internal Coroutine() { }
	}
}

namespace UnityStandIn
{
	using UnityEngine;

	internal static class Coroutines
	{
		static readonly List<Coroutine> all = new List<Coroutine>();

		internal static void Clear() { foreach (var c in all) c.done = true; all.Clear(); }

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) { Debug.LogError("StartCoroutine: the routine is null"); return null; }
			if (Object.IsNull(owner) || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + (Object.IsNull(owner) ? "null" : owner.name) + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			co.stack.Push(routine);
			all.Add(co);
			Advance(co);
			return co;
		}

		static void Finish(Coroutine co) { co.done = true; all.Remove(co); }

		static void Advance(Coroutine co)
		{
			while (true)
			{
				if (co.done) return;
				var top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Finish(co); return; }
				if (co.done) return;
				if (!moved)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) { Finish(co); return; }
					continue;
				}
				object cur = top.Current;
				co.yieldFrame = Time.frameCount;
				co.yieldedInEndOfFrame = Engine.inEndOfFrame;
				co.resumeTime = float.NegativeInfinity;
				co.endOfFrame = false;
				co.waitCoroutine = null;
				co.waitOperation = null;
				switch (cur)
				{
					case WaitForSeconds w: co.resumeTime = Time.time + w.seconds; return;
					case WaitForEndOfFrame _: co.endOfFrame = true; return;
					case Coroutine c: if (c.done) continue; co.waitCoroutine = c; return;
					case AsyncOperation op: if (op.isDone) continue; co.waitOperation = op; return;
					case IEnumerator e: co.stack.Push(e); continue;
					default: return;
				}
			}
		}

		static bool Ready(Coroutine co, bool endOfFramePhase)
		{
			if (co.done) return false;
			if (endOfFramePhase != co.endOfFrame) return false;
			if (co.endOfFrame) return co.yieldFrame < Time.frameCount || !co.yieldedInEndOfFrame;
			if (co.yieldFrame >= Time.frameCount) return false;
			if (co.waitCoroutine != null) return co.waitCoroutine.done;
			if (co.waitOperation != null) return co.waitOperation.isDone;
			return Time.time >= co.resumeTime;
		}

		internal static void ResumeFrame() => Resume(false);
		internal static void ResumeEndOfFrame() => Resume(true);

		static void Resume(bool endOfFramePhase)
		{
			foreach (var co in all.ToArray())
			{
				if (co.done) continue;
				if (Object.IsNull(co.owner) || !co.owner.gameObject.activeInHierarchy) { Finish(co); continue; }
				if (Ready(co, endOfFramePhase)) Advance(co);
			}
		}

		internal static void Stop(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (var co in all.ToArray()) if (co.owner == owner && ReferenceEquals(co.routine, routine)) Finish(co);
		}
		internal static void Stop(MonoBehaviour owner, Coroutine routine)
		{
			if (routine != null && ReferenceEquals(routine.owner, owner)) Finish(routine);
		}
		internal static void Stop(MonoBehaviour owner, string methodName)
		{
			foreach (var co in all.ToArray()) if (ReferenceEquals(co.owner, owner) && co.methodName == methodName) Finish(co);
		}
		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (var co in all.ToArray()) if (ReferenceEquals(co.owner, owner)) Finish(co);
		}
	}

	internal static class Invokes
	{
		sealed class Entry { public MonoBehaviour owner; public string name; public float due; public float repeat; }
		static readonly List<Entry> all = new List<Entry>();

		internal static void Clear() => all.Clear();

		internal static void Add(MonoBehaviour owner, string name, float delay, float repeat)
		{
			if (Object.IsNull(owner)) return;
			all.Add(new Entry { owner = owner, name = name, due = Time.time + Math.Max(0, delay), repeat = repeat });
		}

		internal static void Cancel(MonoBehaviour owner, string name) =>
			all.RemoveAll(e => ReferenceEquals(e.owner, owner) && (name == null || e.name == name));

		internal static void Run()
		{
			foreach (var e in all.OrderBy(x => x.due).ToArray())
			{
				if (!all.Contains(e) || e.due > Time.time) continue;
				if (Object.IsNull(e.owner)) { all.Remove(e); continue; }
				if (e.repeat < 0) all.Remove(e);
				else e.due += Math.Max(e.repeat, 0.0001f);
				if (Messages.Has(e.owner, e.name)) Messages.Call(e.owner, e.name, null);
				else Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.name + " couldn't be called.");
			}
		}
	}
}
