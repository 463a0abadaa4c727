/*
 * Collects a year and a month from input handlers and enables the registration button only while
 * both are valid. The accept or registration callback then receives the stored strings.
 * setOnRegistrationEvent must run before either validation method, because checkInteractable
 * writes to the button it supplies.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.Events;

public class AgeVerifyPopupCtrl : PopupBase
{
	[Header("UI")]
	[SerializeField] private Text m_AcceptButtonText;
	[SerializeField] private Button m_AcceptButton;
	[SerializeField] private Button m_RejectButton;
	Button m_RegistrationButton;
	string m_Year;
	string m_Month;
	bool m_IsValidYear;
	bool m_IsValidMonth;

	public void setOnRegistrationEvent(Button iRegistrationButton, UnityAction<string, string> iCallback)
	{
		m_RegistrationButton = iRegistrationButton;
		m_RegistrationButton.onClick.RemoveAllListeners();
		// Old listeners are cleared first, so repeated setup replaces the callback. The lambda
		// reads m_Year and m_Month when the button is clicked, not at setup.
		m_RegistrationButton.onClick.AddListener(() =>
		{
			iCallback(m_Year, m_Month);
		});
	}

	public void setOnAcceptEvent(UnityAction<string, string> iCallback)
	{
		m_AcceptButton.onClick.RemoveAllListeners();
		m_AcceptButton.onClick.AddListener(() =>
		{
			iCallback(m_Year, m_Month);
		});
	}

	public void setOnRejectEvent(UnityAction iCallback)
	{
		m_RejectButton.onClick.RemoveAllListeners();
		m_RejectButton.onClick.AddListener(iCallback);
	}

	public void setAcceptButtonText(string iText)
	{
		m_AcceptButtonText.text = iText;
	}

	public void checkYearValidation(string iYearTxt)
	{
		if(!String.IsNullOrEmpty(iYearTxt))
		{
			// Any non-empty year counts as valid. m_Year is only overwritten on non-empty input,
			// so clearing the field keeps the last value and only disables the button.
			m_Year = iYearTxt;
			m_IsValidYear = true;
			checkInteractable();
		}else
		{
			m_IsValidYear = false;
			checkInteractable();
		}
	}

	public void checkMonthValidation(string iMonthTxt)
	{
		if(!String.IsNullOrEmpty(iMonthTxt))
		{
			m_Month = iMonthTxt;
			// The text must be digits. For example, "7" makes the month valid, while "13" or "0"
			// sets it invalid but still stores it in m_Month.
			int convertMonthTxt = Convert.ToInt32(iMonthTxt);
			m_IsValidMonth = 1 <= convertMonthTxt && convertMonthTxt <= 12;
			checkInteractable();
		}else
		{
			m_IsValidMonth = false;
			checkInteractable();
		}
	}

	void checkInteractable()
	{
		m_RegistrationButton.interactable = m_IsValidYear && m_IsValidMonth;
	}
}
