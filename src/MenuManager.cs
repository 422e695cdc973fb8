/*
 * Runs the main menu. Awake spawns the audio object once, loads player data, hides panels and,
 * right after a run, opens the summary; Start flattens the medal lists, shows the current medals
 * and shows a banner ad. Panel buttons route through ChangePanel, which keeps one active panel
 * plus one back target and switches the static menu and background. StartRun sets the character up
 * from upgrade levels before handing off to GameManager. Static fields carry the game-over count,
 * the summary request and the video button states across menu reloads.
 */
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 618

[AddComponentMenu("Menu/Manager & m m")]
public class MenuManager : SingletonBehaviour<MenuManager>
{
	public enum EPanelType
	{
		More,
		ShopCoins,
		ShopDiamonds,
		ShopItems,
		ShopUpgrades,
		Hero,
		Missions,
		DailyChallange,
		Summary,
		Settings,
		MysteryBox,
		LeaderBoards,
		Map,
		Previous,
		FreeCoins,
		Close
	}

	public GameObject DynamiTexts;
	public bool Debug_ResetPlayerData;

	public GameObject ShopCoinsPanel;
	public GameObject ShopDiamondsPanel;
	public GameObject ShopItemsPanel;
	public GameObject ShopUpgradesPanel;
	public GameObject StaticMenuPanel;
	public GameObject DailyPanel;
	public GameObject HeroPanel;
	public GameObject HowToPlayPanel;
	public GameObject MissionsPanel;
	public GameObject SettingsPanel;
	public GameObject SummaryPanel;
	public GameObject MysteryBoxPanel;
	public GameObject BackgroundPanel;
	public GameObject LeaderBoardsPanel;
	public GameObject MorePanel;
	public GameObject MapPanel;
	public GameObject FreeCoinsPanel;
	public GameObject FBDebugPanel;
	public GameObject MoreGamesPanel;

	public GameObject ShopButton;
	public GameObject DailyButton;
	public GameObject HeroButton;
	public GameObject MissionsButton;
	public GameObject SettingsButton;
	public GameObject MysteryBoxButton;
	public GameObject LeaderBoardsButton;
	public GameObject FBDebugButton;

	public GameObject SummaryScrMoreGamesButton;
	public GameObject SummaryScrFreeCoinsButton;

	/// <summary>
	/// Static, so it counts summary visits across every reload of the menu scene.
	/// </summary>
	static int _gameOverCounter = 0;

	public GameObject TextObject;
	public UILabel InfoLabel;
	private List<GameObject> Medals;
	public Transform MedalRoot;
	private List<GameObject> SummaryMedals;
	public Transform SummaryMedalRoot;

	private GameObject _previousPanel;
	private GameObject _activePanel;
	private GameObject _activeButton;

	/// <summary>
	/// Awake opens the summary when this is true and then clears it, so the request lasts for a
	/// single menu load.
	/// </summary>
	public static bool ShowSummary = false;

	public GameObject AudioPrefab;
	public static bool IsAudioInit = false;

	public UILabel ChargeAmount;

	public GameObject[] IOSDisableObjects = null;

	public GameObject[] WP8DisableObjects = null;

	static bool _dailyVideoButtonEnabled = true;
	/// <summary>
	/// The static backing field survives scene reloads while the sprite belongs to this instance;
	/// the setter dims a disabled button to 0.4 alpha and restores 1.0 when enabled.
	/// </summary>
	public bool DailyVideoButtonEnabled
	{
		get { return _dailyVideoButtonEnabled; }
		set
		{
			_dailyVideoButtonEnabled = value;
			DailyVideoButton.alpha = value ? 1.0f : 0.4f;
		}
	}

	static bool _sponsoredVideoButtonEnabled = true;
	public bool SponsoredVideoButtonEnabled
	{
		get { return _sponsoredVideoButtonEnabled; }
		set
		{
			_sponsoredVideoButtonEnabled = value;
			SponsoredVideoButton.alpha = value ? 1.0f : 0.4f;
		}
	}

	static bool _moreGamesVideoButtonEnabled = true;
	public bool MoreGamesVideoButtonEnabled
	{
		get { return _moreGamesVideoButtonEnabled; }
		set
		{
			_moreGamesVideoButtonEnabled = value;
			MoreGamesVideoButton.alpha = value ? 1.0f : 0.4f;
		}
	}

