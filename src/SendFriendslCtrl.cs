/*
 * Content of the friends screen's confirmation popup. setDetails words the question for the
 * action (the UpdateApiType values of Sc75Friends: 0 cancel a request, 1 apply, 2 approve,
 * 3 reject, 4 release) and gives back the popup title; initializeSetting shows the other player:
 * name, comment, stage, stars and avatar picture.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.IO;
using DeepCopy;

public class SendFriendslCtrl : MonoBehaviour
{
	[SerializeField] private Text _textDescription;
	[SerializeField] private Text _textName;
	[SerializeField] private Text _textComment;
	[SerializeField] private Text _textStageNo;
	[SerializeField] private Text _textStarNum;
	[SerializeField] private Image _imageAvatar;

	/// <summary>Sets the question for iApiType; oTitle is the popup title, empty for another type.</summary>
	public void setDetails(int iApiType, out string oTitle)
	{
		string aDescription;
		switch (iApiType)
		{
			case 0:
				oTitle = "申請取り下げ";
				aDescription = "フレンド申請を取り下げますか？";
				break;
			case 1:
				oTitle = "フレンド申請";
				aDescription = "フレンド申請を行いますか？";
				break;
			case 2:
				oTitle = "フレンド承認";
				aDescription = "フレンドを承認しますか？";
				break;
			case 3:
				oTitle = "フレンド拒否";
				aDescription = "フレンド申請を拒否しますか？";
				break;
			case 4:
				oTitle = "フレンド解除";
				aDescription = "フレンドを解除しますか？";
				break;
			default:
				oTitle = string.Empty;
				aDescription = string.Empty;
				break;
		}
		_textDescription.text = aDescription;
	}

	/// <summary>Shows the player the action is about.</summary>
	public void initializeSetting(BaseCopy.Friends iFriend)
	{
		_textName.text = iFriend.friend_user_name;
		_textComment.text = iFriend.comment;
		_textStageNo.text = iFriend.stage_no;
		_textStarNum.text = iFriend.star_total_num.ToString();
		StartCoroutine(setSprite(iFriend.avatar_cd));
	}

	private IEnumerator setSprite(string iAvatarCd)
	{
		var request = AssetBundles.AssetBundleManager.LoadAssetAsync<Sprite>(Path.Combine(ResourcePath.avatar._avatarImagesRoot, iAvatarCd));
		yield return request;
		_imageAvatar.sprite = request.GetAsset<Sprite>();
	}
}
