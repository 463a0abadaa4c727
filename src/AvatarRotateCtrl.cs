/*
 * Swings a model back and forth around this object's Y axis once m_3DObject is set, and passes
 * placement and scale values on to other objects.
 */
using UnityEngine;

public class AvatarRotateCtrl : MonoBehaviour {
	
	public GameObject m_3DObject;
	public GameObject m_NoneObject;

	public LossyScaler m_lossyScaler;
	
	[Header("Position")]
	public Transform _positionObject;	//現段階、表示場所の位置を微調整する位置

	public float _RotateY;

	private float m_rotate_frame = 0; //Rotate用のフレーム

    [Header("Rotation")]
	public float _rotate_limits_frame = 30f; //折り返す

	void Start() {
		m_rotate_frame = 0;
	}
	
	void Update() {
		
		if( m_3DObject != null ) {
			Rotate();
		}
	}

	//自分のY軸に対して角度を足している
	void Rotate() {
		// Counted in frames, not time: with a limit of 30 the counter runs from 0 to 31, so each
		// direction lasts 32 frames before _RotateY flips sign.
		transform.Rotate( new Vector3(0f, _RotateY, 0f) );

		//フレームの比較。
		if( m_rotate_frame > _rotate_limits_frame ) { 
			//たまにリセットをかける。しないとキモイことになる。
			m_rotate_frame = 0;
			_RotateY *= -1f; //逆回転

		} else {
			m_rotate_frame += 1f;
		}
	}

	//3Dオブジェクトの読み込み完了
	public void setPrefab(GameObject gameObject) {
		m_3DObject = gameObject;
	}

	//読み込み失敗
	public GameObject setNoneObject() {
		m_NoneObject.SetActive(true);

		return m_NoneObject;
	}

	//読み込み失敗
	public void getNoneObject(bool ibool) {
		m_NoneObject.SetActive(ibool);
	}

	//表示する位置を決める
	public void setPositionObject( Vector3 iVector3 ) {
		_positionObject.localPosition = iVector3;
	}

	//このコンポーネントが付与されている3Dオブジェクトや、親子の3Dオブジェクトのスケールを変更する。
	public void setObject(Vector3 iVector3) {
		// Only the LossyScaler field is set; applying it to the hierarchy is left to that
		// component.
		m_lossyScaler._lossyScale = new Vector3( iVector3.x, iVector3.y, iVector3.z );
	}
}
