/*
 * Rotates its object by _angle around _axis every Update. With _deltaTime set, the angle is per
 * second; otherwise it is per frame.
 */
using UnityEngine;

//! 指定の軸で回転し続けるコンポーネント
public class AutoRotate : MonoBehaviour
{
	public Vector3 _axis;
	public float _angle;
	public Space _relativeTo;
	public bool _deltaTime;

	Transform m_Tr;

	void Awake()
	{
		m_Tr = transform;
	}

	void Update()
	{
		float l_Angle = _angle;
		if( _deltaTime ) l_Angle *= Time.deltaTime;
		m_Tr.Rotate( _axis, l_Angle, _relativeTo );
	}
}
