/*
 * Speaks the lines of the avatar on screen. setAvatarVoice picks that avatar's voice codes from
 * VoiceData (an object keyed by avatar code whose values are lists of voice codes). Each
 * setAvatarVoiceTxt call says one line at random: the clip named after the voice code is loaded
 * from the voice bundle and played as a sound effect, and its text from VoiceListData (voice code
 * to text) is shown in the balloon. A line cannot start again until resetAvatarVoiceSkip says the
 * balloon animation is back to idle.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using BR;
using BR.SoundManagement;

public class AvatarVoiceCtrl : MonoBehaviour
{
	[SerializeField] private Text _voiceText;
	[SerializeField] private Animator _voiceTextAnimator;

	private List<string> m_VoiceCdList = new List<string>();
	/// <summary>True from the start of a line until the balloon is idle again.</summary>
	private bool m_VoiceSkip;

	/// <summary>Keeps the voice codes of the avatar; none when the table has no entry for it.</summary>
	public IEnumerator setAvatarVoice(string iAvatarCD)
	{
		m_VoiceCdList.Clear();
		m_VoiceSkip = false;
		Dictionary<string, object> aTable = VoiceData.s_Data as Dictionary<string, object>;
		object aVoices;
		if (aTable != null && iAvatarCD != null && aTable.TryGetValue(iAvatarCD, out aVoices) && aVoices is IList)
		{
			foreach (object aCd in (IList)aVoices)
			{
				m_VoiceCdList.Add(aCd.ToString());
			}
		}
		yield break;
	}

	/// <summary>Says one of the avatar's lines, unless a line is still showing.</summary>
	public IEnumerator setAvatarVoiceTxt()
	{
		if (m_VoiceSkip || m_VoiceCdList.Count == 0)
		{
			yield break;
		}
		m_VoiceSkip = true;

		string aVoiceCd = m_VoiceCdList[Random.Range(0, m_VoiceCdList.Count)];

		var request = AssetBundles.AssetBundleManager.LoadAssetAsync<AudioClip>(Path.Combine(ResourcePath.audio._voice._voicesRoot, aVoiceCd));
		yield return request;

		Dictionary<string, object> aTexts = VoiceListData.s_Data as Dictionary<string, object>;
		object aText;
		_voiceText.text = (aTexts != null && aTexts.TryGetValue(aVoiceCd, out aText)) ? aText.ToString() : string.Empty;
		_voiceTextAnimator.Rebind();
		_voiceTextAnimator.Play("VoiceText_Open");

		SingletonMonoBehaviour<SoundManager>.GetInstance().playSE(request.GetAsset<AudioClip>());
	}

	/// <summary>Allows the next line once the balloon is back at idle (home has no AvatarTapCtrl to do it).</summary>
	void Update()
	{
		if (_voiceTextAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.VoiceText_Idle"))
		{
			resetAvatarVoiceSkip();
		}
	}

	/// <summary>Allows the next line; called while the balloon animation is idle.</summary>
	public void resetAvatarVoiceSkip()
	{
		m_VoiceSkip = false;
	}

	/// <summary>Stops the line being said, e.g. when the screen is left.</summary>
	public void stopSE()
	{
		SingletonMonoBehaviour<SoundManager>.GetInstance().stopSE();
	}
}
