/*
 * Each test starts a run with Run, drives it through Player.Execute commands ("wait" for game
 * time, "press <object> <method>", "key") or direct calls, and then reads the static counters on
 * NGuiHud, UserData and SummaryScreenMgr against the labels the HUD shows. The helpers share the
 * steps: Gain measures points over a stretch of game time, Die spends every heart and waits out
 * the death, Leave sets up kills and a best score and quits to the menu, and
 * AssertBackInMenuWithSummary checks the state a finished run must leave. Several tests also
 * require Engine.Errors to be empty, so any error logged during the run fails them.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using static RunTests;

// The in-run HUD through the host: revive, score, pause, end-of-run summary.
public class HudTests
{
	/// <summary>
	/// Reads the static score before and after the host advances the given seconds, so every source
	/// of points in that span counts, not just the distance tick.
	/// </summary>
	static int Gain(Player p, float seconds)
	{
		int before = NGuiHud.Score;
		p.Execute("wait " + seconds);
		return NGuiHud.Score - before;
	}

	// Hits until the last heart is gone, then the death animation's 3 s.
	static void Die(Player p)
	{
		while (CharacterManager.Instance.Life > 0) CharacterManager.Instance.UpdateLife(true);
		p.Execute("wait 3.1");
	}

	static void AssertBackInMenuWithSummary(Player p)
	{
		// The short wait lets the switch to the main menu happen before the state is read;
		// timeScale must be back at 1 whether the run was left from the pause menu or ended by
		// death.
		p.Execute("wait 0.2");
		Assert.Equal(GameManager.EGameState.MainMenu, GameManager.Instance.State);
		Assert.True(MenuManager.Instance.SummaryPanel.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ScoreTicksByThePointsAndMissionMultipliersAndCoinsAreCounted()
	{
		Player p = Run();
		NGuiHud hud = NGuiHud.Instance;
		// As the missions list sets it: 2 for each mission set passed.
		NGuiHud.AchievementsMultiplier = 2;
		int plain = Gain(p, 2f);
		CharacterManager.Instance.AddPowerUp(CollectableManager.PowerUpType.DoublePoints);
		int doubled = Gain(p, 2f);

		Assert.True(plain > 0);
		// The test expects plain to be a base amount times 3 and doubled the same base times 4
		// (the label reads x4): a plain gain of 30 means a base of 10 and so a doubled gain of 40.
		Assert.Equal(0, plain % 3);
		Assert.Equal(plain / 3 * 4, doubled);
		Assert.Equal("x4", hud.MultiplierLabel.text);
		Assert.Equal(NGuiHud.Score.ToString(), hud.PointsCounter.text);
		// The progress bar must be partway: the DoublePoints power-up added 2 s earlier is still
		// running.
		Assert.InRange(hud.Powerup_MultiplierProgress.fillAmount, 0.01f, 0.99f);
		Assert.True(NGuiHud.Coins > 0);
		Assert.Equal(NGuiHud.Coins.ToString(), hud.CoinCounter.text);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void CoinsRaiseTheCoinLevelMedalUpToTheLast()
	{
		Run();
		// 600 single coins go past the last medal step; the level must stop at 4, with only child
		// 4 of the medal group active.
		for (int i = 0; i < 600; i++) NGuiHud.AddCoin(1);

		Assert.Equal(4, NGuiHud.CoinLevel);
		Transform medals = NGuiHud.Instance.MedalRoot.GetChild(0);
		Assert.Equal(new[] { 4 }, Enumerable.Range(0, medals.childCount).Where(i => medals.GetChild(i).gameObject.activeSelf));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void BonusPointsInQuickSuccessionShowACombo()
	{
		Player p = Run();
		NGuiHud hud = NGuiHud.Instance;
		hud.AddBonusPoints(50);
		Assert.Equal("+50", hud.AddPointsLabel.text);
		Assert.Equal("", hud.ComboPointsLabel.text);
		hud.AddBonusPoints(50);
		Assert.Equal("+100", hud.AddPointsLabel.text);
		Assert.Equal("COMBO X2", hud.ComboPointsLabel.text);
		Assert.True(hud.AddPointsLabel.gameObject.activeSelf);

		// After 1.1 s the label has hidden and the combo has reset, so the next 50 shows on its
		// own rather than as +150.
		p.Execute("wait 1.1");
		Assert.False(hud.AddPointsLabel.gameObject.activeSelf);
		hud.AddBonusPoints(50);
		Assert.Equal("+50", hud.AddPointsLabel.text);
	}

	[Fact]
	public void PauseStopsTheRunResumeGoesOnAndLeavingShowsTheSummary()
	{
		Player p = Run();
		NGuiHud hud = NGuiHud.Instance;
		p.Execute("key Escape");
		Assert.True(hud.IsPaused);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(hud.PauseMenuGroup.activeSelf);
		float distance = PlayerMove.Instance.TotalDistance;
		p.Execute("wait 1");
		// With timeScale at 0 a second of waiting must not move the player.
		Assert.Equal(distance, PlayerMove.Instance.TotalDistance);

		p.Execute("press NGuiHud OnResume");
		Assert.False(hud.PauseMenuGroup.activeSelf);
		p.Execute("wait 1");
		Assert.True(PlayerMove.Instance.TotalDistance > distance);
		// Escape held over a few frames pauses once; the next press resumes.
		HoldKey(KeyCode.Escape, 2);
		Assert.True(hud.IsPaused);
		p.Execute("key Escape");
		Assert.False(hud.IsPaused);

		p.Execute("press NGuiHud OnPause");
		// Restarting from the pause menu ends the run in the main menu with the summary, as the
		// shared check asserts.
		p.Execute("press NGuiHud OnRestart");
		AssertBackInMenuWithSummary(p);
	}

	[Theory]
	[InlineData(1, "OnRevive", true)]
	[InlineData(0, "OnRevive", false)]
	[InlineData(1, "OnCancelRevive", false)]
	[InlineData(1, "", false)]
	public void DeathOffersARevive(int diamonds, string button, bool revived)
	{
		Player p = Run();
		UserData.upgradeLevel_diamonds = diamonds;
		Die(p);
		Assert.True(NGuiHud.Instance._deathCounter.gameObject.activeSelf);

		// An empty button means no press: 5 s of waiting lets the death counter run out, which
		// must end the run like a cancel.
		if (button != "") p.Execute("press NGuiHud " + button);
		else p.Execute("wait 5");
		if (revived)
		{
			Assert.False(CharacterManager.Instance.IsDead);
			Assert.Equal(0, UserData.upgradeLevel_diamonds);
			Assert.Equal(2, NGuiHud.Instance.Hearts.Count(h => h.activeSelf));
			Assert.False(NGuiHud.Instance._deathCounter.gameObject.activeSelf);
		}
		else
		{
			AssertBackInMenuWithSummary(p);
			// Without a revive the diamond count is left as it was, even when one was available.
			Assert.Equal(diamonds, UserData.upgradeLevel_diamonds);
		}
	}

	// A run with 3 enemies killed and 1 passed and the given best score, left by the pause menu.
	static SummaryScreenMgr Leave(Player p, int best)
	{
		UserData.globalPoints = best;
		for (int i = 0; i < 4; i++) GameManager.Instance.AddPoint(i < 3);
		// The 4 s of running give the run distance and coins before it is left; the 0.3 s after
		// quitting let the summary panel open.
		p.Execute("wait 4");
		p.Execute("press NGuiHud OnQuit");
		p.Execute("wait 0.3");
		return MenuManager.Instance.SummaryPanel.GetComponent<SummaryScreenMgr>();
	}

	[Theory]
	[InlineData(0, "New Record!!")]
	[InlineData(9999999, "Well done!")]
	public void SummaryCountsUpTheRunSavesARecordAndAddsKillsToCoins(int best, string record)
	{
		Player p = Run();
		int coins = UserData.coins;
		SummaryScreenMgr summary = Leave(p, best);
		// The run's own enemies may add to the 3 kills and 1 passed.
		int raceCoins = UserData.raceCoins, points = UserData.racePoints + raceCoins * 100, kills = SummaryScreenMgr.Kills;
		// Experience is the distance plus 10 per kill: a distance of 120 and 3 kills gives "+150
		// xp". Points add 100 for each coin taken in the run.
		int xp = SummaryScreenMgr.Distance + kills * 10;
		Assert.True(raceCoins > 0 && kills >= 3);
		Assert.Equal("+" + xp + " xp", summary.ExpLabel.text);
		Assert.Equal(SummaryScreenMgr.Passed.ToString(), summary.PassedLabel.text);
		// The kills label starts at "0" and only reaches the count after the count-up, checked
		// after the 5 s wait.
		Assert.Equal("0", summary.KillsLabel.text);
		p.Execute("wait 5");

		Assert.Equal(xp, UserData.Experience);
		Assert.Equal("Level 1", summary.LevelLabel.text);
		Assert.Equal(points.ToString(), summary.PointsLabel.text);
		Assert.Equal(kills.ToString(), summary.KillsLabel.text);
		// Each kill adds one coin to the coins the run collected, and that total is added to the
		// saved coins.
		Assert.Equal((raceCoins + kills).ToString(), summary.CoinsLabel.text);
		Assert.Equal(coins + raceCoins + kills, UserData.coins);
		Assert.Equal(record, summary.RecordLabel.text);
		// The saved best is the larger of the old best and this run's points, so a best of 0 gives
		// the record message and 9999999 is kept.
		Assert.Equal(System.Math.Max(best, points), PlayerPrefs.GetInt("globalPoints"));
		Assert.Empty(Engine.Errors);
	}

	[Theory]
	[InlineData("OnCancel", false)]
	[InlineData("OnEnd", true)]
	public void TapSkipsTheExperienceCountUpAndEndSkipsTheCoinsToo(string button, bool coinsSkipped)
	{
		Player p = Run();
		SummaryScreenMgr summary = Leave(p, 0);
		p.Execute("press SummaryPanel " + button);
		// Either button sets the experience to the run's value at once, with no count-up.
		Assert.Equal(UserData.raceExperience, UserData.Experience);
		p.Execute("wait 0.3");

		Assert.True(UserData.raceCoins > 0);
		// After 0.3 s only OnEnd has already put the run's coins on the label; after OnCancel the
		// coins are still counting up.
		Assert.Equal(coinsSkipped, summary.CoinsLabel.text == UserData.raceCoins.ToString());
	}
}
