/// <summary>
/// Groups an array of Achievement elements under a Name and one integer GlobalValue.
/// </summary>
public class AchievementSet
{
	public string Name;
	public Achievement[] Elements;
	public int GlobalValue;
}
