// Stand-ins for the plug-ins src/ uses, which can't be had here: the asset bundle manager (assets
// come from Resources, blank when none), I2.Loc strings, CriWare, AWS push registration, social
// sharing, web view, ad SDKs (an ad reports it was watched), Firebase analytics. Each does the
// plain thing its callers wait for. Written from the callers in src/.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AssetBundles
{
	public abstract class AssetBundleLoadOperation : IEnumerator
	{
		public object Current { get { return null; } }
		public bool MoveNext() { return !IsDone(); }
		public void Reset() { }
		public virtual bool IsDone() { return true; }
	}
	/// <summary>A loaded asset: what Resources gives for the name, else a blank one of the type.</summary>
	public class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
	{
		readonly string m_Name;
		public AssetBundleLoadAssetOperation(string name) { m_Name = name; }
		public T GetAsset<T>() where T : UnityEngine.Object
		{
			T asset = Resources.Load<T>(m_Name);
			if (asset != null || typeof(T) == typeof(TextAsset)) return asset;
			if (typeof(T) == typeof(Sprite)) return Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero) as T;
			if (typeof(T) == typeof(Texture2D)) return new Texture2D(2, 2) as T;
			if (typeof(T) == typeof(AssetBundleManifest) && AssetBundleManager.BaseDownloadingURL != null) return new AssetBundleManifest() as T;
			if (typeof(T) == typeof(GameObject)) return Engine.createAsset(m_Name) as T;
			T blank = (T)Activator.CreateInstance(typeof(T), true);
			blank.name = m_Name;
			return blank;
		}
	}
	public static class AssetBundleManager
	{
		public static string BaseDownloadingURL { get; set; }
		public static void SetSourceAssetBundleURL(string url) { BaseDownloadingURL = url; }
		public static AssetBundleLoadAssetOperation Initialize() { return new AssetBundleLoadAssetOperation("AssetBundleManifest"); }
		public static AssetBundleLoadAssetOperation LoadAssetAsync<T>(string name) where T : UnityEngine.Object { return new AssetBundleLoadAssetOperation(name); }
		public static AssetBundleLoadAssetOperation LoadAssetAsync(string bundle, string name, Type t) { return new AssetBundleLoadAssetOperation(name); }
		public static void ClearLoadedAssetBundles() { }
	}
}

namespace I2.Loc { public static class LocalizationManager { public static string CurrentLanguage = "Japanese"; } }

/// <summary>I2 Localization stand-in: a localized text: its term stands for itself, as there are no translation tables.</summary>
[Serializable]
public class LocalizedString
{
	public string mTerm = "";
	public string getValue() { return mTerm; }
	public override string ToString() { return mTerm; }
	public static implicit operator string(LocalizedString s) { return s?.mTerm; }
	public static implicit operator LocalizedString(string term) { return new LocalizedString { mTerm = term }; }
}

namespace CriWare
{
	public class CriWareInitializer : MonoBehaviour { }
}

namespace AWSSDK.Examples
{
	/// <summary>Push registration: there is no push service here, so the device's token is made from its
	/// identifier; it is registered with the game server, whose return code is reported.</summary>
	public class SNSExample : MonoBehaviour
	{
		public event Action<int> onFCMFinish;
		public void RegisterDevice()
		{
			StartCoroutine(MobilePushDataCtrl.Instance.saveAsync(new UserDataCtrl().getUser().user_id, Application.systemLanguage.ToString(), "push-" + SystemInfo.deviceUniqueIdentifier, cd => onFCMFinish?.Invoke(cd)));
		}
	}
}

namespace SWorker
{
public enum SocialWorkerResult { Success, NotAvailable, Error }
/// <summary>Mail and social sharing: each request reports it was done.</summary>
public static class SocialWorker
{
	public static string lastShared;
	public static void PostMail(string[] to, string[] cc, string[] bcc, string subject, string message, string imagePath, Action<SocialWorkerResult> onResult)
	{
		lastShared = subject + "\n" + message;
		Debug.Log("SocialWorker.PostMail: " + subject);
		onResult?.Invoke(SocialWorkerResult.Success);
	}
	public static void CreateChooser(string message, string imagePath, Action<SocialWorkerResult> onResult)
	{
		lastShared = message;
		Debug.Log("SocialWorker.CreateChooser: " + message);
		onResult?.Invoke(SocialWorkerResult.Success);
	}
}
}