	static bool _facebookShareButtonEnabled = true;
	public bool FacebookShareButtonEnabled
	{
		get { return _facebookShareButtonEnabled; }
		set
		{
			_facebookShareButtonEnabled = value;
			FacebookShareButton.alpha = value ? 1.0f : 0.4f;
		}
	}

	public GameObject MoreGamesCloseButton;
	public UISprite DailyVideoButton;
	public UISprite SponsoredVideoButton;
	public UISprite MoreGamesVideoButton;
	public UISprite FacebookShareButton;

	public static LightmapData[] _lightmapsData;

	private static GameObject points;

	private void Awake()
	{
		// The static flag makes the audio prefab spawn once per app run; the clone takes the
		// prefab's own name instead of Unity's clone suffix.
		if (!IsAudioInit)
		{
			GameObject go = Instantiate(AudioPrefab) as GameObject;
			go.name = AudioPrefab.name;
			IsAudioInit = true;
		}

		UserData.Load();

		OnNoPanel();

		if (ShowSummary)
		{	
			_gameOverCounter++;
			// Example: counts 1 and 2 leave CanShowWeapon untouched; from 3 on it is true, except
			// on multiples of 5 (5, 10, 15...), where the more-games button shows and
			// CanShowWeapon is false.
			if (_gameOverCounter > 2)
			{
				if (_gameOverCounter % 5 == 0)
				{
					SummaryScrMoreGamesButton.SetActive(true);
					SummaryScreenMgr.CanShowWeapon = false;
				}
				else
				{
					SummaryScreenMgr.CanShowWeapon = true;
				}
			}

			// Assigning the stored static values back through the setters applies their alpha to
			// this scene's new sprite instances.
			MoreGamesVideoButtonEnabled = _moreGamesVideoButtonEnabled;
			SponsoredVideoButtonEnabled = _sponsoredVideoButtonEnabled;
			DailyVideoButtonEnabled = _dailyVideoButtonEnabled;

			OnSummaryPanel();
		}

		FacebookShareButtonEnabled = !UserData.fbShared;

		ShowSummary = false;
		TextObject.SetActive(false);
		// A volume below 0.5 counts as muted: 0.3 mutes, 0.5 plays.
		Audio.Instance.MuteSFX(UserData.SFXVolume < 0.5f ? true : false);
		Audio.Instance.MuteBGS(UserData.BGSVolume < 0.5f ? true : false);
	}

	// Use this for initialization
	private void Start()
	{
		Util.CheckIfUniqueObject(typeof (MenuManager));

		UserData.firstTime = false;
		UserData.Save();

		Medals = new List<GameObject>();

		// Medals are flattened from MedalRoot's grandchildren in hierarchy order and all hidden,
		// so coinLevel indexes this flat list; an index past its end throws
		// ArgumentOutOfRangeException.
		foreach (Transform child in MedalRoot)
		{
			foreach (Transform item in child)
			{
				Medals.Add(item.gameObject);
				item.gameObject.SetActive(false);
			}
		}	
		Medals[UserData.coinLevel].SetActive(true);

		SummaryMedals = new List<GameObject>();
		
		foreach (Transform child in SummaryMedalRoot)
		{
			foreach (Transform item in child)
			{
				SummaryMedals.Add(item.gameObject);
				item.gameObject.SetActive(false);
			}
		}

		// The same flattening applies to the summary medals, indexed by the race coin level.
		SummaryMedals[SummaryScreenMgr.RaceCoinLevel].SetActive(true);

		ChargeAmount.text = UserData.GetItemLevel(EItemType.EIT_IMMORTAL).ToString();

		if (!UserData.removeAds)
		{
			Debug.Log("Show AdMob AD");
			AdsController.ShowAdMobAd();
		}
	}

