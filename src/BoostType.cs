/*
 * The effect of a boost item. The number is the boost_type of the item entities, parsed with
 * int.Parse.
 */
public enum BoostType
{
	None = 0,
	HighJump = 1,		// ジャンプ力アップ
	Barrier = 2,		// バリア
	ReverseMove = 3,	// 逆走
	UpScoreRate = 4,	// スコア倍率アップ
	SpeedUp = 5,		// スピードアップ
	MagnetItems = 6,	// アイテム吸い寄せ
	StopTime = 7,		// 時間停止
	AddTime = 8,		// 時間追加
	RecoverLife = 9		// ライフ回復
}
