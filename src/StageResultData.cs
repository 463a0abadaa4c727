/*
 * The server's reply to a finished stage: the stage, stars, coins, bonus score, the treasure found,
 * the updated user, whether an area or map was released, the gunny bags, ingredients and rewards.
 */
using System.Collections.Generic;

public class StageResultData
{
	public MStageVEntity _stage { get; private set; }
	public int _stageStarNum { get; private set; }			// 獲得星数
	public int _stageCoin { get; private set; }				// 獲得コイン
	public int _bonusScore { get; private set; }			// ボーナススコア
	public string _treasureCd { get; private set; }			// 獲得お宝コード
	public TUserVEntity _user { get; private set; }
	public string _releaseType { get; private set; }		// 開放種別("2": エリア開放)
	public Dictionary<string, int> _gunnyBags { get; private set; }
	public List<TUserIngredientsVEntity> _ingredients { get; private set; }
	public List<TUserIncentiveVEntity> _incentives { get; private set; }

	public StageResultData(MStageVEntity iStage, int iStageStarNum, int iStageCoinNum, int iBonusScore, string iTreasureCd, TUserVEntity iUser,
		string iReleaseType, Dictionary<string, int> iGunnyBags, List<TUserIngredientsVEntity> iIngredients, List<TUserIncentiveVEntity> iIncentives)
	{
		_stage = iStage;
		_stageStarNum = iStageStarNum;
		_stageCoin = iStageCoinNum;
		_bonusScore = iBonusScore;
		_treasureCd = iTreasureCd;
		_user = iUser;
		_releaseType = iReleaseType;
		_gunnyBags = iGunnyBags;
		_ingredients = iIngredients;
		_incentives = iIncentives;
	}
}
