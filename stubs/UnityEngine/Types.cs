// Stand-in for the Unity engine (UnityEngine): values, platform, time, input and the components the
// code holds. Cameras render nothing (blank), sound is not played, physics hits nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }
	public enum KeyCode { None, Delete, UpArrow, DownArrow, RightArrow, LeftArrow }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureFormat { Alpha8, ARGB4444, RGB24, RGBA32, ARGB32 }
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	public static class Debug
	{
		static readonly object gate = new object();
		public static void Log(object message) { lock (gate) Console.WriteLine(message); }
		public static void LogError(object message) { lock (gate) Console.WriteLine("ERROR " + message); }
		public static void LogException(Exception e) { LogError(e); }
	}

	// The stand-in plays the Unity editor; its folders are settings with defaults under the working folder.
	public static class Application
	{
		static string Folder(string setting, string fallback)
		{
			string path = Environment.GetEnvironmentVariable(setting);
			if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), fallback);
			Directory.CreateDirectory(path);
			return path;
		}
		/// <summary>
		/// A fixed answer whatever machine runs the code, unlike Unity, which reports the platform
		/// actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.OSXEditor; } }
		public static bool isEditor { get { return true; } }
		public static string dataPath { get { return Folder("UNITY_DATA_PATH", "Data"); } }
		public static string streamingAssetsPath { get { return Folder("UNITY_STREAMING_ASSETS_PATH", "src/Assets/StreamingAssets"); } }
		public static string persistentDataPath { get { return Folder("UNITY_PERSISTENT_DATA_PATH", "Data/persistent"); } }
		public static string temporaryCachePath { get { return Folder("UNITY_TEMPORARY_CACHE_PATH", "Data/cache"); } }
		/// <summary>
		/// Only logs the address, unlike Unity, which opens it in the system's browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
		public static void CaptureScreenshot(string fileName)
		{
			// Saves a transparent image of the screen's size, unlike Unity, which saves the frame
			// that was rendered.
			File.WriteAllBytes(Path.Combine(persistentDataPath, fileName), new Texture2D(Screen.width, Screen.height).EncodeToPNG());
		}
	}

	public static class Time
	{
		/// <summary>
		/// A fixed step that moves time only when Advance is called, unlike Unity, which measures
		/// each frame's real duration.
		/// </summary>
		public static float deltaTime = 1f / 30;
		public static float time;
		internal static void Advance() { time += deltaTime; }
	}

	public struct Resolution { public int width; public int height; }
	public static class Screen
	{
		public static int width = 640;
		public static int height = 1136;
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
	}

	// the mouse as the player drags it: the left button goes down on one frame and comes up on another
	public static class Input
	{
		public static Vector3 mousePosition;
		public static int buttonDownFrame = -1, buttonUpFrame = -1;
		/// <summary>
		/// Always false here, and GetAxis below always gives 0, unlike Unity, which reads the
		/// keyboard and the input axes.
		/// </summary>
		public static bool GetKey(KeyCode key) { return false; }
		public static float GetAxis(string axis) { return 0; }
		public static bool GetMouseButton(int button)
		{
			int frame = Lifecycle.frameCount;
			return button == 0 && buttonDownFrame >= 0 && frame >= buttonDownFrame && (buttonUpFrame < 0 || frame < buttonUpFrame);
		}
		public static bool GetMouseButtonDown(int button) { return button == 0 && Lifecycle.frameCount == buttonDownFrame; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && Lifecycle.frameCount == buttonUpFrame; }
	}

	public static class QualitySettings { public static int antiAliasing; }

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		public static int Range(int min, int max) { return min >= max ? min : random.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
	}

	public static class Mathf
	{
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public override string ToString() { return "(" + x + ", " + y + ")"; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) : this(x, y, 0) { }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector3 v && v == this; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }
		public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
	}

	public struct Quaternion { public float x, y, z, w; }

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1) { }
		public override string ToString() { return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")"; }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }
	}

	public struct Bounds
	{
		public Vector3 center, extents;
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
	}

	public struct Ray { public Vector3 origin; }
	public struct RaycastHit { public Transform transform; }
	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hit) { hit = new RaycastHit(); return false; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public bool castShadows;
		public Material material = new Material();
		/// <summary>
		/// Taken from the transform's position and half its scale, so a unit-scaled object at the
		/// origin spans -0.5 to 0.5, unlike Unity, which encloses the mesh.
		/// </summary>
		public Bounds bounds { get { return new Bounds { center = transform.position, extents = transform.localScale * 0.5f }; } }
	}
	public class SkinnedMeshRenderer : Renderer { }

	public class Collider : Component
	{
		public bool enabled = true;
		public Bounds bounds { get { return new Bounds { center = transform.position, extents = transform.localScale * 0.5f }; } }
	}
	public class BoxCollider : Collider { public Vector3 center; public Vector3 size; }

	public class TextMesh : Component { public string text; }

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Color color = new Color(1, 1, 1);
		public Texture mainTexture;
		public Material() { }
		/// <summary>
		/// Values stored through SetColor and SetTexture are not copied, and they never change
		/// color or mainTexture, unlike Unity, where these share the material's properties.
		/// </summary>
		public Material(Material source) { name = source.name; color = source.color; mainTexture = source.mainTexture; }
		public void SetColor(string name, Color value) { props[name] = value; }
		public void SetTexture(string name, Texture value) { props[name] = value; }
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// Finds any camera, unlike Unity, which returns the first enabled camera tagged
		/// MainCamera.
		/// </summary>
		public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
		public RenderTexture targetTexture;
		public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		// the stand-in draws nothing: rendering leaves the target blank
		public void Render() { }
		/// <summary>
		/// The ray only carries the screen point as its origin, with no direction, unlike Unity,
		/// which casts from the camera into the scene.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position) { return new Ray { origin = position }; }
		// the scene's cameras face the avatars from the front: world x runs right to left on the screen,
		// the world's origin at the screen's centre, a hundred pixels a unit
		public Vector3 WorldToScreenPoint(Vector3 p) { return new Vector3(pixelWidth / 2f - p.x * 100, pixelHeight / 2f + p.y * 100, p.z); }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return new Vector3((pixelWidth / 2f - p.x) / 100, (p.y - pixelHeight / 2f) / 100, p.z); }
	}

	public class AnimationClip : Object
	{
		public float frameRate = 30;
		public float length = 1;
	}
	// a state plays on: its time moves by its speed with the engine's time
	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		float _speed = 1, _time, since = Time.time;
		public float speed { get { return _speed; } set { time = time; _speed = value; } }
		public float time { get { return _time + _speed * (Time.time - since); } set { _time = value; since = Time.time; } }
	}
	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> states = new List<AnimationState>();
		AnimationClip _clip;
		// a placeholder model's animation is a blank clip named after the model, with its state
		public AnimationClip clip
		{
			get
			{
				if (_clip == null && gameObject != null && gameObject.placeholder)
				{
					_clip = new AnimationClip { name = gameObject.name };
					if (this[_clip.name] == null) AddClip(_clip, _clip.name);
				}
				return _clip;
			}
			set { _clip = value; }
		}
		public bool isPlaying;
		public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }
		public void AddClip(AnimationClip clip, string newName)
		{
			RemoveClip(newName);
			states.Add(new AnimationState { name = newName, clip = clip });
		}
		public void RemoveClip(string name) { states.RemoveAll(s => s.name == name); }
		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s == null ? null : s.clip; }
		/// <summary>
		/// isPlaying stays set after the clip's length has passed, unlike Unity, where it turns
		/// false when the clip ends.
		/// </summary>
		public bool Play(string name) { isPlaying = this[name] != null; return isPlaying; }
		// the clip a placeholder plays automatically is among its states
		public IEnumerator GetEnumerator() { _ = clip; return states.GetEnumerator(); }
	}

	public class AudioClip : Object
	{
		public float length;
		// a WAV file's clip: its length from the RIFF header (the data chunk's size over the bytes a second)
		internal static AudioClip FromWav(string name, byte[] wav)
		{
			AudioClip clip = new AudioClip { name = name };
			int byteRate = 0;
			for (int at = 12, size; at + 8 <= wav.Length && (size = BitConverter.ToInt32(wav, at + 4)) >= 0; at += 8 + size)
			{
				string chunk = System.Text.Encoding.ASCII.GetString(wav, at, 4);
				if (chunk == "fmt " && at + 20 <= wav.Length) byteRate = BitConverter.ToInt32(wav, at + 16);
				if (chunk == "data" && byteRate > 0) { clip.length = (float)size / byteRate; break; }
			}
			return clip;
		}
	}
	// plays nothing aloud: a clip plays for its length
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		float until = -1;
		public bool isPlaying { get { return clip != null && Time.time < until; } }
		public float volume = 1, minDistance = 1, maxDistance = 500;
		public AudioRolloffMode rolloffMode;
		public void Play() { until = clip == null ? -1 : Time.time + clip.length; }
		public void Stop() { until = -1; }
	}
}
