/*
 * Singleton HUD for a run. It writes counters, bars, medals and hearts into NGUI widgets, shows
 * timed info panels through Invoke and runs countdown coroutines for power-ups, skills and score
 * popups. It also toggles the pause, tutorial and death-counter groups while setting
 * Time.timeScale. Coin and score totals are static fields changed by static methods that reach the
 * widgets through Instance, so an instance must exist before those methods are called.
 */
using UnityEngine;
using System.Collections;

public class NGuiHud : SingletonBehaviour<NGuiHud>
{
	public UILabel CoinCounter;
	public UILabel PointsCounter;
	public UILabel AddPointsLabel;
	public UILabel ComboPointsLabel;
	public UILabel InfoPointsLabel;
	public UISprite CoinProgress;
	public UISprite HealthBar;
	public UISprite PointsProgress;
	public UISprite Powerup_MagnetProgress;
	public UISprite Powerup_MultiplierProgress;
	public UISprite Powerup_ShieldProgress;
	public UISprite Ammo_Progress;
	public UISprite MvZ_MarinesProgress;
	public UISprite MvZ_ZombiesProgress;
	public UISprite MvZ_ProgressMark;
	public Animator _bloodAnimator;
	public GameObject TextObject;
	public GameObject RocketsDisplay;
	public GameObject AirStrikeInfo;
	public GameObject ReloadingInfo;
	public GameObject TutorialInfo;
	public UILabel InfoLabel;
	public UILabel MultiplierLabel;
	public UILabel AxeCountLabel;
	public UILabel AxeForceLabel;
	public UILabel RocketsCountLabel;
	public UILabel GrenadesCountLabel;
	//--- Profile picture
	public UITexture ProfilePicture;
	//--- Coin progress ----
	private System.Collections.Generic.List<GameObject> Medals;
	public Transform MedalRoot;
	public GameObject[] Hearts;
	public UISpriteAnimation[] HeartsGlow;
	public UISpriteAnimation CoinGlow;
	public UISpriteAnimation SkillGlow;

	public GameObject SBulletTime;
	public GameObject SDoubleJump;
	public GameObject SImmortal;
	public GameObject SJetPack;
	public GameObject SCoinBurst;

	public GameObject SkillOn;
	public UILabel Timer;
	public UILabel SkillChargeNumber;

	public DeathCounter _deathCounter;

	public static int CoinLevel;
	public static int Score;
	public bool ButtonPressed;
	public bool IsPaused;

	private bool _activateTutorial;
	/// <summary>
	/// Third factor in UpdateScore, applied after points and the summed game and achievement
	/// multipliers.
	/// </summary>
	public int StaticMultiplier = 1;
	/// <summary>
	/// Grows by one with each AddBonusPoints call and returns to 1 one second after the last call.
	/// </summary>
	private int comboMultiplier = 1;

	private float powerUpTime;

	public static int AchievementsMultiplier = 1;


	void Awake ()
	{
		// Only Score is reset here; Coins, CoinLevel and AccumulateValue keep their static values.
		Score = 0;
		UserData.OnDataChange += InfoChanged;

		if (UserData.firstTime)
		{
			_activateTutorial = true;
		}
	}

	void OnDestroy()
	{
		UserData.OnDataChange -= InfoChanged;
	}

	public float MvZ_Ratio
	{
		set
		{
			// The mark widens from 60 to 1500 pixels as the ratio goes from 0 to 1, so a ratio of
			// 0.5 gives 780.
			MvZ_ProgressMark.SetDimensions (60 + (int)(1440f * value), 28);
			MvZ_MarinesProgress.fillAmount = value;
		}
	}

	public bool RocketsDisplayEnabled
	{
		set
		{
			RocketsDisplay.SetActive (value);
		}
	}

