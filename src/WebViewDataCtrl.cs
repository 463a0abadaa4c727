/*
 * Asks the game server, through the inherited POSTAsync, for the address of a web page and hands
 * it to a callback. getUrl maps an integer to a UrlType member and returns the text in its
 * EnumText attribute; that text can be passed to loadAsyc as the key. When the coroutine finishes,
 * the callback receives the server's Url field, with the web type and view flag passed through
 * unchanged. One lazily created instance is shared through Instance.
 */
using System.Collections;
using System.Collections.Generic;
using BR;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CriWare;
using System;
using UnityEngine.Events;

public class WebViewDataCtrl : DataCtrl {

	
	private static readonly string SSGURL = "ss/guwc";

	/// <summary>
	/// URLのタイプ
	/// </summary>
	[FlagsAttribute]
	public enum UrlType{
		[EnumExtension.EnumText("html_aosct")] AOSCT,
		[EnumExtension.EnumText("html_aos")]AOS
	}

	private WebViewDataCtrl(){}

	
	private static WebViewDataCtrl sInstance;

	/// <summary>
	/// xmlなどの外部データ管理クラスのインスタンスを取得
	/// </summary>
	/// <value>The instance.</value>
	public static WebViewDataCtrl Instance{
		get{
			if(sInstance == null){
				sInstance = new WebViewDataCtrl();
			}
			return sInstance;
		}
	}


	/// <summary>
	/// The integer is cast straight to UrlType, so 0 gives AOSCT and 1 gives AOS, and that member's
	/// attribute text is returned.
	/// </summary>
	public string getUrl(int iUrlType){
		
        UrlType aURL = (UrlType)Enum.ToObject(typeof(UrlType), iUrlType);

		return EnumExtension.EnumExtension.GetText(aURL);
	}
		

	/// <summary>
	/// Loads the asyc.
	/// </summary>
	/// <returns>The asyc.</returns>
	public IEnumerator loadAsyc(int iUserId,string iUrl, int iWebType,bool iViewFlag,UnityAction<string,int,bool> iCallback)
	{
		//リクエストのRAWデータ.
		string aData = string.Empty;
		//引数
		Dictionary<string, object> aOpenWith = new Dictionary<string, object> ();
		aOpenWith.Add ("user_id", iUserId);
        aOpenWith.Add("lang", "Japanese");
        aOpenWith.Add("url_key",iUrl);
		
        //Json取得.
        IEnumerator aIterator = POSTAsync(SSGURL, aOpenWith);
        // Yielding the iterator lets the POST finish before Current is read as the response body.
        yield return aIterator;

		//Jsonデータを文字列に変換
		aData = aIterator.Current.ToString ();
	
		//ユーザーデータ取得失敗時の処理.
		if (isReturnedError (aData)) {
			Debug.LogError("User data not returned.");
			yield break;
		}

		Dictionary<string, object> aJson = (Dictionary<string, object>)BR.MiniJSON.Json.Deserialize (aData);
		iCallback.Invoke(aJson["Url"].ToString(),iWebType,iViewFlag);
   }
}
