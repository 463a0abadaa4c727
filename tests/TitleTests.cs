/*
 * Covers registration, login after a restart and the title's error popups, each on a fresh install
 * and checked both on screen and in UserDataCtrl's stored user.
 */
using Xunit;

public class TitleTests
{
	[Fact]
	public void NewUserNamesItselfReachesHomeAndIsLoggedInAgainAfterARestart()
	{
		TestHost.freshInstall();
		// A fresh title asks for no user id.
		Assert.DoesNotContain("m_InputUserId", Player.show());
		TestHost.register("Hanako");
		Assert.Contains("ユーザ登録が完了いたしました。", Player.show());
		Player.command("tap _btnOK");
		Assert.Equal("Sc06Home", TestHost.sceneName());
		TUserVEntity user = new UserDataCtrl().getUser();
		Assert.Equal("Hanako", user.user_name);

		TestHost.restart();
		// The restart lands on the title again, and loading logs in as the same user_id with no
		// new registration.
		Assert.Equal("Sc03Title", TestHost.sceneName());
		Player.command("tap onClickBtnToLoading");
		Assert.Equal("Sc06Home", TestHost.sceneName());
		Assert.Equal(user.user_id, new UserDataCtrl().getUser().user_id);
	}

	[Fact]
	public void ARegistrationTheServerRefusesShowsTheErrorPopupOnTheTitle()
	{
		TestHost.freshInstall();
		Player.command("tap _btnAccept");
		Player.command("tap onClickBtnToLoading");
		Player.command("type _textInput Hanako");
		// Only the OK tap gets return code 1, so the steps before it reach the server as usual.
		TestHost.serverAnswering(1, () => Player.command("tap _btnOK"));
		Assert.Contains("入力内容に使用禁止文字が含まれています。", Player.show());
		Assert.Null(new UserDataCtrl().getUser());
	}

	[Fact]
	public void AnEmptyNameLeavesOKDisabled()
	{
		TestHost.freshInstall();
		TestHost.register("   ");
		// Player.command answers a tap on a disabled button with this text, so a name made only of
		// spaces is never sent.
		Assert.Equal("button _btnOK is disabled", Player.command("tap _btnOK"));
		Assert.Null(new UserDataCtrl().getUser());
	}

	[Fact]
	public void AServerRefusingTheAppShowsTheUnavailablePopup()
	{
		// freshInstall runs inside serverAnswering, so the boot itself already gets code 900.
		TestHost.serverAnswering(900, () =>
		{
			TestHost.freshInstall();
			Assert.Contains(ConstMessage.MSG_APP_UPDATE, Player.show());
		});
	}
}