	public void ShowAirStrikeInfo()
	{
		AirStrikeInfo.SetActive (true);
		// Invoke finds the method by name, so this string must match HideAirStrikeInfo exactly.
		Invoke("HideAirStrikeInfo",1f);
	}

	void HideAirStrikeInfo()
	{
		AirStrikeInfo.SetActive (false);
	}

	public void ShowReloadingInfo(float time)
	{
		ReloadingInfo.SetActive (true);
		Invoke("HideReloadingInfo",time);
	}

	void HideReloadingInfo()
	{
		ReloadingInfo.SetActive (false);
	}



	public int RocketsCount
	{
		set
		{
			RocketsCountLabel.text = value.ToString();
		}
	}

	public int GrenadesCount
	{
		set
		{
			GrenadesCountLabel.text = value.ToString();
		}
	}



	void Start ()
	{
		HideInfoText ();
		PauseMenuGroup.SetActive (false);
		// Besides hiding the tutorial panels, OnTutorialEnd sets timeScale to 1.
		OnTutorialEnd ();
		_deathCounter.gameObject.SetActive (false);
		SkillOn.SetActive (false);
		ReloadingInfo.SetActive (false);
		AirStrikeInfo.SetActive (false);

		Medals = new System.Collections.Generic.List<GameObject>();
		// Each child of MedalRoot is a group whose children are the medals; they are flattened in
		// order and hidden.
		foreach (Transform child in MedalRoot)
		{
			foreach (Transform item in child)
			{
				Medals.Add(item.gameObject);
				item.gameObject.SetActive(false);
			}
		}
		// CoinLevel must be below the medal count, or this index throws.
		Medals[CoinLevel].SetActive(true);
	}

	public void SetProfilePicture(Texture2D texture)
	{
		ProfilePicture.mainTexture = texture;
	}
	
	public void InfoChanged()
	{
		GrenadesCount = UserData.GrenadesCount;
		RocketsCount = UserData.RocketsCount;
	}

	public void SetAmmoRatio(float ratio)
	{
		Ammo_Progress.fillAmount = ratio;
	}

	public void SetCoinProgress(float ratio)
	{
		CoinProgress.fillAmount = ratio;
	}

	public void SetCoinLevel(int level)
	{
		// The level only moves up, and only to a medal that exists: level 5 with 4 medals is
		// ignored, and a lower level never hides the current medal.
		if (CoinLevel<level && level<Medals.Count)
		{
			Medals[CoinLevel].SetActive(false);
			Medals[level].SetActive(true);
			CoinLevel = level;
			CoinGlow.Reset();
		}
	}


	public void WriteInfo(string text)
	{
		InfoLabel.text = text;
		TextObject.SetActive(true);
		// Cancelling first restarts the two-second timer, so repeated messages stay visible for
		// two seconds after the latest one.
		CancelInvoke("HideInfoText");
		Invoke("HideInfoText",2f);
	}

	public void HideInfoText()
	{
		TextObject.SetActive(false);
	}

	public void SetPowerUpTimer(CollectableManager.PowerUpType type, float time)
	{
		powerUpTime = time;

		switch (type)
		{
		// BonusLevel shares the magnet bar, and other types start no timer.
		case CollectableManager.PowerUpType.BonusLevel:
		case CollectableManager.PowerUpType.Magnet:
			// The coroutine is started by name with the sprite as its argument; it reads
			// powerUpTime before its first yield.
			StartCoroutine("PowerUpTimer", Powerup_MagnetProgress);
			break;
		case CollectableManager.PowerUpType.DoublePoints:
			StartCoroutine("PowerUpTimer", Powerup_MultiplierProgress);
			break;
		}
	}

	IEnumerator PowerUpTimer(UISprite sprite)
	{
		// The total is copied at start, so a later SetPowerUpTimer call does not change this bar.
		// A time of 0 skips the loop, so there is no division by zero.
		float maxTime = powerUpTime;
		float timer = maxTime;

		while (timer> 0)
		{
			timer-=Time.deltaTime;
			if (timer<0)
			{
				timer=0;
			}
			// The fill falls linearly from 1 to 0: with 10 s in total, after 2.5 s the bar is at
			// 0.75.
			sprite.fillAmount = timer/maxTime;
			yield return 0;
		}


	}

