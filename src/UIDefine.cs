/*
 * Codes shared by the screens: the mission tabs, numbered from 1 in tab order (AR, SE, PY, OR).
 */
namespace UIDefine
{
	public enum MissionCategory
	{
		AVATAR = 1,
		SCORE = 2,
		PLAY = 3,
		OTHER = 4
	}
}
