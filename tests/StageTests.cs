/*
 * Plays stages, missions, chests and map unlocks through Player commands, using frames to let the
 * game run a set number of frames, and checks scenes, shown text and stored data. The helpers
 * build on each other: toStages opens the map's stage list, startStage1 goes back one area to
 * stage 1, clearStage1 times a jump over the pot, and leaveResult and playNewestStage close a
 * result and return to the stages. TestHost.restart stands for closing and reopening the app, so a
 * check made after it shows what the install or the server kept. Tests that set
 * GameServer.clockShift or use ShopTests.paying undo it in a finally.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StageTests
{
	/// <summary>Home (the tutorial cleared stage 1 and found a chest there), then the map's stages.</summary>
	static void toStages()
	{
		TestHost.freshInstall();
		TestHost.home("Hanako");
		Player.command("tap onClickBtnToSelectStage");
		Player.command("tap m_TouchMapArea");
	}

	/// <summary>The stages, back to Kitchen Street's stage 1 and its boost panel: the stage begins and plays itself.</summary>
	static void startStage1()
	{
		toStages();
		Player.command("tap m_ToPrev");
		Player.command("tap m_Button 1");
		// Stage 1's boost panel offers no m_BtnBuys3 button.
		Assert.DoesNotContain("m_BtnBuys3", Player.show());
		Player.command("tap _btnOK");
		Assert.Equal("Sc11Stage", TestHost.sceneName());
	}

	/// <summary>Jumps over the pot at the right time; the stage ends and its result shows.</summary>
	static void clearStage1()
	{
		startStage1();
		// The pot reaches the player at a fixed frame. A jump at frame 82 clears it, while with no
		// jump life is 0 by frame 120.
		Player.command("frames 82");
		Player.command("tap m_BtnJump");
		Player.command("frames 60");
		Assert.Equal("Sc12StageResult", TestHost.sceneName());
	}

	[Fact]
	public void AJumpOverThePotClearsTheStageAndTheResultIsKeptForTheNextVisit()
	{
		clearStage1();
		Assert.Contains("m_TxtIngredientNums0: × 1", Player.show());
		leaveResult();
		Assert.Contains("m_AreaProgress: 2/3", Player.show());
		Player.command("tap _backButton");
		Assert.Equal("Sc14SelectMap", TestHost.sceneName());

		// Progress is checked again after the restart, so the 2/3 must come back from stored data
		// and not from the screen that was left open.
		TestHost.restart();
		Player.command("tap onClickBtnToLoading");
		Player.command("tap onClickBtnToSelectStage");
		Player.command("tap m_TouchMapArea");
		Player.command("tap m_ToPrev");
		Assert.Contains("m_AreaProgress: 2/3", Player.show());
	}

	[Fact]
	public void HitByThePotTheStageFailsAndGivingUpReturnsToTheStagesWithNothingWon()
	{
		startStage1();
		Player.command("frames 120");
		Assert.Contains("m_TxtLife: 0", Player.show());
		// The continue offer shows 60 frames after the life reaches 0.
		Player.command("frames 60");
		Assert.Contains("_title: コンティニュー", Player.show());
		Player.command("tap _btnReject");
		Assert.Equal("Sc10SelectStage", TestHost.sceneName());
		Assert.Contains("m_AreaProgress: 2/3", Player.show());
		// 20 coins is what is held after the tutorial, so a stage that was given up pays nothing.
		Assert.Equal(20, new UserDataCtrl().getUser().coin);
	}

	[Fact]
	public void ACoinMissionShowsItsRewardAsCoins()
	{
		TestHost.freshInstall();
		TestHost.home("Hanako");
		// Three OKs close three panels on home before the mission button is tapped.
		for (int i = 0; i < 3; i++) Player.command("tap _btnOK");
		Player.command("tap onClickBtnToMission");
		Assert.Contains("m_CoinCount: 100", Player.show());
	}

	[Fact]
	public void TheFirstClearMissionGivesItsRewardOnceAndStaysReceived()
	{
		// The tutorial's stage was the first clear.
		TestHost.freshInstall();
		TestHost.home("Hanako");
		Player.command("tap onClickBtnToMission");
		Player.command("tap m_MNPYToggle");
		// The newline right after m_Button means the button has no "(disabled)" mark, so the
		// reward can still be taken. After the restart the same button shows as disabled.
		Assert.Contains("m_MNTxt: 1 / 1" + System.Environment.NewLine + "  button m_Button" + System.Environment.NewLine, Player.show());
		Player.command("tap m_Button First clear");
		Assert.Contains("m_ItemTxt: Chef ticket × 1", Player.show());
		Player.command("tap _btnOK");

		TestHost.restart();
		Player.command("tap onClickBtnToLoading");
		Player.command("tap onClickBtnToMission");
		Player.command("tap m_MNPYToggle");
		Assert.Contains("m_MNTxt: 1 / 1" + System.Environment.NewLine + "  button m_Button (disabled)", Player.show());
	}

	[Fact]
	public void AChestFoundInTheStageIsUnlockedWithGoldAndOpenedForItsCoins()
	{
		TestHost.freshInstall();
		TestHost.home("Hanako");
		for (int i = 0; i < 3; i++) Player.command("tap _btnOK");
		Player.command("tap onClickBtnToChest");
		Assert.Contains("_message: Chests you find in stages wait here.", Player.show());
		for (int i = 0; i < 3; i++) Player.command("tap _btnOK");
		Assert.Contains("_textLockWaitTime: 1時間", Player.show());
		// The lock waits an hour, and the second tap on the chest asks for 20 gold to skip the
		// wait.
		Player.command("tap _buttonTreasure");
		Player.command("tap _buttonTreasure");
		Assert.Contains("_textNecessaryGold: 20", Player.show());
		// Paying 20 gold leaves 21 - 20 = 1, which is checked at the end.
		Player.command("tap _btnOK");
		int coin = new UserDataCtrl().getUser().coin;
		Player.command("tap _buttonTreasure");
		Assert.Contains("_textGetTreasureChestNum0: ×50", Player.show());
		Assert.Equal(coin + 50, new UserDataCtrl().getUser().coin);
		Assert.Equal(1, new UserDataCtrl().getUser().money_free);
	}

	[Fact]
	public void AChestOpenedBeforeTheServerCountsItReadyShowsNoRewards()
	{
		TestHost.freshInstall();
		TestHost.home("Hanako");
		for (int i = 0; i < 3; i++) Player.command("tap _btnOK");
		// The server's clock is behind the device's, which counts the chest's hour as passed.
		GameServer.clockShift = System.TimeSpan.FromHours(-2);
		try
		{
			Player.command("tap onClickBtnToChest");
			for (int i = 0; i < 3; i++) Player.command("tap _btnOK");
			Player.command("tap _buttonTreasure");
			int coin = new UserDataCtrl().getUser().coin;
			// The tap to open gives nothing: after 120 frames no reward title shows and the coin
			// count is unchanged.
			Player.command("tap _buttonTreasure");
			Player.command("frames 120");
			Assert.DoesNotContain("_title: 獲得", Player.show());
			Assert.Equal(coin, new UserDataCtrl().getUser().coin);
		}
		finally
		{
			GameServer.clockShift = System.TimeSpan.Zero;
		}
	}

	[Fact]
	public void ABoostUsedInAStageCutOffByClosingTheAppIsReportedOnTheNextStart()
	{
		toStages();
		// A bare m_Button taps the newest stage, and its boost panel shows one boost held.
		Player.command("tap m_Button");
		Assert.Contains("m_TxtBoostNums0: 1", Player.show());
		Player.command("tap m_BoostToggles0");
		Player.command("tap _btnOK");
		Player.command("tap m_Button");
		Assert.Contains("m_TxtAmount: 0", Player.show());

		// The restart comes while the stage is still running, so no result was sent for it. The
		// count of 0 after the restart shows that the use was counted on the next start.
		TestHost.restart();
		Player.command("tap onClickBtnToLoading");
		Player.command("tap onClickBtnToSelectStage");
		Player.command("tap m_TouchMapArea");
		Player.command("tap m_Button");
		Assert.Contains("m_TxtBoostNums0: 0", Player.show());
	}

	/// <summary>Closes the result's panels and goes back to the stages (or the map, when one was released).</summary>
	static void leaveResult()
	{
		for (int i = 0; i < 3; i++) Player.command("tap _btnOK");
		Player.command("tap m_BtnToSelectStage");
	}

	/// <summary>Starts the newest stage on the screen and lets it play itself to the result.</summary>
	static void playNewestStage()
	{
		Player.command("tap m_Button");
		Player.command("tap _btnOK");
		// Waits up to ten times for 150 frames each and stops as soon as the stage scene is left.
		// A stage still running after 1500 frames fails the next assert.
		for (int i = 0; i < 10 && TestHost.sceneName() == "Sc11Stage"; i++) Player.command("frames 150");
		Assert.Equal("Sc12StageResult", TestHost.sceneName());
		leaveResult();
	}

	[Fact]
	public void TheLastStageOfAMapReleasesTheNextMapWhoseAreaUnlockAsksForMoreGoldThanHeldAndOpensTheNextAreaOnceBought()
	{
		toStages();
		// Two clears of the newest stage finish the first map, so leaving the result goes to the
		// map screen and not to the stages.
		playNewestStage();
		playNewestStage();
		Assert.Equal("Sc14SelectMap", TestHost.sceneName());
		Player.command("tap m_BtnToRight");
		Assert.Contains("m_MapName: Seaside", Player.show());
		Player.command("tap m_TouchMapArea");
		// The map picked is the one the map opens on after a restart.
		TestHost.restart();
		Player.command("tap onClickBtnToLoading");
		Player.command("tap onClickBtnToSelectStage");
		Assert.Contains("m_MapName: Seaside", Player.show());
		Player.command("tap m_TouchMapArea");
		// The area lock cannot be tapped until two more Seaside stages are cleared.
		Assert.Contains("button m_AreaLock (disabled)", Player.show());
		playNewestStage();
		playNewestStage();
		Player.command("tap m_AreaLock");
		Assert.Contains("m_GGValue: 50", Player.show());
		// The unlock needs 50 gold and the FP option is disabled. With 21 gold held, the gold
		// option opens the gold store.
		Assert.Contains("button m_BtnUnlockWithFP (disabled)", Player.show());
		ShopTests.paying(() =>
		{
			Player.command("tap m_BtnUnlockWithGG");
			Assert.Contains("_title: ぐでたまゴールド購入", Player.show());
			// Area 2's lock state is still "1" while the store is open, so the short tap unlocked
			// nothing.
			Assert.Equal("1", new SelectStageDataCtrl().getAreaList().Find(a => a.area_id == 2).area_lock_state);
			// With 55 gold bought there, the unlock shows Lighthouse, and Harbor is back one area.
			Player.command("tap m_Button 50 Gold");
			Player.command("tap checkYearValidation 1990");
			Player.command("tap checkMonthValidation 5");
			Player.command("tap _btnOK");
			Player.command("tap m_Button 50 Gold");
		});
		// Back outside paying, the store is closed and the unlock is tried again with enough gold;
		// 30 frames pass before the screen is read.
		Player.command("tap _btnCansel");
		Player.command("tap m_BtnUnlockWithGG");
		Player.command("frames 30");
		string shown = Player.show();
		Assert.Contains("_label: Lighthouse", shown);
		Assert.Contains("button m_ToPrev", shown);
		Assert.Contains("m_AreaProgress: 0/30", shown);
		Player.command("tap m_ToPrev");
		Player.command("frames 30");
		Assert.Contains("_label: Harbor", Player.show());
		Assert.Contains("button m_ToNext", Player.show());
	}

	/// <summary>Sends full-score clears of the stages iFirst to iLast, one after another, as the result screen does.</summary>
	static IEnumerator clearStages(int iFirst, int iLast)
	{
		// Each yield waits for one send before moving to the next id, so the clears reach the
		// server in order.
		for (int id = iFirst; id <= iLast; id++)
			yield return new ResultDataCtrl().sendResultDataAsync("0", id, 100, 0, new Dictionary<string, int>(), "", new Dictionary<string, int>());
	}

	/// <summary>On the map turned to Seaside: Lighthouse's newest stage, stage 15, begins.</summary>
	static void startStage15()
	{
		Player.command("tap m_TouchMapArea");
		Assert.Contains("_label: Lighthouse", Player.show());
		Player.command("tap m_Button");
		Player.command("tap _btnOK");
		Assert.Equal("Sc11Stage", TestHost.sceneName());
	}

	[Fact]
	public void StageFifteensTipShowsBeforeItsFirstClearOnceAndNotAgainAfterARestart()
	{
		TestHost.freshInstall();
		TestHost.home("Hanako");
		for (int i = 0; i < 3; i++) Player.command("tap _btnOK");
		// The coroutine runs on SceneCtrl's instance, and the 30 frames after it give its 13
		// sends, for stages 2 to 14, time to go through before the map opens.
		SceneCtrl.GetInstance().StartCoroutine(clearStages(2, 14));
		Player.command("frames 30");
		Player.command("tap onClickBtnToSelectStage");
		Player.command("tap m_BtnToRight");
		startStage15();
		string shown = Player.show();
		Assert.Contains("_title: 転がる岩について", shown);
		// The expected message is looked up under ST015 in StringData, so the check follows
		// whatever text that key holds.
		Assert.Contains("_message: " + StringData.getStringValue("ST015"), shown);
		Player.command("tap _btnOK");
		Assert.DoesNotContain("転がる岩について", Player.show());

		TestHost.restart();
		Player.command("tap onClickBtnToLoading");
		for (int i = 0; i < 3; i++) Player.command("tap _btnOK");
		// The map opens on the one picked.
		Player.command("tap onClickBtnToSelectStage");
		startStage15();
		Assert.DoesNotContain("転がる岩について", Player.show());
	}

	[Fact]
	public void AnEventStageIsOpenFromTheStartAndItsFullClearIsShownOnTheEventMap()
	{
		TestHost.freshInstall();
		TestHost.home("Hanako");
		Player.command("tap onClickBtnToSelectStage");
		Player.command("tap m_BtnToEventStage");
		Assert.Contains("_title: イベント詳細", Player.show());
		Player.command("tap _btnOK");
		// The event map starts at 0/3 with its stage open. One playNewestStage brings it to 3/3,
		// and the clear is also kept in PlayerPrefs under CLEARED:101.
		Assert.Contains("m_AreaProgress: 0/3", Player.show());
		playNewestStage();
		Assert.Contains("_label: Festival Square", Player.show());
		Assert.Contains("m_AreaProgress: 3/3", Player.show());
		Assert.Equal(1, PlayerPrefs.GetInt("CLEARED:101"));
	}

	[Fact]
	public void ContinuingAfterTheHitCostsGoldAndTheStageGoesOnToAClear()
	{
		startStage1();
		// 180 frames is the 120 to the hit plus the 60 to the continue offer, which costs 10 gold.
		Player.command("frames 180");
		Assert.Contains("m_TxtPrice: 10", Player.show());
		int gold = new UserDataCtrl().getUser().money_free;
		Player.command("tap _btnAccept");
		// Accepting the continue brings life back to 1, and the stage then runs on to its result
		// within 150 frames.
		Assert.Contains("m_TxtLife: 1", Player.show());
		Player.command("frames 150");
		Assert.Equal("Sc12StageResult", TestHost.sceneName());
		// 10 for the continue (the first clear's gold came in the tutorial).
		Assert.Equal(gold - 10, new UserDataCtrl().getUser().money_free);
	}
}
