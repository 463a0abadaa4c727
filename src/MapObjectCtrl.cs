/*
 * A map shown on the globe of the map-select screen, placed in its entity's direction.
 */
using UnityEngine;

public class MapObjectCtrl : MonoBehaviour
{
	public MMapVEntity _entity { get; private set; }

	public void setup(MMapVEntity iEntity, float iRadius)
	{
		_entity = iEntity;
		transform.localPosition = getDirection() * iRadius;
	}

	public Vector3 getDirection()
	{
		Vector3 aDir = new Vector3(_entity.dir_x, _entity.dir_y, _entity.dir_z);
		return aDir.magnitude > 0f ? aDir / aDir.magnitude : Vector3.forward;
	}
}
