/*
 * Fills and shows a mission reward detail popup in either an item or an avatar layout. setItem or
 * setAvatar writes the sprite and a "name × count" label, and setMissionType picks the layout.
 * open reads _missionType, so the type must be set before it is called; it then activates only the
 * matching group and plays a sound. setButtonEvent wires a UnityEvent and, when
 * _disableOnButtonClicked is set, adds the shared popup controller's close after the caller's
 * action.
 */
using UnityEngine;
using UnityEngine.UI;

public class MNDetailCtrl : MonoBehaviour {

	/// <summary>
	/// ミッションタイプ
	/// </summary>
	public enum MissionType
	{
		Item , Avatar 
	}

	private CommonDGPopupCtrl 	m_CommonDGPopupCtrl;

	[Space]
	public MissionType _missionType = new MissionType ();	// タイプ
	[SerializeField]
	private PlaySoundEffectEvent _playSoundEffectEvent;

	[Header("Item")]
	[SerializeField]
	private GameObject m_ItemObject = null;			// item
	[SerializeField]
	private Image m_ItemImg = null;					// item
	[SerializeField]
	private Text m_ItemTxt= null;					// item


	[Header("Avatar")]
	[SerializeField]
	private GameObject m_AvatarObject = null;		// avatar
	[SerializeField]
	private Image m_AvatarImg = null;				// avatar
	[SerializeField]
	private Text m_AvatarTxt = null;				// avatar

	[Space]
	public bool _disableOnButtonClicked = true;		// ボタンをクリックした時に閉じるかどうか


	/// <summary>
	/// 参照の取得処理
	/// </summary>
	private void Awake()
	{
		// Used only by setButtonEvent; it is null there if the scene has no CommonDGPopupCtrl.
		m_CommonDGPopupCtrl = FindObjectOfType<CommonDGPopupCtrl>();
	}


	/// <summary>
	/// アイテムの挿入
	/// </summary>
	/// <param name="iName">I name.</param>
	/// <param name="iCount">I count.</param>
	public void setItem( string iName, string iCount, Sprite iSprite )
	{
		m_ItemImg.sprite	= iSprite;

		// 表示しているSetting IconのSpriteのサイズに画像を合わせる
		var rect = this.m_ItemImg.rectTransform;
		ImageSizeFitter.Fit( m_ItemImg, rect.sizeDelta.x, rect.sizeDelta.y );

		// For name "Egg" and count "3" the label reads "Egg × 3".
		m_ItemTxt.text		= string.Format( "{0} × {1}", iName, iCount );
	}

	public void setAvatar( string iName, string iCount, Sprite iSprite )
	{
		// Unlike setItem, the avatar image is not refitted to its rect.
		m_AvatarImg.sprite	= iSprite;
		m_AvatarTxt.text	= string.Format( "{0} × {1}", iName, iCount );
	}

	/// <summary>
	/// ミッションタイプの代入
	/// </summary>
	/// <param name="iMissionType">I mission type.</param>
	public void setMissionType( MissionType iMissionType )
	{
		_missionType	= iMissionType;
	}
	//=======================================================================
	//=======================================================================
	//＜ 操作メソッド ＞

	/// <summary>
	/// 開く処理
	/// </summary>
	public void open()
	{
		// Exactly one of the two groups ends up active.
		m_ItemObject.SetActive( _missionType == MissionType.Item );
		m_AvatarObject.SetActive( _missionType == MissionType.Avatar );

		_playSoundEffectEvent.play();
	}

	/// <summary>
	/// ボタン押下処理を設定（更にその処理後にcloseを呼ぶ）
	/// </summary>
	/// <param name="iEvent"></param>
	/// <param name="iAction"></param>
	private void setButtonEvent( UnityEngine.Events.UnityEvent iEvent, UnityEngine.Events.UnityAction iAction ) {
		// Removing script listeners first keeps repeated calls from stacking actions. Close is
		// added last, so it runs after iAction.
		iEvent.RemoveAllListeners();

		if ( iAction != null ) {
			iEvent.AddListener( iAction );
		}

		if ( _disableOnButtonClicked ) {

			// ダイアログクリック時に無効化する
			iEvent.AddListener( m_CommonDGPopupCtrl.close );
		}
	}
}
