// Stand-in for the Unity engine: scenes (names only; no scene file is read).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityStandIn;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		internal Scene(string name) { this.name = name; }
		public string name { get; }
	}

	public static class SceneManager
	{
		sealed class Pending { public string name; public LoadSceneMode mode; public AsyncOperation op; public bool ready; }
		static readonly List<Pending> pending = new List<Pending>();

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
		public static void LoadScene(string sceneName, LoadSceneMode mode) => pending.Add(new Pending { name = sceneName, mode = mode, ready = true });
		public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			var op = new AsyncOperation();
			pending.Add(new Pending { name = sceneName, mode = mode, op = op });
			return op;
		}

		internal static void Clear() { pending.Clear(); sceneLoaded = null; }

		/// <summary>Called by the loop at the start of each frame: loads what was asked for.</summary>
		internal static void ProcessPending()
		{
			foreach (var p in pending.ToArray())
			{
				if (!p.ready) { p.ready = true; p.op.progressValue = 0.9f; continue; }
				pending.Remove(p);
				Load(p.name, p.mode);
				if (p.op != null) { p.op.progressValue = 1f; p.op.done = true; }
			}
		}

		/// <summary>
		/// Only the scene name is used here, so no scene objects are created: the stub just
		/// destroys the roots not kept across loads (for Single) and raises sceneLoaded, unlike
		/// Unity, which builds the scene's contents.
		/// </summary>
		static void Load(string name, LoadSceneMode mode)
		{
			var scene = new Scene(name);
			if (mode == LoadSceneMode.Single)
			{
				foreach (var go in Engine.RootObjects.ToArray())
					if (!go.dontDestroyOnLoad) Engine.DestroyNow(go);
			}
			var handler = sceneLoaded;
			if (handler == null) return;
			foreach (UnityAction<Scene, LoadSceneMode> h in handler.GetInvocationList())
			{
				try { h(scene, mode); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}
	}
}
