using Xunit;

public class FriendsTests
{
	static void toFriends()
	{
		Player.command("tap m_BtnToMenu");
		Player.command("tap onClickBtnToFriends");
	}

	[Fact]
	public void ARequestSentByOneUserAndAcceptedByTheOtherListsEachInTheOthersFriends()
	{
		TestHost.freshInstall();
		TestHost.register("Alice");
		Player.command("tap _btnOK");
		string alice = TestHost.install();
		string aliceId = new UserDataCtrl().getUser().inquiry_id;

		TestHost.freshInstall();
		TestHost.register("Bob");
		Player.command("tap _btnOK");
		string bob = TestHost.install();
		toFriends();
		Player.command("tap changeTab 3");
		Player.command("type _textInputField " + aliceId);
		Player.command("tap _searchButton");
		Assert.Contains("m_TextName: Alice", Player.show());
		Player.command("tap _buttonApplication");
		Player.command("tap _btnAccept");
		Assert.Contains("フレンド申請を行いました。", Player.show());
		Player.command("tap _btnOK");

		TestHost.reopen(alice);
		Player.command("tap onClickBtnToLoading");
		toFriends();
		Player.command("tap changeTab 2");
		Player.command("tap _buttonApproval");
		Player.command("tap _btnAccept");
		Assert.Contains("フレンドを承認しました。", Player.show());
		Player.command("tap _btnOK");
		Player.command("tap changeTab 0");
		Assert.Contains("m_TextName: Bob", Player.show());

		TestHost.reopen(bob);
		Player.command("tap onClickBtnToLoading");
		toFriends();
		Assert.Contains("m_TextName: Alice", Player.show());
	}

	[Fact]
	public void AFriendsHomeIsVisitedFromTheFriendsScreen()
	{
		TestHost.freshInstall();
		TestHost.register("Hanako");
		Player.command("tap _btnOK");
		toFriends();
		Player.command("tap onClickBtnToUserHome");
		Assert.Equal("Sc62UserHome", TestHost.sceneName());
	}

	[Fact]
	public void AnInvitationGoesOutByMailAndBySNSAndTheOutcomeShows()
	{
		TestHost.freshInstall();
		TestHost.register("Hanako");
		Player.command("tap _btnOK");
		Player.command("tap m_BtnToMenu");
		Player.command("tap onClickBtnToInvitation");
		Player.command("tap onMail");
		Assert.Contains("Mail通信結果：Result : Success", Player.show());
		Assert.StartsWith("Invite a friend\n", SWorker.SocialWorker.lastShared);
		Player.command("tap onSNS");
		Assert.Contains("Line通信結果：Result : Success", Player.show());
	}
}
