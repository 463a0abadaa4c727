/*
 * The layer above the scenes: the loading cover, the download indicator and the tutorial view.
 */
using UnityEngine;

public class OverlayUICtrl : MonoBehaviour
{
	public GameObject _loading;
	public DownloadIndicatorCtrl _downloading;
	public TutorialCtrl _tutorial;

	public void startLoading()
	{
		_loading.SetActive(true);
	}

	public void stopLoading()
	{
		_loading.SetActive(false);
	}
}
