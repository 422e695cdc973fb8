using Host;
using Xunit;

// Missions and achievements through the host.
public class AchievementTests
{
	// The first set's missions: 50 jumps and 50 rolls (counted over all runs), 100 coins in one run.
	[Fact]
	public void ThreeMissionsDoneGiveTheNextSetAndItsMultiplier()
	{
		Player p = RunTests.Run();
		// Earlier runs' progress: a jump and a roll short, and coins that the one-run mission doesn't count.
		AchievementLibrary.dict[8].GlobalValue = AchievementLibrary.dict[10].GlobalValue = 49;
		AchievementLibrary.dict[3].GlobalValue = 1000;
		RunTests.OnTrack(p);
		p.Execute("swipe up");
		Assert.Equal("Achievement Complete!!!\nJump 50 times", NGuiHud.Instance.InfoLabel.text);
		p.Execute("wait 1.5");
		p.Execute("swipe down");
		p.Execute("wait 1");
		// Each is reported once.
		p.Execute("swipe up");
		Assert.Equal("Achievement Complete!!!\nRoll 50 times", NGuiHud.Instance.InfoLabel.text);
		NGuiHud.AddCoin(1);
		Assert.Equal(0, AchievementLibrary.ActiveMission);

		NGuiHud.AddCoin(99);
		Assert.Equal(1, AchievementLibrary.ActiveMission);
		p.Execute("press NGuiHud OnQuit");
		p.Execute("wait 0.3");
		Assert.Equal("x2", NGuiHud.Instance.MultiplierLabel.text);
		Assert.Equal("2/10", MenuAchivments.Instance.MissionSetInfo.text);
	}
}
