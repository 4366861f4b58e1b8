// Stand-in for the Unity engine: cameras, lights, renderers, audio, animation, physics and UI components; they keep the values set on them and render nothing.
using System.Collections.Generic;
using System.Linq;
using UnityStandIn;

namespace UnityEngine
{
	/// <summary>
	/// Unity's Camera.main gives null when no enabled camera is tagged MainCamera; this stub falls
	/// back to the first enabled camera.
	/// </summary>
	public class Camera : Behaviour
	{
		/// <summary>The first enabled camera tagged MainCamera, else the first enabled camera.</summary>
		public static Camera main
		{
			get
			{
				var cams = Engine.FindObjects(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).ToList();
				return cams.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? cams.FirstOrDefault();
			}
		}
		public float fieldOfView { get; set; } = 60f;
		public float depth { get; set; }
		public RenderTexture targetTexture { get; set; }
		/// <summary>Nothing is projected: a screen point stands at the same place in the world.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position) => position;
	}

	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
	}

	public class Renderer : Component
	{
		Material[] mats;
		public bool enabled { get; set; } = true;
		public Material material
		{
			get { if (mats == null || mats.Length == 0) mats = new[] { new Material((Shader)null) { name = name + " (Instance)" } }; return mats[0]; }
			set => mats = new[] { value };
		}
	}
	public class MeshRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
	}

	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	public class AudioSource : Behaviour
	{
		bool playing;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool isPlaying => playing && enabled && gameObject != null && gameObject.activeInHierarchy;
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		public void PlayOneShot(AudioClip clip) { }
	}

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public sealed class AnimationEvent
	{
		public float time { get; set; }
		public string functionName { get; set; } = "";
		public SendMessageOptions messageOptions { get; set; } = SendMessageOptions.RequireReceiver;
	}

	public sealed class AnimationClip : Object
	{
		readonly List<AnimationEvent> events = new List<AnimationEvent>();
		public float length { get; set; } = 1f;
		public void AddEvent(AnimationEvent evt) => events.Add(evt);
	}

	public sealed class AnimationState
	{
		internal AnimationState(string name) { this.name = name; clip = new AnimationClip { name = name }; }
		public string name { get; }
		public AnimationClip clip { get; }
		public float time { get; set; }
	}

	public sealed class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public WrapMode wrapMode { get; set; }
		/// <summary>The state last played or cross-faded to.</summary>
		public string playing { get; private set; }
		// An animation asset the project does not hold: every asked-for state exists.
		public AnimationState this[string name]
		{
			get { if (!states.TryGetValue(name, out var s)) states[name] = s = new AnimationState(name); return s; }
		}
		public void CrossFade(string animation) { playing = animation; }
		public void CrossFade(string animation, float fadeLength) { playing = animation; }
	}

	public class Animator : Behaviour
	{
		public float speed { get; set; } = 1f;
		/// <summary>The state last played.</summary>
		public string playing { get; private set; }
		public void Play(string stateName) { playing = stateName; }
		/// <summary>
		/// layer and normalizedTime are ignored here; in Unity they choose the layer and the point
		/// in the state to start from.
		/// </summary>
		public void Play(string stateName, int layer, float normalizedTime) { playing = stateName; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}
	public class BoxCollider : Collider { }

	public class Rigidbody : Component
	{
		public bool isKinematic { get; set; }
	}

	public sealed class Canvas : Behaviour { }

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
	}

	public static class RenderSettings
	{
		public static Color ambientLight { get; set; }
		public static float ambientIntensity { get; set; } = 1f;
		public static bool fog { get; set; }
		public static Color fogColor { get; set; }
		public static Material skybox { get; set; }
		internal static void Clear() { ambientLight = default; ambientIntensity = 1f; fog = false; fogColor = default; skybox = null; }
	}

	public sealed class GUIStyle { }

	public static class GUI
	{
		public static void DrawTexture(Rect position, Texture image) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
	}
}

// The game imports UnityEngine.UI and takes nothing from it; a namespace shows in another assembly only through a type.
namespace UnityEngine.UI
{
	internal static class NamespaceMarker { }
}
