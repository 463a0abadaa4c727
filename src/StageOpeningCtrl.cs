/*
 * The stage's opening: the camera starts at its depth (the top of the tower) and comes down to the
 * player in OPENING_TIME seconds.
 */
using System.Collections;
using UnityEngine;

public class StageOpeningCtrl
{
	const float OPENING_TIME = 2f;	// 演出時間

	public IEnumerator playOpeningAsync(PlayerCameraCtrl iCamera)
	{
		Vector3 aEnd = iCamera.getTargetPosition();
		Vector3 aStart = new Vector3(aEnd.x, iCamera._depth, aEnd.z);
		for (float aTime = 0f; aTime < OPENING_TIME; aTime += Time.deltaTime)
		{
			iCamera.transform.position = Vector3.Lerp(aStart, aEnd, aTime / OPENING_TIME);
			yield return null;
		}
		iCamera.transform.position = aEnd;
	}
}