	public void OnShowHud()
	{
		// _activateTutorial is set only in Awake on a first run, and the tutorial opens two
		// seconds after the HUD is shown.
		if (_activateTutorial)
		{
			Invoke("OnTutorial",2f);
		}
	}

	public void OnTutorial()
	{
		TutorialInfo.SetActive (true);
		PauseGroup.SetActive (false);
		Audio.Instance.StopAllSfx ();
		// A timeScale of 0 freezes Invoke timers and the deltaTime countdowns here until
		// OnTutorialClose.
		Time.timeScale = 0f;
		IsPaused = true;
	}
	public void OnTutorialClose()
	{
		PauseGroup.SetActive (true);
		TutorialInfo.SetActive (false);
		Time.timeScale = 1f;
		IsPaused = false;
	}


	public void OnPause()
	{
		PauseGroup.SetActive (false);
		PauseMenuGroup.SetActive (true);
		Audio.Instance.StopAllSfx ();
		// ButtonPressed is set by several handlers, and nothing in this class clears it.
		ButtonPressed = true;
		Time.timeScale = 0f;
		IsPaused = true;
	}

	public void OnResume()
	{
		PauseGroup.SetActive (true);
		PauseMenuGroup.SetActive (false);
		Time.timeScale = 1f;
		IsPaused = false;
	}
	
	public void OnRestart()
	{
		// Normal time is restored before loading, since timeScale persists across scene loads.
		Time.timeScale = 1f;
		IsPaused = false;
		GameManager.LoadMenu ();
	}
	
	public void OnQuit()
	{
		Time.timeScale = 1f;
		IsPaused = false;
		// Only Quit sets ShowSummary before loading the menu.
		MenuManager.ShowSummary = true;
		GameManager.LoadMenu ();
	}

	public GameObject PauseGroup;
	public GameObject PauseMenuGroup;
	public GameObject PauseTutorial;
	public GameObject TutorialUfo;
	public GameObject TutorialBalance;
	public GameObject TutorialShooting;

	public void OnUfoTutorial()
	{
		// These tutorial panels pause through timeScale only; OnTutorialEnd undoes the pause and
		// hides every panel.
		Time.timeScale = 0f;
		PauseTutorial.SetActive (true);
		TutorialUfo.SetActive (true);
	}

	public void OnBalanceTutorial()
	{
		Time.timeScale = 0f;
		PauseTutorial.SetActive (true);
		TutorialBalance.SetActive (true);
	}

	public void OnShootingTutorial()
	{
		Time.timeScale = 0f;
		PauseTutorial.SetActive (true);
		TutorialShooting.SetActive (true);
	}

	public void OnTutorialEnd()
	{
		Time.timeScale = 1f;
		PauseTutorial.SetActive (false);
		TutorialUfo.SetActive (false);
		TutorialBalance.SetActive (false);
		TutorialShooting.SetActive (false);
	}

	public void SetHearts(int n)
	{
		for (int c = 0; c<Hearts.Length; c++)
		{
			// Hearts below n are shown and the rest hidden: n of 2 with 3 hearts shows indices 0
			// and 1.
			if (c<n)
			{
				// Hearts that are already visible are left untouched.
				if (!Hearts[c].activeSelf)
				{
					Hearts[c].SetActive(true);
				}
			}
			else
			{
				Hearts[c].SetActive(false);
			}
		}
	}

	void DisableGlow()
	{
		foreach (UISpriteAnimation g in HeartsGlow)
		{
			if (g.gameObject.activeSelf)
			{
				g.gameObject.SetActive(false);
			}
		}
	}

