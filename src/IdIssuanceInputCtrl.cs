/*
 * Input of a transfer ID and its password on the device-transfer screen. Every change of either
 * field tells the caller (changeInput) whether both are filled, so that OK is enabled only then.
 * Sc05MobileSwitch sends the two texts, without surrounding blanks, to the transfer API.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class IdIssuanceInputCtrl : MonoBehaviour
{
	[SerializeField] private InputField _inputFieldId;
	[SerializeField] private InputField _inputFieldPassword;

	private Action<bool> m_ChangeInputValueCallback;

	public string InputFieldIdText
	{
		get { return _inputFieldId.text.Trim(); }
	}

	public string InputFieldPasswordText
	{
		get { return _inputFieldPassword.text.Trim(); }
	}

	void Awake()
	{
		_inputFieldId.onValueChanged.AddListener((x) => changeValue());
		_inputFieldPassword.onValueChanged.AddListener((x) => changeValue());
	}

	/// <summary>iCallback gets true while both fields are filled.</summary>
	public void changeInput(Action<bool> iCallback)
	{
		m_ChangeInputValueCallback = iCallback;
	}

	private void changeValue()
	{
		if (m_ChangeInputValueCallback != null)
		{
			m_ChangeInputValueCallback(InputFieldIdText.Length > 0 && InputFieldPasswordText.Length > 0);
		}
	}
}
