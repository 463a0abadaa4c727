// Stand-in for the maker's BR framework (not to be had): SingletonMonoBehaviour, the inspector's
// ButtonAttribute, EnumCtrl, PlayerPrefsManagement (SaveData really persists through PlayerPrefs),
// SoundManagement, Inputs, Easing and RichString (BR.StateMachine's and BR.LibServer's empty
// classes are in Plugins.cs). Written from the callers in src/, only the members they use.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BR
{
	/// <summary>One instance per type: the one in the scene, else a new object made for it.</summary>
	public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
	{
		static T s_Instance;
		public static T instance { get { return GetInstance(); } }
		public static T Instance { get { return GetInstance(); } }
		public static T GetInstance()
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType<T>();
				if (s_Instance == null) s_Instance = new GameObject(typeof(T).Name).AddComponent<T>();
			}
			return s_Instance;
		}
		bool m_Initialized;
		protected virtual void Awake()
		{
			if (s_Instance != null && s_Instance != this) return;
			s_Instance = (T)(MonoBehaviour)this;
			if (!m_Initialized) { m_Initialized = true; initialize(); }
		}
		protected virtual void initialize() { }
	}

	/// <summary>Inspector button that calls a method by name; it does nothing at run time.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class ButtonAttribute : PropertyAttribute
	{
		public string function, name;
		public ButtonAttribute(string function, string name) { this.function = function; this.name = name; }
	}

	/// <summary>Wraps a string in a rich-text colour tag.</summary>
	public static class RichString
	{
		public static string ColorString(this string s, Color c)
		{
			Color32 k = c;
			return string.Format("<color=#{0:x2}{1:x2}{2:x2}>{3}</color>", k.r, k.g, k.b, s);
		}
	}
}

namespace UnityEngine
{
	public class PropertyAttribute : Attribute { }
}

namespace BR.PlayerPrefsManagement
{
	public interface ISaveLoad
	{
		void load(SaveData saveData);
		void save(SaveData saveData);
	}

	/// <summary>Values by prefix and key, kept as JSON in PlayerPrefs and written to its file.</summary>
	public class SaveData : SingletonMonoBehaviour<SaveData>
	{
		readonly Dictionary<string, ISaveLoad> m_Registers = new Dictionary<string, ISaveLoad>();
		static string key(string prefix, string key) { return prefix + "/" + key; }
		public void set<T>(string prefix, string name, T value)
		{
			PlayerPrefs.SetString(key(prefix, name), MiniJSON.Json.Serialize(value));
			PlayerPrefs.Save();
		}
		public T get<T>(string prefix, string name, T defaultValue)
		{
			string k = key(prefix, name);
			if (!PlayerPrefs.HasKey(k)) return defaultValue;
			object v = MiniJSON.Json.Deserialize(PlayerPrefs.GetString(k));
			if (v == null) return defaultValue;
			return (T)Convert.ChangeType(v, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
		}
		public bool get(string prefix, string name) { return get(prefix, name, false); }
		public bool has(string prefix, string name) { return PlayerPrefs.HasKey(key(prefix, name)); }
		public void remove(string prefix, string name) { PlayerPrefs.DeleteKey(key(prefix, name)); PlayerPrefs.Save(); }
		public void addRegister(string name, ISaveLoad target) { m_Registers[name] = target; }
		public void unregister(string name) { m_Registers.Remove(name); }
		public void save() { foreach (var r in m_Registers.Values) r.save(this); PlayerPrefs.Save(); }
		public void load() { foreach (var r in m_Registers.Values) r.load(this); }
	}
}

namespace BR.SoundManagement
{
	/// <summary>Sound is not played here: volumes and the current BGM are kept and logged.</summary>
	public class SoundManager : SingletonMonoBehaviour<SoundManager>
	{
		public float bgmVolume = 1, seVolume = 1, jingleVolume = 1, voiceVolume = 1;
		public string currentBGM;
		public void setBGMVolume(float v) { bgmVolume = v; }
		public void setSEVolume(float v) { seVolume = v; }
		public void setJingleVolume(float v) { jingleVolume = v; }
		public void setVoiceVolume(float v) { voiceVolume = v; }
		public void playBGM(string path) { currentBGM = path; }
		public void playBGM(AudioClip clip) { currentBGM = clip?.name; }
		public void stopBGM() { currentBGM = null; }
		public void playSE(string path) { }
		public void playSE(AudioClip clip) { }
		public void playJingle(string path) { }
		public void playJingle(AudioClip clip) { }
		public void playVoice(AudioClip clip) { }
		public void playVoice(string path) { }
		public void stopVoice() { }
		public void stopSE() { }
	}
}

namespace BR.Inputs
{
	/// <summary>Touch input: there is no touch screen, so no touch is ever down.</summary>
	public class TouchManager : SingletonMonoBehaviour<TouchManager>
	{
		bool m_Active = true;
		public void SetActive(bool active) { m_Active = active; }
		public bool isActive { get { return m_Active; } }
		public int touchCount { get { return 0; } }
		/// <summary>Fingers down now (none while inactive).</summary>
		public int TouchCount() { return m_Active ? Input.touchCount : 0; }
		/// <summary>Screen position of finger i; zero when it isn't down.</summary>
		public Vector2 TouchPosition(int i = 0) { return i < TouchCount() ? Input.GetTouch(i).position : Vector2.zero; }
		/// <summary>How far the first finger moved this frame; zero when none is down.</summary>
		public Vector2 DeltaMovement() { return TouchCount() > 0 ? Input.GetTouch(0).deltaPosition : Vector2.zero; }
		/// <summary>Whether the first finger's ray from the camera hits the target or one of its children.</summary>
		public bool IsTouched(Transform target, Camera cam)
		{
			if (TouchCount() == 0 || target == null || cam == null) return false;
			RaycastHit hit;
			return Physics.Raycast(cam.ScreenPointToRay(TouchPosition()), out hit) && hit.transform != null && hit.transform.IsChildOf(target);
		}
	}
}

namespace BR.Easing
{
	public static class Easing
	{
		/// <summary>Robert Penner's easing: t time so far, d duration, from b changing by c.</summary>
		public static float OutQuart(float t, float d, float b, float c) { t = Mathf.Clamp(t / d, 0, 1) - 1; return -(c - b) * (t * t * t * t - 1) + b; }
		public static float OutQuad(float t, float d, float b, float c) { t = Mathf.Clamp(t / d, 0, 1); return -(c - b) * t * (t - 2) + b; }
	}
}

/// <summary>BR framework stand-in: the base of controllers that hold an enum-like index.</summary>
public class EnumCtrl : UnityEngine.MonoBehaviour { }
