// Stand-in for the Vungle SDK: an ad is always available; playing it ends at once and raises onAdEndedEvent.
using System;

public static class Vungle
{
	public static event Action onAdEndedEvent;

	public static void init(string androidAppId, string iosAppId)
	{
	}

	public static bool isAdvertAvailable()
	{
		return true;
	}

	public static void playAd(bool incentivized, string user)
	{
		SdkCallbacks.Later(() => { if (onAdEndedEvent != null) onAdEndedEvent(); });
	}
}
