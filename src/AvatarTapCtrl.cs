/*
 * Handles taps on the shown avatar. A cooldown of iCountTime seconds blocks repeat taps, and each
 * accepted tap plays a sound, restarts the model's Tremble animation and counts toward a voice
 * line. Update reads the voice text animator's state, which OnClickButton then uses, and resets
 * the voice skip whenever that animator is idle.
 */
using UnityEngine;

public class AvatarTapCtrl : MonoBehaviour {
	
	public  GameObject m_animObject;
	
	private AnimatorStateInfo m_AnimatorState;

	[SerializeField]
	private PlaySoundEffectEvent _playSoundEffectEvent;
	[SerializeField]
	private AvatarVoiceCtrl _avatarVoiceCtrl;
	[SerializeField]
	private Animator _uiVoiceAnimator;
	
	[Header("3DTapTime")]
	private bool isPushReloadButton;
	
	private float iWaitTime; // カウンター
	
	[Space()]
	public float iCountTime; // a秒間に1度押せる
	
	[Header("TapCount")]
	private int m_Count;

	[Header("VoiceCount")]
	[SerializeField]
	private int m_VoiceTapCount;
	[SerializeField]
	private int m_VoiceTapMax;

	void Awake() {
		iWaitTime = iCountTime;
		m_Count = 0;

		m_VoiceTapCount = 0;
		// Overrides any serialized value; setAvatarAnimTap can change it per avatar afterwards.
		m_VoiceTapMax = 7;
	}
	
	void Update() {

		m_AnimatorState = _uiVoiceAnimator.GetCurrentAnimatorStateInfo(0);


		// 何もAnimが再生されていなかったら
		if( m_AnimatorState.IsName("Base Layer.VoiceText_Idle") ) {
			_avatarVoiceCtrl.resetAvatarVoiceSkip();
		}

		// 押されている(true場合)
		if(isPushReloadButton) 
		{
			// 前フレームからの秒数を加算する
			iWaitTime -= Time.deltaTime;
			
			// カウンター(秒)が0以下の時
			if(iWaitTime < 0)
			{
				// falseに戻す
				isPushReloadButton = false;
			}
		}
	}

	/// <summary>
	/// アバターの揺れ
	/// </summary>
	/// <param name="iGameObject">I game object.</param>
	public void setAnimObject(GameObject iGameObject) {
		m_animObject = iGameObject;
	}
	
	public void OnClickButton() {
		
		// trueなら、何も動作しないようにする
		if(isPushReloadButton)
		{
			return;
		}
		// OnClickしたら、ボタンが押されている状態に
		isPushReloadButton = true;

		// タップ音
		_playSoundEffectEvent.play();

		// Animation
		if (m_animObject != null) {
			Animator animator = m_animObject.GetComponentInChildren<Animator>();
			// Rebind resets the animator so Tremble restarts even while it is already playing; the
			// model needs an Animator somewhere in its hierarchy.
			animator.Rebind();
			animator.Play("Tremble");
		}

		m_Count++;

		// 台詞がない場合
		if ( m_AnimatorState.IsName("Base Layer.VoiceText_Idle") ) {

			// With a max of 7, taps 1 to 7 on an idle voice text raise the count to 7 and the 8th
			// starts the voice line; any tap while a line plays resets the count.
			if ( m_VoiceTapCount >= m_VoiceTapMax ) {
				m_VoiceTapCount = 0;
				StartCoroutine(_avatarVoiceCtrl.setAvatarVoiceTxt());
			} else {
				m_VoiceTapCount++;
			}

		} else {

			m_VoiceTapCount = 0;

		}

		iWaitTime = iCountTime;
	}

	/// <summary>
	/// Avatarのタップ数を取得
	/// </summary>
	/// <returns>The avatar count.</returns>
	public int getAvatarCount() {
		return m_Count;
	}

	/// <summary>
	/// AvatarのCountを初期化。別のAvatarがロードされれば初期化する。
	/// </summary>
	public void clearAvatarCount() {
		m_Count = 0;

		m_VoiceTapCount = 0;

	}

	/// <summary>
	/// Avatarごとのタップ数を設定
	/// </summary>
	/// <param name="iAnimTap">I anim tap.</param>
	public void setAvatarAnimTap( int iAnimTap ) {

		m_VoiceTapMax = iAnimTap;

	}

}
