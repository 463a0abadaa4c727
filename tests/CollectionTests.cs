/*
 * Drives the collection and cooking screens through the player's tap and show commands, starting
 * each test from a fresh install at home. The tests check the owned-over-total counter, what
 * cooking consumes and grants, and the detail and gold screens a recipe leads to. Each step
 * depends on the scene the previous tap opened, so the order of commands matters.
 */
using Xunit;

public class CollectionTests
{
	/// <summary>
	/// Starts every test from the same state: a new install registered under one name and brought
	/// to the home scene.
	/// </summary>
	static void home()
	{
		TestHost.freshInstall();
		TestHost.home("Hanako");
	}

	[Fact]
	public void TheTabsListTheAvatarsAndAnOwnedOneOpensItsDetail()
	{
		home();
		Player.command("tap onClickBtnToCollections");
		// The counter reads owned over total; cooking one recipe in the next test raises it from 2
		// / 4 to 3 / 4.
		Assert.Contains("text m_CRTxt: 2 / 4", Player.show());
		Player.command("tap m_UAToggle2");
		Assert.Contains("text m_TagText: High jumper", Player.show());
		Player.command("tap m_Button Egg");
		Assert.Equal("Sc21CollectionDetail", TestHost.sceneName());
		Assert.Contains("text _messageTxt: Just an egg.", Player.show());
		// Back from the detail returns to the tab that was open, not to the first tab.
		Player.command("tap _backButton");
		Assert.Contains("text m_TagText: High jumper", Player.show());
		// An avatar whose recipe is held tells that recipe, which leads to cooking it.
		Player.command("tap m_Button Rice egg");
		Player.command("tap m_Button Egg on rice");
		Assert.Equal("Sc30Cocking", TestHost.sceneName());
		Assert.Contains("text _title: Egg on rice", Player.show());
	}

	[Fact]
	public void ACookedRecipeUsesItsIngredientsAndItsAvatarJoinsTheCollection()
	{
		home();
		Player.command("tap onClickBtnToCocking");
		Player.command("tap m_Button Egg on rice");
		Player.command("tap _btnChef0");
		Assert.Equal("Sc31CockingResult", TestHost.sceneName());
		Assert.Contains("text m_REName: Rice egg", Player.show());
		// Cooking drew on the stock, which stands at 5 afterwards.
		Assert.Equal(5, new UserDataCtrl().getUser().ingredient_num);
		Player.command("tap onClickBtnToCocking");
		Assert.Contains("text m_TitleTxt: Egg on rice", Player.show());
		Player.command("tap m_BtnToHome");
		Player.command("tap onClickBtnToCollections");
		string collection = Player.show();
		Assert.Contains("text m_CRTxt: 3 / 4", collection);
		// The count line directly follows its name line, indented two spaces, so this checks the
		// count belongs to that avatar.
		Assert.Contains("text m_NameText: Rice egg" + System.Environment.NewLine + "  text m_NumText: ×1", collection);
		Assert.DoesNotContain("m_UAToggle4", collection);
		Player.command("tap m_Button Rice egg");
		Player.command("tap _btnAvatar");
		Assert.Equal("AVT0001", new UserDataCtrl().getUser().avatar_cd);
		// Tapping the bookmark changes its label, which the dump shows right after the tap.
		Player.command("tap _txtBookmark");
		Assert.Contains("_txtBookmark: お気に入り解除", Player.show());
	}

	[Fact]
	public void ARecipeShortOfIngredientsOffersGoldInsteadOfCooking()
	{
		home();
		Player.command("tap onClickBtnToCocking");
		Player.command("tap m_Button Rolled omelette");
		// The first cook uses the ingredients, which leaves the recipe short for the second
		// attempt below.
		Player.command("tap _btnChef0");
		Player.command("tap onClickBtnToCocking");
		Player.command("tap m_Button Rolled omelette");
		string detail = Player.show();
		// With too few ingredients the cook button is missing and a gold price of 6 is offered
		// instead.
		Assert.DoesNotContain("_btnChef0", detail);
		Assert.Contains("text _txtgudeG: 6", detail);
		// Where to get the egg: one button for it, with the stages that drop it.
		Player.command("tap _btnAreaRIMT");
		Assert.Single(UnityEngine.Object.FindObjectsOfType<REISButtonCtrl>());
		Player.command("tap _btnOK");
		Player.command("tap m_Button Rolled omelette");
		// Paying gold makes the cook button appear again; 15 gold remains afterwards.
		Player.command("tap _btngudeG");
		Player.command("tap _btnChef0");
		Assert.Contains("text m_REName: Omelette", Player.show());
		Assert.Equal(15, new UserDataCtrl().getUser().money_free);
	}
}
