using Xunit;

public class HomeTests
{
	[Fact]
	public void TheLoginBonusIsGivenOnceADay()
	{
		TestHost.freshInstall();
		TestHost.home("Hanako");
		Player.command("tap _btnOK");
		Assert.Contains("_title: Login bonus", Player.show());
		Assert.Equal("pressed _btnOK", Player.command("tap _btnOK"));
		Assert.Equal(100, new UserDataCtrl().getUser().coin);
		TestHost.restart();
		Player.command("tap _btnOK");
		Player.command("tap _btnOK");
		Assert.DoesNotContain("Login bonus", Player.show());
		Assert.Equal(100, new UserDataCtrl().getUser().coin);
	}

	[Fact]
	public void AGiftLeavesThePresentBoxWhenReceived()
	{
		TestHost.freshInstall();
		TestHost.home("Hanako");
		for (int i = 0; i < 3; i++) Player.command("tap _btnOK");
		Player.command("tap onClickBtnToIFPTViewPopup PT");
		Assert.Contains("Chef ticket × 1", Player.show());
		Assert.DoesNotContain("_pageToggles2", Player.show());
		Player.command("tap m_Button");
		Player.command("tap _btnOK");
		Assert.DoesNotContain("Chef ticket", Player.show());
		Player.command("tap onClickBtnToBulk");
		Player.command("tap _btnOK");
		Assert.DoesNotContain("Gold × 10", Player.show());
		Assert.Equal(30, new UserDataCtrl().getUser().money_free);
	}

	[Fact]
	public void EachTapOnTheAvatarOnceTheBalloonHasClosedSaysOneOfItsLines()
	{
		TestHost.freshInstall();
		TestHost.home("Hanako");
		for (int i = 0; i < 3; i++) Player.command("tap _btnOK");
		// Once the balloon has closed, each tap says a line again: both of the egg's are heard.
		UnityEngine.Random.InitState(1);
		var said = new System.Collections.Generic.HashSet<string>();
		for (int i = 0; i < 6; i++)
		{
			Player.command("tap OnClickButton");
			said.Add(System.Text.RegularExpressions.Regex.Match(Player.show(), "_voiceText: (.*)").Groups[1].Value.Trim());
		}
		Assert.Equal(2, said.Count);
	}
}
