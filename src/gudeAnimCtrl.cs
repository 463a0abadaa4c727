/*
 * Animates its object with back-and-forth motion each frame. Update moves it by _Position's x and
 * y and rotates it by _Rotate's y and z, negating each vector once its frame counter passes its
 * limit. Each Update also starts a new Scale coroutine, so many run at once. Each one sets
 * localScale to _Scale at once and advances the scale counter one second later.
 */
using UnityEngine;
using System.Collections;

public class gudeAnimCtrl : MonoBehaviour {


	public Vector3 _Position = Vector3.zero;		// 動かす座標
	[Header("Position")]
	public float _position_limits_frame	= 30;		// 折り返すまでのフレーム数

	public Vector3 _Rotate = Vector3.zero;			// 回転角度
	[Header("Rotation")]
	public float _rotate_limits_frame	= 30;		// 折り返すまでのフレーム数

	public Vector3 _Scale;							// 伸縮値
	[Header("Scale")]
	public float _scale_limits_frame	= 30;		// 折り返すまでのカウント数

	private float m_position_frame		= 0;		// 座標カウント
	private float m_rotate_frame		= 0;		// 回転カウント
	private float m_scale_frame			= 0;		// 伸縮カウント

	private void Start() {
		
		// フレームカウント初期化
		this.m_position_frame	= 0f;
		this.m_rotate_frame		= 0f;
		this.m_scale_frame		= 0f;

	}

	private void Update () {
		
		Position();
		Rotate();
		StartCoroutine ( "Scale" );
	}

	/// <summary>
	/// 座標
	/// </summary>
	void Position () {

		// Moves relative to the object's own axes and ignores _Position.z.
		gameObject.transform.Translate(
					new Vector3 ( this._Position.x, this._Position.y ,0 )

				);


		//////////////////////////////////
		// 往復処理動作
		//////////////////////////////////
		if ( m_position_frame > this._position_limits_frame ) {

			// 移動値にー１をかけて逆移動
			m_position_frame	= 0;
			_Position = _Position * -1;

		} else {

			// カウント加算
			m_position_frame++;

		}

	}


	/// <summary>
	/// 回転
	/// </summary>
	void Rotate () {

		// 回転移動
		gameObject.transform.Rotate (
					new Vector3 ( 0, this._Rotate.y, this._Rotate.z )
				);


		//////////////////////////////////
		// 往復処理動作
		//////////////////////////////////
		if ( m_rotate_frame > this._rotate_limits_frame ) {

			// 回転値にー１をかけて逆移動
			m_rotate_frame	= 0;
			// The rotation flips with the same 32-frame rhythm as the movement when the limit is
			// 30.
			_Rotate = _Rotate * -1;

		} else {

			// カウント加算
			m_rotate_frame++;

		}

	}


	/// <summary>
	/// 伸縮
	/// </summary>
	IEnumerator Scale () {

		// After a flip _Scale is negated, e.g. (1,1,1) becomes (-1,-1,-1), which mirrors the
		// object.
		gameObject.transform.localScale = new Vector3 (
				this._Scale.x ,this._Scale.y, this._Scale.z
			);


		// The counter check runs one second after each coroutine starts. With one coroutine per
		// frame, the counter advances about once per frame after that first second.
		yield return new WaitForSeconds(1);
		//////////////////////////////////
		// 往復処理動作
		//////////////////////////////////
		if ( m_scale_frame > this._scale_limits_frame ) {

			// 伸縮値にー１をかけて反転
			m_scale_frame	= 0;
			_Scale = _Scale * -1;

		} else {

			// カウント加算
			m_scale_frame++;

		}

	}

}
