/// <summary>
/// Plain data holder: integer weapon figures plus a float CritChance.
/// </summary>
public class WeaponStats
{
	public int Damage;
	public int Speed;
	public int ReloadTime;
	public int MaxAmmo;
	public float CritChance;
	public int ScoreMulitplier;
}
