/*
 * One bar of the friends scene. Its buttons are public for the scene to wire; each tab shows one
 * group of them (_buttonObjectList, indexed by tab: friends, sent requests, received requests,
 * search results). createContentDetails writes the friend's name, comment, inquiry id, stage and
 * star total, loads the avatar picture, and marks the player's own row.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using DeepCopy;

public class FriendBarCtrl : MonoBehaviour
{
	public GameObject[] _buttonObjectList;
	public Button _buttonCancellation;
	public Button _buttonDifferentiate;
	public Button _buttonWithdrawal;
	public Button _buttonRejection;
	public Button _buttonApproval;
	public Button _buttonApplication;

	[SerializeField]
	private Text m_TextName;
	[SerializeField]
	private Text m_TextComment;
	[SerializeField]
	private Text m_TextInquiryId;
	[SerializeField]
	private Text m_TextStageNo;
	[SerializeField]
	private Text m_TextStarTotal;
	[SerializeField]
	private Image m_AvatarImage;
	[SerializeField]
	private GameObject m_OwnMark;

	/// <summary>
	/// Fills the bar for one entry (iBarObject is this bar's object, named after the friend);
	/// iOwnFlag marks the player's own row. The tab's buttons are switched on by the caller.
	/// </summary>
	public void createContentDetails(GameObject iBarObject, BaseCopy.Friends iFriend, int iTabType, bool iOwnFlag)
	{
		iBarObject.name = string.Format("FriendBar_{0}", iFriend.friend_user_id);
		m_TextName.text = iFriend.friend_user_name;
		m_TextComment.text = iFriend.comment;
		m_TextInquiryId.text = iFriend.inquiry_id;
		m_TextStageNo.text = iFriend.stage_no;
		m_TextStarTotal.text = iFriend.star_total_num.ToString();
		m_OwnMark.SetActive(iOwnFlag);

		if (!string.IsNullOrEmpty(iFriend.avatar_cd)) {
			m_AvatarImage.gameObject.AddComponent<LoadImageAsyncCtrl>()
				.startLoad(Path.Combine(ResourcePath.avatar._avatarImagesRoot, iFriend.avatar_cd), true);
		}
	}
}