	public void ShowDeathCOunter()
	{
		_deathCounter.gameObject.SetActive (true);
		// The argument says whether the diamond count is zero.
		_deathCounter.OnShow (UserData.upgradeLevel_diamonds==0);
	}

	public void HideDeathCounter()
	{
		_deathCounter.gameObject.SetActive (false);
		_deathCounter.OnHide ();
	}

	public void OnRevive()
	{
		ButtonPressed = true;
		// With diamonds the revive happens at once; otherwise a diamond pack purchase starts and
		// InGamePurchaseComplete decides. The counter is hidden in both cases.
		if (UserData.upgradeLevel_diamonds>0)
		{
			CharacterManager.Instance.Revive();
		}
		else
		{
			ShopButtons.PurchaseProduct(PluginsConfiguration.ShopItems.DiamondsPack_1, InGamePurchaseComplete);
		}
		HideDeathCounter ();
	}

	public void OnCancelRevive()
	{
		HideDeathCounter ();
		LoadMenu();
	}

	public void InGamePurchaseComplete(bool succeded)
	{
		if (succeded)
		{
			CharacterManager.Instance.Revive();
		}
		else
		{
			// A failed purchase ends the run and returns to the menu.
			LoadMenu();
		}
	}

	public void StartEndAnimation()
	{
		// The death counter is hidden if it is showing, and the menu is loaded either way.
		if (_deathCounter.isShown)
		{
			HideDeathCounter ();
		}
		LoadMenu ();
		return;
	}

	public void LoadMenu()
	{
		WriteInfo ("LOADING...");
		GameManager.LoadMenu ();
	}

	public void SetSkillTime(float time)
	{
		Timer.gameObject.SetActive (true);
		// Started by name so ClearSkillTime can stop it with StopCoroutine using the same name.
		StartCoroutine ("SkillTimer", time);
	}

	public void ClearSkillTime()
	{
		StopCoroutine ("SkillTimer");
		Timer.text = "0";
		Timer.gameObject.SetActive (false);
		SkillOn.SetActive (false);
	}

	IEnumerator SkillTimer(float time)
	{
		SkillOn.SetActive (true);
		while (time>0)
		{
			time-=Time.deltaTime;
			if (time<0)
			{
				time=0;
			}
			// The "0" format rounds to whole seconds, so 2.6 shows as 3.
			Timer.text = time.ToString("0");
			yield return 0;
		}
		SkillOn.SetActive (false);
		Timer.gameObject.SetActive (false);
	}

	public void UseSkillButton()
	{
		// The button is ignored while resetting, dead, without control or with skills disabled;
		// UseRocketsButton uses the same gate.
		if (PlayerMove.Instance.IsReseting || CharacterManager.Instance.IsDead || !PlayerMove.Instance.ControllEnabled || !CharacterController.Instance.SkillEnabled)
		{
			return;
		}
		CharacterManager.Instance.UseSpecialWeapon ();
		ButtonPressed = true;
	}


	public void UseRocketsButton()
	{
		if (PlayerMove.Instance.IsReseting || CharacterManager.Instance.IsDead || !PlayerMove.Instance.ControllEnabled || !CharacterController.Instance.SkillEnabled)
		{
			return;
		}
		CharacterManager.Instance.UseRockets ();
		ButtonPressed = true;
	}

	public void SetAxeAmmo(int count)
	{
		AxeCountLabel.text = count.ToString ();
	}

	public void SetAxeForce(int force)
	{
		AxeForceLabel.text = force.ToString ();
	}



	/// <summary>
	/// Holds coins gathered by Accumulate; EndAccumulate pays them out as one AddCoin call.
	/// </summary>
	static public int AccumulateValue;


	static public int Coins;

	static public void Accumulate(int count)
	{
		AccumulateValue += count;
	}

