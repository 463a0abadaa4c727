/*
 * The opening shown on the title screen at the first launch. When enabled it plays the prologue
 * state of its animator once; when that has played to its end it reports true through
 * onPrologueFinish, and Sc03Title then opens the terms of service. A handler added after the end
 * is called at once, so a late subscriber does not wait forever.
 */
using UnityEngine;
using System;
using System.Collections;

public class PrologueCtrl : MonoBehaviour
{
	[SerializeField] private Animator _prologueAnimator;
	[SerializeField] private string _stateName = "Prologue";

	private Action<bool> m_OnPrologueFinish;
	private bool m_Finished;

	public event Action<bool> onPrologueFinish
	{
		add
		{
			m_OnPrologueFinish += value;
			if (m_Finished) value(true);
		}
		remove { m_OnPrologueFinish -= value; }
	}

	void OnEnable()
	{
		StartCoroutine(playPrologue());
	}

	private IEnumerator playPrologue()
	{
		m_Finished = false;
		if (_prologueAnimator != null)
		{
			_prologueAnimator.Rebind();
			_prologueAnimator.Play(_stateName, 0, 0f);
			yield return null;
			yield return new WaitWhile(() => _prologueAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f);
		}

		m_Finished = true;
		if (m_OnPrologueFinish != null) m_OnPrologueFinish(true);
	}
}
