/*
 * Taps on the home screen's avatar picture. Each tap shakes the picture and asks the voice control
 * for a line, and is counted; Sc06Home sends the count to the server when the screen is left.
 */
using UnityEngine;

public class Avatar2DTap : MonoBehaviour
{
	[SerializeField] private Animator _avatarAnimator;
	[SerializeField] private AvatarVoiceCtrl _avatarVoiceCtrl;

	private int m_Count;

	/// <summary>Button event of the avatar picture.</summary>
	public void OnClickButton()
	{
		m_Count++;

		_avatarAnimator.Rebind();
		_avatarAnimator.Play("Tremble");

		StartCoroutine(_avatarVoiceCtrl.setAvatarVoiceTxt());
	}

	/// <summary>Number of taps not yet sent.</summary>
	public int getAvatarCount()
	{
		return m_Count;
	}

	/// <summary>Clears the count once it has been sent.</summary>
	public void clearAvatarCount()
	{
		m_Count = 0;
	}
}
