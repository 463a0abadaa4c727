/*
 * Builds the avatar-change list. After loading the user's avatar collection, it creates one button
 * per avatar under _content, loads each icon from an asset bundle, and marks the avatar in use
 * with a checkmark. Tapping another avatar moves the checkmark and records its code, which
 * getSelectAvatarName returns. m_SaveCheckName and m_SaveCheckObject hold the selection and are
 * always updated together.
 */
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Research.Application;
using CarlosLlosent.RadarChart;
using System;
using UnityEngine;
using BR;
using AssetBundles;

/// <summary>
/// ユーザーアバター変更プロフィールクラス
/// </summary>
public class UserInfoAvatarChangeDetailCtrl : MonoBehaviour
{
	//パレントオブジェクト.
	[SerializeField] private GameObject _content;
	/// <summary>
	/// Userのアバターを入れるリスト.
	/// </summary>
	List<TUserAvatarListVEntity> m_IFDataList = null;

	/// <summary>
	/// 今の選ばれたアバターセーブ.
	/// </summary>
	private string m_SaveCheckName = null;

	/// <summary>
	/// 今の選ばれたアバターセーブ.
	/// </summary>
	private GameObject m_SaveCheckObject = null;

	/// <summary>
	/// アバターリストを作るメソッド.
	/// </summary>
	/// <param name="iAvatarObject">1つのアバターオブジェクト.</param>
	/// <param name="iUserId">ユーザーID.</param>
	public IEnumerator createAvatar(GameObject iAvatarObject,int iUserId)
	{
		yield return new UserAvatarDataCtrl().loadAsyc(iUserId);
		UserAvatarDataCtrl InformationDataCtrl = new UserAvatarDataCtrl ();
		m_IFDataList = InformationDataCtrl.getMyCollectionList ();
		//アバターボタンにイベントを付ける.
		var aAddButtonEvent = new Action<Button,GameObject,string>((Button button,GameObject iCheckObject,string iAvatarCd) => {
			button.onClick.AddListener (
				() => {
					onClickBtnChangeAvatar (iCheckObject,iAvatarCd);
				}
			);
		});
		//Userのアバターを貼る.
		foreach (var aIF in m_IFDataList) 
		{	
			GameObject aAvatarButton = createPrefab(_content,iAvatarObject);
			UserInfoBtnIconCtrl btnIconCtrl = aAvatarButton.gameObject.GetComponent<UserInfoBtnIconCtrl> ();
			StartCoroutine(GetSpriteAssetBundle(btnIconCtrl,aIF.avatar_cd));
			//Userが今使っているアバターにチェックマークを付ける.
			if (aIF.my_avater_flg == "1") 
			{
				btnIconCtrl._checkObject.gameObject.SetActive (true);
				m_SaveCheckObject = btnIconCtrl._checkObject.gameObject;
				m_SaveCheckName = aIF.avatar_cd.ToString();
			}
			aAddButtonEvent(btnIconCtrl._btnAvatar , btnIconCtrl._checkObject , aIF.avatar_cd);
		}
	}

	/// <summary>
	/// オブジェクト複製メソッド.
	/// </summary>
	/// <param name="iParentObject">親オブジェクト</param>
	/// <param name="iPrefabObject">アバターボタン</param>
	private GameObject createPrefab(GameObject iParentObject, GameObject iPrefabObject){
		GameObject aHistoryObject = (GameObject)Instantiate (iPrefabObject);
		// SetParent keeps the world position, so local position and scale are reset afterwards to
		// put the copy at the parent's origin at unit scale.
		aHistoryObject.gameObject.transform.SetParent(iParentObject.transform);
		aHistoryObject.gameObject.transform.localPosition = Vector3.zero;
		aHistoryObject.gameObject.transform.localScale = Vector3.one;
		return aHistoryObject;
	}

	/// <summary>
	/// 一つ一つのアバターを入れ替えるメソッド.
	/// </summary>
	/// <param name="iAvartarCtrl">一つのアバターのイフォーム.</param>
	/// <param name="iSpriteName">ユーザーが持っているアバターの名前を探しに行く.</param>
	private IEnumerator GetSpriteAssetBundle(UserInfoBtnIconCtrl iAvartarCtrl,string iSpriteName)
	{
		
		AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync<Texture>(
			System.IO.Path.Combine(ResourcePath.avatar._avatarImagesRoot,iSpriteName)
		);
		yield return request;
		Texture2D iTexture = request.GetAsset<Texture2D>();

		// Builds a sprite covering the whole texture with a centered pivot.
		iAvartarCtrl._imageAvator.sprite = Sprite.Create( iTexture , new Rect( 0.0f ,0.0f , iTexture.width , iTexture.height) , Vector2.one * 0.5f);
	}

	/// <summary>
	/// アバターが変るとき.
	/// </summary>
	/// <param name="iCheckObject">ユーザーが持っているアバターセーブ</param>
	/// <param name="iAvatarCd">ユーザーが持っているアバターの名前</param>
	void onClickBtnChangeAvatar(GameObject iCheckObject,string iAvatarCd)
	{
		// Tapping the avatar that is already selected does nothing. Otherwise the new checkmark is
		// shown, the previous one hidden, and both saved fields move to the new avatar.
		if (m_SaveCheckName != iAvatarCd) 
		{
			iCheckObject.SetActive (true);
			if (m_SaveCheckObject != null)
			{
				m_SaveCheckObject.SetActive (false);
			}
			m_SaveCheckObject = null;
			m_SaveCheckObject = iCheckObject;
			m_SaveCheckName = iAvatarCd;

		}
	}

	public string getSelectAvatarName()
	{
		// Returns the selected avatar code, or null until createAvatar has found the avatar in
		// use.
		return this.m_SaveCheckName;
	}
}
