// Stand-in for the AdColony SDK (AdColony, ADCVideoZoneType): every zone has a video ready; showing one
// finishes at once and reports through OnVideoFinished that it was shown.
public enum ADCVideoZoneType
{
	None,
	Interstitial,
	V4VC
}

public static class AdColony
{
	public delegate void VideoFinishedDelegate(bool ad_was_shown);

	public static VideoFinishedDelegate OnVideoFinished;

	public static void Configure(string app_version, string app_id, params string[] zone_ids)
	{
	}

	public static bool IsVideoAvailable(string zone_id)
	{
		return true;
	}

	public static void ShowVideoAd(string zone_id)
	{
		SdkCallbacks.Later(() => { if (OnVideoFinished != null) OnVideoFinished(true); });
	}
}
