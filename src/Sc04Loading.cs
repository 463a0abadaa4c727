/*
 * Runs the loading scene: it loads the popup prefab, clears loaded asset bundles, fetches the
 * manifest and downloads the avatar image bundle without a meter. A separate coroutine then
 * downloads every manifest bundle whose hash differs from the one saved in PlayerPrefs, loads the
 * language bundles, waits a second and logs in. A bundle's hash is stored under its name only
 * after its download finishes, so timed-out bundles are requested again on the next run. The login
 * callback either moves to the home scene or, for a nonzero code, opens one error popup whose OK
 * button returns to the splash scene.
 */
#define ENV_PRODUCTION
//---------------------------------------------------------------------
// using文+名前空間
//---------------------------------------------------------------------
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using BR;

/// <summary>
/// Loading画面のクラス
/// </summary>
public class Sc04Loading : SceneBase
{
    private const string  AVTCODE       = "AVT0000";
    private GameObject   m_ResDetail;
    /// <summary>
    /// The error popup currently shown; createAPIResultPopup destroys the previous instance before
    /// making a new one.
    /// </summary>
    private CommonDGPopupCtrl m_ResPopup;

	public Sc04Loading()
	{
	}

    /// <summary>
    /// Resolved from the shared UI on every access rather than cached.
    /// </summary>
    private PopupCtrl  m_popupCtrl
    {
        get {
            return SceneCtrl.GetInstance()._sharedUI._popupCtrl;
        }
    }

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
		setDirty();
	}

	// 初期化処理
	protected override IEnumerator onInitialize (){
		
		// Loaded before any download so createAPIResultPopup can instantiate it when the login
		// callback fires.
		ResourceRequest request = Resources.LoadAsync<GameObject> (ResourcePath.popup._commonSubTitleDG);
		yield return request;
		m_ResDetail = request.asset as GameObject;

		AssetBundles.AssetBundleManager.ClearLoadedAssetBundles ();

		//アセットバンドルマニフェスト取得
		yield return SceneCtrl.GetInstance().initializeAssetBundlesAsync();
		
		//アセットバンドル(Androidのみ)ダウンロード
		yield return downloadFirstAssetsAsync ();
		
		//ゲームの中へ移行
		this.StartCoroutine(this.NextToHome());
	}
	
	// 終了処理
	protected override IEnumerator onTerminate (){
		return base.onTerminate();
	}
	
	//ローディング画面
	IEnumerator loading()
	{
		int count = 0;
		int maxCount = 50;

		float check_time = Time.realtimeSinceStartup;
		while(check_time < 10.0f) {
			check_time = Time.realtimeSinceStartup - check_time;
			//ダウンロードメーターを表示
			SceneCtrl.GetInstance().showDownloading(check_time, count, maxCount);
			yield return 0;
			count++;
		}		
	}

	//最初に必要なアセットバンドルのダウンロード(Androidのみ)
	IEnumerator downloadFirstAssetsAsync ()
	{
		// Only the avatar images root, lower-cased before the manifest lookup, is fetched here;
		// true hides the meter and skips the language loading at the end.
		string[] firstAssets = { ResourcePath.avatar._avatarImagesRoot.ToLower() };
		yield return downloadAsync (firstAssets, true);
	}

	//アセットバンドルのダウンロード
	IEnumerator downloadAsync()
	{
		//アセットバンドルマニフェスト取得
		if( SceneCtrl.GetInstance()._assetBundleManifest == null ){
			yield return SceneCtrl.GetInstance().initializeAssetBundlesAsync();
		}
		
		//マニフェストからアセットバンドルリスト取得
		AssetBundleManifest manifest = SceneCtrl.GetInstance()._assetBundleManifest;

		// False shows the meter and, once every bundle is processed, loads the language bundles
		// and hides the meter.
		yield return downloadAsync (manifest.GetAllAssetBundles (), false);
	}

	//アセットバンドルのダウンロード
	IEnumerator downloadAsync( string[] iAssetBundles, bool iIsFirstAssests)
	{
		//アセットバンドルマニフェスト取得
		if( SceneCtrl.GetInstance()._assetBundleManifest == null ){
			yield return SceneCtrl.GetInstance().initializeAssetBundlesAsync();
		}
		
        // Maps bundle name to the manifest hash to fetch; a name already saved in PlayerPrefs with
        // that same hash is left out.
        Dictionary< string, Hash128 > requestList = new Dictionary<string, Hash128>();

		//マニフェストからアセットバンドルリスト取得
		AssetBundleManifest manifest = SceneCtrl.GetInstance()._assetBundleManifest;


		foreach( string item in iAssetBundles ){
			Hash128 newHash = manifest.GetAssetBundleHash( item );

			//すでにダウンロード済みディレクトリ存在
			if (!PlayerPrefs.HasKey (item) || !PlayerPrefs.GetString (item).Equals (newHash.ToString())) {
				//言語アセットバンドルの場合自分の言語のみDL。日本語でもダメ
				if (item.Split ('/') [0].Equals ("Languages", StringComparison.OrdinalIgnoreCase)) {
					// A bundle under Languages/ is kept only when its second path segment equals
					// the system language name, case aside, e.g. languages/english/... is fetched
					// only when systemLanguage is English.
					if (!item.Split ('/') [1].Equals (AppCtrl.systemLanguage.ToString (), StringComparison.OrdinalIgnoreCase)) {
						continue;
					}
				}
				
				//リクエストリストに追加（ここで追加しない物は、キャッシュにすでにあることになる）
				requestList.Add(item, newHash);
			}
		}
		
		string url = string.Empty;

        // Counts processed requests, timed-out ones included, for the meter's done/total display.
        int count = 0;
        foreach( KeyValuePair< string, Hash128 > request in requestList ){

			if( iIsFirstAssests ){
				UnityEngine.Debug.Log (BR.RichString.ColorString (request.Key, Color.red));
			} else {
				UnityEngine.Debug.Log (BR.RichString.ColorString (request.Key, Color.blue));
			}
			
			url = System.IO.Path.Combine( AssetBundles.AssetBundleManager.BaseDownloadingURL, request.Key );
			// Appends a t parameter holding the current local time to the second, joined with & if
			// the URL already has a query and with ? otherwise.
			url += (url.Contains("?") ? "&" : "?") + "t=" + System.DateTime.Now.ToString("yyyyMMddHHmmss");

			UnityEngine.Debug.Log("url(Sc04Loading) :" + url);
            // The using block disposes the WWW after each bundle, finished or timed out.
            using( WWW www = WWW.LoadFromCacheOrDownload( url, request.Value ) ) {
				
				//5分以上かかった場合は強制終了
				float timeOut = Time.time;

				// Each bundle gets at most 300 seconds of scaled game time; the loop yields once
				// per frame while waiting.
				while( Time.time - timeOut < 300f && !www.isDone ) {
					
					//最初のアセットはメーター非表示
					if( !iIsFirstAssests ){
						SceneCtrl.GetInstance().showDownloading( www.progress, count, requestList.Count );
					}
					yield return www.progress;
					
				}
				

				// On timeout no hash is stored, so the bundle still counts as outdated on the next
				// run.
				if ( !www.isDone ) {
					Debug.LogError("Download was timeout.");
				} else if ( !string.IsNullOrEmpty( www.error ) ) {
					Debug.LogError(www.error);
				} else {
					//ダウンロード完了したら、PlayerPrefsにバージョン情報を保存する。
					PlayerPrefs.SetString(request.Key, request.Value.ToString());
				}
			}
			count ++;
		}
		
		if (iIsFirstAssests == false) {
			//ダウンロードが終わったら、選択言語のアセットバンドルを取得する
			yield return SceneCtrl.GetInstance ().initializeLanguageAsync ();
			SceneCtrl.GetInstance().hideDownloading();
		}

	}

	void OnDisable ()
	{
		//アップデートボタンを押さずに、ホームボタンを押すとリソースのロードが継続されるので、BOX系のオブジェクトが出現してしまう。
		//これを押さえる。
		SceneCtrl.GetInstance().hideDownloading();
	}
	
    // ゲーム画面へ
	IEnumerator NextToHome ()
	{

		// The full bundle download must finish before the login starts.
		yield return downloadAsync();

		//ローディングが終わるまでの時間+1秒待機
		yield return new WaitForSeconds(1.0f);

		UserDataCtrl lUCtrl = new UserDataCtrl();
		yield return lUCtrl.loginAsync(finishLogInCheck);
	}

	/// <summary>
	/// ユーザー情報の取得が正常に行われたかどうかの判定
	/// true : 正常に取得できている
	/// false : ログインされていない(NOT LOGIN)
	/// error : 異常がある
	/// </summary> 
	public void finishLogInCheck(int iReturnCd)
	{
		//APIで NOT LOGINが帰ってきたとき
		if(iReturnCd != 0){
            // 処理中フラグがfalseなら処理中デフォルトはスプラッシュ画面に表示しない。
            // もし表示させる必要があるなら。
            // 呼び出し先でダイアログに上のフラグを渡してダイアログの表示側で表示するか決定する処理を
            // 入れる必要がある。
            if( ! SceneCtrl.GetInstance()._processingFlag )
            {
                // The popup is skipped while the shared processing flag is set; the NotLogin log
                // is written either way.
                createAPIResultPopup( iReturnCd );
            }
			new APILogger ().Log ("NotLogin!");
			return;
		}

		new APILogger ().Log ("Login");

		//ホーム画面に行く
		AppSceneManager.GetInstance ().changeScene (BuildScenes.instance.getBuildScene ("Sc06Home")._index);
	}

	/// <summary>
	/// API の結果により 決められたアイテムを取得し、ポップアップを生成
	/// </summary>
	private void createAPIResultPopup( int iResultType )
	{
		
		string strScript_name	= string.Empty;
		string strSubtitleJWL	= string.Empty;
		string strSubTitle		= string.Empty;
		string strMessage		= string.Empty;
		float	size			= 0f;
		
		// Codes 1 and 9 fill the texts; any other nonzero code keeps every text empty and size at
		// 0.
		switch( iResultType )
		{
		case 1:
			strScript_name	= "LostUserFinishDGPopup";
			strSubtitleJWL	= "引き継ぎ済みのデータ";
			strSubTitle		= string.Empty;
			size			= 800f;
			strMessage		= "このゲームデータは\n他端末に引き継ぎ済みです。\n使用する端末を変更する場合は、\n再度引き継ぎを行ってください。";
			break;
			
		case 9:
			strScript_name	= "UserLoginErrorFinishDGPopup";
			strSubtitleJWL	= "ログイン失敗";
			strSubTitle		= "ログインに失敗いたしました。";
			size			= 750f;
			strMessage		= "ゲームを再起動します。\nOKボタンを押してください。";
			break;
			
		default:
			break;
		}
		
		if (m_ResPopup != null) {
			Destroy (m_ResPopup.gameObject);
		}
		
		m_ResPopup = Instantiate(m_ResDetail).GetComponent<CommonDGPopupCtrl>();
		m_ResPopup.name = strScript_name;
		m_ResPopup.gameObject.GetComponent<CommonSubTitleDGPopupCtrl>().SubTitle = strSubTitle;
		
		m_popupCtrl.setParent(m_ResPopup.transform);
		// The size chosen above becomes the panel vector's second component: 800 for code 1, 750
		// for code 9.
		m_ResPopup.setPanel(new Vector2(-160, size));
		m_ResPopup.setMessage(new Vector2(0, 10), new Vector2(-100, -380));
		m_ResPopup.setCansel(false);
		m_ResPopup.setTitle(strSubtitleJWL);
		m_ResPopup.setMessage(strMessage);
		m_ResPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.None);
		m_ResPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
		m_ResPopup.setMessageType(PopupBase.MessageType.Simple);
		m_ResPopup.setMessageArea(true);
		m_ResPopup.setMessageTxt(true);
		m_ResPopup.open();
		
		// _isFirst is raised before the scene change, so it is already true when the splash scene
		// starts.
		m_ResPopup.setOnOKEvent(delegate () {
			//ゲームの起動をするから、スプラッシュに移動するよ。
			SceneCtrl.GetInstance()._isFirst = true;
			m_ResPopup.close();
			AppSceneManager.GetInstance ().changeScene (BuildScenes.instance.getBuildScene ("Sc01Splash")._index);
		});
		m_ResPopup.setOKButtonText("OK");
	}
	
	

	private void setDirty()
	{
		// Adds a child with an Image and destroys it at once; Unity defers Destroy to the end of
		// the frame, so the Image exists for the rest of this frame.
		var t = new GameObject();
		t.transform.SetParent(this.transform);
		t.AddComponent<Image>();

		Destroy(t);
	}
}
