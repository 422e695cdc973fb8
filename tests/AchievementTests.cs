using UnityEngine;
using Xunit;

public class AchievementTests
{
	const Achievement.EAchivmentType Jump = Achievement.EAchivmentType.Jump;

	NGuiHud hud;
	MenuAchivments menu;
	ScoreScript score;

	//Fresh progress and the part of the game scene the achievements talk to: the HUD's info text and
	//multiplier label, the missions panel's three rows, and ScoreScript with missions switched on.
	public AchievementTests()
	{
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		AchievementLibrary.Reset();
		Engine.Batch(() =>
		{
			hud = new GameObject("HUD").AddComponent<NGuiHud>();
			hud.InfoLabel = Widget<UILabel>("Info");
			hud.TextObject = new GameObject("InfoText");
			hud.MultiplierLabel = Widget<UILabel>("Multiplier");
			menu = new GameObject("Missions").AddComponent<MenuAchivments>();
			menu.MissionSetInfo = Widget<UILabel>("MissionSet");
			menu.MultiplierInfo = Widget<UILabel>("MultiplierInfo");
			menu.Titles = new UILabel[3];
			menu.Decription = new UILabel[3];
			menu.ProgressInfo = new UILabel[3];
			menu.ProgressBar = new UISprite[3];
			menu.CompleteMark = new GameObject[3];
			for (int i = 0; i < 3; i++)
			{
				menu.Titles[i] = Widget<UILabel>("Title");
				menu.Decription[i] = Widget<UILabel>("Label-Description");
				menu.ProgressInfo[i] = Widget<UILabel>("Label-Percent");
				menu.ProgressBar[i] = Widget<UISprite>("Mission - ProgressBar");
				menu.CompleteMark[i] = new GameObject("Mission - Complete");
			}
			score = new GameObject("Score").AddComponent<ScoreScript>();
			score.OnlyMissions = true;
		});
		UserData.ResetEvent();
	}

	static T Widget<T>(string name) where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}

	[Fact]
	public void AnElementIsDoneAtItsMaxValueAndReportedOnce()
	{
		AchievementSet jumps = AchievementLibrary.dict[(int)Jump];
		Achievement first = jumps.Elements[0];
		score.OnAchivment(Jump, true, first.MaxValue - 1);
		Assert.False(first.Done);
		Assert.Equal("", hud.InfoLabel.text);

		score.OnAchivment(Jump, true, 1);
		Assert.True(first.Done);
		Assert.Equal("Achievement Complete!!!\n" + first.Description, hud.InfoLabel.text);

		hud.InfoLabel.text = "";
		score.OnAchivment(Jump, true, 1);
		Assert.Equal("", hud.InfoLabel.text);
		Assert.False(jumps.Elements[1].Done);
	}

	[Fact]
	public void APerRunElementCountsOnlyThisRun()
	{
		AchievementSet coins = AchievementLibrary.dict[(int)Achievement.EAchivmentType.Coins];
		coins.GlobalValue = 100000;
		score.OnAchivment(Achievement.EAchivmentType.Coins, false, coins.Elements[0].MaxValue - 1);
		Assert.False(coins.Elements[0].Done);

		score.OnAchivment(Achievement.EAchivmentType.Coins, false, 1);
		Assert.True(coins.Elements[0].Done);
	}

	[Fact]
	public void ACompleteMissionSetMovesToTheNextAndRaisesTheMultiplier()
	{
		int[,] mission = AchievementLibrary.MissionPresets[0];
		for (int i = 0; i < 3; i++)
		{
			AchievementSet set = AchievementLibrary.dict[mission[i, 0]];
			Assert.Equal(0, AchievementLibrary.ActiveMission);
			score.OnAchivment((Achievement.EAchivmentType)mission[i, 0], false, set.Elements[mission[i, 1]].MaxValue);
		}
		Assert.Equal(1, AchievementLibrary.ActiveMission);

		menu.setAchivments();
		Assert.Equal(2, NGuiHud.AchievementsMultiplier);
		Assert.Equal("x2", hud.MultiplierLabel.text);
		Assert.Equal("2/10", menu.MissionSetInfo.text);
	}

	[Fact]
	public void SkipMissionCompletesOnlyThatSlot()
	{
		score.SkipMission(1);

		Assert.True(AchievementLibrary.GetMissionStatus(1));
		Assert.False(AchievementLibrary.GetMissionStatus(0));
		Assert.False(AchievementLibrary.GetMissionStatus(2));
		Assert.Equal(0, AchievementLibrary.ActiveMission);
		Assert.True(menu.CompleteMark[1].activeSelf);
		Assert.False(menu.CompleteMark[0].activeSelf);
	}

	[Fact]
	public void SaveThenLoadGivesTheSameState()
	{
		score.OnAchivment(Jump, false, 60);
		score.SkipMission(0);
		score.SkipMission(1);
		score.SkipMission(2);
		AchievementSet jumps = AchievementLibrary.dict[(int)Jump];
		UserData.Save();

		jumps.GlobalValue = 0;
		jumps.Elements[0].Done = false;
		AchievementLibrary.ActiveMission = 0;
		UserData.Load();

		Assert.Equal(60, jumps.GlobalValue);
		Assert.True(jumps.Elements[0].Done);
		Assert.False(jumps.Elements[1].Done);
		Assert.Equal(1, AchievementLibrary.ActiveMission);
	}
}
