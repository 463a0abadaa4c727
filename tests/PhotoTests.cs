/*
 * Checks photos taken in the app: a shot of the decorated dish is saved as a JPEG and shown in the
 * album, and a camera shot with the avatar is saved to the gallery and shared. The camera test
 * scales the canvas and sets the screen size, then puts the screen size back in a finally block so
 * later tests see the default.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PhotoTests
{
	[Fact]
	public void APictureOfTheDecoratedDishIsSavedAsAJpegAndShownInTheAlbum()
	{
		TestHost.freshInstall();
		TestHost.home("Hanako");
		Player.command("tap onClickBtnToCocking");
		Player.command("tap m_Button Egg on rice");
		Player.command("tap _btnChef0");
		Player.command("tap onClickBtnToDecoration");
		Player.command("tap onClickBtnToPicShot");
		Player.command("tap captureScreenShot");
		byte[] shot = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "Capture.jpg"));
		// A JPEG file begins with the bytes FF D8, the start-of-image marker.
		Assert.Equal(new byte[] { 0xFF, 0xD8 }, shot[..2]);
		Player.command("tap BtnToDecoration");
		Assert.Equal("Sc40Decoration", TestHost.sceneName());
		Player.command("tap m_BtnToMenu");
		Player.command("tap onClickBtnToMyAlbum");
		// The album preview has the full default screen size of 750x1334.
		Assert.Contains("image _preview: 750x1334", Player.show());
	}

	[Fact]
	public void ACameraShotWithTheAvatarIsSavedToTheGalleryAndShared()
	{
		TestHost.freshInstall();
		TestHost.home("Hanako");
		Player.command("tap onClickBtnToCollections");
		Player.command("tap m_Button Egg");
		Player.command("tap onClickBtnToCamera");
		Player.command("tap _btnOK");
		Player.command("tap m_ObjectView");
		// A screen twice the design size: the 177.7x100 view covers 355x200 pixels, and the shot holds them.
		AppSceneManager.GetInstance().getCurrentSceneBase().transform.parent.GetComponent<Canvas>().scaleFactor = 2;
		Screen.width = 1500;
		Screen.height = 2668;
		try
		{
			Player.command("tap m_ShutterButton");
			// The preview holds the view's pixels at the doubled scale, not the design size.
			Assert.Contains("image m_PhotoPreview: 355x200", Player.show());
		}
		finally
		{
			Screen.width = 750;
			Screen.height = 1334;
		}
		Player.command("tap m_PhotoPreview");
		Assert.Contains("popup SharePhotoViewPopup", Player.show());

		Player.command("tap m_SaveButton");
		// The saved file is the latest path handed to the media scanner.
		string saved = AndroidJavaObject.mediaScanned.Last();
		Assert.StartsWith(Application.persistentDataPath, saved);
		// 0x89 is the first byte of the PNG signature, so the gallery copy is a PNG.
		Assert.Equal(0x89, File.ReadAllBytes(saved)[0]);
		Assert.Contains("端末に保存しました。", Player.show());
		Player.command("tap _btnOK");

		Player.command("tap m_SnsButton");
		// The shared text names the avatar and ends with the hashtag.
		Assert.Equal("I took a photo with Egg! #cooking", SWorker.SocialWorker.lastShared);
		Assert.Contains("シェアを終了しました。", Player.show());
	}
}
