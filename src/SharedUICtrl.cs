/*
 * Holds the shared header, footer, popup, back button and click wall, and acts on them together.
 * The whole canvas can be switched off, and the header and footer fade to 0 or 1 at the given
 * rate.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using TMPro;
using AssetBundles;

public class SharedUICtrl : MonoBehaviour
{
	public GameObject _objectClickWall;
	public HeaderCtrl _headerCtrl;
	public FooterCtrl _footerCtrl;
	public PopupCtrl _popupCtrl;
	public BackButtonCtrl _backButtonCtrl;

	public void setEnable(bool enable)
	{
		GetComponent<Canvas>().enabled = enable;
	}

	public void fadeOut(float iFadeRate)
	{
		_headerCtrl.fadeTo(0.0f, false, iFadeRate);
		_footerCtrl.fadeTo(0.0f, false, iFadeRate);
	}

	public void fadeIn(float iFadeRate)
	{
		_headerCtrl.fadeTo(1.0f, true, iFadeRate);
		_footerCtrl.fadeTo(1.0f, true, iFadeRate);
	}

	/// <summary>
	/// Returns the RectTransform's sizeDelta width; nothing is set.
	/// </summary>
	public float setCanvasSizeX()
	{
		return this.GetComponent<RectTransform>().sizeDelta.x;
	}

	public float setCanvasSizeY()
	{
		return this.GetComponent<RectTransform>().sizeDelta.y;
	}
}
