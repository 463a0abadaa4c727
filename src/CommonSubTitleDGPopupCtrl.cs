/*
 * Lets callers set the subtitle label's text through a write-only SubTitle property.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
public class CommonSubTitleDGPopupCtrl : MonoBehaviour 
{
	[SerializeField] Text _txtSubTitle;

	public string SubTitle{set { _txtSubTitle.text = value; }}
}
