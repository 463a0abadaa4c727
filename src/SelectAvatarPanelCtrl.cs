/*
 * Builds the change-avatar popup: a scrollable list of the user's avatars plus a preview of one
 * avatar's image, name and skill description. createInstance creates the popup shell and places
 * this panel inside it. initialize sets up the accept and cancel buttons and puts off building the
 * list until the popup has opened. A tap on an avatar button goes to refleshButtons, which moves
 * the selection mark, updates the preview through showSelectedAvatar and records the code that
 * callers read from _selectedAvatarCd.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class SelectAvatarPanelCtrl : MonoBehaviour
{
	[SerializeField]
	private ScrollRect m_Scroll;

	[SerializeField]
	private Transform m_ContentsParent;

	[SerializeField]
	private Image m_EquipedImage;

	[SerializeField]
	private Text m_EquipedName;

	[SerializeField]
	private Text m_EquipedDescription;


	[Header("Localize")]
	[SerializeField]
	private LocalizedString m_StrBtnChangeAvatar;

	[SerializeField]
	private LocalizedString m_StrBtnAccept;

	[SerializeField]
	private LocalizedString m_StrBtnCancel;


	[Header("Localize (Skill)")]
	[SerializeField]
	private LocalizedString m_StrSkillType0;

	[SerializeField]
	private LocalizedString m_StrSkillType1;

	[SerializeField]
	private LocalizedString m_StrSkillType2;

	[SerializeField]
	private LocalizedString m_StrSkillType3;


	private GameObject m_ResAvatarButton;

	private string m_SelectedAvatarCd;
	/// <summary>
	/// Stays null until the user taps an avatar; the current avatar is previewed when the popup
	/// opens but is not recorded here.
	/// </summary>
	public string _selectedAvatarCd { get { return m_SelectedAvatarCd; } }

	private List<SelectAvatarButtonCtrl> m_AvatarButtons;



	public static CommonDGPopupCtrl createInstance (
		GameObject iResPopup,
		GameObject iResSelectAvatarPanel,
		GameObject iResAvatarButton,
		UnityAction<CommonDGPopupCtrl> iOnAcceptEvent,
		UnityAction<CommonDGPopupCtrl> iOnRejectEvent,
		UnityAction<CommonDGPopupCtrl> iOnClosedEvent
	) {
		PopupCtrl popupCtrl = BR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._popupCtrl;
		Transform popup = GameObject.Instantiate(iResPopup).transform;
		CommonDGPopupCtrl commonDGPopupCtrl = popup.GetComponent<CommonDGPopupCtrl>();
		popupCtrl.setParent(popup);

		commonDGPopupCtrl.setPrefab(iResSelectAvatarPanel);
		Transform prefab = commonDGPopupCtrl.getPrefab().transform;
		prefab.SetParent(commonDGPopupCtrl.m_message, false);
		SelectAvatarPanelCtrl selectAvatarPanelCtrl = prefab.GetComponent<SelectAvatarPanelCtrl>();

		selectAvatarPanelCtrl.initialize(
			commonDGPopupCtrl,
			iResAvatarButton,
			iOnAcceptEvent,
			iOnRejectEvent,
			iOnClosedEvent
		);

		return commonDGPopupCtrl;
	}

	private void initialize (
		CommonDGPopupCtrl iPopup,
		GameObject iResAvatarButton,
		UnityAction<CommonDGPopupCtrl> iOnAcceptEvent,
		UnityAction<CommonDGPopupCtrl> iOnRejectEvent,
		UnityAction<CommonDGPopupCtrl> iOnClosedEvent
	) {
		iPopup._panelSize = new Vector2(-120f, 1200f);
		iPopup.setTitle(m_StrBtnChangeAvatar.getValue());
		iPopup.setMessage(string.Empty);
		iPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Double);
		iPopup.setAcceptButtonText(m_StrBtnAccept.getValue(), false);
		iPopup.setRejectButtonText(m_StrBtnCancel.getValue(), false);
		// Each caller callback is wrapped so that it receives the popup instance.
		iPopup.setOnAcceptEvent(()=> iOnAcceptEvent(iPopup));
		iPopup.setOnRejectEvent(()=> iOnRejectEvent(iPopup));
		iPopup.setOnClosedEvent(()=> iOnClosedEvent(iPopup));

		m_ResAvatarButton = iResAvatarButton;
		m_EquipedName.text = string.Empty;
		m_EquipedDescription.text = string.Empty;

		// The list is built only after the popup has opened; the scroll is then stopped and set to
		// normalized (0, 1), the top of the list.
		iPopup.setOnOpenedEvent(()=>
		{
			createAvatarButtons();
			m_Scroll.velocity = Vector2.zero;
			m_Scroll.normalizedPosition = Vector2.up;
		});
	}


	private void createAvatarButtons()
	{
		m_AvatarButtons = new List<SelectAvatarButtonCtrl>();
		List<TUserAvatarListVEntity> avatars = new UserAvatarDataCtrl().getMyAvatar();
		TUserVEntity userData = new UserDataCtrl().getUser();
		foreach (TUserAvatarListVEntity avatar in avatars)
		{
			// Each avatar gets its own button with its own image loader; the button for the user's
			// current avatar gets the current mark and also fills the preview.
			SelectAvatarButtonCtrl button = GameObject.Instantiate(m_ResAvatarButton).GetComponent<SelectAvatarButtonCtrl>();
			button.setData(avatar, avatar.avatar_cd.Equals(userData.avatar_cd));
			button.setIsSelected(false);
			button._image.gameObject.AddComponent<LoadImageAsyncCtrl>().
				startLoad(Path.Combine(ResourcePath.avatar._avatarImagesRoot, avatar.avatar_cd), true);
			// The handler reads the tapped button's own entity, so each button selects its own
			// avatar code.
			button.setOnTappedEvent((arg)=>{refleshButtons(arg._entity.avatar_cd);});
			m_AvatarButtons.Add(button);
			button.transform.SetParent(m_ContentsParent, false);

			if (avatar.avatar_cd.Equals(userData.avatar_cd))
			{
				showSelectedAvatar(avatar);
			}
		}
	}

	private void refleshButtons(string iAvatarCd)
	{
		foreach (SelectAvatarButtonCtrl ctrl in m_AvatarButtons)
		{
			// Only the buttons whose code matches get the selection mark, and all others are
			// cleared.
			ctrl.setIsSelected(ctrl._entity.avatar_cd.Equals(iAvatarCd));
			if (ctrl._entity.avatar_cd.Equals(iAvatarCd))
			{
				showSelectedAvatar(ctrl._entity);
			}
		}

		m_SelectedAvatarCd = iAvatarCd;
	}

	private void showSelectedAvatar(TUserAvatarListVEntity iAvatar)
	{
		LoadImageAsyncCtrl loadImage = m_EquipedImage.GetComponent<LoadImageAsyncCtrl>();
		// Any earlier loader is aborted and removed before a new one is added, so a slower earlier
		// load cannot replace the newly chosen image.
		if (loadImage != null)
		{
			loadImage.Abort();
			GameObject.Destroy(loadImage);
			m_EquipedImage.color = Color.white;
		}

		m_EquipedImage.gameObject.AddComponent<LoadImageAsyncCtrl>().
			startLoad(Path.Combine(ResourcePath.avatar._avatarImagesRoot, iAvatar.avatar_cd), true);
		m_EquipedName.text = iAvatar.avatar_name;

		string skill = string.Empty;
		// Skill types "1" to "3" map to their own strings; any other value, including "0" or null,
		// falls to m_StrSkillType0.
		switch (iAvatar.skill_type)
		{
			case "1":	skill = m_StrSkillType1.getValue(); break;
			case "2":	skill = m_StrSkillType2.getValue(); break;
			case "3":	skill = m_StrSkillType3.getValue(); break;
			default:	skill = m_StrSkillType0.getValue(); break;
		}
		m_EquipedDescription.text = skill;
	}
}
