// Stand-in for the Unity engine (namespace UnityEngine): the members the game's scripts call, working
// plainly, with no renderer, physics engine, audio or device behind them. Host is the host's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;

namespace UnityEngine
{
	public class SerializeField : Attribute {}

	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; }

		public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (a is null || a.destroyed) && (b is null || b.destroyed);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
		public override bool Equals(object o) => o is Object x ? this == x : o == null && destroyed;
		public override int GetHashCode() => base.GetHashCode();

		public static void Destroy(Object obj) { if (obj) Host.doomed.Add(obj); }
		public static void DontDestroyOnLoad(Object obj) => ((obj as Component)?.gameObject ?? (GameObject)obj).keep = true;
		/// <summary>
		/// Only a GameObject can be copied: passing a component throws InvalidCastException, where
		/// Unity copies that component's GameObject and returns the new component.
		/// </summary>
		public static Object Instantiate(Object original) => Host.Copy((GameObject)original, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Host.Copy((GameObject)original, position, rotation);
		public static T FindObjectOfType<T>() where T : Object => Host.Live().SelectMany(g => g.components).OfType<T>().FirstOrDefault();
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, keep;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") {}
		public GameObject(string name) { this.name = name; Host.objects.Add(this); AddComponent<Transform>(); }

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Light light => GetComponent<Light>();

		public void SetActive(bool value) { active = value; if (activeInHierarchy) Host.Awake(this); }

		public T AddComponent<T>() where T : Component, new() => (T)Add(new T());
		internal Component Add(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			if (activeInHierarchy && c is MonoBehaviour b) Host.Awake(b);
			return c;
		}

		public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
		public Component GetComponent(string type) => components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);
		/// <summary>
		/// Inactive children are searched too, unlike Unity's GetComponentInChildren, which by
		/// default skips inactive objects.
		/// </summary>
		public T GetComponentInChildren<T>() => GetComponent<T>() ?? transform.children.Select(t => t.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

		public static GameObject Find(string name) => Host.Live().FirstOrDefault(g => g.name == name);
		public static GameObject FindWithTag(string tag) => Host.Live().FirstOrDefault(g => g.tag == tag);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Host.Live().Where(g => g.tag == tag).ToArray();

		/// <summary>
		/// A message that no behaviour handles is dropped silently; Unity's SendMessage logs an
		/// error by default when there is no receiver.
		/// </summary>
		public void SendMessage(string method, object value = null)
		{
			foreach (var b in components.OfType<MonoBehaviour>().ToList()) Host.Call(b, method, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public Rigidbody rigidbody => gameObject.rigidbody;
		public AudioSource audio => gameObject.audio;
		public Light light => gameObject.light;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public Component GetComponent(string type) => gameObject.GetComponent(type);
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal int frame;
	}

	public class MonoBehaviour : Component
	{
		internal bool awoken, started;

		public void Invoke(string method, float time) => Host.invokes.Add((this, method, Time.time + time));

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var c = new Coroutine { owner = this, routine = routine, frame = Host.frame };
			if (routine.MoveNext()) Host.coroutines.Add(c);
			return c;
		}
	}

	public class Transform : Component
	{
		private Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion rotation = Quaternion.identity;

		public Transform parent
		{
			get => _parent;
			// Only world position is kept: localScale is left as it was, so world scale changes
			// under a scaled parent, unlike Unity.
			set { Vector3 p = position; SetParent(value); position = p; }
		}
		internal void SetParent(Transform value)
		{
			if (!(_parent is null)) _parent.children.Remove(this);
			_parent = value;
			if (!(value is null)) value.children.Add(this);
		}
		public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
		public Vector3 position
		{
			// The parent's rotation is not applied, so children are offset along world axes; Unity
			// rotates the offset by the parent's rotation.
			get => _parent == null ? localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, localPosition);
			set
			{
				if (_parent == null) { localPosition = value; return; }
				Vector3 d = value - _parent.position, s = _parent.lossyScale;
				localPosition = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
			}
		}
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 one => new Vector2(1, 1);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => a * d;
		public override string ToString() => $"({x}, {y}, {z})";
	}

	// Holds the Euler angles it was made from.
	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);
		public static Quaternion Euler(float x, float y, float z) => new Quaternion(x, y, z, 1);
		public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
		public Vector3 eulerAngles => new Vector3((x % 360 + 360) % 360, (y % 360 + 360) % 360, (z % 360 + 360) % 360);
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask m) => m.value;
		public static implicit operator LayerMask(int v) => new LayerMask { value = v };
	}

	public static class Mathf
	{
		public static float Floor(float f) => (float)Math.Floor(f);
		public static int RoundToInt(float f) => (int)Math.Round(f, MidpointRounding.ToEven);
	}

	public static class Random
	{
		private static readonly System.Random random = new System.Random();
		/// <summary>
		/// max is never returned here, while Unity's float Range includes it.
		/// </summary>
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
		public static int Range(int min, int max) => random.Next(min, max);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeScale = 1;
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed size; Unity reports the real screen.
		/// </summary>
		public static int width = 1280, height = 720;
	}

	public enum KeyCode { Escape }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	// The host sets touches and keys for the next frame; the frame clears them.
	public static class Input
	{
		private static Touch[] _touches = new Touch[0];
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; private set; }
		public static Touch[] touches
		{
			get => _touches;
			set { _touches = value; if (value.Length > 0) mousePosition = value[0].position; }
		}
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
		public static void SetKeyDown(KeyCode key) => keys.Add(key);
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Transform transform;
	}

	public class Camera : Component
	{
		public static Camera[] allCameras => Host.Live().SelectMany(g => g.components).OfType<Camera>().ToArray();
		/// <summary>
		/// The screen point is used as world x and y with a ray straight along z, with no
		/// projection through the camera as in Unity.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 point) => new Ray(new Vector3(point.x, point.y, transform.position.z), new Vector3(0, 0, 1));
	}

	public static class Physics
	{
		/// <summary>
		/// Only axis-aligned BoxColliders are tested and the ray's direction is ignored; the
		/// default mask -1 includes the Ignore Raycast layer that Unity's default leaves out, and a
		/// ray starting inside a box hits it at distance 0, where Unity reports no hit.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask = -1)
		{
			hit = new RaycastHit();
			float nearest = float.MaxValue;
			foreach (var box in Host.Live().Where(g => (layerMask & (1 << g.layer)) != 0).SelectMany(g => g.components).OfType<BoxCollider>())
			{
				Vector3 p = box.transform.position, s = Vector3.Scale(box.size, box.transform.lossyScale) * 0.5f;
				if (Math.Abs(ray.origin.x - p.x) > Math.Abs(s.x) || Math.Abs(ray.origin.y - p.y) > Math.Abs(s.y) || p.z + Math.Abs(s.z) < ray.origin.z) continue;
				float distance = Math.Max(0, p.z - Math.Abs(s.z) - ray.origin.z);
				if (distance <= maxDistance && distance < nearest) { nearest = distance; hit.transform = box.transform; }
			}
			return hit.transform != null;
		}
	}

	public class BoxCollider : Component { public Vector3 size = Vector3.one; }
	public class Rigidbody : Component { public Vector3 velocity; }
	public class Light : Component { public Color color = new Color(1, 1, 1); }
	public class SpriteRenderer : Component { public Sprite sprite; public Color color = new Color(1, 1, 1); }
	public class TextMesh : Component { public string text = ""; }

	public class AudioListener : Component { public static float volume = 1; }

	public class AudioSource : Component
	{
		public AudioClip clip;
		public float volume = 1;
		public bool isPlaying;
		/// <summary>
		/// isPlaying stays true once set; Unity clears it when the clip ends.
		/// </summary>
		public void Play() { isPlaying = true; Debug.Log(name + " plays " + clip?.name); }
		public void PlayOneShot(AudioClip clip) => Debug.Log(name + " plays " + clip?.name);
	}

	// No animation engine: parameters have no effect.
	public class Animator : Component
	{
		public void SetInteger(string name, int value) {}
	}

	public class AudioClip : Object {}

	public class Texture2D : Object
	{
		public int width, height;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite { texture = texture ?? throw new ArgumentNullException(nameof(texture)) };
	}

	// Reads a file:// path or an http(s) URL on this machine at once; the texture is sized from a PNG header.
	public class WWW
	{
		public string error;
		public Texture2D texture;

		public WWW(string url)
		{
			try
			{
				var uri = new Uri(url);
				byte[] b = uri.IsFile ? File.ReadAllBytes(uri.LocalPath) : new HttpClient().GetByteArrayAsync(uri).Result;
				// Only PNG data gets a texture; for JPG Unity decodes the image, and for data that
				// is no image it gives a question-mark texture instead of null.
				if (b.Length >= 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
					texture = new Texture2D(b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]);
			}
			catch (Exception e) { error = e.Message; }
		}

		public void Dispose() { }
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static void LoadLevel(string name) => Host.levelToLoad = name;
		public static void OpenURL(string url) => Console.WriteLine("Application.OpenURL " + url);
		public static void Quit() => Console.WriteLine("Application.Quit");
	}

	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) ? (int)v : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out var v) ? (float)v : defaultValue;
		public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) ? (string)v : defaultValue;
		public static void SetInt(string key, int value) => values[key] = value;
		public static void SetFloat(string key, float value) => values[key] = value;
		public static void SetString(string key, string value) => values[key] = value;
		public static bool HasKey(string key) => values.ContainsKey(key);
		public static void DeleteAll() => values.Clear();
		/// <summary>
		/// Does nothing: values live only in memory for this process, where Unity writes them to
		/// storage.
		/// </summary>
		public static void Save() {}
	}

	// Calls the stand-in class of that full name (com.bridadex.IxviRo, com.unity3d.player.UnityPlayer).
	public class AndroidJavaObject
	{
		protected Type type;
		private readonly object instance;

		protected AndroidJavaObject() {}
		private AndroidJavaObject(object instance) { this.instance = instance; type = instance.GetType(); }

		public void CallStatic(string method, params object[] args) => Run(null, method, args);
		public T CallStatic<T>(string method, params object[] args) => Wrap<T>(Run(null, method, args));
		public T GetStatic<T>(string field) => Wrap<T>(type.GetField(field).GetValue(null));
		public T Call<T>(string method, params object[] args) => Wrap<T>(Run(instance, method, args));

		private object Run(object target, string method, object[] args)
		{
			MethodInfo m = type.GetMethods().First(x => x.Name == method && x.IsStatic == (target == null) && x.GetParameters().Length == args.Length);
			ParameterInfo[] p = m.GetParameters();
			return Host.Run(m, target, args.Select((a, i) => Convert.ChangeType(a, p[i].ParameterType)).ToArray());
		}

		private static T Wrap<T>(object value) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(value) : (T)value;
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { type = typeof(AndroidJavaClass).Assembly.GetType(className, true); }
	}
}