	// Update is called once per frame
	private void Update()
	{
		// The back key is handled only in the main menu state and only on Android and Windows
		// Phone 8.
		if (Input.GetKeyDown(KeyCode.Escape) && GameManager.Instance.State == GameManager.EGameState.MainMenu)
		{
			if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WP8Player)
			{
				MenuManager.Instance.OnBackButton();
			}
			
		}
	}

	/// <summary>
	/// Each call schedules its own hide one second later, so a second text shown within that second
	/// can disappear early.
	/// </summary>
	public static void SetText(string text)
	{
		MenuManager.Instance.InfoLabel.text = text;
		MenuManager.Instance.TextObject.SetActive(true);
		
		MenuManager.Instance.Invoke("HideInfoText", 1);
	}

	public void HideInfoText()
	{
		TextObject.SetActive(false);
	}

	/// <summary>
	/// Clones the DynamiTexts template at a world position under the template's parent, then resets
	/// only the local z to the template's, so every clone shares its depth while x and y follow the
	/// given position.
	/// </summary>
	public static GameObject GetPointsObject(Vector3 position)
	{
		GameObject go = Instantiate(MenuManager.Instance.DynamiTexts, position, 
			MenuManager.Instance.DynamiTexts.transform.rotation) as GameObject;
		go.transform.parent = MenuManager.Instance.DynamiTexts.transform.parent;
		Vector3 offsetVector3 = go.transform.localPosition;
		offsetVector3.z = MenuManager.Instance.DynamiTexts.transform.localPosition.z;
		go.transform.localPosition = offsetVector3;

		return go;
	}

	public void StartRun()
	{
		// The weapon is checked before the skin, and both must be unlocked before a run starts.
		if (!MenuCharacters.Instance.IsWeaponUnlocked)
		{
			AdsController.FlurryLogEvent("Menu Play Bad Weapon Tap");
			SetText("You don't own this weapon");
		}
		else if (!MenuCharacters.Instance.IsSkinUnlocked)
		{
			AdsController.FlurryLogEvent("Menu Play Bad Skin Tap");
			SetText("You don't own this skin");
		}
		else
		{
			AdsController.FlurryLogEvent("Menu Play Tap");

			// Lives are 2 plus the energy upgrade level, so level 3 gives 5 hearts; multiplier
			// time grows linearly with the multiplier upgrade level.
			CharacterManager.Instance.MaxLife = 2 + UserData.upgradeLevel_energy;
			CharacterManager.Instance.Life = CharacterManager.Instance.MaxLife;
			CharacterManager.Instance.MultiplierTime = 
				CharacterManager.Instance.BaseMultiplierTime + 
				CharacterManager.Instance.BaseMultiplierPerLevel*UserData.upgradeLevel_multiplier;

			// The hearts are set after Life is computed, so the HUD starts with the full count.
			NGuiHud.Instance.SetHearts(CharacterManager.Instance.Life);

			NGuiHud.Instance.OnShowHud();
			GameManager.Instance.StartRun();

			var details = new Dictionary<string, string>()
			{
				{"Weapon", UserData.ChosenWeapon.ToString()},
				{"Skin", UserData.MaleChosenSkin.ToString()},
				{"Rockets", UserData.RocketsCount.ToString()},
				{"Grenade", UserData.GrenadesCount.ToString()},
				{"ShieldUpgrade", UserData.upgradeLevel_multiplier.ToString()},
				{"LifeUpgrade", UserData.upgradeLevel_energy.ToString()}
			};

			AdsController.FlurryLogEvent("Menu Play Time", details, true);
		}
	}

	public void OnShopCoinsPanel()
	{
		AdsController.FlurryLogEvent("Shop CoinsPanel Tap");
		ChangePanel(EPanelType.ShopCoins);
	}

	public void OnShopDiamondsPanel()
	{
		AdsController.FlurryLogEvent("Shop DiamondsPanel Tap");
		ChangePanel(EPanelType.ShopDiamonds);
	}

	public void OnShopItemsPanel()
	{
		AdsController.FlurryLogEvent("Shop ItemsPanel Tap");
		ChangePanel(EPanelType.ShopItems);
	}

	public void OnShopUpgradesPanel()
	{
		AdsController.FlurryLogEvent("Shop UpgradesPanel Tap");
		ChangePanel(EPanelType.ShopUpgrades);
	}

	public void OnDailyPanel()
	{
		ChangePanel(EPanelType.DailyChallange);
	}

	/// <summary>
	/// Opens the RoboSocial leaderboards directly instead of switching to MissionsPanel.
	/// </summary>
	public void OnMissionsPanel()
	{
		RoboSocial.Instance.ShowLeaderBoards();
		AdsController.FlurryLogEvent("LeaderBoards Menu Tap");
	}

	public void OnHowToPlayPanel()
	{
	}

	public void OnSettingsPanel()
	{
		ChangePanel(EPanelType.Settings);
	}

	public void OnSummaryPanel()
	{
		ChangePanel(EPanelType.Summary);
	}

	public void OnHeroPanel()
	{
		AdsController.FlurryLogEvent("Hero Menu Tap");
		ChangePanel(EPanelType.Hero);
	}

	public void OnMapPanel()
	{
		ChangePanel(EPanelType.Map);
	}

	public void OnMysteryBoxPanel()
	{
		ChangePanel(EPanelType.MysteryBox);
	}

	public void OnLeaderBoardsPanel()
	{
		ChangePanel(EPanelType.LeaderBoards);
		FacebookController.RepositionPanel();
	}

	public void OnFBDebugPanel()
	{
	}

	public void OnFreeCoinsPanel()
	{
		AdsController.FlurryLogEvent("Shop FreeCoins Tap");
		ChangePanel(EPanelType.FreeCoins);
	}

	public void OnMorePanel()
	{
		ChangePanel(EPanelType.More);
	}

	/// <summary>
	/// Hides the current panel first and remembers it as the back target, except when going back;
	/// leaving the hero panel moves the camera back to the male menu target. Each case then picks
	/// the new active panel, which is shown at the end.
	/// </summary>
	private void ChangePanel(EPanelType panelType)
	{
		if (_activePanel != null)
		{
			_activePanel.SetActive(false);

			if (panelType != EPanelType.Previous)
			{
				_previousPanel = _activePanel;
			}
			if (_activePanel == HeroPanel)
			{
				SmoothFollow.Instance.SetCameraTarget(SmoothFollow.ECameraTarget.MenuMale);
			}

		}

		switch (panelType)
		{
			case EPanelType.More:
				// The More panel toggles: a second tap closes it along with the background, and
				// opening it clears the back target.
				if (MorePanel == _activePanel)
				{
					BackgroundPanel.SetActive(false);
					_activePanel = null;
				}
				else
				{
					BackgroundPanel.SetActive(true);
					_activePanel = MorePanel;
					_previousPanel = null;
				}
				
				break;
			
			case EPanelType.Hero:
				BackgroundPanel.SetActive(false);

				// The hero panel toggles the same way; opening it moves the camera to the hero and
				// hides the static menu.
				if (HeroPanel == _activePanel)
				{
					_activePanel = null;
				}
				else
				{
					SmoothFollow.Instance.SetCameraTarget(SmoothFollow.ECameraTarget.MenuHero);
					StaticMenuPanel.SetActive(false);
					_activePanel = HeroPanel;
				}
				break;

			// The shop panels set More as the back target, so Previous returns to More wherever
			// the shop was opened from.
			case EPanelType.ShopCoins:
				StaticMenuPanel.SetActive(false);
				_activePanel = ShopCoinsPanel;
				_previousPanel = MorePanel;
				break;

			case EPanelType.ShopDiamonds:
				StaticMenuPanel.SetActive(false);
				_activePanel = ShopDiamondsPanel;
				_previousPanel = MorePanel;
				break;

			case EPanelType.ShopItems:
				StaticMenuPanel.SetActive(false);
				_activePanel = ShopItemsPanel;
				_previousPanel = MorePanel;
				break;

			case EPanelType.ShopUpgrades:
				StaticMenuPanel.SetActive(false);
				_activePanel = ShopUpgradesPanel;
				_previousPanel = MorePanel;
				break;

				// FreeCoins, DailyChallange, MysteryBox, LeaderBoards and Map leave the static
				// menu visible.
				case EPanelType.FreeCoins:
				_activePanel = FreeCoinsPanel;
				break;

			case EPanelType.Missions:
				_activePanel = MissionsPanel;
				StaticMenuPanel.SetActive(false);
				break;

			case EPanelType.DailyChallange:
				_activePanel = DailyPanel;
				break;

			case EPanelType.MysteryBox:
				_activePanel = MysteryBoxPanel;
				break;

			case EPanelType.LeaderBoards:
				_activePanel = LeaderBoardsPanel;
				break;

			case EPanelType.Map:
				_activePanel = MapPanel;
				break;

			case EPanelType.Settings:
				_activePanel = SettingsPanel;
				StaticMenuPanel.SetActive(false);
				break;

			case EPanelType.Summary:
				_activePanel = SummaryPanel;
				StaticMenuPanel.SetActive(false);
				break;

			case EPanelType.Previous:
				// Going back uses up the back target, so it is one step only: a second Previous
				// finds null, hides the background and leaves no panel active.
				if (_previousPanel == null)
				{
					BackgroundPanel.SetActive(false);
					_activePanel = null;
				}
				else
				{
					Debug.Log("Back: " + _previousPanel.name);

					// When returning to the hero panel the background is hidden, matching how the
					// Hero case opens it.
					if (_previousPanel == HeroPanel)
					{
						BackgroundPanel.SetActive(false);
					}

					_activePanel = _previousPanel;
					_previousPanel = null;
				}
				break;

			case EPanelType.Close:
				// _activePanel still refers to the panel hidden at the top, so closing from the
				// hero panel resets the previewed weapon and skin.
				if (_activePanel == HeroPanel)
				{
					MenuCharacters.Instance.ResetWeapon();
					MenuCharacters.Instance.ResetSkin();
				}

				_activePanel = null;
				_previousPanel = null;

				if (!StaticMenuPanel.activeSelf)
				{
					StaticMenuPanel.SetActive(true);
				}
				break;
		}

		// Activation happens last, after the old panel was hidden and the case chose the new one.
		if (_activePanel != null)
		{
			_activePanel.SetActive(true);
		}
	}

	public void OnPreviousPanel()
	{
		ChangePanel(EPanelType.Previous);
	}

	public void OnClosePanel()
	{
		ChangePanel(EPanelType.Close);
	}

	/// <summary>
	/// Hides the listed panels and drops the active one without touching _previousPanel; More, Map,
	/// Daily and MysteryBox are not among the panels hidden here.
	/// </summary>
	public void OnNoPanel()
	{
		ShopCoinsPanel.SetActive(false);
		ShopDiamondsPanel.SetActive(false);
		ShopItemsPanel.SetActive(false);
		ShopUpgradesPanel.SetActive(false);
		MissionsPanel.SetActive(false);
		SettingsPanel.SetActive(false);
		HowToPlayPanel.SetActive(false);
        HeroPanel.SetActive(false);
		SummaryPanel.SetActive(false);
		BackgroundPanel.SetActive(false);
		LeaderBoardsPanel.SetActive(false);
		FreeCoinsPanel.SetActive(false);
		_activePanel = null;
	}

	public void OnMoreGames()
	{
		this.MoreGamesPanel.SetActive(true);

		AdsController.FlurryLogEvent("MoreGames Menu Tap");
	}

	public void OnCloseMoreGames()
	{
		this.MoreGamesPanel.SetActive(false);
	}

	public void OnAdCoinsVungle()
	{
		AdsController.VungleShowVideo();
		AdsController.FlurryLogEvent("Vungle FreeCoins Tap");
	}

	public void OnAdCoinsADColony()
	{
		AdsController.PlayButtonVideo();
		AdsController.FlurryLogEvent("ADColony FreeCoins Tap");
	}

	public void OnAdCoinsChartBoost()
	{
		this.MoreGamesPanel.SetActive(true);
		AdsController.ShowMoreAppsForCoins();
		AdsController.FlurryLogEvent("MoreGames FreeCoins Tap");
	}


	//----------------------------SOCIAL-----------------------

	public void OnTwitterShare()
	{
		RoboSocial.TwitterShare(string.Empty);
		AdsController.FlurryLogEvent("Twitter Menu Tap");
	}

	public void OnFacebookShare()
	{
		RoboSocial.FacebookShare(string.Empty, string.Empty);
		AdsController.FlurryLogEvent("Facebook Menu Tap");
	}

	public void OnCoinsFacebookShare()
	{
		// One-time reward: the fbShared flag guards it, 500 coins are added and saved at once, and
		// the share button is dimmed.
		if (!UserData.fbShared)
		{
			RoboSocial.FacebookShare(string.Empty, string.Empty);
			UserData.fbShared = true;
			UserData.coins += 500;
			UserData.Save();
			FacebookShareButtonEnabled = false;
			AdsController.FlurryLogEvent("Facebook FreeCoins Tap");
		}
	}

	public void OnBackButton()
	{
		// Back closes any open panel first; only with none open does it quit the app.
		if (MenuManager.Instance._activePanel != null) OnClosePanel();
		else Application.Quit();
	}


    public void OnMultiStart()
    {
        Nextpeer.LaunchDashboard ();
    }

	public void OnRestorePurchases()
	{
		SingletonBehaviour<ShopManager>.Instance.RestorePurchases();
	}
}