	static public void EndAccumulate()
	{
		// The message shows the amount before AddCoin applies the doubleCoins factor.
		AddCoin (AccumulateValue);
		NGuiHud.Instance.WriteInfo ("+" + AccumulateValue + " Coins");
	
		AccumulateValue=0;
	}

	static public void AddCoin(int n = 1)
	{
		// doubleCoins adds extra multiples: n of 5 with doubleCoins of 1 adds 10 coins.
		int add = n + n*UserData.doubleCoins;
		Coins+=add;
		ScoreScript.Instance.OnAchivment (Achievement.EAchivmentType.Coins, true, add);
		NGuiHud.Instance.CoinCounter.text = Coins.ToString ();
		// Every 100 coins is one medal level, so 250 coins asks for level 2.
		int level = Coins/100;
		NGuiHud.Instance.SetCoinLevel(level);
	}

	static public void AddPoints()
	{
		UpdateScore(1);
	}

	static public void UpdateScore(int points)
	{

		// The multipliers are added, then multiplied by StaticMultiplier: 1 point with game 2,
		// achievements 1 and static 2 gives 6.
		int PointsMultiplier = GameManager.Instance.PointMultiplier + AchievementsMultiplier;

		int add = points * PointsMultiplier * NGuiHud.Instance.StaticMultiplier;
				
		Score += add;
		// The cap keeps the score at seven digits or fewer.
		Score = Mathf.Min(Score, 9999999);
		ScoreScript.Instance.OnAchivment (Achievement.EAchivmentType.Points, true, add);
		NGuiHud.Instance.PointsCounter.text = Score.ToString ();
	}

	public void AddBonusPoints(int points)
	{
		// The combo multiplier in effect before this call is used, while achievements receive the
		// raw points.
		Score += points*comboMultiplier;
		Score = Mathf.Min(Score, 9999999);
		ScoreScript.Instance.OnAchivment (Achievement.EAchivmentType.Points, true, points);
		NGuiHud.Instance.PointsCounter.text = Score.ToString ();

		NGuiHud.Instance.AddScorePopup (points * comboMultiplier, comboMultiplier, string.Empty);

		// Each bonus restarts the one-second window, so three quick bonuses score at x1, x2 and
		// x3.
		CancelInvoke ("ComboTimeEnd");
		_comboZone = true;
		comboMultiplier++;
		Invoke ("ComboTimeEnd", 1);
	}

	bool _comboZone=false;

	void ComboTimeEnd()
	{
		_comboZone = false;
		comboMultiplier = 1;
	}



	public void OnHit()
	{
		if (UserData.IsBlood)
		{
			_bloodAnimator.Play("Fade");
		}
	}

	public void OnDebugAddScore()
	{
		AddScorePopup(200,0,string.Empty);
	}

	public void AddScorePopup(int score, int multiplier, string info)
	{
		// Combo text appears only from x2 upward.
		if (multiplier>1)
		{
			ComboPointsLabel.text = "COMBO X" + multiplier;
		}
		else
		{
			ComboPointsLabel.text = string.Empty;
		}

		// Stopping by name first restarts the one-second popup instead of running two at once.
		StopCoroutine ("PointsAnimation");
		AddPointsLabel.text = "+" + score;
		StartCoroutine ("PointsAnimation");
	}

	IEnumerator PointsAnimation()
	{

		AddPointsLabel.gameObject.SetActive (true);
		ComboPointsLabel.gameObject.SetActive (true);

		float animTime = 1f;
		// The countdown uses scaled deltaTime, so the popup stays up while timeScale is 0.
		while (animTime>0)
		{
			animTime-=Time.deltaTime;
			float t = animTime/1f;
			yield return 0;
		}
		AddPointsLabel.gameObject.SetActive (false);
		ComboPointsLabel.gameObject.SetActive (false);

	}

	public void OnReload()
	{
		CharacterManager.Instance.ReloadMainWeapon ();
		ButtonPressed = true;
	}
}
