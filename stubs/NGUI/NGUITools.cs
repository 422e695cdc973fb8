// Stand-in for NGUI's NGUITools: only the global UI sound volume the game sets.
public static class NGUITools
{
	public static float soundVolume = 1f;
}
