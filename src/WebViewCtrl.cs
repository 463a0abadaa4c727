/*
 * Shows a web page in a native web view placed over this object's background sprite. openWebView
 * creates the WebViewObject, turns the sprite's corners into screen margins, loads the URL and
 * enables the close button. closeWebView hides the view and turns off the shared click wall.
 * openWebView must run first, because it creates m_webViewObject.
 */
using UnityEngine.UI;
using BR;
using UnityEngine;

public class WebViewCtrl : MonoBehaviour
{
	/// <summary>
	/// WebViewのスクリプト.
	/// </summary>
	private WebViewObject m_webViewObject;

	/// <summary>
	/// meのプロパティ.
	/// </summary>
	private SharedUICtrl m_sharedUICtrl
	{
		get
		{
			return SingletonMonoBehaviour<SceneCtrl>.GetInstance ()._sharedUI;
		}
	}


	/// <summary>
	/// WebViewのイニシアライズ.10インチが潰れるため計算で対応.
	/// </summary>
	/// <param name="iParentObject">親.</param>
	/// <param name="iUrl">URL.</param>
	/// <param name="iButtonOk">閉じるボタンズ.</param>
	public void openWebView(Transform iParentObject,string iUrl,Button iButtonOk)
	{
		m_webViewObject = (new GameObject ("WebViewObject")).AddComponent<WebViewObject> ();
		// Once a page has loaded, the script sends clicked to Unity on every click.
		m_webViewObject.Init (null, false, "Mozilla/5.0 (iPhone; CPU iPhone OS 7_1_2 like Mac OS X) AppleWebKit/537.51.2 (KHTML, like Gecko) Version/7.0 Mobile/11D257 Safari/9537.53", null, (msg) => {
			m_webViewObject.EvaluateJS ("window.addEventListener('click', function() {"
			+ "   Unity.call('clicked');"
			+ "}, false);");
		}, false);
		m_webViewObject.tag = "WebView";
		m_webViewObject.transform.SetParent (iParentObject);
		Camera camera = FindCamera();
		Vector3 pos_a = GetSpritePosition(true);
		Vector3 pos_b = GetSpritePosition(false);
		// GetSpritePosition(true) gives the sprite's lower-left world corner and false gives the
		// upper-right. In screen space (origin at the bottom-left) these become the distances from
		// each screen edge. Example: on a 1080x1920 screen, corners at (100, 300) and (980, 1700)
		// give left 100, top 220, right 100 and bottom 300.
		Vector2 pos1 = camera.WorldToScreenPoint(pos_a);
		Vector2 pos2 = camera.WorldToScreenPoint(pos_b);
		int width = Screen.width;
		int height = Screen.height;
		float tmp_left = 1f;
		float tmp_top = 1f;
		// On a device whose model contains iPad, every margin is multiplied by 1.15 or 1.35, so a
		// left margin of 100 becomes 135.
		if (SystemInfo.deviceModel.Contains("iPad") == true)
		{
			//左上が潰れて描写されるため、少し大きげに修正
			tmp_left = 1.15f;
			tmp_top = 1.35f;
		}

		int left = ((int)(pos1.x * tmp_top));
		int top = ((int)((Screen.height - pos2.y) * tmp_left));
		int right = ((int)((Screen.width - pos2.x) * tmp_top));
		int bottom = ((int)(pos1.y * tmp_left));

		Vector3 position = this.gameObject.transform.position;
		position.z = 0f;
		m_webViewObject.LoadURL (iUrl);
		m_webViewObject.SetMargins (left, top, right, bottom);
		m_webViewObject.SetVisibility (true);
		m_webViewObject.transform.position = position;
		iButtonOk.enabled = true;
	}

	/// <summary>
	/// 背景のスプライトの大きさを超さないようにしている詳しいことはわからない.
	/// </summary>
	/// <returns>The sprite position.</returns>
	/// <param name="iTop">If set to <c>true</c> i top.</param>
	private Vector3 GetSpritePosition(bool iTop)
	{
		Vector3 screenpos = new Vector3();
		//背景のボーダーを取る
		SpriteRenderer sr_a = this.gameObject.transform.GetComponent<SpriteRenderer> ();
		Sprite sprite = sr_a.sprite;
		float left = sprite.bounds.extents.x;
		float top = sprite.bounds.extents.y;
		//ボーダーを超えないように左右領域外との差異を作る
		if (iTop == true)
		{
			screenpos = new Vector3 (-left, -top, 0);
		}
		else
		{
			screenpos = new Vector3(left,top,0);
		}
		Vector3 _SpriteSize = sr_a.transform.TransformPoint(screenpos);
		return _SpriteSize;
	}

	/// <summary>
	/// Camera見つける方法.
	/// </summary>
	/// <returns>現在使っているカメラ.</returns>
	private Camera FindCamera()
	{
		// A camera on this object takes priority; otherwise the camera tagged MainCamera is used.
		if (this.GetComponent<Camera>())
			return this.GetComponent<Camera>();
		

		return Camera.main;


	}

	/// <summary>
	/// webviewの終了メソッド.
	/// </summary>
	public void closeWebView()
	{
		// The view is only hidden, not destroyed, so it stays under its parent.
		m_webViewObject.SetVisibility(false);
		if (SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._objectClickWall.activeSelf == true)
		{
			SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._objectClickWall.SetActive(false);
		}
	}
}
