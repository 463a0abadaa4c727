/*
 * The panel before a stage, in a common popup: the stage, its stars, and a toggle for each boost
 * the user has (with a buy button). Accept (next) starts with the selected boosts; the AP use
 * effect plays before the stage opens. While inactive its buttons can't be pressed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SelectBoostPanelCtrl : MonoBehaviour
{
	/// <summary>
	/// The limit is enforced only through interactable in onToggled: once this many toggles are on,
	/// the toggles that are still off are locked.
	/// </summary>
	const int MAX_SELECT = 3;	// 選択できるブーストの数

	[SerializeField] private Text m_TxtStageName;
	[SerializeField] private GameObject[] m_Stars;
	[SerializeField] private GameObject m_RewardMark;	// 動画視聴でAP不要の表示
	[SerializeField] private Toggle[] m_BoostToggles;
	[SerializeField] private Text[] m_TxtBoostNums;
	[SerializeField] private Button[] m_BtnBuys;
	[SerializeField] private Animator m_APEffect;
	/// <summary>
	/// useAPEffectAsync waits this long whatever the animation's real length is.
	/// </summary>
	[SerializeField] private float m_APEffectTime = 1f;

	private CommonDGPopupCtrl m_Popup;
	/// <summary>
	/// Holds the caller's list, or a fresh empty one. updateBoost changes item_num on these
	/// entities in place, so the caller's objects see the new counts.
	/// </summary>
	private List<TUserItemBoostVEntity> m_Boosts;

	public static CommonDGPopupCtrl createInstance(GameObject iPopup, GameObject iSelectBoostPanel, MStageVEntity iStage, List<TUserItemBoostVEntity> iBoosts,
		int iStageStarNum, bool iHasReward, UnityAction<int, SelectBoostPanelCtrl> iOnBuyEvent,
		UnityAction<CommonDGPopupCtrl, SelectBoostPanelCtrl> iOnNextEvent, UnityAction<CommonDGPopupCtrl, SelectBoostPanelCtrl> iOnCanselEvent)
	{
		CommonDGPopupCtrl aPopup = GameObject.Instantiate(iPopup).GetComponent<CommonDGPopupCtrl>();
		SceneCtrl.GetInstance()._sharedUI._popupCtrl.setParent(aPopup.transform);
		aPopup.setPrefab(iSelectBoostPanel);
		Transform aPrefab = aPopup.getPrefab().transform;
		aPrefab.SetParent(aPopup.m_message, false);
		SelectBoostPanelCtrl aPanel = aPrefab.GetComponent<SelectBoostPanelCtrl>();
		aPanel.initialize(aPopup, iStage, iBoosts ?? new List<TUserItemBoostVEntity>(), iStageStarNum, iHasReward, iOnBuyEvent);

		// With _disableOnButtonClicked false, the popup stays open after Start or cancel. The
		// callbacks receive the popup and panel so they can close it themselves, and closing then
		// destroys it.
		aPopup._disableOnButtonClicked = false;
		// The title uses stage_name, while the panel text below uses stage_description.
		aPopup.setTitle(iStage.stage_name);
		aPopup.setMessage(string.Empty);
		aPopup.setCansel(true);
		aPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
		aPopup.setOKButtonText("スタート");
		aPopup.setOnOKEvent(() => iOnNextEvent(aPopup, aPanel));
		aPopup.setOnCanselEvent(() => iOnCanselEvent(aPopup, aPanel));
		aPopup.setOnClosedEvent(() => GameObject.Destroy(aPopup.gameObject));
		return aPopup;
	}

	private void initialize(CommonDGPopupCtrl iPopup, MStageVEntity iStage, List<TUserItemBoostVEntity> iBoosts, int iStageStarNum, bool iHasReward, UnityAction<int, SelectBoostPanelCtrl> iOnBuyEvent)
	{
		m_Popup = iPopup;
		m_Boosts = iBoosts;
		m_TxtStageName.text = iStage.stage_description;
		// The first iStageStarNum stars are shown: a value of 2 shows stars 0 and 1, zero or less
		// shows none, and a value at or above the array length shows all.
		for (int i = 0; i < m_Stars.Length; i++) m_Stars[i].SetActive(i < iStageStarNum);
		m_RewardMark.SetActive(iHasReward);
		// Toggles beyond the boost count are hidden, and boosts beyond the toggle count are not
		// shown. m_BtnBuys and m_TxtBoostNums are indexed by the same i, so they must be at least
		// as long as the toggles used.
		for (int i = 0; i < m_BoostToggles.Length; i++)
		{
			bool aHas = i < m_Boosts.Count;
			m_BoostToggles[i].gameObject.SetActive(aHas);
			if (!aHas) continue;
			TUserItemBoostVEntity aBoost = m_Boosts[i];
			m_BoostToggles[i].isOn = aBoost.boost_selected_type == "1" && aBoost.item_num > 0;
			// isOn is set before this listener is added, so setting the starting state does not
			// call onToggled. updateView calls it explicitly instead.
			m_BoostToggles[i].onValueChanged.AddListener(arg0 => onToggled());
			// aBoost is declared inside the loop, so each buy button reports its own product_id
			// and passes this panel, letting the buyer call updateBoost.
			m_BtnBuys[i].onClick.AddListener(() => iOnBuyEvent(aBoost.product_id, this));
			updateView(i);
		}
	}

	/// <summary>Keeps at most MAX_SELECT toggles on; a boost with none left can't be turned on.</summary>
	private void onToggled()
	{
		for (int i = 0; i < m_Boosts.Count && i < m_BoostToggles.Length; i++)
		{
			// Turning a toggle off fires onValueChanged, which runs onToggled again inside this
			// loop. The nested run finishes the same checks, so the outer loop ends in the same
			// state.
			if (m_BoostToggles[i].isOn && m_Boosts[i].item_num <= 0) m_BoostToggles[i].isOn = false;
		}
		bool aFull = getSelectedBoosts().Length >= MAX_SELECT;
		for (int i = 0; i < m_Boosts.Count && i < m_BoostToggles.Length; i++)
		{
			// For example, with 3 of 5 toggles on, the 3 that are on stay interactable so they can
			// be turned off, and the other 2 lock. With 2 on, every boost with stock left stays
			// interactable.
			m_BoostToggles[i].interactable = m_BoostToggles[i].isOn || (!aFull && m_Boosts[i].item_num > 0);
		}
	}

	private void updateView(int iIndex)
	{
		m_TxtBoostNums[iIndex].text = m_Boosts[iIndex].item_num.ToString();
		onToggled();
	}

	public TUserItemBoostVEntity[] getSelectedBoosts()
	{
		List<TUserItemBoostVEntity> aSelected = new List<TUserItemBoostVEntity>();
		for (int i = 0; i < m_Boosts.Count && i < m_BoostToggles.Length; i++)
		{
			// Selected boosts are returned in toggle order.
			if (m_BoostToggles[i].isOn) aSelected.Add(m_Boosts[i]);
		}
		return aSelected.ToArray();
	}

	/// <summary>A boost of the product was bought: its count grows by the product's number.</summary>
	public void updateBoost(int iProductId)
	{
		for (int i = 0; i < m_Boosts.Count && i < m_BoostToggles.Length; i++)
		{
			if (m_Boosts[i].product_id != iProductId) continue;
			// A product_num of zero or less still adds one. With item_num 0 and product_num 5 the
			// count becomes 5, and updateView's onToggled unlocks the toggle. Every boost that
			// shares the product id is updated.
			m_Boosts[i].item_num += Mathf.Max(1, m_Boosts[i].product_num);
			updateView(i);
		}
	}

	public void setActive(bool iActive)
	{
		// Toggles are disabled rather than made non-interactable, so the interactable state set by
		// onToggled survives deactivation and still applies when the panel is reactivated.
		foreach (Toggle aToggle in m_BoostToggles) aToggle.enabled = iActive;
		foreach (Button aButton in m_BtnBuys) aButton.interactable = iActive;
		m_Popup._btnOK.interactable = iActive;
		m_Popup._btnCansel.interactable = iActive;
	}

	public IEnumerator useAPEffectAsync()
	{
		// The effect plays only if an animator is assigned, but the wait happens in either case.
		if (m_APEffect != null) m_APEffect.Play("UseAP");
		yield return new WaitForSeconds(m_APEffectTime);
	}
}
