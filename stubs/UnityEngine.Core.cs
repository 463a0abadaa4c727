// Stand-in for the Unity engine's services (Application, Time, Debug to standard output,
// PlayerPrefs kept in a file, JsonUtility, Resources, Screen, Input, SystemInfo), its inspector
// attributes and its asset types. Only the members src/ calls, written from those callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's engine services, attributes and asset types for a console player: time
	/// advances only when advance is called, logs go to standard output and the logMessageReceived
	/// event, player preferences are kept in a JSON file, and pictures are plain white or the bytes
	/// they were loaded from.
	/// </summary>
	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum LogType { Error, Assert, Warning, Log, Exception }
	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static void log(string message, LogType type) { logMessageReceived?.Invoke(message, "", type); }
		/// <summary>Folder of the player's data: the UNITY_DATA_PATH setting, else ./playerdata.</summary>
		public static string persistentDataPath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
				if (string.IsNullOrEmpty(p)) p = Path.Combine(Directory.GetCurrentDirectory(), "playerdata");
				Directory.CreateDirectory(p);
				return p;
			}
		}
		public static string temporaryCachePath { get { string p = Path.Combine(persistentDataPath, "cache"); Directory.CreateDirectory(p); return p; } }
		public static string dataPath { get { return persistentDataPath; } }
		public static string version { get; set; } = "1.0.0";
		public static string identifier { get; set; } = "com.example.game";
		public static string productName { get; set; } = "Game";
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.Japanese;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return true; } }
		public static int targetFrameRate { get; set; } = 30;
		/// <summary>The last address given to OpenURL (the player shows it).</summary>
		public static string openedURL;
		public static void OpenURL(string url) { openedURL = url; Debug.Log("OpenURL: " + url); }
		public static bool quitRequested;
		public static void Quit() { quitRequested = true; Debug.Log("Application.Quit"); }
	}

	public static class Time
	{
		static float s_Time, s_Unscaled;
		public static float timeScale { get; set; } = 1f;
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get { return s_Time; } }
		public static float unscaledTime { get { return s_Unscaled; } }
		public static float realtimeSinceStartup { get { return s_Unscaled; } }
		public static float timeSinceLevelLoad { get { return s_Time; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get { return Engine.frameCount; } }
		internal static void advance(float dt) { unscaledDeltaTime = dt; deltaTime = dt * timeScale; s_Time += deltaTime; s_Unscaled += dt; }
		internal static void reset() { s_Time = s_Unscaled = 0; timeScale = 1; }
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return true; } }
		public static Action<string> output = Console.WriteLine;
		static void write(string kind, object m, LogType t) { string s = m == null ? "Null" : m.ToString(); output?.Invoke(kind + s); Application.log(s, t); }
		public static void Log(object m) { write("", m, LogType.Log); }
		public static void Log(object m, Object context) { Log(m); }
		public static void LogFormat(string f, params object[] a) { Log(string.Format(f, a)); }
		public static void LogWarning(object m) { write("Warning: ", m, LogType.Warning); }
		public static void LogWarning(object m, Object context) { LogWarning(m); }
		public static void LogWarningFormat(string f, params object[] a) { LogWarning(string.Format(f, a)); }
		public static void LogError(object m) { write("Error: ", m, LogType.Error); }
		public static void LogError(object m, Object context) { LogError(m); }
		public static void LogErrorFormat(string f, params object[] a) { LogError(string.Format(f, a)); }
		public static void LogException(Exception e) { write("Exception: ", e, LogType.Exception); }
		/// <summary>
		/// Logs with LogType.Error in this stub, where Unity logs a failed assertion with
		/// LogType.Assert.
		/// </summary>
		public static void Assert(bool c) { if (!c) LogError("Assertion failed"); }
		public static void Assert(bool c, object m) { if (!c) LogError(m); }
		public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
		public static void DrawRay(Vector3 a, Vector3 b, Color c) { }
		public static void Break() { }
	}

	/// <summary>Key/value store kept in persistentDataPath/playerprefs.json, written on Save.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_Values;
		static string file { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }
		static Dictionary<string, object> values
		{
			get
			{
				if (s_Values == null)
					s_Values = File.Exists(file) ? (BR.MiniJSON.Json.Deserialize(File.ReadAllText(file)) as Dictionary<string, object>) ?? new Dictionary<string, object>() : new Dictionary<string, object>();
				return s_Values;
			}
		}
		/// <summary>Forgets what is in memory, so the next read comes from the file (a restart).</summary>
		public static void Reload() { s_Values = null; }
		public static void SetString(string k, string v) { values[k] = v; }
		public static void SetInt(string k, int v) { values[k] = (long)v; }
		public static void SetFloat(string k, float v) { values[k] = (double)v; }
		public static string GetString(string k) { return GetString(k, ""); }
		public static string GetString(string k, string d) { return values.TryGetValue(k, out object v) && v is string s ? s : d; }
		public static int GetInt(string k, int d = 0) { return values.TryGetValue(k, out object v) && v is long l ? (int)l : d; }
		public static float GetFloat(string k, float d = 0) { return values.TryGetValue(k, out object v) && (v is double || v is long) ? Convert.ToSingle(v) : d; }
		public static bool HasKey(string k) { return values.ContainsKey(k); }
		public static void DeleteKey(string k) { values.Remove(k); }
		public static void DeleteAll() { values.Clear(); }
		public static void Save() { File.WriteAllText(file, BR.MiniJSON.Json.Serialize(values)); }
	}

	/// <summary>Copies JSON into the public and [SerializeField] fields of an object and back.</summary>
	public static class JsonUtility
	{
		static IEnumerable<FieldInfo> fields(Type t)
		{
			return t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.Where(f => !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(NonSerializedAttribute), true));
		}
		public static string ToJson(object o) { return ToJson(o, false); }
		/// <summary>
		/// The pretty flag is ignored in this stub, so the output is never indented as Unity's
		/// prettyPrint output is.
		/// </summary>
		public static string ToJson(object o, bool pretty) { return o == null ? "" : BR.MiniJSON.Json.Serialize(toValue(o)); }
		static object toValue(object o)
		{
			if (o == null || o is string || o.GetType().IsPrimitive) return o;
			if (o is Enum) return Convert.ToInt64(o);
			if (o is IList l) return l.Cast<object>().Select(toValue).ToList();
			var d = new Dictionary<string, object>();
			foreach (var f in fields(o.GetType())) d[f.Name] = toValue(f.GetValue(o));
			return d;
		}
		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
		public static object FromJson(string json, Type t) { object o = Activator.CreateInstance(t, true); FromJsonOverwrite(json, o); return o; }
		public static void FromJsonOverwrite(string json, object o)
		{
			if (BR.MiniJSON.Json.Deserialize(json) is Dictionary<string, object> d) fill(d, o);
		}
		static void fill(Dictionary<string, object> d, object o)
		{
			foreach (var f in fields(o.GetType()))
				if (d.TryGetValue(f.Name, out object v)) f.SetValue(o, fromValue(v, f.FieldType, f.GetValue(o)));
		}
		static object fromValue(object v, Type t, object current)
		{
			if (t == typeof(string)) return v == null ? null : v is string s ? s : Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture);
			if (t.IsEnum) return Enum.ToObject(t, Convert.ToInt64(v));
			if (t.IsPrimitive || t == typeof(decimal))
			{
				if (v == null) return Activator.CreateInstance(t);
				if (v is string sv) { if (sv == "") return Activator.CreateInstance(t); return Convert.ChangeType(sv, t, System.Globalization.CultureInfo.InvariantCulture); }
				return Convert.ChangeType(v, t, System.Globalization.CultureInfo.InvariantCulture);
			}
			if (v is IList list)
			{
				Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments().FirstOrDefault() ?? typeof(object);
				var items = list.Cast<object>().Select(x => fromValue(x, e, null)).ToList();
				if (t.IsArray) { var a = Array.CreateInstance(e, items.Count); for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i); return a; }
				var r = (IList)Activator.CreateInstance(t); foreach (var x in items) r.Add(x); return r;
			}
			if (v is Dictionary<string, object> dict && !typeof(Object).IsAssignableFrom(t))
			{
				object o = current ?? Activator.CreateInstance(t, true);
				fill(dict, o);
				return o;
			}
			return current;
		}
	}

	/// <summary>Assets by path: the player registers a provider; without one there are none.</summary>
	public static class Resources
	{
		public static Func<string, Type, Object> provider;
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type t) { var o = provider?.Invoke(path, t); return t.IsInstanceOfType(o) ? o : null; }
		/// <summary>
		/// Gives at most the one asset found at the path itself, while Unity returns every asset of
		/// the type under that folder.
		/// </summary>
		public static T[] LoadAll<T>(string path) where T : Object { var o = Load<T>(path); return o == null ? new T[0] : new[] { o }; }
		/// <summary>
		/// The request holds its asset at once, with no loading over frames as in Unity.
		/// </summary>
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return new ResourceRequest { asset = Load<T>(path) }; }
		public static ResourceRequest LoadAsync(string path) { return new ResourceRequest { asset = Load(path) }; }
		public static void UnloadAsset(Object o) { }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public static class Screen
	{
		public static int width { get; set; } = 750;
		public static int height { get; set; } = 1334;
		/// <summary>
		/// A fixed value here; Unity reports the device's real density.
		/// </summary>
		public static float dpi { get { return 326; } }
		public static bool fullScreen { get; set; }
		public static int sleepTimeout { get; set; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}
	public class Gyroscope
	{
		public bool enabled { get; set; }
		public Quaternion attitude { get { return Quaternion.identity; } }
		public Vector3 gravity { get { return new Vector3(0, -1, 0); } }
		public Vector3 rotationRateUnbiased { get { return Vector3.zero; } }
	}
	/// <summary>No touch screen here: no touches, no keys.</summary>
	public static class Input
	{
		public static int touchCount { get { return 0; } }
		public static bool multiTouchEnabled { get; set; }
		public static Gyroscope gyro { get; } = new Gyroscope();
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static Vector3 acceleration { get { return Vector3.zero; } }
		public static Touch GetTouch(int i) { throw new ArgumentOutOfRangeException(nameof(i)); }
		public static bool GetMouseButton(int b) { return false; }
		public static bool GetMouseButtonDown(int b) { return false; }
		public static bool GetMouseButtonUp(int b) { return false; }
		public static bool GetKeyDown(KeyCode k) { return false; }
		public static bool GetKey(KeyCode k) { return false; }
	}
	public enum KeyCode { None, Escape, Space, Return }

	public static class SystemInfo
	{
		public static string deviceModel { get { return "ConsolePlayer"; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		/// <summary>
		/// The machine name in this stub, not a per-device identifier as Unity gives.
		/// </summary>
		public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
		public static string deviceName { get { return Environment.MachineName; } }
	}

	namespace Rendering
	{
		public static class SplashScreen
		{
			public static bool isFinished { get { return true; } }
		}
	}

	public enum Space { World, Self }
	public class SerializeField : Attribute { }
	public class HideInInspector : Attribute { }
	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
	public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	public class MultilineAttribute : Attribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
	public class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int min, int max) { } }
	public class ContextMenu : Attribute { public ContextMenu(string item) { } }
	public class ExecuteInEditMode : Attribute { }
	public class DisallowMultipleComponent : Attribute { }
	public class RequireComponent : Attribute { public RequireComponent(Type t) { } public RequireComponent(Type t, Type t2) { } }
	public class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } public int order { get; set; } }
	public class RuntimeInitializeOnLoadMethodAttribute : Attribute { }

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return Activator.CreateInstance<T>(); }
		public static ScriptableObject CreateInstance(Type t) { return (ScriptableObject)Activator.CreateInstance(t, true); }
	}

	public class TextAsset : Object
	{
		public string text { get; }
		public byte[] bytes { get { return Encoding.UTF8.GetBytes(text ?? ""); } }
		public TextAsset() { }
		public TextAsset(string text) { this.text = text; }
	}

	public enum TextureFormat { Alpha8, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}
	/// <summary>A picture: width, height and its encoded bytes when it was loaded from a file.</summary>
	public class Texture2D : Texture
	{
		internal byte[] m_Data;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		/// <summary>
		/// Returns true for any non-empty data even when it is not a readable picture, while Unity
		/// returns false for data it cannot load; the width and height then stay as they were, or
		/// become 2 by 2 if the width was zero.
		/// </summary>
		public bool LoadImage(byte[] data) { m_Data = data; int w, h; if (ImageEncoding.size(data, out w, out h)) { width = w; height = h; } else if (width == 0) { width = 2; height = 2; } return data != null && data.Length > 0; }
		public void ReadPixels(Rect source, int x, int y) { }
		public void ReadPixels(Rect source, int x, int y, bool recalc) { }
		public void Apply() { }
		public void SetPixel(int x, int y, Color c) { }
		/// <summary>
		/// Always white here, whatever SetPixel was given, since pixels are never stored.
		/// </summary>
		public Color GetPixel(int x, int y) { return Color.white; }
		public Color[] GetPixels() { return new Color[width * height]; }
		public void SetPixels(Color[] c) { }
		public void Resize(int w, int h) { width = w; height = h; }
		/// <summary>A JPEG of the picture's size, uniformly white (there is no renderer here).</summary>
		public byte[] EncodeToJPG() { return m_Data ?? ImageEncoding.blankJpeg(width, height); }
		/// <summary>
		/// The quality argument is ignored in this stub.
		/// </summary>
		public byte[] EncodeToJPG(int quality) { return EncodeToJPG(); }
		/// <summary>A PNG of the picture's size, uniformly white.</summary>
		public byte[] EncodeToPNG() { return m_Data ?? ImageEncoding.blankPng(width, height); }
	}
	/// <summary>Files of a uniformly white picture (there is no renderer here), and the size a picture file gives, through SkiaSharp.</summary>
	internal static class ImageEncoding
	{
		static byte[] blank(int w, int h, SkiaSharp.SKEncodedImageFormat iFormat)
		{
			using (var bitmap = new SkiaSharp.SKBitmap(Math.Max(w, 1), Math.Max(h, 1)))
			{
				bitmap.Erase(SkiaSharp.SKColors.White);
				using (var data = bitmap.Encode(iFormat, 90)) return data.ToArray();
			}
		}
		internal static byte[] blankJpeg(int w, int h) { return blank(w, h, SkiaSharp.SKEncodedImageFormat.Jpeg); }
		internal static byte[] blankPng(int w, int h) { return blank(w, h, SkiaSharp.SKEncodedImageFormat.Png); }

		internal static bool size(byte[] iData, out int oWidth, out int oHeight)
		{
			oWidth = oHeight = 0;
			if (iData == null || iData.Length == 0) return false;
			using (var codec = SkiaSharp.SKCodec.Create(new MemoryStream(iData)))
			{
				if (codec == null) return false;
				oWidth = codec.Info.Width;
				oHeight = codec.Info.Height;
				return true;
			}
		}
	}
	public enum RenderTextureFormat { ARGB32, Depth, Default }
	public enum RenderTextureReadWrite { Default, Linear, sRGB }
	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }
		public RenderTexture(int w, int h, int depth) { width = w; height = h; }
		public RenderTexture(int w, int h, int depth, RenderTextureFormat f, RenderTextureReadWrite rw) : this(w, h, depth) { }
		public bool Create() { return true; }
		public void Release() { }
	}
	public class WebCamTexture : Texture
	{
		bool m_Playing;
		/// <summary>One camera, on the back: a blank picture of the size asked for.</summary>
		public static WebCamDevice[] devices { get { return new[] { new WebCamDevice { name = "Back Camera" } }; } }
		public WebCamTexture() { width = 16; height = 16; }
		public WebCamTexture(string device, int w, int h) { width = w; height = h; }
		public WebCamTexture(int w, int h, int fps) { width = w; height = h; }
		public WebCamTexture(string device, int w, int h, int fps) { width = w; height = h; }
		public string deviceName { get; set; }
		public bool isPlaying { get { return m_Playing; } }
		public bool didUpdateThisFrame { get { return m_Playing; } }
		public int videoRotationAngle { get { return 0; } }
		public bool videoVerticallyMirrored { get { return false; } }
		public void Play() { m_Playing = true; }
		public void Stop() { m_Playing = false; }
		public void Pause() { m_Playing = false; }
		public Color[] GetPixels() { return new Color[width * height]; }
		public Color32[] GetPixels32() { return new Color32[width * height]; }
	}
	public struct WebCamDevice { public string name { get; set; } public bool isFrontFacing { get; set; } }

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect { get { return rect; } }
		public Vector2 pivot { get; private set; }
		public Bounds bounds { get { return new Bounds(Vector3.zero, rect.size); } }
		public static Sprite Create(Texture2D t, Rect r, Vector2 pivot) { return new Sprite { texture = t, rect = r, pivot = pivot }; }
		public static Sprite Create(Texture2D t, Rect r, Vector2 pivot, float pixelsPerUnit) { return Create(t, r, pivot); }
	}
	/// <summary>
	/// Any name gives a shader here, while Unity returns null for a shader it cannot find.
	/// </summary>
	public class Shader : Object { public static Shader Find(string n) { return new Shader { name = n }; } }
	public class Material : Object
	{
		public Material() { }
		public Material(Shader s) { shader = s; }
		public Material(Material m) { shader = m.shader; color = m.color; }
		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
		public void SetColor(string n, Color c) { m_Values[n] = c; }
		public Color GetColor(string n) { return m_Values.TryGetValue(n, out object v) ? (Color)v : Color.white; }
		public void SetFloat(string n, float f) { m_Values[n] = f; }
		public float GetFloat(string n) { return m_Values.TryGetValue(n, out object v) ? (float)v : 0; }
		public void SetTexture(string n, Texture t) { m_Values[n] = t; }
		public void SetInt(string n, int i) { m_Values[n] = (float)i; }
		/// <summary>
		/// Always true in this stub; Unity answers from the shader's properties.
		/// </summary>
		public bool HasProperty(string n) { return true; }
	}
	public class Mesh : Object { }
	public class AudioClip : Object { public float length { get; set; } }
	public class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
		public bool legacy { get; set; }
		readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();
		public AnimationEvent[] events { get { return m_Events.ToArray(); } }
		public void AddEvent(AnimationEvent evt) { m_Events.Add(evt); }
	}
	public class AnimationEvent
	{
		public string functionName = "", stringParameter = "";
		public float time, floatParameter;
		public int intParameter;
		public Object objectReferenceParameter;
	}
	/// <summary>The cache of downloaded asset bundles: nothing is cached here.</summary>
	public static class Caching { public static bool CleanCache() { return true; } }
	/// <summary>The system clipboard, kept in memory.</summary>
	public class GUIUtility { public static string systemCopyBuffer { get; set; } = ""; }
	public class RuntimeAnimatorController : Object { public AnimationClip[] animationClips { get; set; } = new AnimationClip[0]; }
	public class AnimatorOverrideController : RuntimeAnimatorController { }
	public class Avatar : Object { }
	public class Font : Object { }
	public class PhysicMaterial : Object { }

	public class AssetBundle : Object
	{
		public T LoadAsset<T>(string n) where T : Object { return Resources.Load<T>(n); }
		public void Unload(bool all) { }
	}
	public class AssetBundleManifest : Object
	{
		public string[] GetAllAssetBundles() { return new string[0]; }
		public string[] GetAllDependencies(string n) { return new string[0]; }
		public Hash128 GetAssetBundleHash(string n) { return new Hash128(); }
	}
	public struct Hash128 { public override string ToString() { return "0"; } }

	public struct LayerMask
	{
		public int value;
		/// <summary>
		/// Gives 0 for every name, while Unity returns -1 for a layer name that is not defined.
		/// </summary>
		public static int NameToLayer(string n) { return 0; }
		public static int GetMask(params string[] n) { return 0; }
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
	}

	/// <summary>Android's Java objects: there is no Android here, so calls do nothing and return
	/// defaults (an object-typed result is a new empty object, so chained calls go on). Two answer:
	/// the external storage folder is a folder in the player's data, and the media scanner lists
	/// the files it is asked to scan in mediaScanned (the device's gallery).</summary>
	public class AndroidJavaObject : IDisposable
	{
		public static readonly List<string> mediaScanned = new List<string>();
		readonly string m_ClassName;
		string m_Text;
		public AndroidJavaObject(string className, params object[] args) { m_ClassName = className; }
		static T result<T>() { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(null) : default(T); }
		public void Call(string method, params object[] args) { }
		public T Call<T>(string method, params object[] args) { return method == "toString" && m_Text != null ? (T)(object)m_Text : result<T>(); }
		public void CallStatic(string method, params object[] args)
		{
			if (m_ClassName == "android.media.MediaScannerConnection" && method == "scanFile") mediaScanned.AddRange((string[])args[1]);
		}
		public T CallStatic<T>(string method, params object[] args)
		{
			if (m_ClassName == "android.os.Environment" && method == "getExternalStorageDirectory")
				return (T)(object)new AndroidJavaObject("java.io.File") { m_Text = Path.Combine(Application.persistentDataPath, "external") };
			return result<T>();
		}
		public T GetStatic<T>(string field) { return result<T>(); }
		public void Dispose() { }
	}
	public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }
}
