/// <summary>
/// Upgrade level from EIU_NONE up to EIU_TIER_3, numbered 0 to 3.
/// </summary>
public enum EItemUpgrade
{
	EIU_NONE,
	EIU_TIER_1,
	EIU_TIER_2,
	EIU_TIER_3
}
