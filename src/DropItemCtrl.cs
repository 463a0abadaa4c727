/*
 * An item that is kept after the stage (gunny bag, treasure box): its grade, read from the three
 * digits after the item code's two-letter prefix ("GB002" is grade 2), and the amount it gives.
 */
public class DropItemCtrl : StageItemBase
{
	public int _grade { get; private set; }	// グレード
	public int _amount = 1;					// 個数

	public override void setEntity(MItemVEntity iEntity)
	{
		base.setEntity(iEntity);
		int aGrade;
		_grade = iEntity.item_cd != null && iEntity.item_cd.Length >= 5 && int.TryParse(iEntity.item_cd.Substring(2, 3), out aGrade) ? aGrade : 1;
	}
}
