using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Host;
using UnityEngine;
using Xunit;

// The menu through the host.
public class MenuTests : IDisposable
{
	readonly string prefs = Path.Combine(Path.GetTempPath(), "menu-" + Guid.NewGuid() + ".json");

	public void Dispose() { File.Delete(prefs); }

	static Player Menu(string prefsFile = null)
	{
		Player p = Fresh.Start(12, prefsFile);
		p.Execute("wait 0.1");
		return p;
	}

	static string Text(string label) { return GameObject.Find(label).GetComponent<UILabel>().text; }

	static bool Active(string name) { return GameObject.Find(name) != null; }

	static bool Shown(string bar) { return GameObject.Find(bar).GetComponent<MenuShowHide>().Shown; }

	[Fact]
	public void MenuShowsTheSavedProgressOnTheInfoBoard()
	{
		File.WriteAllText(prefs, "{\"Ints\":{\"Level1unLocked\":1,\"coins\":1234,\"globalPoints\":560,\"upgradeLevel_diamonds\":3,\"GrenadesCount\":4,\"RocketsCount\":6,\"Level\":2}}");
		Player p = Fresh.Start(12, prefs);

		Assert.Equal(GameManager.EGameState.MainMenu, GameManager.Instance.State);
		Assert.True(Active("StaticMenuPanel"));
		Assert.Equal(new[] { "1234", "560", "3", "4", "6", "Level 2" },
			new[] { "CoinsText", "PoinstText", "DiamondsText", "GrenadesText", "RocketsText", "LevelLabel" }.Select(Text));
		p.Execute("quit");
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void PanelsOpenGoBackAndCloseOnEscape()
	{
		Player p = Menu();
		p.Execute("press MenuManager OnSettingsPanel");
		Assert.True(Active("SettingsPanel"));
		Assert.False(Active("StaticMenuPanel"));

		p.Execute("press MenuManager OnShopItemsPanel");
		Assert.True(Active("ShopItemsPanel"));
		Assert.False(Active("SettingsPanel"));
		// A shop panel goes back to the "more" panel, whichever panel was open before it.
		p.Execute("press MenuManager OnPreviousPanel");
		Assert.True(Active("MorePanel"));
		Assert.False(Active("ShopItemsPanel"));

		p.Execute("key Escape");
		Assert.False(Active("MorePanel"));
		Assert.True(Active("StaticMenuPanel"));
		// Escape held over a few frames closes the open panel and does not quit.
		p.Execute("press MenuManager OnSettingsPanel");
		RunTests.HoldKey(KeyCode.Escape, 2);
		Assert.False(Active("SettingsPanel"));
		Assert.False(Application.QuitRequested);
		// With no panel open, Escape quits: the player ends as on quit.
		GameObject menu = GameObject.Find("MenuManager");
		Assert.False(p.Execute("key Escape"));
		Assert.True(menu == null);
	}

	[Fact]
	public void ProgressIsKeptAcrossARestartAndResetGivesTheDefaults()
	{
		Player p = Menu(prefs);
		// A first start gives the reset defaults (no grenades, not the load default of 5).
		Assert.Equal(0, UserData.GrenadesCount);
		p.Execute("press MenuManager OnCoinsFacebookShare");
		p.Execute("press MenuManager OnHeroPanel");
		p.Execute("press SwitchSkill OnChange");
		string skill = Text("SkillText");
		p.Execute("quit");

		p = Menu(prefs);
		Assert.Equal("500", Text("CoinsText"));
		Assert.True(UserData.fbShared);
		Assert.Equal(skill, CharacterManager.Instance.ChosenSkill.ToString());
		UserData.coins = 2000;
		p.Execute("touch UpgradeBuy1");
		Assert.False(Active("UpgradeBuy1"));
		p.Execute("touch reset");
		p.Execute("quit");

		Menu(prefs);
		Assert.Equal("0", Text("CoinsText"));
		Assert.False(UserData.fbShared);
		Assert.True(Active("UpgradeBuy1"));
	}

	// The coin burst turns the player's magnet on while it lasts.
	[Theory]
	[InlineData(CharacterSkills.ECharacterSkills.Immortal, 5.2)]
	[InlineData(CharacterSkills.ECharacterSkills.CoinBurst, 3.2)]
	[InlineData(CharacterSkills.ECharacterSkills.JetPack, 5.2)]
	public void ChosenSkillActsInARunAndEnds(CharacterSkills.ECharacterSkills skill, double seconds)
	{
		Player p = RunTests.Menu();
		p.Execute("press MenuManager OnHeroPanel");
		while (CharacterManager.Instance.ChosenSkill != skill) p.Execute("press SwitchSkill OnChange");
		Assert.Equal(skill.ToString(), Text("SkillText"));
		UserData.upgradeLevel_immortal = 3;
		p.Execute("press MenuManager OnClosePanel");
		p.Execute("press MenuManager StartRun");
		p.Execute("press Player OnSkillUse");
		Assert.Equal(skill, CharacterSkills.CharacterState);
		Assert.Equal(skill == CharacterSkills.ECharacterSkills.CoinBurst, CharacterManager.Instance.Magnet.activeSelf);
		// The jetpack lifts the player to its top height and holds it there.
		p.Execute("wait 1");
		Assert.Equal(skill == CharacterSkills.ECharacterSkills.JetPack ? 3f : 0f, PlayerMove.Instance.transform.position.y, 1);
		p.Execute("wait " + seconds);
		Assert.Equal(CharacterSkills.ECharacterSkills.None, CharacterSkills.CharacterState);
		// Immortality ends with the skill.
		Assert.False(CharacterManager.Instance.IsImmortal);
		// One use of the immortal skill spends one charge.
		Assert.Equal(skill == CharacterSkills.ECharacterSkills.Immortal ? 2 : 3, CharacterManager.Instance.ImmortalityNumber);
		// A run left with the skill on is followed by one with none active.
		p.Execute("press Player OnSkillUse");
		p.Execute("press NGuiHud OnQuit");
		p.Execute("wait 0.3");
		p.Execute("press MenuManager StartRun");
		Assert.Equal(CharacterSkills.ECharacterSkills.None, CharacterSkills.CharacterState);
	}

	[Fact]
	public void SkipMissionCompletesTheSlotOnceAndIsKept()
	{
		Player p = Menu(prefs);
		Assert.Equal("+0 Point\nMultiplier", MenuAchivments.Instance.MultiplierInfo.text);
		Assert.Equal("x0", NGuiHud.Instance.MultiplierLabel.text);
		UserData.coins = 2500;
		UserData.Save();
		p.Execute("press MenuManager OnShopItemsPanel");
		p.Execute("press SkipMission1 OnBuy");
		Assert.Equal(1500, UserData.coins);
		Assert.True(AchievementLibrary.GetMissionStatus(0));
		Assert.True(MenuAchivments.Instance.CompleteMark[0].activeSelf);

		p.Execute("press SkipMission1 OnBuy");
		Assert.Equal(1500, UserData.coins);
		Assert.Equal("Mission 1 Is Done", MenuManager.Instance.InfoLabel.text);
		p.Execute("quit");

		Menu(prefs);
		Assert.True(AchievementLibrary.GetMissionStatus(0));
		Assert.False(AchievementLibrary.GetMissionStatus(1));
	}

	// Has every power-up roll place the challenge's part, on pieces of one coin row in the middle lane where
	// the player runs; once the part lies on such a piece, no more rolls, and the player runs into it.
	static void CollectPlaced(Player p)
	{
		RunTests.OnlyPiece(4);
		PowerUps powerUps = WorldManager.Instance.PowerUpManager;
		powerUps.Probability = powerUps.DailyChallangeProbability = 1f;
		powerUps.LifeSpawnProbability = powerUps.BonusLevelSpawnProbability = powerUps.DoublePointsSpawnProbability = powerUps.CollectAllSpawnProbability = 0f;
		GameObject part = powerUps.PrefabChallange;
		RunTests.WaitFor(p, () => part.activeInHierarchy && part.transform.parent.name.StartsWith("Shooting"));
		powerUps.Probability = 0f;
		int parts = DailyChallenge.Instance.PartNumber;
		RunTests.WaitFor(p, () => DailyChallenge.Instance.PartNumber > parts);
	}

	[Fact]
	public void DailyChallengePartsPlacedInRunsAreKeptAndFourGiveThePrizeOnce()
	{
		// The sixth day's four parts are in when its day is up: the panel goes on to the seventh, the last.
		File.WriteAllText(prefs, "{\"Ints\":{\"ChallangeId\":5,\"ChallangePartNumber\":4},\"Floats\":{\"ChallangeTime\":86400}}");
		Player p = RunTests.Menu(prefs);
		MenuDailyChallange.currentDateTime = DateTime.Now.AddDays(-1);
		p.Execute("press MenuManager OnDailyPanel");
		// The timer restarted in the frame that ended the day; under 4 ms later its float rounds back to a
		// whole day, which reads 00:00:00, so a frame after some real time shows it.
		System.Threading.Thread.Sleep(20);
		p.Execute("wait 0.04");
		Assert.StartsWith("23:59:", Text("DailyTimer"));
		Assert.Equal(6, DailyChallenge.Instance.ChallengeId);
		p.Execute("press MenuManager StartRun");
		CollectPlaced(p);
		Application.LoadLevel(1);
		p.Execute("wait 0.1");
		Assert.Equal(1, DailyChallenge.Instance.PartNumber);
		p.Execute("press MenuManager StartRun");
		CollectPlaced(p);
		p.Execute("quit");
		// Quitting ended the objects (the challenge saves on destroy) before the file was written.
		Assert.Contains("\"ChallangePartNumber\":2", File.ReadAllText(prefs));
		p = Menu(prefs);
		Assert.Equal(2, DailyChallenge.Instance.PartNumber);

		int coins = UserData.coins;
		p.Execute("press MenuManager StartRun");
		CollectPlaced(p);
		Assert.Equal(coins, UserData.coins);
		CollectPlaced(p);
		Assert.True(DailyChallenge.Instance.ChallangeDone);
		Assert.Equal(coins + 5000, UserData.coins);
		// The day's four are in: the rolls place no fifth part.
		WorldManager.Instance.PowerUpManager.Probability = 1f;
		p.Execute("wait 10");
		Assert.False(WorldManager.Instance.PowerUpManager.PrefabChallange.activeInHierarchy);
		Assert.Equal(4, DailyChallenge.Instance.PartNumber);
		Assert.Equal(coins + 5000, UserData.coins);
	}

	// The saved week began a day ago; timeLeft is what was left of it then.
	[Theory]
	[InlineData(10, 5, 1, "10/10", "Days left")]
	[InlineData(4, 5, 0, "0/10", "Days left")]
	[InlineData(4, 604800, 0, "4/10", "6 Days left")]
	public void WeeklyHuntAdvancesOrStartsOverWhenTheWeekIsUp(int treasure, int timeLeft, int huntId, string first, string timer)
	{
		File.WriteAllText(prefs, "{\"Ints\":{\"Level1unLocked\":1,\"HuntId\":0,\"HunTreasure\":" + treasure + "},\"Floats\":{\"HuntTime\":" + timeLeft + "}," +
			"\"Strings\":{\"HuntTimeTicks\":\"" + DateTime.Now.AddDays(-1).ToString("O") + "\"}}");
		Player p = Menu(prefs);
		p.Execute("press MenuManager OnDailyPanel");
		p.Execute("wait 0.1");

		Assert.Equal(huntId, PlayerPrefs.GetInt("HuntId"));
		Assert.EndsWith(timer, Text("HuntTimer"));
		Assert.Equal(first, Text("HuntCount0"));
		Assert.Equal("0/25", Text("HuntCount1"));
	}

	// The last challenge is done in the week (no code adds treasure: set here), then the week is up.
	[Fact]
	public void WeeklyHuntEndsCompleteAfterTheLastChallenge()
	{
		File.WriteAllText(prefs, "{\"Ints\":{\"Level1unLocked\":1,\"HuntId\":3},\"Floats\":{\"HuntTime\":604800}}");
		Player p = Menu(prefs);
		p.Execute("press MenuManager OnDailyPanel");
		UserData.HunTreasure = 100;
		WeeklyHunt.currentDateTime = DateTime.Now.AddDays(-8);
		p.Execute("wait 0.1");

		Assert.Equal(4, PlayerPrefs.GetInt("HuntId"));
		Assert.Equal("Hunting Complete", Text("HuntTimer"));
		Assert.Equal("100/100", Text("HuntCount3"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void MysteryBoxGivesOnePrizeOrSaysThereIsNone()
	{
		Player p = Menu();
		p.Execute("press MysteryBoxManager StartLottery");
		Assert.Equal("0 Mystery Spheres", MenuManager.Instance.InfoLabel.text);
		Assert.True(MenuManager.Instance.TextObject.activeSelf);
		p.Execute("wait 1.1");
		Assert.False(MenuManager.Instance.TextObject.activeSelf);

		UserData.MysteryBoxes = 2;
		UserData.Save();
		int before = UserData.coins + UserData.upgradeLevel_immortal + UserData.upgradeLevel_diamonds;
		p.Execute("press MenuManager OnMysteryBoxPanel");
		p.Execute("press MysteryBoxManager StartLottery");
		p.Execute("wait 0.4");
		Assert.Equal("Left: 1", Text("BoxesLeft"));
		int gained = UserData.coins + UserData.upgradeLevel_immortal + UserData.upgradeLevel_diamonds - before;
		Assert.Contains(gained, new[] { 1, 500 });
		Assert.Single(new[] { "CoinPrize", "ImmortalPrize", "RevivePrize" }, Active);
	}

	[Fact]
	public void SettingsAreSavedAndApplied()
	{
		Player p = Menu(prefs);
		p.Execute("press MenuManager OnSettingsPanel");
		p.Execute("press MusicButton MuteMusic");
		p.Execute("press SfxButton MuteSfx");
		p.Execute("press BloodButton MuteBlood");
		p.Execute("press DifficultyButton Swap");
		p.Execute("touch deviceSelectorEDM_SWIPE");

		Assert.Equal(0f, PlayerPrefs.GetFloat("BGSVolume"));
		Assert.Equal(0f, Audio.Instance.MenuMusic.volume);
		Assert.Equal(0f, PlayerPrefs.GetFloat("SFXVolume"));
		Assert.Equal(0f, Audio.Instance.CoinSound.volume);
		// Blood is off after the first start's reset, so the button turns it on.
		Assert.Equal(1, PlayerPrefs.GetInt("IsBlood"));
		Assert.Equal(0, PlayerPrefs.GetInt("difficultyLevel"));
		Assert.Equal((int)EDeviceMode.EDM_SWIPE, PlayerPrefs.GetInt("deviceMode"));
		Assert.True(Vector3.Distance(GameObject.Find("deviceSelectorEDM_SWIPE").transform.position, GameObject.Find("DeviceMarker").transform.position) < 0.01f);
		Assert.True(GameObject.Find("MusicButton").transform.Find("Off").gameObject.activeSelf);

		// The saved easy difficulty reaches the first run after a restart.
		p.Execute("quit");
		p = Menu(prefs);
		p.Execute("press MenuManager StartRun");
		p.Execute("wait 2.5");
		Assert.InRange(PlayerMove.Instance.speed, PlayerMove.Instance.initSpeed[0], PlayerMove.Instance.initSpeed[1]);
	}

	[Fact]
	public void FreeCoinsAreGivenOnceWhereTheButtonsSaySo()
	{
		Player p = Menu();
		Assert.Contains("Show AdMob AD", UnityEngine.Debug.Lines);
		p.Execute("press MenuManager OnFreeCoinsPanel");
		foreach (string button in new[] { "OnAdCoinsADColony", "OnAdCoinsChartBoost", "OnCoinsFacebookShare" })
			for (int i = 0; i < 2; i++) p.Execute("press MenuManager " + button);
		Assert.Equal(2000, UserData.coins);
		Assert.All(new[] { MenuManager.Instance.DailyVideoButton, MenuManager.Instance.MoreGamesVideoButton, MenuManager.Instance.FacebookShareButton },
			b => Assert.Equal(0.4f, b.alpha, 3));
		p.Execute("press MenuManager OnAdCoinsVungle");
		// Once more after the scene is loaded again: it still pays once.
		p.Execute("touch runLevel");
		p.Execute("wait 1.5");
		p.Execute("press MenuManager OnAdCoinsVungle");
		Assert.Equal(2200, UserData.coins);
	}

	[Fact]
	public void SocialButtonsOpenSharesAndAskForSignIn()
	{
		Player p = Menu();
		p.Execute("press MenuManager OnMissionsPanel");
		p.Execute("press MenuManager OnTwitterShare");
		p.Execute("press MenuManager OnFacebookShare");
		p.Execute("press MenuManager OnMultiStart");
		p.Execute("wait 0.1");

		Assert.Contains(Application.OpenedUrls, u => u.StartsWith("https://twitter.com/intent/tweet?text="));
		Assert.Contains(Application.OpenedUrls, u => u.StartsWith("http://www.facebook.com/dialog/feed?"));
		Assert.Contains("Dashboard did appear...", UnityEngine.Debug.Lines);
		Assert.Contains("TapJoy: HandleTapjoyConnectFailed", UnityEngine.Debug.Lines);
	}

	[Fact]
	public void MoreGamesListsOneButtonPerEntryThatOpensItsAddress()
	{
		Player p = Menu();
		WWW.LocalRoot = Path.Combine(FindRepo(), "www");
		p.Execute("press MenuManager OnMoreGames");
		p.Execute("wait 0.1");
		MoreGamesButton[] buttons = UnityEngine.Object.FindObjectsOfType<MoreGamesButton>();
		string[] entries = File.ReadAllText(Path.Combine(WWW.LocalRoot, "moregames.example/more-apps/apps.json")).Split("\"url\"").Skip(1).ToArray();

		Assert.Equal(entries.Length, buttons.Length);
		Assert.All(buttons, b => Assert.NotEqual("", b.description.text));
		// The rows share a name: show names each row's label after its row, and press takes the k-th row as NAME#k.
		var screen = new StringWriter();
		p.Out = screen;
		p.Execute("show");
		Assert.Contains("label " + buttons[1].name + "/Description: " + buttons[1].description.text, screen.ToString());
		p.Execute("press " + buttons[1].name + "#2 OnClick");
		Assert.Equal(buttons[1].url, Application.OpenedUrls.Last());
	}

	static string FindRepo([CallerFilePath] string file = "") { return Path.GetDirectoryName(Path.GetDirectoryName(file)); }

	[Fact]
	public void TouchMenuButtonsDoTheirPart()
	{
		Player p = Menu();
		p.Execute("touch Play");
		Assert.Equal("Buy AquaGear", MenuManager.Instance.InfoLabel.text);
		string[] switches = { "MenuButtonSwitch", "MenuNextElement", "MenuPrevElement", "MenuPrevNextElement" };
		foreach (string b in switches) p.Execute("touch " + b);
		Assert.All(switches, b => Assert.True(GameObject.Find(b).GetComponent<MenuButton>().Marked));
		p.Execute("type Robo");
		p.Execute("touch SaveNewPlayer");
		Assert.Equal("Robo", PlayerPrefs.GetString("playerName"));
		p.Execute("type");
		Assert.Equal("", UserData.playerName);
		foreach (string share in new[] { "TweeterShare", "twitterShare", "fbShare" }) p.Execute("touch " + share);
		Assert.Equal(3, Application.OpenedUrls.Count);
		p.Execute("touch ItemShopScrollButton");
		Assert.Equal("Shop1", GameObject.Find("ShopShelf").GetComponent<ScrollAnimTarget>().currentAnimationName);

		p.Execute("touch MenuButtonHideBar");
		p.Execute("wait 0.4");
		Assert.True(Shown("SideBar"));
		p.Execute("swipe right");
		Assert.True(Shown("Drawer"));
		p.Execute("swipe left");
		Assert.False(Shown("Drawer"));
		Transform content = GameObject.Find("ContentItems").transform;
		p.Execute("swipe up");
		Assert.True(content.localPosition.z > 0f);
		// The bar stands as far along its range (0 to 1) as the content along its own (-2 to 2), from the other end.
		Assert.Equal((2f - content.localPosition.z) / 4f, GameObject.Find("ContentBar").transform.localPosition.z, 3);

		GameObject menu = GameObject.Find("MenuManager");
		p.Execute("touch runLevel");
		p.Execute("wait 0.5");
		Assert.True(menu != null);
		p.Execute("wait 1");
		Assert.True(menu == null);
		Assert.Equal(1, Application.loadedLevel);
		// The old board's drawer went with it: a swipe shows nothing and locks none of the new board's buttons.
		p.Execute("swipe right");
		Assert.False(GameObject.Find("Play").GetComponent<MenuButton>().Locked);
		// The second Play button starts level 1's run.
		p.Execute("touch Play#2");
		Assert.Equal(GameManager.EGameState.Run, GameManager.Instance.State);
		// The board stays with the menu: in a run it is neither shown nor touched.
		UserData.coins = 100;
		p.Execute("touch reset");
		Assert.Equal(100, UserData.coins);
		Assert.Empty(Engine.Errors);
	}
}
