/*
 * An item placed on a dial. The player picks it up on touching it: the item hides and the stage is
 * told, which counts it by its entity (item_type, item_cd).
 */
using UnityEngine;

public class StageItemBase : MonoBehaviour
{
	public MItemVEntity _entity { get; protected set; }
	public bool _isGot { get; private set; }	// 取得済みか

	public virtual void setEntity(MItemVEntity iEntity)
	{
		_entity = iEntity;
	}

	/// <summary>Hides the item; false when it was already taken.</summary>
	public bool tryGet()
	{
		if (_isGot)
		{
			return false;
		}
		_isGot = true;
		gameObject.SetActive(false);
		return true;
	}
}
