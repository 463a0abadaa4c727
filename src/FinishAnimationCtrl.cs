/*
 * Animation hooks that pass an end-of-animation trigger to a subscriber, play the attached
 * particle system and play the login bonus sound.
 */
using BR;
using BR.SoundManagement;
using UnityEngine;
using UnityEngine.Events;
public class FinishAnimationCtrl : MonoBehaviour {

	/// <summary>再生終了時に発火されるイベント.</summary>
	public UnityAction onAnimationFinish;

	/// <summary>
	/// 再生終了時に発火するメソッド.
	/// </summary>
	private void OnFinishAnimationTrigger()
	{
		// There is no null check here, so onAnimationFinish must be assigned before this trigger
		// fires.
		this.onAnimationFinish();
	}

		//エフェクトでの演出。（ログインボーナスにて使用）
		public void OnPirticle()
		{
				this.gameObject.GetComponent<ParticleSystem>().Play();
		}
		//SE再生。（ログインボーナスにて使用）
		public void playSE()
		{
				var soundMgr = SingletonMonoBehaviour<SoundManager>.GetInstance();
				var seResources = ResourcePath.audio;
				soundMgr.playSE(seResources._se._getLoginBonus);
    }

}
