/*
 * A map-name button in the map list; the current map is marked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SelectMapButtonCtrl : MonoBehaviour
{
	[SerializeField] private Button m_Button;
	[SerializeField] private Text m_TxtName;
	[SerializeField] private GameObject m_CurrentMark;

	public string _mapCd { get; private set; }

	public void initialize(string iMapName, string iMapCd, UnityAction iOnClicked, bool iIsCurrent)
	{
		_mapCd = iMapCd;
		m_TxtName.text = iMapName;
		m_CurrentMark.SetActive(iIsCurrent);
		m_Button.onClick.AddListener(iOnClicked);
	}
}
