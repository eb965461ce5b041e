// Stands in for the game engine (UnityEngine): objects, components, lifecycle, time, input, prefs, images; plus EngineLoop, the player loop for the host and tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public static class EngineLoop
	{
		public static List<GameObject> objects = new List<GameObject>();
		public static List<string> said = new List<string>();
		public static List<string> errors = new List<string>();
		public static event Action onFrame;
		public static event Action onReset;
		internal static bool loaded, back;
		internal static List<Routine> routines = new List<Routine>();
		static List<(Action act, double due, int frame)> later = new List<(Action, double, int)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		public static void Say(string tag, string text)
		{
			var line = "[" + tag + "] " + text;
			Console.Out.WriteLine(line);
			said.Add(line);
		}

		public static void Later(Action action, float seconds = 0f) { later.Add((action, Time.t + seconds, Time.frame)); }

		public static void Reset()
		{
			foreach (var go in objects) { go.dead = true; foreach (var c in go.comps) c.dead = true; }
			objects.Clear(); routines.Clear(); later.Clear(); said.Clear(); errors.Clear();
			loaded = back = false;
			Time.t = 0; Time.frame = 0; Time.deltaTime = 0;
			Input.mousePosition = default;
			PlayerPrefs.prefs = null;
			Application.targetFrameRate = -1;
			onReset?.Invoke();
		}

		public static void Load()
		{
			loaded = true;
			foreach (var go in objects.ToArray()) if (go.activeInHierarchy) foreach (var c in go.comps.ToArray()) awake(c);
		}

		public static void Frame()
		{
			// Each frame advances a fixed 1/targetFrameRate seconds, or 1/60 when unset; at 30
			// that is about 0.033 s. Unity measures the real time between frames instead.
			int rate = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
			Time.deltaTime = 1f / rate;
			Time.t += 1.0 / rate;
			Time.frame++;
			foreach (var l in later.ToArray())
				if (l.frame < Time.frame && Time.t >= l.due - 1e-6) { later.Remove(l); guard("Later", l.act); }
			foreach (var mb in live())
				if (mb.awoken && !mb.started && mb.enabled && mb.gameObject.activeInHierarchy)
				{
					mb.started = true;
					if (call(mb, "Start") is IEnumerator e) mb.StartCoroutine(e);
				}
			foreach (var mb in live())
				if (mb.started && mb.enabled && mb.gameObject.activeInHierarchy) call(mb, "Update");
			foreach (var r in routines.ToArray())
				if (routines.Contains(r) && r.frame < Time.frame && Time.t >= r.until - 1e-6 && !step(r)) routines.Remove(r);
			guard("onFrame", () => onFrame?.Invoke());
			var cam = Camera.main;
			if (cam != null) { send(cam.gameObject, "OnPreCull"); send(cam.gameObject, "OnPostRender"); }
			back = false;
		}

		public static void Run(float seconds)
		{
			double end = Time.t + seconds;
			do Frame(); while (Time.t < end - 1e-6);
		}

		public static GameObject Find(string name) => objects.FirstOrDefault(o => o.name == name);

		public static bool Touch(GameObject go)
		{
			if (!touchable(go)) return false;
			Input.mousePosition = screenOf(go);
			send(go, "OnMouseDown");
			Frame();
			if (touchable(go)) send(go, "OnMouseUp");
			return true;
		}

		public static bool Drag(GameObject go, float screenX)
		{
			if (!touchable(go)) return false;
			var s = screenOf(go);
			Input.mousePosition = s;
			send(go, "OnMouseDown");
			for (int i = 1; i <= 5; i++)
			{
				Frame();
				Input.mousePosition = new Vector3(s.x + (screenX - s.x) * i / 5, s.y);
				if (touchable(go)) send(go, "OnMouseDrag");
			}
			Frame();
			if (touchable(go)) send(go, "OnMouseUp");
			return true;
		}

		public static void Back() { back = true; }
		public static void Pause() { paused(true); }
		public static void Resume() { paused(false); }

		static void paused(bool p)
		{
			foreach (var mb in live()) if (mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy) call(mb, "OnApplicationPause", p);
		}

		static IEnumerable<MonoBehaviour> live() => objects.ToArray().SelectMany(o => o.comps.ToArray()).OfType<MonoBehaviour>();

		static bool touchable(GameObject go) => go.activeInHierarchy && go.comps.Any(c => c is Collider col && col.enabled);

		static Vector3 screenOf(GameObject go)
		{
			var cam = Camera.main;
			var p = Camera.map(go.transform.position, cam != null ? cam.transform.position : default);
			return new Vector3(p.x, p.y);
		}

		// OnMouse*, OnPreCull, OnPostRender: enabled MonoBehaviours of that object
		static void send(GameObject go, string name)
		{
			foreach (var c in go.comps.ToArray()) if (c is MonoBehaviour mb && mb.enabled && !mb.dead) call(mb, name);
		}

		internal static void awake(Component c)
		{
			if (c.awoken || c.dead) return;
			c.awoken = true;
			call(c, "Awake");
		}

		internal static void activeChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (!loaded || was == now) return;
			foreach (var c in go.comps.ToArray())
				if (now) awake(c);
				else
				{
					routines.RemoveAll(r => r.owner == c);
					if (c is Behaviour b && b.awoken && b.enabled) call(c, "OnDisable");
				}
			foreach (var t in go.transform.children.ToArray()) if (t.gameObject.activeSelf) activeChanged(t.gameObject, was);
		}

		internal static MethodInfo method(Type t, string name)
		{
			if (methods.TryGetValue((t, name), out var m)) return m;
			for (var k = t; k != null && m == null; k = k.BaseType)
				m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
			return methods[(t, name)] = m;
		}

		internal static object call(Component c, string name, object arg = null)
		{
			var m = method(c.GetType(), name);
			if (m == null) return null;
			try { return m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null); }
			catch (Exception e) { fail(c.GetType().Name + "." + name, e is TargetInvocationException ? e.InnerException : e); return null; }
		}

		internal static void guard(string where, Action a)
		{
			try { a(); } catch (Exception e) { fail(where, e); }
		}

		static void fail(string where, Exception e)
		{
			var s = where + ": " + e;
			Console.Error.WriteLine(s);
			errors.Add(s);
		}

		internal static bool step(Routine r)
		{
			try { if (!r.e.MoveNext()) return false; }
			catch (Exception e) { fail(r.owner.GetType().Name + " coroutine", e); return false; }
			r.frame = Time.frame;
			r.until = r.e.Current is WaitForSeconds w ? Time.t + w.seconds : 0;
			return true;
		}
	}

	internal class Routine { public MonoBehaviour owner; public IEnumerator e; public double until; public int frame; }
	public sealed class Coroutine { }
	public class WaitForSeconds { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }

	// A coroutine waiting on it resumes on the next frame; a missing file gives empty bytes.
	public class WWW : IDisposable
	{
		public byte[] bytes = new byte[0];
		public WWW(string url)
		{
			var path = url.StartsWith("file://") ? url.Substring(7) : url;
			if (File.Exists(path)) bytes = File.ReadAllBytes(path);
		}
		public void Dispose() { bytes = null; }
	}

	public class Object
	{
		internal bool dead;
		public virtual string name { get; set; }
		/// <summary>
		/// Destruction takes effect at once here. The object, its components and its children are
		/// dead and gone from the scene before the call returns, and no OnDisable or OnDestroy is
		/// called. Unity defers destruction to the end of the frame and sends those messages.
		/// </summary>
		public static void Destroy(GameObject go)
		{
			go.dead = true;
			go.transform.parent?.children.Remove(go.transform);
			EngineLoop.objects.Remove(go);
			foreach (var c in go.comps) { c.dead = true; EngineLoop.routines.RemoveAll(r => r.owner == c); }
			foreach (var t in go.transform.children.ToArray()) Destroy(t.gameObject);
		}
		/// <summary>
		/// Only marks the object dead. A destroyed component stays in its object's list, so
		/// GetComponent still finds it, and its Update and coroutines still run. Unity removes the
		/// component and stops both at the end of the frame.
		/// </summary>
		public static void Destroy(Object obj) { obj.dead = true; }
		public static bool operator ==(Object a, Object b) => a is null ? b is null || b.dead : b is null ? a.dead : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => base.Equals(o);
		public override int GetHashCode() => base.GetHashCode();
	}

	public class GameObject : Object
	{
		internal List<Component> comps = new List<Component>();
		public Transform transform { get; }
		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && !dead && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			comps.Add(transform);
			EngineLoop.objects.Add(this);
		}

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			activeSelf = value;
			EngineLoop.activeChanged(this, was);
		}

		public T GetComponent<T>()
		{
			foreach (var c in comps) if (c is T t) return t;
			return default;
		}

		public T AddComponent<T>() where T : Component
		{
			var c = (T)Activator.CreateInstance(typeof(T));
			c.gameObject = this;
			foreach (var f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				var ft = f.FieldType;
				if (f.GetValue(c) != null) continue;
				if (ft == typeof(string)) f.SetValue(c, "");
				else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
			}
			comps.Add(c);
			if (EngineLoop.loaded && activeInHierarchy) EngineLoop.awake(c);
			return c;
		}

		public void SendMessage(string methodName, object value = null)
		{
			bool found = false;
			foreach (var c in comps.ToArray())
				if (EngineLoop.method(c.GetType(), methodName) != null) { found = true; EngineLoop.call(c, methodName, value); }
			if (!found) Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
		}

		public static GameObject Find(string name) => EngineLoop.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		public static GameObject[] FindGameObjectsWithTag(string tag) => EngineLoop.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
	}

	public class Component : Object
	{
		internal bool awoken, started;
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name => gameObject.name;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Behaviour : Component
	{
		bool on = true;
		/// <summary>
		/// Turning a behaviour on calls no OnEnable here, and activating its object does not
		/// either. Unity calls OnEnable in both cases.
		/// </summary>
		public bool enabled
		{
			get => on;
			set
			{
				bool off = on && !value && awoken && gameObject.activeInHierarchy;
				on = value;
				if (off) EngineLoop.call(this, "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because " + name + " is inactive"); return null; }
			var r = new Routine { owner = this, e = routine };
			if (EngineLoop.step(r)) EngineLoop.routines.Add(r);
			return new Coroutine();
		}
	}

	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
		public Vector3 localEulerAngles { get; set; }
		public Transform parent { get; private set; }

		public void SetParent(Transform p)
		{
			var w = position;
			bool was = gameObject.activeInHierarchy;
			parent?.children.Remove(this);
			parent = p;
			p?.children.Add(this);
			position = w;
			EngineLoop.activeChanged(gameObject, was);
		}

		/// <summary>
		/// Adds only the parent's position. Unity also applies the parents' rotation and scale.
		/// </summary>
		public Vector3 position
		{
			get => parent == null ? localPosition : localPosition + parent.position;
			set => localPosition = parent == null ? value : value - parent.position;
		}

		public Vector3 lossyScale
		{
			get
			{
				var s = localScale;
				if (parent == null) return s;
				var q = parent.lossyScale;
				return new Vector3(s.x * q.x, s.y * q.y, s.z * q.z);
			}
		}
	}

	public class Collider : Component { public bool enabled = true; }
	public class BoxCollider : Collider { }
	public class Renderer : Component { public bool enabled = true; }
	public class SpriteRenderer : Renderer { public Color color = Color.white; }

	public class Camera : Behaviour
	{
		public Color backgroundColor;
		public static Camera main => EngineLoop.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy)
			.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

		// 100 pixels per unit, the screen's centre at the camera; z is the depth from the camera
		internal static Vector3 map(Vector3 p, Vector3 cam) =>
			new Vector3((p.x - cam.x) * 100 + Screen.width / 2f, (p.y - cam.y) * 100 + Screen.height / 2f, p.z - cam.z);
		/// <summary>
		/// Uses the fixed scale of map above. Unity projects through the camera's size, field of
		/// view and viewport.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 p) => map(p, transform.position);
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			var c = transform.position;
			return new Vector3((s.x - Screen.width / 2f) / 100 + c.x, (s.y - Screen.height / 2f) / 100 + c.y, s.z + c.z);
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public float pitch = 1;
		/// <summary>
		/// Prints the clip's name when the volume is above zero instead of playing a sound, and
		/// pitch plays no part.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			if (clip == null) Debug.LogError("PlayOneShot was called with a null AudioClip.");
			else if (volumeScale > 0) EngineLoop.Say("sound", clip.name);
		}
	}

	public static class Resources
	{
		/// <summary>
		/// Returns an AudioClip named after any file found under Resources, whatever its type.
		/// Unity returns the asset as its own type.
		/// </summary>
		public static Object Load(string path)
		{
			var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			var file = Path.GetFileName(path);
			if (!Directory.Exists(dir) || !Directory.EnumerateFiles(dir, file + ".*").Any()) return null;
			return new AudioClip { name = file };
		}
	}

	public enum TextureFormat { RGB24 }

	public struct Rect
	{
		public float width, height;
		/// <summary>
		/// x and y are dropped, unlike Unity's Rect, which keeps them.
		/// </summary>
		public Rect(float x, float y, float width, float height) { this.width = width; this.height = height; }
	}

	public class Texture2D : Object
	{
		public int width { get; }
		public int height { get; }
		readonly Color[] pixels;

		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			this.width = width; this.height = height;
			pixels = new Color[width * height];
		}

		/// <summary>
		/// Out-of-range coordinates throw here. Unity clamps or repeats them according to the
		/// texture's wrap mode.
		/// </summary>
		public Color GetPixel(int x, int y) => pixels[y * width + x];

		// The stand-in renderer draws only the main camera's background colour.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			var cam = Camera.main;
			var bg = cam != null ? cam.backgroundColor : Color.black;
			for (int y = destY; y < Math.Min(height, destY + (int)source.height); y++)
				for (int x = destX; x < Math.Min(width, destX + (int)source.width); x++) pixels[y * width + x] = bg;
		}

		/// <summary>
		/// Empty, since pixels live only in memory here, while Unity uploads them to the GPU.
		/// </summary>
		public void Apply() { }

		// An uncompressed 32-bit BMP (rows bottom up, BGRA); y 0 is the bottom row, as in the engine.
		public static Texture2D Load(string path)
		{
			var b = File.ReadAllBytes(path);
			int off = BitConverter.ToInt32(b, 10), w = BitConverter.ToInt32(b, 18), h = BitConverter.ToInt32(b, 22);
			var t = new Texture2D(w, h, TextureFormat.RGB24, false);
			for (int p = 0; p < w * h; p++)
			{
				int i = off + p * 4;
				t.pixels[p] = new Color(b[i + 2] / 255f, b[i + 1] / 255f, b[i] / 255f, b[i + 3] / 255f);
			}
			return t;
		}

		// 8-bit RGB, as the game's screenshots are
		public byte[] EncodeToPNG()
		{
			var data = new MemoryStream();
			using (var z = new ZLibStream(data, CompressionLevel.Fastest, true))
			{
				var line = new byte[1 + width * 3];
				for (int y = height - 1; y >= 0; y--)
				{
					for (int x = 0; x < width; x++)
					{
						var c = pixels[y * width + x];
						line[1 + x * 3] = q(c.r); line[2 + x * 3] = q(c.g); line[3 + x * 3] = q(c.b);
					}
					z.Write(line);
				}
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var hdr = new byte[13];
			be(hdr, 0, (uint)width); be(hdr, 4, (uint)height);
			hdr[8] = 8; hdr[9] = 2;
			chunk(png, "IHDR", hdr);
			chunk(png, "IDAT", data.ToArray());
			chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static byte q(float f) => (byte)Math.Round(Math.Clamp(f, 0f, 1f) * 255);
		static void be(byte[] b, int at, uint v) { for (int i = 0; i < 4; i++) b[at + i] = (byte)(v >> (24 - 8 * i)); }

		static void chunk(Stream s, string type, byte[] data)
		{
			var td = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			var b = new byte[4];
			be(b, 0, (uint)data.Length); s.Write(b);
			s.Write(td);
			uint crc = 0xFFFFFFFF;
			foreach (var x in td) { crc ^= x; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
			be(b, 0, ~crc); s.Write(b);
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white => new Color(1, 1, 1);
		public static Color black => new Color(0, 0, 0);
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z = 0f) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
	}

	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	// Smooth between keys (cubic Hermite with zero tangents), clamped outside.
	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public float Evaluate(float t)
		{
			if (t <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (t <= keys[i].time)
				{
					Keyframe a = keys[i - 1], b = keys[i];
					float s = (t - a.time) / (b.time - a.time);
					return a.value + (b.value - a.value) * s * s * (3 - 2 * s);
				}
			return keys[keys.Length - 1].value;
		}
	}

	public static class Mathf
	{
		public static int RoundToInt(float f) => (int)Math.Round(f);
		public static int FloorToInt(float f) => (int)Math.Floor(f);
		public static int Min(int a, int b) => Math.Min(a, b);
		public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
	}

	public static class Random
	{
		public static int Range(int min, int max) => max > min ? System.Random.Shared.Next(min, max) : min;
		public static float Range(float min, float max) => min + (float)System.Random.Shared.NextDouble() * (max - min);
	}

	public static class Time
	{
		internal static double t;
		internal static int frame;
		public static float time => (float)t;
		public static float deltaTime { get; internal set; }
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed portrait size, where Unity reports the real screen.
		/// </summary>
		public static int width => 1080;
		public static int height => 1920;
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
		/// <summary>
		/// A fixed value, where Unity gives the project's version.
		/// </summary>
		public static string version => "1.0";
		/// <summary>
		/// Taken from GAME_DATA when set, otherwise a folder under the user's local application
		/// data, and created on every read. Unity picks a fixed per-platform folder.
		/// </summary>
		public static string persistentDataPath
		{
			get
			{
				var d = Environment.GetEnvironmentVariable("GAME_DATA");
				if (string.IsNullOrEmpty(d)) d = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "chessgame");
				return Directory.CreateDirectory(d).FullName;
			}
		}
		public static string temporaryCachePath => Directory.CreateDirectory(Path.Combine(persistentDataPath, "cache")).FullName;
		public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		public static void OpenURL(string url) { EngineLoop.Say("url", url); }
	}

	public enum KeyCode { Escape }

	public static class Input
	{
		public static Vector3 mousePosition { get; internal set; }
		/// <summary>
		/// The key asked for is ignored. This is true from a call to EngineLoop.Back until the end
		/// of the next frame, while Unity reports the release of that key.
		/// </summary>
		public static bool GetKeyUp(KeyCode key) => EngineLoop.back;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}

	// Kept in memory; Save writes "kind<TAB>key<TAB>value" lines (i/f/s, backslash-escaped) to prefs.txt in persistentDataPath.
	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> prefs;
		static string file => Path.Combine(Application.persistentDataPath, "prefs.txt");

		static Dictionary<string, object> all
		{
			get
			{
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, object>();
				if (File.Exists(file))
					foreach (var p in File.ReadAllLines(file).Select(l => l.Split('\t')).Where(p => p.Length == 3))
					{
						var v = Regex.Unescape(p[2]);
						prefs[Regex.Unescape(p[1])] = p[0] == "i" ? int.Parse(v) : p[0] == "f" ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : (object)v;
					}
				return prefs;
			}
		}

		static string esc(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

		public static void Save()
		{
			File.WriteAllLines(file, all.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + esc(kv.Key) + "\t"
				+ esc(kv.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString())));
		}

		public static int GetInt(string key, int defaultValue = 0) => all.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => all.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => all.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) { all[key] = value; }
		public static void SetFloat(string key, float value) { all[key] = value; }
		public static void SetString(string key, string value) { all[key] = value; }
		public static bool HasKey(string key) => all.ContainsKey(key);
		public static void DeleteKey(string key) { all.Remove(key); }
	}

	// Only the activity's moveTaskToBack, which sends the app to the background.
	public class AndroidJavaObject
	{
		/// <summary>
		/// The method name and arguments are ignored. Every call prints, sends
		/// OnApplicationPause(true) to the live behaviours and returns true.
		/// </summary>
		public T Call<T>(string methodName, params object[] args)
		{
			EngineLoop.Say("app", "moved to background");
			EngineLoop.Pause();
			return (T)(object)true;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }
		/// <summary>
		/// The field name is ignored, as is the class name given to the constructor. Each call
		/// returns a new AndroidJavaObject.
		/// </summary>
		public T GetStatic<T>(string fieldName) => (T)(object)new AndroidJavaObject();
	}

	public class HideInInspector : Attribute { }
	public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
}

namespace UnityEngine.UI { internal class Placeholder { } }
namespace UnityEngine.SceneManagement { internal class Placeholder { } }
namespace UnityEngine.Advertisements { internal class Placeholder { } }
