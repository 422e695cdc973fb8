/// <summary>
/// Two modes, EDM_HUD and EDM_SWIPE, numbered 0 and 1 in order.
/// </summary>
public enum EDeviceMode
{
	EDM_HUD,
	EDM_SWIPE
}
