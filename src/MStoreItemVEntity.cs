/*
 * Holds one store product row with separate iOS and Android product ID strings. It also has an
 * integer count and price, a price label, a sale type and label, an end time, and name,
 * description, icon and comment text.
 */
using UnityEngine;
using BR;
using BR.PlayerPrefsManagement;


/// <summary>
/// マスタ：ストアアイテム
/// </summary>
public class MStoreItemVEntity : BaseVEntity<MStoreItemVEntity>, ISaveLoad
{
	/// <summary>ストア商品ID</summary>
	public int store_product_id;
	/// <summary>ストアアイテムコード</summary>
	public string store_item_cd;
	/// <summary>商品名</summary>
	public string product_name;
	/// <summary>商品説明</summary>
	public string product_description;
	/// <summary>商品ID（iOS）</summary>
	public string product_id_ios;
	/// <summary>商品ID（Android）</summary>
	public string product_id_android;
	/// <summary>商品アイコン</summary>
	public string product_icon;
	/// <summary>商品数</summary>
	public int product_num;
	/// <summary>価格表示文字</summary>
	public string price_label;
	/// <summary>価格</summary>
	public int price;
	/// <summary>コメント</summary>
	public string comment;
	/// <summary>セールタイプ</summary>
	public int sale_type;
	/// <summary>セールラベル</summary>
	public string sale_label;
	/// <summary>終了日時</summary>
	public string end_at;

	#region ISaveLoad
	/// <summary>
	/// Both explicit interface methods forward to the base class with the given SaveData. end_at
	/// stays a string here, as in the shop boost row.
	/// </summary>
	void ISaveLoad.load(SaveData iSaveData)
	{
		load(iSaveData);
	}

	void ISaveLoad.save(SaveData iSaveData)
	{
		save(iSaveData);
	}

	#endregion ISaveLoad
}
