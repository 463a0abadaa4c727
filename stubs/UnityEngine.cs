// Stand-in for the Unity engine (UnityEngine): the members src/ calls. Objects really hold
// components, children and active flags; Engine runs frames (Awake/OnEnable/Start/Update,
// coroutines, Invoke) on a simulated clock; as in Unity, an exception in one of them is logged
// and the frame goes on. Not Unity's code: written from the callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_Destroyed;
		string m_Name = "";
		public virtual string name { get { return m_Name; } set { m_Name = value; } }
		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.m_Destroyed, bn = (object)b == null || b.m_Destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return o is Object u ? this == u : base.Equals(o); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public int GetInstanceID() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object o) { Destroy(o, 0); }
		/// <summary>
		/// Destruction is immediate and t is ignored; Unity waits t seconds and destroys at the end
		/// of the frame.
		/// </summary>
		public static void Destroy(Object o, float t)
		{
			if (o == null) return;
			if (o is GameObject g) g.destroy();
			else if (o is Component c) { c.gameObject.m_Components.Remove(c); Engine.callMessage(c, "OnDestroy"); c.m_Destroyed = true; }
			else o.m_Destroyed = true;
		}
		public static void DestroyImmediate(Object o) { Destroy(o); }
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject g = o is Component c ? c.gameObject : o as GameObject;
			if (g != null) g.transform.root.gameObject.m_KeepOnLoad = true;
		}
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
		/// <summary>
		/// world is ignored, so the copy keeps its local values under the parent; Unity keeps the
		/// world position when it is true.
		/// </summary>
		public static T Instantiate<T>(T original, Transform parent, bool world) where T : Object { return (T)Instantiate((Object)original, parent); }
		/// <summary>
		/// position and rotation are ignored in this stub; Unity places the copy there.
		/// </summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
		public static Object Instantiate(Object original) { return Instantiate(original, null); }
		public static Object Instantiate(Object original, Transform parent)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original is Component c ? c.gameObject : original as GameObject;
			if (src == null) return original;
			GameObject copy = src.clone(parent);
			if (original is Component oc) return copy.GetComponent(oc.GetType());
			return copy;
		}
		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		public static Object FindObjectOfType(Type t) { return FindObjectsOfType(t).FirstOrDefault(); }
		public static Object[] FindObjectsOfType(Type t)
		{
			var list = new List<Object>();
			foreach (var g in Engine.allObjects())
			{
				if (!g.activeInHierarchy) continue;
				if (t.IsInstanceOfType(g)) list.Add(g);
				foreach (var c in g.m_Components) if (t.IsInstanceOfType(c)) list.Add(c);
			}
			return list.ToArray();
		}
	}

	/// <summary>A game object: its components (the first is its transform), tag, layer and active flag.</summary>
	public class GameObject : Object
	{
		internal List<Component> m_Components = new List<Component>();
		internal bool m_KeepOnLoad, m_Asset;
		bool m_Active = true;
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public Transform transform { get; private set; }
		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, null) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			// Every object here gets a RectTransform; Unity gives a plain Transform to objects
			// outside the UI.
			transform = new RectTransform();
			transform.gameObject = this;
			m_Components.Add(transform);
			Engine.s_Roots.Add(this);
			if (components != null) foreach (var t in components) AddComponent(t);
		}
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_Active; } }
		public bool activeInHierarchy { get { return m_Active && !m_Destroyed && !m_Asset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public bool isStatic { get; set; }
		public UnityEngine.SceneManagement.Scene scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene(); } }
		public void SetActive(bool value)
		{
			if (m_Active == value) return;
			bool was = activeInHierarchy;
			m_Active = value;
			bool now = activeInHierarchy;
			if (was != now) Engine.activeChanged(this, now);
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t)
		{
			Component c = (Component)Activator.CreateInstance(t, true);
			c.gameObject = this;
			c.name = name;
			m_Components.Add(c);
			Engine.filler?.Invoke(c);
			if (activeInHierarchy) Engine.awake(c);
			return c;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type t) { return m_Components.FirstOrDefault(c => t.IsInstanceOfType(c)); }
		public Component GetComponent(string t) { return m_Components.FirstOrDefault(c => c.GetType().Name == t); }
		public T[] GetComponents<T>() { return m_Components.OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return transform.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool inactive) { return transform.GetComponentInChildren<T>(inactive); }
		public T[] GetComponentsInChildren<T>() { return transform.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool inactive) { return transform.GetComponentsInChildren<T>(inactive); }
		public T GetComponentInParent<T>() { return transform.GetComponentInParent<T>(); }
		public bool CompareTag(string t) { return tag == t; }
		/// <summary>
		/// The options are ignored, so there is no error when no component has the method, where
		/// Unity logs one under RequireReceiver.
		/// </summary>
		public void SendMessage(string method, object value = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) { foreach (var c in m_Components.ToArray()) Engine.callMessage(c, method, value); }
		public void BroadcastMessage(string method, object value = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) { foreach (var c in GetComponentsInChildren<Component>(true)) Engine.callMessage(c, method, value); }
		/// <summary>
		/// Matches the whole name only; Unity also takes a path such as parent/child.
		/// </summary>
		public static GameObject Find(string name) { return Engine.allObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy); }
		public static GameObject FindGameObjectWithTag(string tag) { return Engine.allObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy); }
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.allObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }

		internal void destroy()
		{
			if (m_Destroyed) return;
			bool was = activeInHierarchy;
			foreach (Transform child in transform.m_Children.ToArray()) child.gameObject.destroy();
			if (was) Engine.activeChanged(this, false);
			foreach (var c in m_Components.ToArray()) { Engine.callMessage(c, "OnDestroy"); c.m_Destroyed = true; }
			m_Destroyed = true;
			transform.SetParent(null);
			Engine.s_Roots.Remove(this);
		}

		internal GameObject clone(Transform parent)
		{
			var map = new Dictionary<object, object>();
			GameObject copy = cloneTree(map, name + "(Clone)");
			foreach (var g in map.Values.OfType<GameObject>())
				foreach (var c in g.m_Components) Engine.remapFields(c, map);
			copy.transform.SetParent(parent, false);
			foreach (var g in map.Values.OfType<GameObject>())
				foreach (var c in g.m_Components) if (!(c is Transform) && g.activeInHierarchy) Engine.awake(c);
			return copy;
		}
		GameObject cloneTree(Dictionary<object, object> map, string copyName)
		{
			var g = new GameObject(copyName);
			map[this] = g;
			g.m_Active = m_Active; g.tag = tag; g.layer = layer;
			map[transform] = g.transform;
			((RectTransform)g.transform).copyFrom(transform);
			foreach (var c in m_Components)
			{
				if (c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = g; n.name = g.name;
				Engine.copyFields(c, n);
				g.m_Components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in transform.m_Children)
			{
				var cc = child.gameObject.cloneTree(map, child.gameObject.name);
				Engine.s_Roots.Remove(cc);
				cc.transform.m_Parent = g.transform;
				g.transform.m_Children.Add(cc.transform);
			}
			return g;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		/// <summary>A component's name is its object's name.</summary>
		public override string name { get { return gameObject != null ? gameObject.name : base.name; } set { if (gameObject != null) gameObject.name = value; else base.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type t) { return gameObject.GetComponent(t); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool inactive) { return GetComponentsInChildren<T>(inactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool inactive)
		{
			var list = new List<T>();
			collect(transform, inactive, list);
			return list.ToArray();
		}
		static void collect<T>(Transform t, bool inactive, List<T> list)
		{
			if (!inactive && !t.gameObject.activeInHierarchy) return;
			list.AddRange(t.gameObject.m_Components.OfType<T>());
			foreach (Transform c in t.m_Children) collect(c, inactive, list);
		}
		public T GetComponentInParent<T>()
		{
			// Inactive objects on the way up are searched too; Unity's default call skips them.
			for (Transform t = transform; t != null; t = t.parent) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
			return default(T);
		}
		public T[] GetComponentsInParent<T>() { var l = new List<T>(); for (Transform t = transform; t != null; t = t.parent) l.AddRange(t.GetComponents<T>()); return l.ToArray(); }
		public bool CompareTag(string t) { return gameObject.tag == t; }
		public void SendMessage(string method, object value = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) { gameObject.SendMessage(method, value); }
		public void BroadcastMessage(string method, object value = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) { gameObject.BroadcastMessage(method, value); }
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (gameObject != null && gameObject.activeInHierarchy && ((Component)this as MonoBehaviour)?.m_Awoken == true)
					Engine.callMessage(this, value ? "OnEnable" : "OnDisable");
			}
		}
		public bool isActiveAndEnabled { get { return m_Enabled && gameObject.activeInHierarchy; } }
	}

	public class Coroutine : YieldInstruction
	{
		internal Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal MonoBehaviour m_Owner;
		internal object m_Current;
		internal bool m_Done;
		internal float m_WaitUntil;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_Started;
		public bool useGUILayout { get; set; }
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.startCoroutine(this, routine); }
		public Coroutine StartCoroutine(string method) { return StartCoroutine((IEnumerator)Engine.findMethod(GetType(), method, true).Invoke(this, null)); }
		public Coroutine StartCoroutine(string method, object value) { return StartCoroutine((IEnumerator)Engine.findMethod(GetType(), method, true).Invoke(this, new[] { value })); }
		public void StopCoroutine(Coroutine c) { if (c != null) c.m_Done = true; }
		public void StopCoroutine(IEnumerator routine) { foreach (var c in Engine.s_Coroutines) if (c.m_Owner == this && c.m_Stack.Contains(routine)) c.m_Done = true; }
		/// <summary>
		/// Stops every coroutine of this behaviour, not only those started under that method name
		/// as in Unity.
		/// </summary>
		public void StopCoroutine(string method) { StopAllCoroutines(); }
		public void StopAllCoroutines() { foreach (var c in Engine.s_Coroutines) if (c.m_Owner == this) c.m_Done = true; }
		public void Invoke(string method, float time) { Engine.s_Invokes.Add(new Engine.Invocation { owner = this, method = method, at = Time.time + time, repeat = -1 }); }
		public void InvokeRepeating(string method, float time, float rate) { Engine.s_Invokes.Add(new Engine.Invocation { owner = this, method = method, at = Time.time + time, repeat = rate }); }
		public void CancelInvoke() { Engine.s_Invokes.RemoveAll(i => i.owner == this); }
		public void CancelInvoke(string method) { Engine.s_Invokes.RemoveAll(i => i.owner == this && i.method == method); }
		public bool IsInvoking(string method) { return Engine.s_Invokes.Any(i => i.owner == this && i.method == method); }
		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction { }
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}
	public sealed class WaitForSeconds : YieldInstruction { internal float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float m_Until;
		public WaitForSecondsRealtime(float time) { m_Until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting { get { return Time.realtimeSinceStartup < m_Until; } }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitUntil : CustomYieldInstruction
	{
		Func<bool> m_Predicate;
		public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting { get { return !m_Predicate(); } }
	}
	public sealed class WaitWhile : CustomYieldInstruction
	{
		Func<bool> m_Predicate;
		public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting { get { return m_Predicate(); } }
	}
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; } = true;
		public float progress { get { return isDone ? 1f : 0f; } }
		public bool allowSceneActivation { get; set; } = true;
	}
	public class ResourceRequest : AsyncOperation { public Object asset { get; internal set; } }

	/// <summary>The host's frame loop: lifecycle messages, coroutines and Invoke on a simulated clock.</summary>
	public static class Engine
	{
		public const float FrameTime = 1f / 30f;
		internal static List<GameObject> s_Roots = new List<GameObject>();
		internal static List<Coroutine> s_Coroutines = new List<Coroutine>();
		internal class Invocation { public MonoBehaviour owner; public string method; public float at, repeat; }
		internal static List<Invocation> s_Invokes = new List<Invocation>();
		/// <summary>Called on each new component: the player fills serialized references here.</summary>
		public static Action<Component> filler;
		public static int frameCount;

		internal static IEnumerable<GameObject> allObjects()
		{
			var list = new List<GameObject>();
			foreach (var r in s_Roots.ToArray()) walk(r.transform, list);
			return list;
		}
		static void walk(Transform t, List<GameObject> list) { list.Add(t.gameObject); foreach (Transform c in t.m_Children.ToArray()) walk(c, list); }
		public static GameObject[] roots { get { return s_Roots.ToArray(); } }
		/// <summary>A prefab: an object outside the scene, which only its copies bring to life.</summary>
		public static GameObject createAsset(string name, params Type[] components)
		{
			var g = new GameObject(name);
			s_Roots.Remove(g);
			g.m_Asset = true;
			foreach (var t in components) g.AddComponent(t);
			return g;
		}

		/// <summary>The method of that name; of overloads, a coroutine's start takes the one that returns an IEnumerator.</summary>
		internal static MethodInfo findMethod(Type t, string name, bool coroutine = false)
		{
			for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(x => x.Name == name)
					.OrderBy(x => coroutine && !typeof(IEnumerator).IsAssignableFrom(x.ReturnType) ? 1 : 0).FirstOrDefault();
				if (m != null) return m;
			}
			return null;
		}
		internal static void callMessage(Component c, string name, object arg = null)
		{
			if (!(c is MonoBehaviour)) return;
			var m = findMethod(c.GetType(), name);
			if (m == null) return;
			var ps = m.GetParameters();
			object r;
			try { r = m.Invoke(c, ps.Length == 0 ? null : new object[] { arg }); }
			catch (TargetInvocationException x) { Debug.LogException(x.InnerException); return; }
			if (r is IEnumerator e) ((MonoBehaviour)c).StartCoroutine(e);
		}
		internal static void awake(Component c)
		{
			var mb = c as MonoBehaviour;
			if (mb == null || mb.m_Awoken) return;
			mb.m_Awoken = true;
			callMessage(c, "Awake");
			if (mb.enabled && mb.gameObject.activeInHierarchy) callMessage(c, "OnEnable");
		}
		internal static void activeChanged(GameObject g, bool active)
		{
			foreach (var c in g.m_Components.ToArray())
			{
				var mb = c as MonoBehaviour;
				if (mb == null) continue;
				if (active) { if (!mb.m_Awoken) awake(mb); else if (mb.enabled) callMessage(mb, "OnEnable"); }
				else if (mb.m_Awoken && mb.enabled) { callMessage(mb, "OnDisable"); stopAll(mb); }
			}
			foreach (Transform child in g.transform.m_Children.ToArray()) if (child.gameObject.activeSelf) activeChanged(child.gameObject, active);
		}
		static void stopAll(MonoBehaviour mb) { foreach (var c in s_Coroutines) if (c.m_Owner == mb) c.m_Done = true; }

		internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { m_Owner = owner };
			co.m_Stack.Push(routine);
			if (!owner.gameObject.activeInHierarchy) { co.m_Done = true; return co; }
			step(co);
			if (!co.m_Done) s_Coroutines.Add(co);
			return co;
		}
		static bool waiting(Coroutine co)
		{
			object cur = co.m_Current;
			if (cur == null) return false;
			if (cur is WaitForSeconds) return Time.time < co.m_WaitUntil;
			if (cur is Coroutine c) return !c.m_Done;
			if (cur is AsyncOperation a) return !a.isDone;
			if (cur is WWW w) return !w.isDone;
			// WaitForEndOfFrame, WaitForFixedUpdate and any other yielded value resume on the next
			// frame here; Unity resumes them at the end of the current frame or after the next
			// physics step.
			return false;
		}
		static void step(Coroutine co)
		{
			while (!co.m_Done)
			{
				if (co.m_Owner.m_Destroyed || co.m_Owner.gameObject == null || !co.m_Owner.gameObject.activeInHierarchy) { co.m_Done = true; return; }
				var top = co.m_Stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception x) { Debug.LogException(x); co.m_Done = true; return; }
				if (!more)
				{
					co.m_Stack.Pop();
					if (co.m_Stack.Count == 0) { co.m_Done = true; return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { co.m_Stack.Push(nested); continue; }
				co.m_Current = y;
				if (y is WaitForSeconds ws) co.m_WaitUntil = Time.time + ws.m_Seconds;
				return;
			}
		}

		/// <summary>Runs one frame: Start for new behaviours, Update, coroutines, Invoke, LateUpdate.</summary>
		public static void runFrame()
		{
			frameCount++;
			Time.advance(FrameTime);
			var active = allObjects().Where(g => g.activeInHierarchy).ToList();
			var behaviours = active.SelectMany(g => g.m_Components.OfType<MonoBehaviour>()).ToList();
			foreach (var mb in behaviours)
				if (!mb.m_Started && mb.m_Awoken && mb.enabled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) { mb.m_Started = true; callMessage(mb, "Start"); }
			foreach (var mb in behaviours)
				if (mb.m_Started && mb.enabled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) callMessage(mb, "Update");
			foreach (var co in s_Coroutines.ToArray())
			{
				if (co.m_Done) continue;
				if (!waiting(co)) step(co);
			}
			s_Coroutines.RemoveAll(c => c.m_Done);
			foreach (var inv in s_Invokes.ToArray())
			{
				if (Time.time < inv.at) continue;
				if (inv.owner.m_Destroyed || !inv.owner.gameObject.activeInHierarchy) { s_Invokes.Remove(inv); continue; }
				if (inv.repeat < 0) s_Invokes.Remove(inv); else inv.at += Math.Max(inv.repeat, FrameTime);
				try { findMethod(inv.owner.GetType(), inv.method)?.Invoke(inv.owner, null); }
				catch (TargetInvocationException x) { Debug.LogException(x.InnerException); }
			}
			foreach (var mb in behaviours)
				if (mb.m_Started && mb.enabled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) callMessage(mb, "LateUpdate");
			foreach (var an in active.SelectMany(g => g.m_Components.OfType<Animator>()).ToList())
				if (an.enabled && !an.m_Destroyed && an.gameObject.activeInHierarchy) an.fireEvents();
		}

		/// <summary>Destroys every object not kept by DontDestroyOnLoad (a scene change).</summary>
		public static void unloadScene()
		{
			foreach (var g in s_Roots.ToArray()) if (!g.m_KeepOnLoad) g.destroy();
		}
		/// <summary>Ends everything: used between runs in one process.</summary>
		public static void reset()
		{
			// An OnDestroy that asks for a singleton makes a new one: it goes too (a few rounds at most).
			for (int i = 0; i < 4 && s_Roots.Count > 0; i++) foreach (var g in s_Roots.ToArray()) g.destroy();
			s_Roots.Clear(); s_Coroutines.Clear(); s_Invokes.Clear();
			frameCount = 0; Time.reset();
		}

		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		internal static IEnumerable<FieldInfo> fields(Type t)
		{
			for (; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(Fields | BindingFlags.DeclaredOnly)) yield return f;
		}
		internal static void copyFields(object from, object to)
		{
			// A copy gets arrays and lists of its own, as Unity's copy of the fields does.
			foreach (var f in fields(from.GetType()))
				if (!f.IsInitOnly)
				{
					// Every instance field is copied into the clone, private and non-serialized
					// ones included; Unity's Instantiate copies only serialized fields.
					object v = f.GetValue(from);
					if (v is Array a) v = a.Clone();
					else if (v is System.Collections.IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(v.GetType(), l);
					f.SetValue(to, v);
				}
		}
		internal static void remapFields(Component c, Dictionary<object, object> map)
		{
			foreach (var f in fields(c.GetType()))
			{
				if (f.IsInitOnly) continue;
				object v = f.GetValue(c);
				if (v != null && map.TryGetValue(v, out object n)) f.SetValue(c, n);
				else if (v is UnityEngine.Events.UnityEventBase ev) f.SetValue(c, ev.copyFor(map));
				else if (v is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
				{
					var copy = (Array)a.Clone();
					for (int i = 0; i < copy.Length; i++) { var e = copy.GetValue(i); if (e != null && map.TryGetValue(e, out object ne)) copy.SetValue(ne, i); }
					f.SetValue(c, copy);
				}
			}
		}
	}
}
