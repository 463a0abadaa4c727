/*
 * An item worth points: its point entity gives the score, multiplied by the player's score rate
 * (UpScoreRate boost) when it is taken.
 */
public class ScoreItemCtrl : StageItemBase
{
	public new MItemPointVEntity _entity { get; private set; }
	public int _score { get; private set; }	// 取得時のスコア

	public void setEntity(MItemPointVEntity iEntity)
	{
		_entity = iEntity;
		base._entity = toItem(iEntity);
		_score = iEntity.point;
	}

	public void setScoreRate(float iRate)
	{
		_score = UnityEngine.Mathf.RoundToInt(_entity.point * iRate);
	}

	static MItemVEntity toItem(MItemPointVEntity iPoint)
	{
		MItemVEntity aItem = UnityEngine.ScriptableObject.CreateInstance<MItemVEntity>();
		aItem.item_type = iPoint.item_type;
		aItem.item_cd = iPoint.item_cd;
		aItem.item_name = iPoint.item_name;
		aItem.item_description = iPoint.item_description;
		return aItem;
	}
}
