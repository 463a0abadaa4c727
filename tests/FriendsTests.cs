/*
 * Exercises friend requests, approval, refusal, a failed list fetch, a home visit and invitations
 * through the player commands. Two-user tests create two installs, each holding its own folder,
 * and switch between them with reopen so each side sees the server's shared state. The user ID is
 * read from the user-info screen text and typed into the search field on the other install.
 */
using System.Text.RegularExpressions;
using Xunit;

public class FriendsTests
{
	/// <summary>
	/// Opens the menu from home and then the friends screen; callers must be on a screen that shows
	/// the menu button.
	/// </summary>
	static void toFriends()
	{
		Player.command("tap m_BtnToMenu");
		Player.command("tap onClickBtnToFriends");
	}

	/// <summary>A fresh install registered under the name, on its home: its folder, and the ID its user info shows.</summary>
	static string newUser(string iName, out string oId)
	{
		TestHost.freshInstall();
		TestHost.home(iName);
		Player.command("tap m_BtnToMenu");
		Player.command("tap onClickBtnToUserInfo");
		// The ID is taken from the dumped text of the user-info screen; with no match it would be
		// an empty string.
		oId = Regex.Match(Player.show(), "_inquiryId: (\\w+)").Groups[1].Value;
		Player.command("tap m_BtnToHome");
		// The folder returned lets a later reopen switch back to this user.
		return TestHost.install();
	}

	/// <summary>On the friends screen: finds the user by ID and sends a request; the result popup stays open.</summary>
	static void request(string iId)
	{
		// The search tab is the fourth of the tab buttons.
		Player.command("tap _tabButtonObjects3");
		Player.command("type _textInputField " + iId);
		Player.command("tap _searchButton");
		Player.command("tap _buttonApplication");
		Player.command("tap _btnAccept");
	}

	/// <summary>
	/// Reopens a saved install, passes the loading screen to reach home, and lands on the given
	/// friends tab.
	/// </summary>
	static void reopenFriends(string iInstall, int iTab)
	{
		TestHost.reopen(iInstall);
		Player.command("tap onClickBtnToLoading");
		toFriends();
		Player.command("tap _tabButtonObjects" + iTab);
	}

	[Fact]
	public void ARequestSentByOneUserAndAcceptedByTheOtherListsEachInTheOthersFriends()
	{
		string aliceId;
		string alice = newUser("Alice", out aliceId);
		string bob = newUser("Bob", out _);
		toFriends();
		// The second user is still open here, so that user sends the request to the first.
		request(aliceId);
		Assert.Contains("フレンド申請を行いました。", Player.show());

		// The received requests are on tab 2.
		reopenFriends(alice, 2);
		Assert.Contains("m_TextName: Bob", Player.show());
		Player.command("tap _buttonApproval");
		Player.command("tap _btnAccept");
		Assert.Contains("フレンドを承認しました。", Player.show());
		Player.command("tap _btnOK");
		Player.command("tap _tabButtonObjects0");
		Assert.Contains("m_TextName: Bob", Player.show());

		// The sender sees the acceptance on its own friend list, tab 0.
		reopenFriends(bob, 0);
		Assert.Contains("m_TextName: Alice", Player.show());
	}

	[Fact]
	public void ASecondRequestIsAnsweredAsAlreadySentAndARefusedOneLeavesTheSenderWithNone()
	{
		string aliceId;
		string alice = newUser("Alice", out aliceId);
		string bob = newUser("Bob", out _);
		toFriends();
		request(aliceId);
		Player.command("tap _btnOK");
		// Repeating the request to the same ID gets the already-sent answer, not a second request.
		request(aliceId);
		Assert.Contains("フレンド申請済みです。", Player.show());

		reopenFriends(alice, 2);
		Assert.Contains("m_TextName: Bob", Player.show());
		Player.command("tap _buttonRejection");
		Player.command("tap _btnAccept");
		Assert.Contains("フレンド申請を拒否しました。", Player.show());
		Player.command("tap _btnOK");
		Assert.DoesNotContain("m_TextName: Bob", Player.show());

		// After a refusal the sender's tab 1 no longer lists the refusing user.
		reopenFriends(bob, 1);
		Assert.DoesNotContain("m_TextName: Alice", Player.show());
	}

	[Fact]
	public void AFriendListTheServerFailsToSendLeavesTheListLoadedBefore()
	{
		TestHost.freshInstall();
		TestHost.home("Hanako");
		toFriends();
		Player.command("tap _tabButtonObjects1");
		// Only the tab switch made inside the callback meets the server's failing answer; the list
		// shown before stays on screen.
		TestHost.serverAnswering(9, () => Player.command("tap _tabButtonObjects0"));
		Assert.Contains("m_TextName: Hanako", Player.show());
	}

	[Fact]
	public void AFriendsHomeIsVisitedFromTheFriendsScreen()
	{
		TestHost.freshInstall();
		TestHost.home("Hanako");
		toFriends();
		Player.command("tap onClickBtnToUserHome");
		Assert.Equal("Sc62UserHome", TestHost.sceneName());
	}

	[Fact]
	public void AnInvitationGoesOutByMailAndBySNSAndTheOutcomeShows()
	{
		TestHost.freshInstall();
		TestHost.home("Hanako");
		Player.command("tap m_BtnToMenu");
		Player.command("tap onClickBtnToInvitation");
		Player.command("tap onMail");
		Assert.Contains("Mail通信結果：Result : Success", Player.show());
		// The shared text begins with the invitation line followed by a newline.
		Assert.StartsWith("Invite a friend\n", SWorker.SocialWorker.lastShared);
		Player.command("tap onSNS");
		Assert.Contains("Line通信結果：Result : Success", Player.show());
		// Mail is sent again after the SNS share and still reports success.
		Player.command("tap onMail");
		Assert.Contains("Mail通信結果：Result : Success", Player.show());
	}
}
