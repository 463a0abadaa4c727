/*
 * Holds one shop room item product row. It has integer product, category, item, price type, price
 * and sale type values, with the name, description, image, count and price label as text.
 */
using UnityEngine;
using BR;
using BR.PlayerPrefsManagement;

/// <summary>
/// マスタ：ショップルームアイテム
/// </summary>
public class MShopRoomItemVEntity : BaseVEntity<MShopRoomItemVEntity>, ISaveLoad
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
	/// <summary>商品画像</summary>
	public string product_item_img;
	/// <summary>商品個数</summary>
	public string product_num;
	/// <summary>価格タイプ</summary>
	public int price_type;
	/// <summary>価格</summary>
	public int price;
	/// <summary>価格説明文</summary>
	public string price_text;
	/// <summary>セールタイプ</summary>
	public int sale_type;

	#region ISaveLoad

	void ISaveLoad.load(SaveData iSaveData)
	{
		load(iSaveData);
	}

	/// <summary>
	/// Forwards to the base class save. Unlike the boost item row, the price field here is named
	/// price, not price_num.
	/// </summary>
	void ISaveLoad.save(SaveData iSaveData)
	{
		save(iSaveData);
	}

	#endregion ISaveLoad
}
