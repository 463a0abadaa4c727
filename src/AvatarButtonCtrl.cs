/*
 * One avatar button in the collection list. setAvaterList fills it from an avatar entry: name,
 * count, picture (loaded by avatar code), new/favorite/equipped marks, and a dark picture for an
 * avatar not owned. The entry type (ID, Recipe, Skill, Event) and the list id are kept, so a copy
 * of the button carried to the detail or camera scene tells which avatar it stands for.
 * setOnTappedEvent wires the tap; createColPopup opens the collection scene's "how to get" popup.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class AvatarButtonCtrl : MonoBehaviour
{
	public delegate void OnTapped(AvatarButtonCtrl iButton);

	[SerializeField]
	private Button m_Button;
	[SerializeField]
	private Image m_AvatarImage;
	[SerializeField]
	private Text m_NameText;
	[SerializeField]
	private Text m_NumText;
	[SerializeField]
	private GameObject m_NewIcon;
	[SerializeField]
	private GameObject m_FavoriteIcon;
	[SerializeField]
	private GameObject m_MyAvatarIcon;

	private string m_EntryType = "ID";
	private int m_ID;
	private string m_No;
	private bool m_IsLock;

	public Button _button { get { return m_Button; } }

	public void setEntryType(string iEntryType)
	{
		m_EntryType = iEntryType;
	}

	/// <summary>The list the button was made for: "ID", "Recipe", "Skill" or "Event".</summary>
	public string getEntryType()
	{
		return m_EntryType;
	}

	/// <summary>The avatar's id (its position) in that list.</summary>
	public int getID()
	{
		return m_ID;
	}

	/// <summary>
	/// Fills the button. iLock is the entry's released flag; iNum 0 means not owned, shown as a
	/// dark picture. The new mark shows for an owned avatar not yet looked at.
	/// </summary>
	public void setAvaterList(int iID, string iNo, string iName, int iNum, string iCd, string iDescription,
		bool iRead, bool iLock, bool iFavorite, bool iMyAvater)
	{
		m_ID = iID;
		m_No = iNo;
		m_IsLock = iLock;

		m_NameText.text = iName;
		m_NumText.text = string.Format("×{0}", iNum);
		m_NewIcon.SetActive(!iRead && iNum >= 1);
		m_FavoriteIcon.SetActive(iFavorite);
		m_MyAvatarIcon.SetActive(iMyAvater);

		LoadImageAsyncCtrl loader = m_AvatarImage.GetComponent<LoadImageAsyncCtrl>();
		if (loader == null) {
			loader = m_AvatarImage.gameObject.AddComponent<LoadImageAsyncCtrl>();
		}
		m_AvatarImage.color = iNum >= 1 ? Color.white : Color.black;
		loader.startLoad(Path.Combine(ResourcePath.avatar._avatarImagesRoot, iCd), false);
	}

	/// <summary>Replaces the tap handler; it gets this button.</summary>
	public void setOnTappedEvent(OnTapped iAction)
	{
		m_Button.onClick.RemoveAllListeners();
		m_Button.onClick.AddListener(() =>
		{
			if (iAction != null) {
				iAction(this);
			}
		});
	}

	/// <summary>Opens the collection scene's popup for this avatar (possessed layout when released).</summary>
	public void createColPopup()
	{
		Sc20Collections collections = FindObjectOfType<Sc20Collections>();
		if (collections == null) {
			Debug.LogWarning("No Sc20Collections for the avatar popup.");
			return;
		}
		collections.onClickBtnToColPopup(m_No, m_AvatarImage.sprite, m_IsLock);
	}
}
