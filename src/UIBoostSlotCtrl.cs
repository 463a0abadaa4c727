/*
 * One boost slot in the stage: the boost's entity and the amount left, a button that reports a tap
 * and is interactive only while the boost can be used.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIBoostSlotCtrl : MonoBehaviour
{
	[SerializeField] private Button m_Button;
	[SerializeField] private Text m_TxtAmount;
	[SerializeField] private Text m_TxtName;

	public TUserItemBoostVEntity _entity { get; private set; }
	public int _amount { get; private set; }

	public void initialize(TUserItemBoostVEntity iEntity, UnityAction<UIBoostSlotCtrl> iOnClicked)
	{
		_entity = iEntity;
		if (m_TxtName != null) m_TxtName.text = iEntity.item_name;
		setAmount(iEntity.item_num);
		m_Button.onClick.RemoveAllListeners();
		m_Button.onClick.AddListener(() => iOnClicked(this));
	}

	public void setAmount(int iAmount)
	{
		_amount = Mathf.Max(0, iAmount);
		m_TxtAmount.text = _amount.ToString();
	}

	public void setInteractive(bool iInteractive)
	{
		m_Button.interactable = iInteractive;
	}
}
