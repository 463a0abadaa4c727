/*
 * A portal on a dial, paired with another (possibly on another tower). Touching it sends the player
 * to the pair while its colliders are enabled.
 */
using UnityEngine;

public class PortalCtrl : MonoBehaviour
{
	public PortalCtrl _pair { get; private set; }	// 行き先
	public DialCtrl _dial { get; private set; }		// 置かれているダイアル

	public void setup(DialCtrl iDial, PortalCtrl iPair)
	{
		_dial = iDial;
		_pair = iPair;
	}

	/// <summary>True while every collider on the portal is enabled.</summary>
	public bool isEnabled()
	{
		foreach (Collider aCollider in GetComponents<Collider>())
		{
			if (!aCollider.enabled)
			{
				return false;
			}
		}
		return true;
	}
}
