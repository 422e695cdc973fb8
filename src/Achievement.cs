/// <summary>
/// One achievement tier: its texts, the target count MaxValue, a Global flag, and Done, which
/// AchievementLibrary loads, saves and sets.
/// </summary>
public class Achievement
{
	public enum EAchivmentType
	{
		AirChangeLine,
		BonusLevel,
		CharacterBuy,
		Coins,
		DoubleJump,
		FacebookPost,
		FullUpgrade,
		ImmortalityUse,
		Jump,
		Points,
		Roll,
		RollFromAir,
		Upgrade
	}

	public string Name;
	public string Description;
	public bool Global;
	public int MaxValue;
	public bool Done;
}
