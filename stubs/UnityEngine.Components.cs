// Stand-in for the Unity engine's built-in components (Camera, Canvas, CanvasGroup, renderers,
// Animator, Animation, ParticleSystem, colliders) and scene management. There is no renderer:
// these keep the state their callers set and read back. Written from the callers in src/.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
	public class Camera : Behaviour
	{
		/// <summary>
		/// When no camera is tagged MainCamera, this stub falls back to any camera it finds, unlike
		/// Unity, which returns null.
		/// </summary>
		public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera") ?? Object.FindObjectOfType<Camera>(); } }
		public float fieldOfView { get; set; } = 60;
		public float orthographicSize { get; set; } = 5;
		public bool orthographic { get; set; }
		public float depth { get; set; }
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; }
		public CameraClearFlags clearFlags { get; set; }
		public RenderTexture targetTexture { get; set; }
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000;
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		public void Render() { }
		/// <summary>
		/// These conversions return the point unchanged, unlike Unity, which projects it through
		/// the camera: (5, 2, 10) comes back as (5, 2, 10).
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 p) { return p; }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
		public Vector3 WorldToViewportPoint(Vector3 p) { return p; }
		/// <summary>The enabled cameras in the scene.</summary>
		public static Camera[] allCameras { get { return Object.FindObjectsOfType<Camera>().Where(c => c.isActiveAndEnabled).ToArray(); } }
		public Vector3 ViewportToWorldPoint(Vector3 p) { return p; }
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(p, Vector3.forward); }
	}
	public struct Ray { public Vector3 origin, direction; public Ray(Vector3 o, Vector3 d) { origin = o; direction = d; } }
	public struct RaycastHit { public Collider collider { get; set; } public Transform transform { get { return collider?.transform; } } public Vector3 point { get; set; } }
	/// <summary>
	/// Raycasts always miss here and give false with an empty hit, unlike Unity, which tests the
	/// scene's colliders along the ray.
	/// </summary>
	public static class Physics { public static bool Raycast(Ray r, out RaycastHit hit) { hit = default(RaycastHit); return false; } public static bool Raycast(Ray r, out RaycastHit hit, float d) { return Raycast(r, out hit); } }

	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
	public class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }
		public Camera worldCamera { get; set; }
		public int sortingOrder { get; set; }
		public bool overrideSorting { get; set; }
		public float planeDistance { get; set; } = 100;
		public float scaleFactor { get; set; } = 1;
		public string sortingLayerName { get; set; }
		public static void ForceUpdateCanvases() { }
	}
	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
		public bool ignoreParentGroups { get; set; }
	}
	public class CanvasRenderer : Component { public void SetAlpha(float a) { } public void SetColor(Color c) { } }

	public class Renderer : Component
	{
		Material m_Material = new Material();
		public bool enabled { get; set; } = true;
		public Material material { get { return m_Material; } set { m_Material = value; } }
		public Material sharedMaterial { get { return m_Material; } set { m_Material = value; } }
		/// <summary>
		/// Only one material is kept: the getter gives a one-element array and the setter keeps
		/// just the first, unlike Unity, which holds one per sub-mesh.
		/// </summary>
		public Material[] materials { get { return new[] { m_Material }; } set { if (value != null && value.Length > 0) m_Material = value[0]; } }
		public Material[] sharedMaterials { get { return materials; } set { materials = value; } }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; }
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.one); } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh { get; set; } }
	public class SpriteRenderer : Renderer { public Sprite sprite { get; set; } public Color color { get; set; } = Color.white; public bool flipX { get; set; } }
	public class LineRenderer : Renderer { }
	public class TrailRenderer : Renderer { }
	public class MeshFilter : Component { public Mesh mesh { get; set; } public Mesh sharedMesh { get; set; } }

	public class Collider : Component { public bool enabled { get; set; } = true; public bool isTrigger { get; set; } }
	public class BoxCollider : Collider { public Vector3 size { get; set; } public Vector3 center { get; set; } }
	public class SphereCollider : Collider { public float radius { get; set; } public Vector3 center { get; set; } }
	public class CapsuleCollider : Collider { }
	public class MeshCollider : Collider { }
	public class Collider2D : Component { public bool enabled { get; set; } = true; }
	public class BoxCollider2D : Collider2D { }
	public class Collision { public GameObject gameObject { get; set; } public Collider collider { get; set; } public Transform transform { get { return gameObject?.transform; } } }
	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public float mass { get; set; } = 1;
		/// <summary>
		/// Velocity changes at once by force over mass, whatever the mode, unlike Unity, which
		/// applies the force at the next physics step and scales it by the mode.
		/// </summary>
		public void AddForce(Vector3 f) { velocity += f / mass; }
		public void AddForce(Vector3 f, ForceMode m) { velocity += f / mass; }
		public void MovePosition(Vector3 p) { transform.position = p; }
	}
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
	public class Light : Behaviour { public Color color { get; set; } public float intensity { get; set; } = 1; }
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip c) { }
	}

	public struct AnimatorStateInfo
	{
		internal int m_Hash;
		internal float m_Time, m_Length;
		public float normalizedTime { get { return m_Length <= 0 ? 1 : m_Time / m_Length; } }
		public float length { get { return m_Length; } }
		public int shortNameHash { get { return m_Hash; } }
		public int fullPathHash { get { return m_Hash; } }
		public int nameHash { get { return m_Hash; } }
		public bool IsName(string n) { return Animator.StringToHash(n) == m_Hash || Animator.StringToHash(n.Substring(n.LastIndexOf('.') + 1)) == m_Hash; }
		public bool IsTag(string t) { return false; }
	}
	public struct AnimatorClipInfo { public AnimationClip clip { get; set; } public float weight { get; set; } }
	public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }
	public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }
	/// <summary>Keeps parameters and the state last played; a state lasts one second of frames.</summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<int, object> m_Params = new Dictionary<int, object>();
		int m_State, m_Next;
		float m_Start;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public Avatar avatar { get; set; }
		public float speed { get; set; } = 1;
		public bool applyRootMotion { get; set; }
		public AnimatorCullingMode cullingMode { get; set; }
		public AnimatorUpdateMode updateMode { get; set; }
		public bool isInitialized { get { return true; } }
		/// <summary>
		/// This is its own hash, not Unity's, so the numbers match only other hashes made by this
		/// stub: "a" gives 17 × 31 + 97 = 624.
		/// </summary>
		public static int StringToHash(string n) { unchecked { int h = 17; foreach (char c in n ?? "") h = h * 31 + c; return h; } }
		public void SetTrigger(string n) { m_Params[StringToHash(n)] = true; }
		public void SetTrigger(int id) { m_Params[id] = true; }
		public void ResetTrigger(string n) { m_Params.Remove(StringToHash(n)); }
		public void SetBool(string n, bool v) { m_Params[StringToHash(n)] = v; }
		public void SetBool(int id, bool v) { m_Params[id] = v; }
		public bool GetBool(string n) { return m_Params.TryGetValue(StringToHash(n), out object v) && (bool)v; }
		public void SetInteger(string n, int v) { m_Params[StringToHash(n)] = v; }
		public void SetInteger(int id, int v) { m_Params[id] = v; }
		public int GetInteger(string n) { return m_Params.TryGetValue(StringToHash(n), out object v) ? (int)v : 0; }
		public void SetFloat(string n, float v) { m_Params[StringToHash(n)] = v; }
		public void SetFloat(int id, float v) { m_Params[id] = v; }
		public float GetFloat(string n) { return m_Params.TryGetValue(StringToHash(n), out object v) ? (float)v : 0; }
		public void Play(string n) { Play(n, -1, 0); }
		public void Play(string n, int layer) { Play(n, layer, 0); }
		/// <summary>The method the clip of a state calls on its object at its end, by state name (the player sets them).</summary>
		public static Dictionary<string, string> clipEvents = new Dictionary<string, string>();
		/// <summary>The state a state goes on to at its end, by state name (the player sets them); without one the animator stops there.</summary>
		public static Dictionary<string, string> nextStates = new Dictionary<string, string>();
		public void Play(string n, int layer, float t)
		{
			n = n.Substring(n.LastIndexOf('.') + 1);
			m_State = StringToHash(n); m_Start = Time.time - t;
			m_Next = nextStates.TryGetValue(n, out string next) ? StringToHash(next) : 0;
			if (!clipEvents.TryGetValue(n, out string method)) return;
			// That state's clip plays from now, with its event.
			var clip = new AnimationClip { name = n };
			clip.AddEvent(new AnimationEvent { functionName = method, time = clip.length });
			runtimeAnimatorController = new RuntimeAnimatorController { name = n, animationClips = new[] { clip } };
			m_EventsFrom = Time.time - t; m_Fired = new HashSet<AnimationEvent>();
		}
		public void Play(int hash) { m_State = hash; m_Start = Time.time; m_Next = 0; }
		public void Play(int hash, int layer, float t) { m_State = hash; m_Start = Time.time - t; m_Next = 0; }
		/// <summary>
		/// Cross-fades jump straight to the state and ignore the duration, and IsInTransition is
		/// always false, unlike Unity, which blends over the given time.
		/// </summary>
		public void CrossFade(string n, float d) { Play(n); }
		public void CrossFadeInFixedTime(string n, float d) { Play(n); }
		public void Rebind() { }
		public void Update(float dt) { }
		/// <summary>The state played, for its second; then the state it goes on to, or none when it has ended.</summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { float t = (Time.time - m_Start) * speed; return new AnimatorStateInfo { m_Hash = t < 1 ? m_State : m_Next, m_Time = t, m_Length = 1 }; }
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layer) { return GetCurrentAnimatorStateInfo(layer); }
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layer) { return new AnimatorClipInfo[0]; }
		public bool IsInTransition(int layer) { return false; }
		public int GetLayerIndex(string n) { return 0; }
		public void SetLayerWeight(int l, float w) { }
		float m_EventsFrom = -1;
		HashSet<AnimationEvent> m_Fired;
		/// <summary>Each frame while active: the events of its controller's clips whose time has come since it began playing are sent to its object.</summary>
		internal void fireEvents()
		{
			if (runtimeAnimatorController == null) return;
			if (m_EventsFrom < 0) { m_EventsFrom = Time.time; m_Fired = new HashSet<AnimationEvent>(); }
			foreach (var clip in runtimeAnimatorController.animationClips)
				foreach (var e in clip.events)
					if ((Time.time - m_EventsFrom) * speed >= e.time && m_Fired.Add(e)) gameObject.SendMessage(e.functionName, string.IsNullOrEmpty(e.stringParameter) ? null : e.stringParameter);
		}
	}

	public enum WrapMode { Default, Once, Loop = 2, PingPong = 4, ClampForever = 8 }
	public class AnimationState { public string name { get; set; } public float speed { get; set; } = 1; public float time { get; set; } public float normalizedTime { get; set; } public float length { get; set; } = 1; public WrapMode wrapMode { get; set; } public AnimationClip clip { get; set; } }
	/// <summary>Legacy animation: Play marks a clip playing for its length in frames.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
		float m_End = -1;
		public AnimationClip clip { get; set; }
		public WrapMode wrapMode { get; set; }
		public bool playAutomatically { get; set; } = true;
		public bool isPlaying { get { return Time.time < m_End; } }
		public AnimationState this[string n] { get { if (!m_States.TryGetValue(n, out var s)) m_States[n] = s = new AnimationState { name = n }; return s; } }
		public bool Play() { return Play(clip != null ? clip.name : ""); }
		/// <summary>
		/// Any name plays and true is returned, with the state made if it is missing; it lasts its
		/// length (1 unless set), not a clip's, while Unity returns false for a name with no clip.
		/// </summary>
		public bool Play(string n) { m_End = Time.time + this[n].length; return true; }
		public bool Play(PlayMode m) { return Play(); }
		public void CrossFade(string n) { Play(n); }
		public AnimationState PlayQueued(string n) { Play(n); return this[n]; }
		public void Stop() { m_End = -1; }
		public void Stop(string n) { m_End = -1; }
		public bool IsPlaying(string n) { return isPlaying; }
		public void AddClip(AnimationClip c, string n) { this[n].clip = c; }
		public void Sample() { }
		public int GetClipCount() { return m_States.Count; }
		public IEnumerator GetEnumerator() { return m_States.Values.GetEnumerator(); }
	}
	public enum PlayMode { StopSameLayer, StopAll }

	public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
	/// <summary>Particles are not drawn: play/stop flags and a duration in simulated time.</summary>
	public class ParticleSystem : Component
	{
		float m_End = -1;
		bool m_Paused;
		public struct MainModule
		{
			internal ParticleSystem m_System;
			public float duration { get { return m_System.m_Duration; } set { m_System.m_Duration = value; } }
			public bool loop { get { return m_System.m_Loop; } set { m_System.m_Loop = value; } }
			public float simulationSpeed { get; set; }
			public MinMaxCurve startLifetime { get; set; }
			public MinMaxGradient startColor { get; set; }
			public MinMaxCurve startSize { get; set; }
			public bool playOnAwake { get; set; }
		}
		public struct EmissionModule { public bool enabled { get; set; } public MinMaxCurve rateOverTime { get; set; } }
		public struct MinMaxCurve { public float constant; public MinMaxCurve(float c) { constant = c; } public static implicit operator MinMaxCurve(float c) { return new MinMaxCurve(c); } }
		public struct MinMaxGradient { public Color color; public MinMaxGradient(Color c) { color = c; } public static implicit operator MinMaxGradient(Color c) { return new MinMaxGradient(c); } }
		internal float m_Duration = 1;
		internal bool m_Loop;
		public MainModule main { get { return new MainModule { m_System = this }; } }
		public EmissionModule emission { get { return new EmissionModule(); } }
		public float duration { get { return m_Duration; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public float time { get; set; }
		public int particleCount { get { return isPlaying ? 1 : 0; } }
		public bool isPlaying { get { return !m_Paused && (m_Loop ? m_End >= 0 : Time.time < m_End); } }
		public bool isStopped { get { return !isPlaying && !m_Paused; } }
		public bool isPaused { get { return m_Paused; } }
		public bool IsAlive() { return isPlaying; }
		public bool IsAlive(bool children) { return isPlaying; }
		public void Play() { m_Paused = false; m_End = Time.time + m_Duration; }
		public void Play(bool children) { Play(); }
		public void Stop() { m_End = -1; m_Paused = false; }
		public void Stop(bool children) { Stop(); }
		public void Stop(bool children, ParticleSystemStopBehavior b) { Stop(); }
		public void Pause() { m_Paused = true; }
		public void Clear() { }
		public void Clear(bool children) { }
		public void Simulate(float t) { }
		public void Emit(int count) { }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
		public bool isLoaded { get { return true; } }
		public bool IsValid() { return name != null; }
		public GameObject[] GetRootGameObjects() { return Engine.roots; }
	}
	public enum LoadSceneMode { Single, Additive }
	/// <summary>Scenes are not written: the player registers how a scene is built (loader).</summary>
	public static class SceneManager
	{
		static Scene s_Active = new Scene { name = "", buildIndex = 0 };
		public static Action<string> loader;
		public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static int sceneCountInBuildSettings { get; set; } = 1;
		public static Scene GetActiveScene() { return s_Active; }
		public static void SetActiveSceneName(string name, int index = 0) { s_Active = new Scene { name = name, buildIndex = index }; }
		public static void LoadScene(string name) { LoadScene(name, LoadSceneMode.Single); }
		/// <summary>
		/// The load runs at once, so sceneLoaded fires before this returns, unlike Unity, which
		/// finishes LoadScene in the next frame.
		/// </summary>
		public static void LoadScene(string name, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single) Engine.unloadScene();
			SetActiveSceneName(name);
			loader?.Invoke(name);
			sceneLoaded?.Invoke(s_Active, mode);
		}
		/// <summary>
		/// The index is turned into a name, so 2 loads a scene named "2", unlike Unity, which loads
		/// the scene at that build index.
		/// </summary>
		public static void LoadScene(int index) { LoadScene(index.ToString()); }
		public static AsyncOperation LoadSceneAsync(string name) { LoadScene(name); return new AsyncOperation(); }
		public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode) { LoadScene(name, mode); return new AsyncOperation(); }
		public static AsyncOperation UnloadSceneAsync(string name) { return new AsyncOperation(); }
	}
}
