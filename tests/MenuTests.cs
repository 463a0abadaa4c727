/*
 * Checks the option toggles, back navigation from the menu, and the web pages the menu opens.
 * Toggle states must survive a restart, back must return to the scene the menu was opened from,
 * and page addresses are read from the web view objects or the last URL the app opened.
 */
using Xunit;

public class MenuTests
{
	[Fact]
	public void BGMAndPushSwitchedOffInTheOptionsStayOffAfterARestartAndBackReturnsToTheMenu()
	{
		TestHost.freshInstall();
		TestHost.home("Hanako");
		Player.command("tap m_BtnToMenu");
		Player.command("tap onClickBtnToOptionSetting");
		Assert.Equal("Sc77OptionSetting", TestHost.sceneName());
		// Switching the first toggle off sets the BGM volume to zero at once.
		Player.command("tap _toggleObjects0");
		Assert.Equal(0f, BR.SoundManagement.SoundManager.GetInstance().bgmVolume);
		Player.command("tap _toggleObjects2");

		// After the restart, the first and third toggles stay off while the untouched second one
		// stays on.
		TestHost.restart();
		Player.command("tap onClickBtnToLoading");
		Player.command("tap m_BtnToMenu");
		Player.command("tap onClickBtnToOptionSetting");
		Assert.Contains("toggle _toggleObjects0: off", Player.show());
		Assert.Contains("toggle _toggleObjects1: on", Player.show());
		Assert.Contains("toggle _toggleObjects2: off", Player.show());
		Player.command("tap _backButton");
		Assert.Equal("Sc70Menu", TestHost.sceneName());
	}

	[Fact]
	public void BackFromTheMenuOpenedOnTheMissionsReturnsToTheMissionsThenHome()
	{
		TestHost.freshInstall();
		TestHost.home("Hanako");
		Player.command("tap onClickBtnToMission");
		Player.command("tap m_BtnToMenu");
		// Back leads to the scene the menu was opened from, and a second back leads home.
		Player.command("tap _backButton");
		Assert.Equal("Sc07Mission", TestHost.sceneName());
		Player.command("tap _backButton");
		Assert.Equal("Sc06Home", TestHost.sceneName());
	}

	[Fact]
	public void TheSupportFormGetsTheUserNameWhole()
	{
		TestHost.freshInstall();
		// The name contains an ampersand, which must reach the form encoded.
		TestHost.home("Tom&Jerry");
		Player.command("tap m_BtnToMenu");
		Player.command("tap onClickBtnToWebView 1");
		Player.command("tap _btnOK");
		// Encoded as %26, the ampersand does not split the name into a second query parameter.
		Assert.Contains("?u=Tom%26Jerry&o=", UnityEngine.Application.openedURL);
	}

	[Fact]
	public void AMenuPageOpensItsAddressInTheWebViewOrTheBrowser()
	{
		TestHost.freshInstall();
		TestHost.home("Hanako");
		Player.command("tap m_BtnToMenu");
		Player.command("tap onClickBtnToWebView 3");
		Assert.Contains("_title: ライセンス", Player.show());
		// The page is loaded in one of the scene's web view objects.
		Assert.Contains("http://dev.example/web/license", System.Array.ConvertAll(UnityEngine.Object.FindObjectsOfType<WebViewObject>(), w => w.url));
		Player.command("tap _btnOK");
		Player.command("tap onClickBtnToWebSite 4");
		// A website entry goes to the browser, which records the address it was given.
		Assert.Equal("http://dev.example/web/site", UnityEngine.Application.openedURL);
	}
}
