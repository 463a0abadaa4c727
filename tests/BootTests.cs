/*
 * Checks that a fresh install boots into the title scene, that scene control is initialized, and
 * that the player answers an unknown command with an error.
 */
using System.Collections.Generic;
using Xunit;

public class BootTests
{
	[Fact]
	public void BootRunsFromSplashThroughAttentionToTitle()
	{
		TestHost.freshInstall();
		Assert.Equal("Sc03Title", AppSceneManager.GetInstance().getCurrentSceneBase().GetType().Name);
		Assert.True(SceneCtrl.GetInstance()._wasInitialized);
		Assert.Contains("unknown command", Player.command("jump"));
	}
}
