using System.IO;
using UnityEngine;
using Xunit;

public class PhotoTests
{
	[Fact]
	public void APictureOfTheDecoratedDishIsSavedAsAJpegAndShownInTheAlbum()
	{
		TestHost.freshInstall();
		TestHost.register("Hanako");
		Player.command("tap _btnOK");
		Player.command("tap onClickBtnToCocking");
		Player.command("tap onClickBtnToCockingResult");
		Player.command("tap onClickBtnToDecoration");
		Player.command("tap onClickBtnToPicShot");
		Player.command("tap captureScreenShot");
		byte[] shot = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "Capture.jpg"));
		Assert.Equal(new byte[] { 0xFF, 0xD8 }, shot[..2]);
		Player.command("tap BtnToDecoration");
		Assert.Equal("Sc40Decoration", TestHost.sceneName());
		Player.command("tap m_BtnToMenu");
		Player.command("tap onClickBtnToMyAlbum");
		Assert.Contains("image _preview: 750x1334", Player.show());
	}
}
