/*
 * The magnet boost: for its time, items on the player's dial within the range (world units) slide
 * toward the player, who then takes them by touch.
 */
using System.Collections;
using UnityEngine;

public class BoostMagnetCtrl
{
	const float PULL_SPEED = 180f;	// 吸い寄せる速さ(度/秒)

	public IEnumerator magnetAsync(PlayerCtrl iPlayer, DialCtrl[] iDials, float iSeconds, float iRange)
	{
		for (float aTime = 0f; aTime < iSeconds; aTime += Time.deltaTime)
		{
			foreach (DialCtrl aDial in iDials)
			{
				if (aDial != iPlayer._dial) continue;
				foreach (Transform aObject in aDial.getObjects())
				{
					if (aObject.GetComponent<StageItemBase>() == null || Vector3.Distance(aObject.position, iPlayer.transform.position) > iRange) continue;
					float aAngle = Mathf.MoveTowards(aObject.localEulerAngles.y, iPlayer._angle, PULL_SPEED * Time.deltaTime);
					DialCtrl.place(aObject, aAngle);
				}
			}
			yield return null;
		}
	}
}
