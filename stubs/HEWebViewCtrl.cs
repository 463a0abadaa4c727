// Stand-in for the web-view plug-in's popup content (HEWebViewCtrl): the page goes to the
// WebViewObject stand-in, which only logs its address; the label title is kept by name.
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HEWebViewCtrl : MonoBehaviour
{
	public string labelTitle;
	public WebViewObject webViewObject;

	public IEnumerator setLabelTitle(string iLabel)
	{
		labelTitle = iLabel;
		yield break;
	}

	/// <summary>Opens iUrl in a web view under iParent, then enables the close button.</summary>
	public void openWebView(Transform iParent, string iUrl, Button iButtonOk)
	{
		webViewObject = new GameObject("WebViewObject").AddComponent<WebViewObject>();
		webViewObject.transform.SetParent(iParent);
		webViewObject.LoadURL(iUrl);
		webViewObject.SetVisibility(true);
		if (iButtonOk != null) iButtonOk.enabled = true;
	}

	public void closeWebView()
	{
		if (webViewObject != null) webViewObject.SetVisibility(false);
	}
}
