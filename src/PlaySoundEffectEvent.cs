/*
 * Plays one sound effect, named by _seName, when play() is called (from a button's or toggle's
 * event).
 */
using UnityEngine;
using BR.SoundManagement;

public class PlaySoundEffectEvent : MonoBehaviour
{
	public string _seName;	// 再生するSEのパス

	public void play()
	{
		if (string.IsNullOrEmpty(_seName) || SoundManager.instance == null)
		{
			return;
		}
		SoundManager.instance.playSE(_seName);
	}
}
