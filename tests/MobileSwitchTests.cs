/*
 * Tests device transfer: one install issues a transfer ID and password, and a fresh install that
 * enters them gets the same user back, while a wrong password leaves it without a user.
 */
using Xunit;

public class MobileSwitchTests
{
	/// <summary>
	/// Opens the ID-and-password form, fills both fields and submits them.
	/// </summary>
	static void enter(string iId, string iPassword)
	{
		Player.command("tap onClickBtnToButton 4");
		Player.command("type _inputFieldId " + iId);
		Player.command("type _inputFieldPassword " + iPassword);
		Player.command("tap _btnOK");
	}

	[Fact]
	public void ATransferIdEnteredOnAFreshInstallRestoresTheUserAndAWrongPasswordIsRefused()
	{
		TestHost.freshInstall();
		TestHost.home("Hanako");
		TestHost.restart();
		Player.command("tap onClickBtnToMobileSwitch");
		Player.command("tap onClickBtnToButton 0");
		Player.command("tap _btnAccept");
		TUserVEntity user = new UserDataCtrl().getUser();
		Assert.Contains("_textPasswordNumber: " + user.mobile_switch_pass, Player.show());

		TestHost.freshInstall();
		// The fresh install's first popup is declined to reach the transfer entry.
		Player.command("tap _btnReject");
		Player.command("tap onClickBtnToMobileSwitch");
		// A zero in front of the password makes it wrong; no user is stored afterwards.
		enter(user.mobile_switch_id, "0" + user.mobile_switch_pass);
		Assert.Null(new UserDataCtrl().getUser());
		// Closing the error popup leaves the form ready for the second attempt.
		Player.command("tap _btnOK");
		enter(user.mobile_switch_id, user.mobile_switch_pass);
		Assert.Contains("引き継ぎが完了しました。", Player.show());
		Assert.Equal("Hanako", new UserDataCtrl().getUser().user_name);
	}
}
