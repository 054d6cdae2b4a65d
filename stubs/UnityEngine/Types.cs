// Stand-in for the Unity engine (UnityEngine): values, time, input, camera, saved preferences, the
// animator and the plain holders that the game's scripts use. Nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => default;
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		// Approximate, as Unity's is.
		public static bool operator ==(Vector3 a, Vector3 b) { var d = a - b; return d.x * d.x + d.y * d.y + d.z * d.z < 1e-10f; }
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		public override bool Equals(object o) => o is Vector3 v && this == v;
		public override int GetHashCode() => (x, y, z).GetHashCode();
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00}, {2:0.00})", x, y, z);
	}

	public struct Quaternion
	{
		/// <summary>
		/// It has no fields, so identity carries no rotation; Unity's identity is the quaternion
		/// (0, 0, 0, 1).
		/// </summary>
		public static Quaternion identity => default;
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color red => new Color(1, 0, 0);
		public static Color yellow => new Color(1, 0.92f, 0.016f);
		public static Color green => new Color(0, 1, 0);
		public static Color white => new Color(1, 1, 1);
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf
	{
		public static float Abs(float f) => Math.Abs(f);
	}

	public static class Random
	{
		static System.Random random = new System.Random();
		public static void InitState(int seed) => random = new System.Random(seed);
		/// <summary>The upper bound is excluded.</summary>
		public static int Range(int min, int max) => random.Next(min, max);
		/// <summary>Both bounds are included.</summary>
		public static float Range(float min, float max) => min + (max - min) * random.Next((1 << 24) + 1) / (1 << 24);
	}

	public static class Time
	{
		public static float deltaTime, time, timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
	}

	public static class Input
	{
		internal static bool tapped, down;
		/// <summary>True in the one frame after a tap.</summary>
		public static bool GetMouseButtonDown(int button) => button == 0 && down;
	}

	public static class Screen
	{
		public static int width = 1280, height = 720, sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		/// <summary>The camera on the active object tagged MainCamera.</summary>
		public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();

		/// <summary>Orthographic: the viewport's corners are the camera's position plus or minus its
		/// half height (orthographicSize) and half width (that times the screen's aspect).</summary>
		public Vector3 ViewportToWorldPoint(Vector3 viewport)
		{
			float halfHeight = orthographicSize, halfWidth = orthographicSize * Screen.width / Screen.height;
			var p = transform.position;
			// The camera's rotation is not applied; Unity's result turns with the camera.
			return new Vector3(p.x + (viewport.x - 0.5f) * 2 * halfWidth, p.y + (viewport.y - 0.5f) * 2 * halfHeight, p.z + viewport.z);
		}
	}

	/// <summary>Kept in a text file of key=value lines: $PLAYER_PREFS, else PlayerPrefs.txt here.</summary>
	public static class PlayerPrefs
	{
		internal static Dictionary<string, int> values;
		static string file => Environment.GetEnvironmentVariable("PLAYER_PREFS") ?? "PlayerPrefs.txt";
		static Dictionary<string, int> saved => values ??= !File.Exists(file) ? new Dictionary<string, int>() :
			File.ReadAllLines(file).Select(l => l.Split('=')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => int.Parse(p[1]));

		public static int GetInt(string key, int defaultValue = 0) => saved.TryGetValue(key, out var v) ? v : defaultValue;
		public static void SetInt(string key, int value) => saved[key] = value;
		public static void Save() => File.WriteAllLines(file, saved.Select(p => p.Key + "=" + p.Value));
	}

	public class Animator : Behaviour
	{
		class Clip { public float length; public bool loop; public (float time, Action action)[] events; }

		public float speed = 1;
		Dictionary<string, Clip> clips = new Dictionary<string, Clip>();
		[NonSerialized] Clip playing;
		[NonSerialized] float clipTime;
		[NonSerialized] int next;

		/// <summary>Host part: the clip that a trigger plays, its actions at their times (animation events).</summary>
		public void AddClip(string trigger, float length, bool loop, params (float time, Action action)[] events) =>
			clips[trigger] = new Clip { length = length, loop = loop, events = events.OrderBy(e => e.time).ToArray() };

		/// <summary>Plays the trigger's clip from its start, in place of the one playing; an animator
		/// that is not running ignores it.</summary>
		public void SetTrigger(string name)
		{
			if (!enabled || !gameObject.activeInHierarchy) return;
			clips.TryGetValue(name, out playing);
			clipTime = 0;
			next = 0;
		}

		internal void Advance(float deltaTime)
		{
			var clip = playing;
			if (clip == null || speed == 0) return;
			clipTime += deltaTime * speed;
			while (playing == clip && next < clip.events.Length && clip.events[next].time <= clipTime)
				Host.Guard(clip.events[next++].action);
			if (playing != clip || clipTime < clip.length) return;
			if (clip.loop) { clipTime -= clip.length; next = 0; }
			else playing = null;
		}

		void OnDisable() => playing = null;
	}

	public class ParticleSystem : Component
	{
		/// <summary>
		/// IsAlive here only counts duration from OnEnable; Unity's stays true while the system
		/// emits or has live particles, so a looping system stays alive.
		/// </summary>
		public float duration = 1;
		[NonSerialized] float startTime;
		void OnEnable() => startTime = Time.time;
		/// <summary>True for its duration after its object was enabled.</summary>
		public bool IsAlive() => Time.time < startTime + duration;
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		public static Object Load(string path) => prefabs.TryGetValue(path, out var p) ? p : null;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Application
	{
		/// <summary>
		/// Only sets Host.quit, and frames go on; in a Unity player the application exits.
		/// </summary>
		public static void Quit() => Host.quit = true;
	}

	// Plain holders: nothing is drawn, played or collided here.
	public class Texture : Object { }

	public class Texture2D : Texture
	{
		public int width, height;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		/// <summary>
		/// The rect and pivot are ignored; Unity's sprite keeps them as its area of the texture and
		/// its origin.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
	}

	public class Material
	{
		public readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public void SetColor(string name, Color value) => colors[name] = value;
	}

	public class TrailRenderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
		public string sortingLayerName;
		public int sortingOrder;
	}

	public class AudioSource : Behaviour
	{
		public void Play() { }
	}

	public class Collider2D : Component { }

	public enum TextAnchor { UpperLeft, UpperRight, LowerLeft, LowerRight }
	public enum ScaleMode { StretchToFill }

	public static class GUI
	{
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { }
	}

	public class WaitForSeconds
	{
		/// <summary>
		/// The seconds are not kept; in Unity a coroutine that yields this object resumes after
		/// that much scaled time.
		/// </summary>
		public WaitForSeconds(float seconds) { }
	}

	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	public class HideInInspectorAttribute : Attribute { }
}
