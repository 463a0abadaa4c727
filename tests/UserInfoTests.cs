/*
 * Changes the name and then the comment from the user-info screen, and checks each after leaving
 * the screen through the menu and coming back.
 */
using Xunit;

public class UserInfoTests
{
	[Fact]
	public void AChangedNameShowsOnTheNextVisit()
	{
		TestHost.freshInstall();
		TestHost.home("Hanako");
		Player.command("tap m_BtnToMenu");
		Player.command("tap onClickBtnToUserInfo");
		Assert.Contains("_name: Hanako", Player.show());
		// Change 1 edits the name and change 2 edits the comment; each is followed by two OK taps
		// before leaving.
		Player.command("tap onClickBtnToChange 1");
		Player.command("type _textInput Taro");
		Player.command("tap _btnOK");
		Player.command("tap _btnOK");
		Player.command("tap m_BtnToMenu");
		Player.command("tap onClickBtnToUserInfo");
		Assert.Contains("_name: Taro", Player.show());
		// A comment the same as the name is still a change.
		Player.command("tap onClickBtnToChange 2");
		Player.command("type _textInput Taro");
		Player.command("tap _btnOK");
		Player.command("tap _btnOK");
		Player.command("tap m_BtnToMenu");
		Player.command("tap onClickBtnToUserInfo");
		Assert.Contains("_comment: Taro", Player.show());
	}
}
