/*
 * Runs the invitation scene. Initialization fetches the player's invitation templates through
 * InvitationDataCtrl and loads the popup prefabs. onMail and onSNS each pick a template by
 * invitation_type and pass its text to SocialWorker. SocialWorker reports back to onResult, which
 * writes the outcome to a status text labelled by m_SocialType.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Linq;
using System.Collections.Generic;
using SWorker;
using UnityEngine.Events;

public class Sc76Invitation : SceneBase
{
	/// <summary>
	/// Names are compared with invitation_type through ToString, so template rows must use exactly
	/// these names. The numeric value is what m_SocialType stores.
	/// </summary>
	private enum SocialType
	{
		Mail	= 0,
		Line	= 1,
		Twitter = 2,
		Facebook	= 3,
	}

	[SerializeField]
	private Text _testCommunicationResult;

	//*************************
	//	Popup
	//*************************
	[SerializeField]
	private	PopupCtrl	_popupCtrl;					//	popup
	GameObject			m_PopupCommonDG;			//	PopupDGprefab
	GameObject			m_ResultDetail;				//	result

	CommonDGPopupCtrl	m_ResultPopup;              //	result popup

	//*************************
	//	Data
	//*************************

	InvitationDataCtrl				m_InvitationDataCtrl;		//	Scene
	int								m_UserId;					//	UserId
	/// <summary>
	/// Starts at 0 (Mail); only onSNS changes it.
	/// </summary>
	int								m_SocialType;				//	SNS
	List<MInvitationVEntity>		m_InvitationDataList;		//	SNSdata

	/// <summary>
	/// Load!!!
	/// </summary>
	protected override IEnumerator onInitialize()
	{
		//	UserId
		UserDataCtrl user = new UserDataCtrl ();
		// The templates are fetched before the prefabs load, so the list is in place once
		// initialization finishes.
		m_UserId = user.getUser ().user_id;

		//	InvitationDataCtrl
		m_InvitationDataCtrl = InvitationDataCtrl.Instance;

		//	select
		yield return m_InvitationDataCtrl.selectInvitation (m_UserId);

		//	TInvitation
		m_InvitationDataList = m_InvitationDataCtrl.getInvitation ();

		//	PopupCtrl
		SceneCtrl ctrl = SceneCtrl.GetInstance ();
		_popupCtrl = ctrl._sharedUI._popupCtrl;

		//	popup
		ResourceRequest requestPopupCommondDG = Resources.LoadAsync<GameObject>(ResourcePath.popup._commonDG);
		yield return requestPopupCommondDG;

		ResourceRequest requestResultPopupCommondDG	= Resources.LoadAsync<GameObject>(ResourcePath.invitation._resultInvitationDetail);
		yield return requestResultPopupCommondDG;
		
		m_PopupCommonDG	= requestPopupCommondDG.asset as GameObject;

		m_ResultDetail = requestResultPopupCommondDG.asset as GameObject;
	}

	/// <summary>
	/// result popup
	/// </summary>
	private void createResultPopup()
	{
		// Builds the failure popup around the result detail prefab. Callers must open it
		// themselves.
		string lResultTitle = "連携失敗";

		if (m_ResultPopup != null) {
			Destroy (m_ResultPopup.gameObject);
		}

		m_ResultPopup = Instantiate (m_PopupCommonDG).GetComponent<CommonDGPopupCtrl> ();
		m_ResultPopup.name = "SendFriendsDetailParent";

		//	prefab
		m_ResultPopup.setPrefab (m_ResultDetail);

		_popupCtrl.setParent (m_ResultPopup.transform);	

		m_ResultPopup.setTitle (lResultTitle);	

		m_ResultPopup.setPanel(new Vector2(-160f, 950f));
		m_ResultPopup.setMessage(new Vector2(0, 30f), new Vector2(-80, -320));

		m_ResultPopup.setPrefabType (CommonDGPopupCtrl.PrefabType.Little);
		m_ResultPopup.setButtonType (CommonDGPopupCtrl.ButtonType.Single);
		m_ResultPopup.setMessageType (CommonDGPopupCtrl.MessageType.Simple); 
		m_ResultPopup.setMessageArea (false);
		m_ResultPopup.setMessageTxt (false);

		m_ResultPopup.setCansel (true);
		m_ResultPopup.setOnCanselEvent(delegate {
			m_ResultPopup.close();
		});

		m_ResultPopup.setButtonType (CommonDGPopupCtrl.ButtonType.Single);
		m_ResultPopup.setOKButtonText ("OK", false);
		m_ResultPopup.setOnOKEvent(delegate {
			m_ResultPopup.close();
		});
	}

	#region ソーシャル連携
	//	Mail
	public void onMail()
	{
		m_SocialType = (int)SocialType.Mail;

		MInvitationVEntity lMailTemplate = m_InvitationDataList.Where(arg => arg.invitation_type == SocialType.Mail.ToString()).FirstOrDefault();
		string lTitle = lMailTemplate.invitation_title;
		string lMail = lMailTemplate.invitation_message;

		// Only the subject and body are supplied; every other argument is null, and onResult
		// receives the outcome.
		SocialWorker.PostMail (null, null,null, lTitle, lMail, null, onResult);
	}

	//	SNS
	public void onSNS()
	{
		m_SocialType = (int)SocialType.Line;

		MInvitationVEntity lSnsTemplate = m_InvitationDataList.Where(arg => arg.invitation_type == SocialType.Twitter.ToString()).FirstOrDefault();
		string lSNS = lSnsTemplate.invitation_message;

		// Opens the platform share chooser with the template message and no image.
		SocialWorker.CreateChooser (lSNS, string.Empty, onResult);
	}

	/// <summary>
	/// 通信結果
	/// </summary>
	public void onResult(SocialWorkerResult iRes)
	{
		// A result outside the three handled values leaves this string empty.
		string lResult = string.Empty;

		switch (iRes)
		{
		case SocialWorkerResult.Success:
			lResult = "Result : Success";
			break;

		case SocialWorkerResult.NotAvailable:
			lResult = "Result : NotAvailable";
			break;

		case SocialWorkerResult.Error:
			lResult = "Result : Error";
			break;
		}

		// Casting back to the enum prints its name, so 0 shows as Mail.
		_testCommunicationResult.text = (SocialType)m_SocialType + "通信結果：" + lResult ;
	}

	private void onNotAvailable()
	{
		switch (m_SocialType)
		{
		case (int)SocialType.Line:
			createResultPopup ();
			m_ResultPopup.open ();
			break;
		case (int)SocialType.Twitter:
			Application.OpenURL ("https://twitter.com/login");
			break;
		case (int)SocialType.Facebook:
			Application.OpenURL ("https://ja-jp.facebook.com/login/");
			break;
		default:
			break;
		}
	}
	#endregion

	void OnDestroy()
	{
		// Destroys every child of the shared popup controller's transform when this scene object
		// is destroyed.
		foreach (Transform objT in _popupCtrl.transform)
		{
			Destroy(objT.gameObject);
		}
	}
	//EOF
}
