/*
 * App-wide singleton that applies frame-rate, touch and screen settings at startup, serves server
 * base URLs and forwards analytics events. Base URLs come from the entity stored by
 * registerURLList. Until then each path getter returns a built-in default, and webPath returns an
 * empty string. While enabled, it loads StageInfo, saves it again on disable, and relays logged
 * exceptions to APILogger. The debug fields are read only when isDebugMode is true, which this
 * getter fixes at false.
 */
using UnityEngine;
using BR;
using Firebase.Analytics;
using System;
using System.Diagnostics;

public class AppCtrl : SingletonMonoBehaviour<AppCtrl>
{
	[Header("___Debugs___")]
	[SerializeField] private bool m_IsDebugMode;
	[SerializeField] private bool m_FreeAP;
	[SerializeField] private SystemLanguage m_Language = SystemLanguage.Japanese;
	[SerializeField] private string m_AssetBundleURL = "http://dev.example/assets/";
	[SerializeField] private int m_TargetFrameRate = 30;
	/// <summary>
	/// Null until registerURLList runs. The path getters check it on every read, so registering
	/// switches all of them at once.
	/// </summary>
	static MBaseUrlListVEntity urlList;

	/// <summary>
	/// 環境名
	/// </summary>
	/// <value>The name of the environment.</value>
	public static string environmentName
	{
		get { return "production"; }
	}

	/// <summary>
	/// デバッグモードプロパティ
	/// </summary>
	/// <value><c>true</c> if is debug mode; otherwise, <c>false</c>.</value>
	public static bool isDebugMode
	{
		get
		{
			// Because this is fixed at false, systemLanguage always returns the device language,
			// freeAP always returns false, and initialize always sets 30 fps.
			return false;
		}
	}

	/// <summary>
	/// 端末言語プロパティ
	/// </summary>
	/// <value>端末の言語設定</value>
	public static SystemLanguage systemLanguage
	{
		get
		{
			if(isDebugMode)
			{
				return instance.m_Language;
			}
			else
			{
				return Application.systemLanguage;
			}
		}
	}

	/// <summary>
	/// アクセスポイント解放フラグ
	/// </summary>
	/// <value><c>true</c> if free AP; otherwise, <c>false</c>.</value>
	public static bool freeAP
	{
		get
		{
			if(isDebugMode)
			{
				return instance.m_FreeAP;
			}
			else
			{
				return false;
			}
		}
	}

	/// <summary>
	/// ApiPathプロパティ
	/// </summary>
	/// <value>The API path.</value>
	public static string apiPath
	{
		get
		{
			if (urlList == null)
			{
				return "http://dev.example/api/";
			}
			return urlList.api_path;
		}
	}

	/// <summary>
	/// AssetBundlePathプロパティ
	/// </summary>
	/// <value>The asset bundle path.</value>
	public static string assetBundlePath
	{
		get
		{
			if (urlList == null)
			{
				return "http://dev.example/assets/";
			}
			return urlList.asset_path;
		}
	}

	/// <summary>
	/// WebPathプロパティ
	/// </summary>
	/// <value>The web path.</value>
	public static string webPath
	{
		get
		{
			if (urlList == null)
			{
				return string.Empty;
			}
			return urlList.web_path;
		}
	}

	/// <summary>
	/// EventBannerPathプロパティ
	/// </summary>
	/// <value>The event banner path.</value>
	public static string eventBannerPath
	{
		get
		{
			if (urlList == null)
			{
				return "http://dev.example/eventbanners/";
			}
			return urlList.event_banner_path;
		}
	}

	public static void registerURLList(MBaseUrlListVEntity iURLListEntity)
	{
		urlList = iURLListEntity;
	}

	/// <summary>
	/// The Conditional attribute drops calls to this method from code compiled without
	/// ENV_PRODUCTION. Argument expressions at those call sites are then not evaluated either.
	/// </summary>
	[Conditional("ENV_PRODUCTION")]
	public static void sendAnalyticsLog(string iName, string iParameterName, string iParameterValue = "")
	{
		UnityEngine.Debug.Log ("Send Firebase Log");
		try{
			// A Firebase failure is logged here, so it does not stop the Google Analytics send
			// below.
			FirebaseAnalytics.LogEvent(iName, iParameterName, iParameterValue);
		}catch(Exception e){
			new APILogger().LogError("Exception(FirebaseLog) :" + e.Message);
		}
		// Joins the three values with slashes, so ("stage", "id", "3") becomes "stage/id/3". It
		// runs as a coroutine on the singleton, so an active AppCtrl instance is required.
		instance.StartCoroutine(GoogleAnalyticsSender.LogScreenAsync(string.Join("/", new string[] { iName, iParameterName, iParameterValue })));
	}

	void OnEnable()
	{
		// The subscription is paired with the removal in OnDisable, so a re-enabled object never
		// holds two handlers.
		Application.logMessageReceived += logReciever;
		StageInfo.load();
	}

	void OnDisable()
	{
		Application.logMessageReceived -= logReciever;
		StageInfo.save();
	}

	void logReciever(string condition, string stackTrace, UnityEngine.LogType type)
	{
		// Only LogType.Exception entries are forwarded. Errors, warnings and plain logs are
		// ignored.
		if(type == UnityEngine.LogType.Exception)
		{
			new APILogger().Log(type, condition + " (" + stackTrace + ")");
		}
	}

	protected override void initialize()
	{
		// DontDestroyOnLoad only works on root objects, so a parented AppCtrl is left to its
		// parent's lifetime.
		if (transform.parent == null)
		{
			DontDestroyOnLoad(gameObject);
		}
		if(isDebugMode)
		{
			Application.targetFrameRate = m_TargetFrameRate;
		}else
		{
			Application.targetFrameRate = 30;
		}
		Input.multiTouchEnabled = false;
		Screen.fullScreen = false;
	}
}
