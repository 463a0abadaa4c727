/*
 * Covers what happens on and around home: the tutorial path, the daily login and beginner bonuses,
 * the notice and present popups, and taps on the avatar. Tests shift the server clock or restart
 * the app to cross day boundaries, then read balances and saved state from the user data and the
 * server's state file. Popups on home are closed with a fixed number of OK taps before other
 * steps.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class HomeTests
{
	[Fact]
	public void TheTutorialLeadsANewUserPageByPageToItsEndAndARestartResumesAtTheSavedPage()
	{
		TestHost.freshInstall();
		TestHost.register("Hanako");
		// The OK closes the first popup; the welcome notice must not appear while the tutorial is
		// pending.
		Player.command("tap _btnOK");
		Assert.DoesNotContain("_title: Welcome", Player.show());
		// Stage 1's clear opens Town's second area, which the stages turn to.
		var pages = TestHost.playTutorial("TT204");
		Assert.Contains("_label: Market Street", Player.show());
		// The last recorded page is dropped before more pages are appended; the expected list
		// names that page only once.
		pages.RemoveAt(pages.Count - 1);
		// Left on the kitchen's second page, which is saved as the first of the kitchen's pages (TT206, at home).
		pages.AddRange(TestHost.playTutorial("TT208"));
		// A restart midway checks that the tutorial resumes from the saved page, not from where it
		// stopped.
		TestHost.restart();
		Player.command("tap onClickBtnToLoading");
		pages.AddRange(TestHost.playTutorial());
		string[] expected = { "Sc06Home TT001", "Sc10SelectStage TT003", "Sc11Stage TT171", "Sc10SelectStage TT204", "Sc10SelectStage TT205", "Sc06Home TT206", "Sc30Cocking TT207", "Sc30Cocking TT208",
			"Sc06Home TT206", "Sc30Cocking TT207", "Sc30Cocking TT208", "Sc31CockingResult TT209", "Sc06Home TT210", "Sc20Collections TT211", "Sc21CollectionDetail TT212", "Sc06Home TT999" };
		// Each entry is split into scene and key and becomes the scene name, a colon, and the
		// key's string value; for example the first entry becomes the home scene name followed by
		// the text for TT001.
		Assert.Equal(expected.Select(p => p.Split(' ')[0] + ": " + StringData.getStringValue(p.Split(' ')[1])), pages);
		// No raw key may be left in any recorded page, so every key was resolved to text.
		Assert.DoesNotContain("TT", string.Join(" ", pages));
		// Reaching the end of the tutorial stores its type as "1".
		Assert.Equal("1", new UserDataCtrl().getUser().tutorial_type);
		Assert.Contains("_title: Welcome", Player.show());
	}

	[Fact]
	public void TheLoginBonusIsGivenOnceADay()
	{
		TestHost.freshInstall();
		TestHost.home("Hanako");
		Player.command("tap _btnOK");
		Assert.Contains("_title: Login bonus", Player.show());
		// The second OK returns only the press confirmation, so no further popup follows on the
		// same day.
		Assert.Equal("pressed _btnOK", Player.command("tap _btnOK"));
		// The bonus raises the coin balance to 120.
		Assert.Equal(120, new UserDataCtrl().getUser().coin);
		TestHost.restart();
		Player.command("tap _btnOK");
		Player.command("tap _btnOK");
		Assert.DoesNotContain("Login bonus", Player.show());
		// After a same-day restart the balance is still 120, so the bonus was not given twice.
		Assert.Equal(120, new UserDataCtrl().getUser().coin);
	}

	[Fact]
	public void EachDayTheLoginBonusNamesThatDaysRewardOnceAndTheBeginnerBonusEndsAfterItsLastDay()
	{
		TestHost.freshInstall();
		TestHost.home("Hanako");
		// Three OKs close the popups shown on reaching home.
		for (int i = 0; i < 3; i++) Player.command("tap _btnOK");
		try
		{
			// The shift moves the server's clock forward for the restarts below; the finally block
			// puts it back so later tests run on the real date.
			GameServer.clockShift = System.TimeSpan.FromDays(1);
			TestHost.restart();
			Player.command("tap onClickBtnToLoading");
			Assert.Contains("_txtLoginBonusDaysNum: Day 2" + System.Environment.NewLine + "  text _txtBonusName: ×1" + System.Environment.NewLine + "  button _backButton", Player.show());
			Player.command("tap _btnOK");
			Assert.Contains("_txtBeginnerBonusName: Egg × 3", Player.show());
			Player.command("tap _btnOK");
			// Once both bonuses are closed, no popup is left.
			Assert.DoesNotContain("popup", Player.show());

			GameServer.clockShift = System.TimeSpan.FromDays(2);
			TestHost.restart();
			Player.command("tap onClickBtnToLoading");
			Assert.Contains("_txtLoginBonusDaysNum: Day 3" + System.Environment.NewLine + "  text _txtBonusName: ×5" + System.Environment.NewLine + "  button _backButton", Player.show());
			Player.command("tap _btnOK");
			// On the day after the beginner bonus ends, only the login bonus popup appears.
			Assert.DoesNotContain("popup", Player.show());
			// The free money after both bonus days stands at 26.
			Assert.Equal(26, new UserDataCtrl().getUser().money_free);
		}
		finally { GameServer.clockShift = System.TimeSpan.Zero; }
	}

	[Fact]
	public void TheWelcomeNoticeShowsItsTextAndTheMaintenanceNoticeOpensItsPage()
	{
		TestHost.freshInstall();
		TestHost.home("Hanako");
		Assert.Contains("_webviewIF: Thank you for playing.", Player.show());
		for (int i = 0; i < 3; i++) Player.command("tap _btnOK");
		// The trailing argument selects which list the popup opens; the presents test below passes
		// a different one.
		Player.command("tap onClickBtnToIFPTViewPopup IF");
		Player.command("tap m_Button Maintenance");
		Assert.Contains("_title: Maintenance", Player.show());
		Assert.Contains("http://dev.example/web/info/2", System.Array.ConvertAll(UnityEngine.Object.FindObjectsOfType<WebViewObject>(), w => w.url));
	}

	[Fact]
	public void AGiftLeavesThePresentBoxWhenReceived()
	{
		TestHost.freshInstall();
		TestHost.home("Hanako");
		for (int i = 0; i < 3; i++) Player.command("tap _btnOK");
		Player.command("tap onClickBtnToIFPTViewPopup PT");
		Assert.Contains("Chef ticket × 1", Player.show());
		// One present fits on a single page, so no third page toggle is shown.
		Assert.DoesNotContain("_pageToggles2", Player.show());
		Player.command("tap m_Button");
		Player.command("tap _btnOK");
		Assert.DoesNotContain("Chef ticket", Player.show());
		// Receiving all the remaining presents at once empties the box; the free money then stands
		// at 31.
		Player.command("tap onClickBtnToBulk");
		Player.command("tap _btnOK");
		Assert.DoesNotContain("Gold × 10", Player.show());
		Assert.Equal(31, new UserDataCtrl().getUser().money_free);
	}

	[Fact]
	public void EachTapOnTheAvatarOnceTheBalloonHasClosedSaysOneOfItsLines()
	{
		TestHost.freshInstall();
		TestHost.home("Hanako");
		for (int i = 0; i < 3; i++) Player.command("tap _btnOK");
		// Once the balloon has closed, each tap says a line again: both of the egg's are heard.
		UnityEngine.Random.InitState(1);
		var said = new HashSet<string>();
		for (int i = 0; i < 6; i++)
		{
			Player.command("tap OnClickButton");
			said.Add(System.Text.RegularExpressions.Regex.Match(Player.show(), "_voiceText: (.*)").Groups[1].Value.Trim());
		}
		Assert.Equal(2, said.Count);
		// The app sent to the background sends the six taps once; coming back sends none again.
		Player.command("tap OnApplicationPause True");
		Player.command("tap OnApplicationPause False");
		// The server keeps its state as a JSON file, read here after the pause has sent the
		// counts.
		var state = (Dictionary<string, object>)BR.MiniJSON.Json.Deserialize(System.IO.File.ReadAllText(GameServer.stateFile));
		var user = (Dictionary<string, object>)((Dictionary<string, object>)state["users"])[new UserDataCtrl().getUser().user_id.ToString()];
		// The JSON parser gives integers as long, so the expected value must be 6L for the boxed
		// values to be equal.
		Assert.Equal(6L, ((Dictionary<string, object>)user["count"])["tap"]);
	}
}
