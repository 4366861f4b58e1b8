// Stand-in for the Unity engine: Time, Debug and Input.
using System;
using UnityStandIn;

namespace UnityEngine
{
	public static class Time
	{
		static float scale = 1f;
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static int frameCount { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale
		{
			get => scale;
			set { if (value < 0) throw new ArgumentException("Time.timeScale can't be negative"); scale = value; }
		}

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			deltaTime = dt * scale;
			time += deltaTime;
		}
		internal static void Clear()
		{
			scale = 1f; time = deltaTime = unscaledDeltaTime = 0; frameCount = 0; fixedDeltaTime = 0.02f;
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(Text(message));
		public static void LogWarning(object message) => Console.WriteLine("Warning: " + Text(message));
		public static void LogError(object message) => Console.WriteLine("Error: " + Text(message));
		public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
		static string Text(object message) => message == null ? "Null" : message.ToString();
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key);
		/// <summary>
		/// GetKeyUp reads the same key set as GetKeyDown in this stub, so it is true whenever
		/// GetKeyDown is, unlike Unity, where it is true only in the frame a key is released.
		/// </summary>
		public static bool GetKeyUp(KeyCode key) => Engine.keys.Contains(key);
		/// <summary>
		/// The mouse position is always zero and the touch list always empty in this stub, while
		/// Unity reports the real pointer and touches.
		/// </summary>
		public static Vector3 mousePosition => Vector3.zero;
		public static Touch[] touches => new Touch[0];
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		Home = 278, End = 279, PageUp = 280, PageDown = 281, F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}
}
