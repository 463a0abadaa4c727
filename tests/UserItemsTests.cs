/*
 * Sells an ingredient from the items list and checks both the count shown and the coins held.
 */
using Xunit;

public class UserItemsTests
{
	[Fact]
	public void ASoldIngredientLeavesTheListAndAddsCoin()
	{
		TestHost.freshInstall();
		TestHost.home("Hanako");
		Player.command("tap m_BtnToMenu");
		Player.command("tap onClickBtnToUserItems");
		Player.command("tap changeTab 1");
		// 8/50 drops to 6/50 after _buttonPlus, so two are sold, and the coins go from the 20 held
		// after the tutorial to 40.
		Assert.Contains("8/50", Player.show());
		Player.command("tap _buttonSell");
		Player.command("tap _buttonPlus");
		Player.command("tap _btnOK");
		Assert.Contains("6/50", Player.show());
		Assert.Equal(40, new UserDataCtrl().getUser().coin);
	}
}