/// <summary>Web view: the page is not shown, the address it would load is logged.</summary>
public class WebViewObject : MonoBehaviour
{
	public string url;
	public bool visibility;
	public void Init(Action<string> cb, bool transparent, string ua, Action<string> err, Action<string> ld, bool enableWKWebView) { }
	public void LoadURL(string u) { url = u; Debug.Log("WebView: " + u); }
	public void SetMargins(int left, int top, int right, int bottom) { }
	public void SetVisibility(bool v) { visibility = v; }
	public void EvaluateJS(string js) { }
}

/// <summary>Banner ads: shown and hidden flags only.</summary>
public class AdfurikunUtility : MonoBehaviour
{
	public bool bannerShown;
	public void showBannerAd() { bannerShown = true; }
	public void hideBannerAd() { bannerShown = false; }
}
/// <summary>Movie ads: playing reports start, finish and close to the source object's callback.</summary>
public class AdfurikunMovieUtility : MonoBehaviour
{
	public enum ADF_MovieStatus { NOT_PREPARED, PREPARE_SUCCESS, START_PLAYING, FINISHED_PLAYING, FAILED_PLAYING, AD_CLOSE }
	protected GameObject m_Source;
	protected void play(string callback)
	{
		foreach (var s in new[] { ADF_MovieStatus.START_PLAYING, ADF_MovieStatus.FINISHED_PLAYING, ADF_MovieStatus.AD_CLOSE })
			m_Source?.SendMessage(callback, new ArrayList { (int)s, "", "" });
	}
}
public class AdfurikunMovieRewardUtility : AdfurikunMovieUtility
{
	public void setMovieRewardSrcObject(GameObject g) { m_Source = g; }
	public bool isPreparedMovieReward() { return true; }
	public void playMovieReward() { play("MovieRewardCallback"); }
}
public class AdfurikunMovieInterstitialUtility : AdfurikunMovieUtility
{
	public void setMovieInterstitialSrcObject(GameObject g) { m_Source = g; }
	public bool isPreparedMovieInterstitial() { return true; }
	public void playMovieInterstitial() { play("MovieInterstitialCallback"); }
}
/// <summary>Unity Ads: an ad shown reports it finished.</summary>
public class UnityAdsUtility : MonoBehaviour
{
	public bool isPreparedUnityAds() { return true; }
	public void ShowAd(Action onFinished, Action onFailed, Action onSkipped) { onFinished?.Invoke(); }
}

/// <summary>Frame-rate display for debugging: nothing to draw here.</summary>
public class GUIDebugFpsViewer : MonoBehaviour { public bool showFps; }

namespace cakeslice
{
	/// <summary>The outline plug-in's camera effect: keeps the outlines (cakeslice.Outline, in src/) registered
	/// with it; nothing is drawn here.</summary>
	public class OutlineEffect : MonoBehaviour
	{
		public readonly List<MonoBehaviour> outlines = new List<MonoBehaviour>();
		public void AddOutline(MonoBehaviour outline) { if (!outlines.Contains(outline)) outlines.Add(outline); }
		public void RemoveOutline(MonoBehaviour outline) { outlines.Remove(outline); }
	}
}

namespace Firebase.Analytics
{
	/// <summary>Analytics events: written to the log.</summary>
	public static class FirebaseAnalytics
	{
		public static void LogEvent(string name, string parameter, string value) { Debug.Log("Analytics: " + name + " " + parameter + "=" + value); }
		public static void LogEvent(string name) { Debug.Log("Analytics: " + name); }
	}
}
namespace Firebase
{
	public class FirebaseApp { }
}

namespace TMPro { public class TextMeshProUGUI : UnityEngine.UI.Text { } }
namespace DG.Tweening { public static class DOTween { } }
namespace UnityEngine.XR.iOS { public class UnityARSessionNativeInterface { } }
namespace KgtAPIStaticVal { public static class ApiStaticVal { } }
namespace Research.Application { public static class Research { } }
namespace CarlosLlosent.RadarChart { public class RadarChart : MonoBehaviour { } }
namespace BR.StateMachine { public class StateMachine { } }
namespace BR.StateMachine.ObjectState { public class ObjectState { } }
namespace BR.StateMachine.InputState { public class InputState { } }
namespace BR.LibServer { public static class LibServer { } }
