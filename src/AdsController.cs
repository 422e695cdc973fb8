/*
 * Connects the AdColony, Vungle and AdMob plugins to coin rewards and to menu button state. Awake
 * restores saved flags from PlayerPrefs and pushes them to MenuManager, then configures each
 * plugin. Update turns the daily video button back on once the local calendar date has moved past
 * the last rewarded view. The static Play/Show methods mute music and start an ad. The plugin
 * callbacks turn music back on, add coins to UserData and save. State is kept in static fields
 * that both the static entry points and the instance callbacks read, so the flag that routes a
 * finished video must be set before the video starts.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdsController : MonoBehaviour
{
    /// <summary>
    /// Invoked with the AdColony "ad was shown" flag. OnVideoFinished picks the game-over or the
    /// button handler depending on _gameOverAd.
    /// </summary>
    public delegate void AdcolonyFinishedDelegate(bool shown);
    public AdcolonyFinishedDelegate OnAddColonyGameOverFinish = null;
    public AdcolonyFinishedDelegate OnAddColonyButtonFinish = null;

    /// <summary>
    /// Set by PlayGameOverVideo (true) or PlayButtonVideo (false) just before a video starts.
    /// OnVideoFinished reads it to decide which branch and callback to run.
    /// </summary>
    static private bool _gameOverAd = false; 
	/// <summary>
	/// Counts game-over video requests. OnVideoFinished resets it to 0 once it exceeds 4.
	/// </summary>
	public static int _gameOverAddCounter = 0;

	/// <summary>
	/// Time of the last shown button video. It is saved in round-trip "O" format under
	/// "AddColonyTimeTicks", and only its Date part is compared with today.
	/// </summary>
	System.DateTime _lastAdTime = System.DateTime.MinValue;

	/// <summary>
	/// Whether the daily reward video may play. It starts false and is switched on by Update when
	/// the last view was not today.
	/// </summary>
	static bool _adColonyButtonActive = false;
	/// <summary>
	/// Persisted as 1/0 under "_moreGamesCoinUsed", so the 500-coin more-games reward is granted
	/// once per saved profile.
	/// </summary>
	static bool _moreGamesCoinUsed = false;
	static bool _adChartboostCoins = false;

    static string TimeTicks = string.Empty;

    /// <summary>
    /// When the screen's aspect disagrees with the physical device orientation (taller than wide
    /// while the device reports landscape, or the reverse), it forces Screen.orientation to the
    /// matching value. Face-up, face-down and unknown orientations fall through the switch
    /// unchanged.
    /// </summary>
    static void FixFuckingWrongInitialScreenOrientation()
    {
        // stupid bug, resolved by relaunch the app
        // when install from the market,
        // the screen's width and height are reversed after first launch
        if (((Screen.height > Screen.width) && (Input.deviceOrientation.ToString().ToLower().StartsWith("landscape"))) ||
        ((Screen.width > Screen.height) && (Input.deviceOrientation.ToString().ToLower().StartsWith("portrait"))))
        {
            Debug.LogWarning("Fixing wrong screen orientation (" + Screen.orientation + ") to right device orientation: " + Input.deviceOrientation);
            switch (Input.deviceOrientation)
            {
                case DeviceOrientation.LandscapeLeft:
                    Screen.orientation = ScreenOrientation.LandscapeLeft;
                    break;
                case DeviceOrientation.LandscapeRight:
                    Screen.orientation = ScreenOrientation.LandscapeRight;
                    break;
                case DeviceOrientation.Portrait:
                    Screen.orientation = ScreenOrientation.Portrait;
                    break;
                case DeviceOrientation.PortraitUpsideDown:
                    Screen.orientation = ScreenOrientation.PortraitUpsideDown;
                    break;
            }
        }
    }

	// Use this for initialization
	void Awake()
    {
		// GetInt returns 0 for a missing key, so a fresh install reads as not used and the
		// more-games button is enabled.
		_moreGamesCoinUsed = PlayerPrefs.GetInt("_moreGamesCoinUsed") == 1 ? true : false;
		MenuManager.Instance.MoreGamesVideoButtonEnabled = !_moreGamesCoinUsed;
		
		TimeTicks = PlayerPrefs.GetString("AddColonyTimeTicks");
		if(TimeTicks!=string.Empty)
		{
			// The "O" format here matches the ToString("O") in OnVideoFinished, so the stored
			// string round-trips exactly.
			_lastAdTime = System.DateTime.ParseExact(TimeTicks,"O",System.Globalization.CultureInfo.InvariantCulture);
		}
		else
		{
			// The date of DateTime.MinValue never equals today, so Update will enable the daily
			// button on its first frame.
			_lastAdTime = System.DateTime.MinValue;
		}

		// Update only changes the flag while it is false. This branch keeps the button disabled
		// and pushes that state to the menu even if the static flag survived from an earlier
		// scene.
		if(_lastAdTime.Date == System.DateTime.Now.Date)
		{
			Debug.Log("last day is today");
			_adColonyButtonActive = false;
			MenuManager.Instance.DailyVideoButtonEnabled = _adColonyButtonActive;
		}

		AdColonyInit();
        VungleInit();
		AdMobInit();
    }

	// Update is called once per frame
	void Update()
	{
		// Re-enables the daily button once per calendar day. For example, a video watched at 23:50
		// makes the button available again at 00:00 local time, not 24 hours later.
		if(!_adColonyButtonActive)
		{
			if(_lastAdTime.Date != System.DateTime.Now.Date)
			{
				_adColonyButtonActive = true;
				MenuManager.Instance.DailyVideoButtonEnabled = _adColonyButtonActive;
				Debug.Log("last day is Update");
			}
		}
	}

    void ChartboostInit()
    {

    }

    public static void ShowMoreApps()
    {
        
    }

    public static void ShowMoreAppsForCoins()
    {
        // Grants 500 coins immediately and saves the used flag, so later calls do nothing. It also
        // sets _adChartboostCoins, which OnMoreAppsClose checks.
        if (!_moreGamesCoinUsed)
		{
            _adChartboostCoins = true;
			_moreGamesCoinUsed = true;
			PlayerPrefs.SetInt("_moreGamesCoinUsed", _moreGamesCoinUsed ? 1 : 0);
			MenuManager.Instance.MoreGamesVideoButtonEnabled = !_moreGamesCoinUsed;
			UserData.coins += 500;
			UserData.Save();

		}
    }

    void OnMoreAppsClose(string reason)
    {
        Audio.EnableMusic(true);
        // Grants another 500 coins only when the coins flag was set by ShowMoreAppsForCoins and
        // the close reason is exactly "click".
        if (_adChartboostCoins && reason == "click")
        {
            _moreGamesCoinUsed = true;
            PlayerPrefs.SetInt("_moreGamesCoinUsed", _moreGamesCoinUsed ? 1 : 0);
            MenuManager.Instance.MoreGamesVideoButtonEnabled = !_moreGamesCoinUsed;
            UserData.coins += 500;
            UserData.Save();
        }
    }

    void OnMoreAppsFailedToLoad()
    {
        MenuManager.SetText("Connection Error");
        Audio.EnableMusic(true);
    }

    public static void ShowGameOverAdvertisment()
    {

    }

    void OnInterstitialCached(string LocationInfo)
    {

    }

    void AdColonyInit()
    {
        // The finish callback is assigned before Configure, so it is in place for any video shown
        // afterwards.
        AdColony.OnVideoFinished = OnVideoFinished;
        AdColony.Configure(
            PluginsConfiguration.AdColonyAppVersion, // App version
            PluginsConfiguration.AdColonyAndroidAppId, // App ID
            PluginsConfiguration.AdColonyAndroidZoneIdGameOver, // Zone ID
            PluginsConfiguration.AdColonyAndroidZoneIdButton // Zone ID
        );
    }

    /// <summary>
    /// Music is muted only when a video actually starts. OnVideoFinished turns it back on. If no
    /// video is available, the menu shows "Connection Error" and music is left playing.
    /// </summary>
    static void PlayAVideo(string zoneID)
    {
        // Check if a video ad is available...
        if (AdColony.IsVideoAvailable(zoneID))
        {
            Debug.Log("AdCOlony Video Available");
            // If (our) video ad is available, play one for the client.
            AdColony.ShowVideoAd(zoneID);
            Audio.EnableMusic(false);
        }
        else
        {
            Debug.Log("AdCOlony Video Unavailable");
            MenuManager.SetText("Connection Error");
        }
    }

	public static void PlayGameOverVideo()
    {
		// Counted on every request, even if PlayAVideo then finds no video available.
		_gameOverAddCounter++;
        _gameOverAd = true;
        PlayAVideo(PluginsConfiguration.AdColonyAndroidZoneIdGameOver);
    }

    public static void PlayButtonVideo()
    {
        Debug.Log("AdCOlony Try Active");
        // Silently does nothing while the daily reward is used up for today.
        if (_adColonyButtonActive)
        {
            Debug.Log("AdCOlony Active");
            _gameOverAd = false;
            PlayAVideo(PluginsConfiguration.AdColonyAndroidZoneIdButton);
        }
    }

	// Called after ad plays.
	private void OnVideoFinished(bool ad_was_shown)
    {
        Audio.EnableMusic(true);
        if (_gameOverAd)
        {
            // Every fifth request triggers this. The counter goes 1,2,3,4,5; after the fifth video
            // finishes, 5 > 4, so the fallback runs if the ad was not shown and the counter
            // restarts at 0.
            if (_gameOverAddCounter > 4)
            {
                if (!ad_was_shown)
                    ShowGameOverAdvertisment();
                _gameOverAddCounter = 0;
            }
            if (OnAddColonyGameOverFinish != null)
                OnAddColonyGameOverFinish(ad_was_shown);
        }
        else
        {
            if (OnAddColonyButtonFinish != null)
                OnAddColonyButtonFinish(ad_was_shown);
			// The daily reward is paid only when the video was really shown. The button is
			// disabled, the time is persisted for the next launch's Awake check, and 1000 coins
			// are added and saved.
			if(ad_was_shown)
			{		
				_adColonyButtonActive = false;
				MenuManager.Instance.DailyVideoButtonEnabled = _adColonyButtonActive;
				_lastAdTime = System.DateTime.Now;
				PlayerPrefs.SetString("AddColonyTimeTicks", _lastAdTime.ToString("O"));
				UserData.coins += 1000;
				UserData.Save();
			}
        }
	}

    void VungleInit()
    {
        Vungle.init(PluginsConfiguration.vungleAndroidId, PluginsConfiguration.vungleIOSId);
        // Removing the handler before adding it keeps exactly one subscription if Awake runs again
        // on a new instance.
        Vungle.onAdEndedEvent -= OnVungleAdEnd;
        Vungle.onAdEndedEvent += OnVungleAdEnd;
    }

    static void OnVungleAdEnd()
    {
        Audio.EnableMusic(true);
        // Adds 100 coins at every ad end, with no check of whether the ad was completed.
        UserData.coins += 100;
        UserData.Save();
    }

    public static void VungleShowVideo()
    {
        // show a video ad.  Another optional argument is an adConfig dictionary to toggle sound and incentivized and set the userTag.
        // Note that video ads are automatically cached when the sdk is initialized so there is no need to preload.
        if(Vungle.isAdvertAvailable())
        {
            // Plays the ad without the incentivized option and with an empty user tag. Music is
            // restored by OnVungleAdEnd.
            Vungle.playAd(false, string.Empty);
            Audio.EnableMusic(false);
        }
        else
        {
            MenuManager.SetText("V Connection Error");
        }
    }

	void FlurryInit()
    {
       
	}

	public static void FlurryLogEvent(string eventName, bool isTimed=false)
    {
        
	}
	
	public static void FlurryLogEvent(string eventName, Dictionary<string, string> dict, bool isTimed=false)
    {        
       
	}
	
	public static void FlurryEndTimedEvent(string eventName, Dictionary<string, string> parameters)
    {        

	}

    void UpsightInit()
    {
       
    }

    void OnApplicationPause(bool pauseStatus)
    {
       
    }

    public static void ShowZenlebexMoreGames()
    {
        Application.OpenURL("http://moregames.example/more-apps/index.php?id=android");
    }

    public static void HideZenlebexMoreGames()
    {

    }

    void AdMobInit()
    {
        // Preloads the first interstitial so that ShowAdMobAd can find one ready.
        Prime31.AdMob.requestInterstital(PluginsConfiguration.adMobAndroidInterstitialId, PluginsConfiguration.adMobIOSInterstitialId);
    }

    public static void ShowAdMobAd()
    {
        if (Prime31.AdMob.isInterstitalReady())
        {
            Prime31.AdMob.displayInterstital();
            // Requests the next interstitial right after showing one, so the following call has
            // one loading. If none is ready, the call shows nothing and requests nothing.
            Prime31.AdMob.requestInterstital(PluginsConfiguration.adMobAndroidInterstitialId, PluginsConfiguration.adMobIOSInterstitialId);
        }
    }

    public static void ShowAdMobBanner()
    {
        // Places a smart banner at bottom center. HideAdMobBanner destroys it instead of hiding
        // it.
        Prime31.AdMob.createBanner(PluginsConfiguration.adMobIOSUnitId, PluginsConfiguration.adMobAndroidUnitId, Prime31.AdMobBanner.SmartBanner, Prime31.AdMobLocation.BottomCenter);
    }

    public static void HideAdMobBanner()
    {
        Prime31.AdMob.destroyBanner();
    }

    void Start()
    {
    }
}
