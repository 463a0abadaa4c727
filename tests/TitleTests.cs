using Xunit;

public class TitleTests
{
	static string sceneName()
	{
		return AppSceneManager.GetInstance().getCurrentSceneBase().GetType().Name;
	}

	static void register(string iName)
	{
		Player.command("tap _btnAccept");
		Player.command("tap onClickBtnToLoading");
		Player.command("type _textInput " + iName);
		Player.command("tap _btnOK");
	}

	[Fact]
	public void NewUserNamesItselfReachesHomeAndIsLoggedInAgainAfterARestart()
	{
		TestHost.freshInstall();
		register("Hanako");
		Assert.Contains("ユーザ登録が完了いたしました。", Player.show());
		Player.command("tap _btnOK");
		Assert.Equal("Sc06Home", sceneName());
		TUserVEntity user = new UserDataCtrl().getUser();
		Assert.Equal("Hanako", user.user_name);

		TestHost.restart();
		Assert.Equal("Sc03Title", sceneName());
		Player.command("tap onClickBtnToLoading");
		Assert.Equal("Sc06Home", sceneName());
		Assert.Equal(user.user_id, new UserDataCtrl().getUser().user_id);
	}

	[Fact]
	public void AnEmptyNameLeavesOKDisabled()
	{
		TestHost.freshInstall();
		register("   ");
		Assert.Equal("button _btnOK is disabled", Player.command("tap _btnOK"));
		Assert.Null(new UserDataCtrl().getUser());
	}

	[Fact]
	public void AServerRefusingTheAppShowsTheUnavailablePopup()
	{
		GameServer.forceReturnCd = 900;
		try
		{
			TestHost.freshInstall();
			Assert.Contains(ConstMessage.MSG_APP_UPDATE, Player.show());
		}
		finally
		{
			GameServer.forceReturnCd = null;
		}
	}
}
