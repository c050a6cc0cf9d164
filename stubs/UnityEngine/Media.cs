// Stand-in for Unity's audio, animation, rendering, particles, camera and GUI (UnityEngine): they keep their state and draw nothing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AudioClip : Object { public float length; }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop;
		bool playing;
		float start;
		/// <summary>
		/// Here a clip ends after its length in scaled game time, whatever the pitch or
		/// AudioListener.pause. In Unity, pitch changes playback speed, pause holds playback, and
		/// timeScale does not affect audio.
		/// </summary>
		public bool isPlaying => playing && (loop || clip == null || Time.time - start < clip.length);
		public void Play() { playing = true; start = Time.time; }
		public void Stop() => playing = false;
	}

	public static class AudioListener { public static bool pause; }

	public class AnimationClip : Object { public float length = 1; }

	public class AnimationState
	{
		public float speed = 1, time;
		public AnimationClip clip;
		internal bool playing;
	}

	public class Animation : Behaviour
	{
		[SerializeField] List<string> names = new();
		[SerializeField] List<AnimationClip> clips = new();
		[System.NonSerialized] Dictionary<string, AnimationState> states = new();
		public void AddClip(AnimationClip clip, string name) { names.Add(name); clips.Add(clip); }
		public AnimationState this[string name]
		{
			get
			{
				int i = names.LastIndexOf(name);
				if (i < 0) return null;
				if (!states.TryGetValue(name, out var s) || s.clip != clips[i]) states[name] = s = new AnimationState { clip = clips[i] };
				return s;
			}
		}
		public AnimationClip GetClip(string name) => this[name]?.clip;
		public bool IsPlaying(string name) => this[name]?.playing == true;
		public bool Play(string name)
		{
			if (this[name] == null) return false;
			foreach (var s in states.Values) s.playing = false;
			return this[name].playing = true;
		}
		/// <summary>
		/// Switches at once here. Unity fades over 0.3 s by default.
		/// </summary>
		public void CrossFade(string name) => Play(name);
		public void Stop(string name) { if (this[name] != null) this[name].playing = false; }
		public void Rewind(string name) { if (this[name] != null) this[name].time = 0; }
		public void Sample() { }
	}

	public struct AnimatorStateInfo { public float length; }

	public class Animator : Behaviour
	{
		public float speed = 1;
		public readonly Dictionary<string, float> stateLengths = new();
		[System.NonSerialized] Dictionary<string, bool> bools = new();
		[System.NonSerialized] string state = "", next;
		[System.NonSerialized] float nextSet;
		const float TransitionDuration = 0.25f;
		// As Unity's: a condition set in a frame starts the transition at that frame's animator update; the states blend for TransitionDuration.
		public void SetBool(string name, bool value) { bools[name] = value; if (value) { next = name; nextSet = Time.time; } }
		public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
		public bool IsInTransition(int layer)
		{
			if (next != null && Time.time >= nextSet + TransitionDuration) { state = next; next = null; }
			return next != null && Time.time > nextSet;
		}
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { IsInTransition(layer); return Info(state); }
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layer) => IsInTransition(layer) ? Info(next) : new AnimatorStateInfo();
		AnimatorStateInfo Info(string name) => new AnimatorStateInfo { length = stateLengths.TryGetValue(name, out var l) ? l : 1 };
	}

	public class Texture : Object { }
	public class Texture2D : Texture
	{
		public int width, height;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Material : Object { public Color color = Color.white; }

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		/// <summary>
		/// Returns the shared material itself here. Unity's material getter gives the renderer its
		/// own copy.
		/// </summary>
		public Material material { get => sharedMaterial; set => sharedMaterial = value; }
	}
	public class MeshRenderer : Renderer { }

	public class ParticleSystem : Component { public float duration = 5; }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera"));
	}

	public enum TextAnchor { UpperLeft, UpperCenter }
	public class GUIStyleState { public Color textColor; }
	public class GUIStyle
	{
		public TextAnchor alignment;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}
	public static class GUI { public static void Label(Rect position, string text, GUIStyle style) { } }
}
