/*
 * Holds one shop product row for a boost item. It has integer product, category, item, price,
 * price type and sale type values, plus text for the name, description, icon, price and sale
 * labels.
 */
using UnityEngine;
using BR;
using BR.PlayerPrefsManagement;

/// <summary>
/// マスタ：BOOSTアイテム商品情報
/// </summary>
public class MShopBoostItemVEntity : BaseVEntity<MShopBoostItemVEntity>, ISaveLoad
{
	/// <summary>商品ID</summary>
	public int product_id;
	/// <summary>商品カテゴリタイプ</summary>
	public int product_category_type;
	/// <summary>商品名</summary>
	public string product_name;
	/// <summary>商品概要</summary>
	public string description;
	/// <summary>プロダクトアイテムID</summary>
	public int product_item_id;
	/// <summary>アイコン画像</summary>
	public string product_icon;
	/// <summary>商品個数</summary>
	public string product_num;
	/// <summary>価格タイプ</summary>
	public int price_type;
	/// <summary>価格</summary>
	public int price_num;
	/// <summary>価格説明文</summary>
	public string price_text;
	/// <summary>セールタイプ</summary>
	public int sale_type;
	/// <summary>セールラベル</summary>
	public string sale_label;
	/// <summary>終了日時</summary>
	public string end_at;
	/// <summary>詳細アイテムリスト</summary>
	public string detail_item_list;


	#region ISaveLoad
	/// <summary>
	/// product_num, end_at and detail_item_list are strings, so any count, time or list in them is
	/// kept as text. Both methods only forward to the base class load and save.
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
