/*
 * Flashes the NEW badge: a coroutine checks every frame and, whenever "NewIcon" isn't playing,
 * waits waitTime seconds and replays the default clip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NewIconCtrl : MonoBehaviour
{
    [SerializeField] private Animation m_animation;

	[Header ("Speed")]
	[SerializeField] private float waitTime;	// 待機時間（指定時間待機→　NEWを光らせる）

    // Start is called before the first frame update
    void Start()
    {
		StartCoroutine("NewIconAnimation");
    }

	private IEnumerator NewIconAnimation()
	{
		while(true){
			if(!m_animation.IsPlaying( "NewIcon" )){
				yield return new WaitForSeconds(waitTime);
				m_animation.Play();
			}
			yield return null;
		}

	}

	public void Play()
	{
		StartCoroutine( NewIconAnimation());
	}
}
