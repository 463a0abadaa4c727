using Xunit;

public class MenuTests
{
	[Fact]
	public void BGMSwitchedOffInTheOptionsStaysOffAfterARestartAndBackReturnsToTheMenu()
	{
		TestHost.freshInstall();
		TestHost.register("Hanako");
		Player.command("tap _btnOK");
		Player.command("tap m_BtnToMenu");
		Player.command("tap onClickBtnToOptionSetting");
		Assert.Equal("Sc77OptionSetting", TestHost.sceneName());
		Player.command("tap _toggleObjects0");
		Assert.Equal(0f, BR.SoundManagement.SoundManager.GetInstance().bgmVolume);

		TestHost.restart();
		Player.command("tap onClickBtnToLoading");
		Player.command("tap m_BtnToMenu");
		Player.command("tap onClickBtnToOptionSetting");
		Assert.Contains("toggle _toggleObjects0: off", Player.show());
		Assert.Contains("toggle _toggleObjects1: on", Player.show());
		Player.command("tap _backButton");
		Assert.Equal("Sc70Menu", TestHost.sceneName());
	}
}
