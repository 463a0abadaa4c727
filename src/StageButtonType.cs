/*
 * The state a stage button shows on the stage-select screen: a cleared stage, the next stage to
 * play, or a stage not reached yet.
 */
public enum StageButtonType
{
	Backwards,	// クリア済み
	Current,	// 挑戦中
	Forwards	// 未到達
}
