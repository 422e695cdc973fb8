// Stand-in for Prime31's AdMob plugin (Prime31.AdMob, AdMobBanner, AdMobLocation): a requested
// interstitial is ready at once and is used up when displayed; banners are not drawn.
namespace Prime31
{
	public enum AdMobBanner
	{
		SmartBanner
	}

	public enum AdMobLocation
	{
		BottomCenter
	}

	public static class AdMob
	{
		static bool interstitialLoaded;

		public static void requestInterstital(string androidInterstitialUnitId, string iosInterstitialUnitId)
		{
			interstitialLoaded = true;
		}

		public static bool isInterstitalReady()
		{
			return interstitialLoaded;
		}

		public static void displayInterstital()
		{
			interstitialLoaded = false;
		}

		public static void createBanner(string iosAdUnitId, string androidAdUnitId, AdMobBanner type, AdMobLocation placement)
		{
		}

		public static void destroyBanner()
		{
		}
	}
}
