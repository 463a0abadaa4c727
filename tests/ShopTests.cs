using System;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests
{
	/// <summary>From home to the shop of a new user (21 gold and 20 coins after the tutorial).</summary>
	static void toShop()
	{
		TestHost.freshInstall();
		TestHost.home("Hanako");
		Player.command("tap onClickBtnToShop");
	}

	[Fact]
	public void ABoostBoughtWithGoldIsInTheUsersItems()
	{
		toShop();
		Player.command("tap ShopBoostButtonCtrl(Clone) 2");
		Assert.Contains("_warnimgText: 購入しますか？", Player.show());
		Player.command("tap _btnAccept");
		Assert.Contains("アイテムを購入しました。", Player.show());
		Player.command("tap _btnOK");
		Player.command("tap m_BtnToMenu");
		Player.command("tap onClickBtnToUserItems");
		Assert.Contains("m_TextName: Magnet boost" + Environment.NewLine + "  text m_TextDescription: Pull nearby items." + Environment.NewLine + "  text m_TextNum: ×3", Player.show());
		// Boost 2 is paid in gold: 21 before the buy and 11 after, so one buy takes 10.
		Assert.Equal(11, new UserDataCtrl().getUser().money_free);
	}

	[Fact]
	public void NotEnoughCoinsOrGoldIsAnsweredAndNothingIsBought()
	{
		toShop();
		// Boost 1 is paid in coins, which the 20 coins held do not cover; the answer has only an
		// OK button, so nothing can be confirmed.
		Player.command("tap ShopBoostButtonCtrl(Clone) 1");
		Assert.Contains("所持ぐでたまコインが", Player.show());
		Assert.DoesNotContain("_btnAccept", Player.show());
		Player.command("tap _btnOK");
		// Two gold buys spend 20 of the 21 gold; the third is short, and its only button leads to the gold store.
		Player.command("tap ShopBoostButtonCtrl(Clone) 2");
		Player.command("tap _btnAccept");
		Player.command("tap _btnOK");
		Player.command("tap ShopBoostButtonCtrl(Clone) 2");
		Player.command("tap _btnAccept");
		Player.command("tap _btnOK");
		Player.command("tap ShopBoostButtonCtrl(Clone) 2");
		Assert.Contains("所持ぐでたまゴールドが", Player.show());
		Player.command("tap _btnOK");
		Assert.Contains("popup StorePopupCtrl", Player.show());
		// 21 - 10 - 10 leaves 1 gold, and the refused third buy does not change it.
		Assert.Equal(1, new UserDataCtrl().getUser().money_free);
	}

	/// <summary>A store that takes payment: a test's stand-in for a buyer who pays.</summary>
	class PaidStore : IStoreController
	{
		readonly IStoreController m_Store;
		readonly IStoreListener m_Listener;
		public PaidStore(IStoreController iStore, IStoreListener iListener) { m_Store = iStore; m_Listener = iListener; }
		public ProductCollection products { get { return m_Store.products; } }
		/// <summary>
		/// Fills in a receipt and hands the purchase straight to the listener, so the purchase
		/// completes inside the tap.
		/// </summary>
		public void InitiatePurchase(Product iProduct)
		{
			iProduct.receipt = "{\"Store\":\"test\",\"TransactionID\":\"T1\",\"Payload\":\"paid\"}";
			m_Listener.ProcessPurchase(new PurchaseEventArgs(iProduct));
		}
		public void ConfirmPendingPurchase(Product iProduct) { }
	}

	/// <summary>Runs iSteps with stores that take payment, then gives the app back its unpaid store.</summary>
	internal static void paying(Action iSteps)
	{
		var unpaid = UnityPurchasing.store;
		try
		{
			// Each store the app builds from here on is wrapped, and the same listener l goes to
			// PaidStore so its ProcessPurchase call reaches the app.
			UnityPurchasing.store = (b, l) => new PaidStore(unpaid(b, l), l);
			iSteps();
		}
		finally
		{
			UnityPurchasing.store = unpaid;
		}
	}

	[Fact]
	public void GoldFromTheStoreComesOnlyWhenPaid()
	{
		toShop();
		Player.command("tap onClickOnStore");
		Player.command("tap m_Button 1");
		Player.command("tap checkYearValidation 1990");
		Player.command("tap checkMonthValidation 5");
		Player.command("tap _btnOK");
		Player.command("tap m_Button 1");
		// Product 1 first asks for a year and a month. After those, its second tap still leaves
		// the gold at 21 with the store that takes no payment.
		Assert.Contains("_txtPossessionPassingNum: 21", Player.show());
		paying(() =>
		{
			// The popup is closed and opened again inside paying, and the buy made there raises
			// the gold shown from 21 to 31.
			Player.command("tap _btnCansel");
			Player.command("tap onClickOnStore");
			Player.command("tap m_Button 1");
			Assert.Contains("_txtPossessionPassingNum: 31", Player.show());
		});
	}

	[Fact]
	public void AWatchedHomeAdGivesItsReward()
	{
		TestHost.freshInstall();
		TestHost.home("Hanako");
		Player.command("tap onClickBtnToMovieDetailPopup");
		Assert.Contains("残り再生回数 : 3回", Player.show());
		Player.command("tap _btnOK");
		Assert.Contains("m_CommonRewardCount: Soy sauce × 1", Player.show());
		// The ad's reward popup shows right after its OK, and ap is read from the stored user at
		// that point.
		Assert.Equal(6, new UserDataCtrl().getUser().ap);
		Player.command("tap _btnOK");
		Player.command("tap onClickBtnToMovieDetailPopup");
		Assert.Contains("残り再生回数 : 2回", Player.show());
	}

	[Fact]
	public void EachScreenIsSentToAnalytics()
	{
		TestHost.freshInstall();
		TestHost.home("Hanako");
		int before = UnityEngine.WWW.analyticsHits.Count;
		Player.command("tap onClickBtnToShop");
		// GetRange keeps only the hits sent since before, so pageviews from the tutorial and home
		// are not counted; %2F in dp is an encoded slash.
		var hits = string.Join(" ", UnityEngine.WWW.analyticsHits.GetRange(before, UnityEngine.WWW.analyticsHits.Count - before));
		Assert.Contains("&t=pageview", hits);
		Assert.Contains("&dp=HOME%2FSHOP%2F", hits);
		Assert.Contains("&dp=SCENE%2FSc50Shop%2F", hits);
	}
}
