/*
 * The play state of a stage: waiting for the opening, playing, paused, or finished (cleared or
 * failed). Players, enemies, goals and the timer act only while it is Play.
 */
public enum PlayState
{
	Ready,		// 開始前
	Play,		// プレイ中
	Pause,		// 一時停止中
	Finished	// 終了
}
