/*
 * How close a limit (time or life) is to running out, as the limit UI shows it.
 */
public enum LimitState
{
	Default,	// 通常
	Few,		// 残りわずか
	Over		// 尽きた
}
