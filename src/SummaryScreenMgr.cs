/*
 * End-of-race summary screen that reads its race figures from static fields. When dataToSave is
 * set, Start runs a chain of coroutines. ExperienceUpdate counts race experience into
 * UserData.Experience. ScoreUpdate counts race coins into the points total and checks for a new
 * record. CoinsUpdate counts kills and adds them to coins. Each step animates frame by frame; a
 * call to OnCancel makes the current step jump to its end, and OnEnd during the experience step
 * also skips the score count. The new-weapon button appears when the next weapon is available and
 * CanShowWeapon allows it.
 */
using UnityEngine;
using System.Collections;
using System;

public class SummaryScreenMgr : MonoBehaviour 
{
	public UILabel PointsLabel;
	public UILabel CoinsLabel;
	
	public UILabel DistanceLabel;
	public UILabel TimeLabel;
	public UILabel KillsLabel;
	public UILabel PassedLabel;
	
	public UILabel ExpLabel;
	public UILabel LevelLabel;
	
	public UISprite ExpProgressForeground;
	public UISprite ExpProgressBackgorund;
	
    public GameObject FbShareButton;
    public GameObject NewWeaponButton;
	public UILabel RecordLabel;
	TweenAlpha _recordTween;
	
	public static int Distance;
	public static float RaceTime;
	public static int RaceCoinLevel;
	public static int Kills;
	public static int Passed;
	int PointsforCoin = 1000;
    public static bool CanShowWeapon = true;

    public float changingSpeed = 5.0f;

    void Awake() {
        _recordTween = RecordLabel.GetComponent<TweenAlpha>();
        FbShareButton.SetActive(false);
    }


	
	// Use this for initialization
	void Start () 
	{
        UserData.Load();
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		PointsforCoin = GameManager.Instance.PointsForCoin;
		PointsLabel.text = UserData.racePoints.ToString();
		
		coinsShown = 0f;
		CoinsLabel.text = "0";
		
		// Only the minutes and seconds components are shown: 75 s gives "1:15", and the hours part
		// is not displayed, so 3725 s gives "2:05".
		TimeSpan ts = TimeSpan.FromSeconds(RaceTime);
		TimeLabel.text = string.Format("{0:D1}:{1:D2}",
		                               ts.Minutes, 
		                               ts.Seconds);
		
		DistanceLabel.text = Distance.ToString();
		PassedLabel.text = Passed.ToString();
		KillsLabel.text = "0";
		
		// ScoreUpdate clears dataToSave, so only a screen opened while it is set counts the
		// rewards into UserData.
		if(dataToSave)
		{
			StartCoroutine("ExperienceUpdate");
		}
		
		// This hint stays until ScoreUpdate replaces it with the result text.
		RecordLabel.text = "Tap to skip";

        if (MenuCharacters.Instance.IsNextWeaponAvailable())
        {
            ShowNewWeaponButton();
        }
	}
	
	bool _canceled = false;
	public void OnCancel()
	{
		_canceled = true;
	}
	
	bool _end = false;
	public void OnEnd()
	{
		_canceled = true;
		_end = true;
	}
	
	IEnumerator ExperienceUpdate()
	{
		// The background bar shows experience after the race, clamped to 1, and the foreground
		// shows experience before it. For example, 400 + 200 out of 1000 gives 0.6 and 0.4.
		ExpProgressBackgorund.fillAmount = Mathf.Clamp01((float)(UserData.Experience + UserData.raceExperience)/UserData.NextLevelExperience);
		ExpProgressForeground.fillAmount = (float)(UserData.Experience)/UserData.NextLevelExperience;
		ExpLabel.text = "+"+UserData.raceExperience+" xp";
		LevelLabel.text = "Level "+UserData.Level;
		yield return new WaitForSeconds(0.2f);
		
		// Calculate exp counting
		int experienceToAdd = UserData.raceExperience;
		// The base step is 10% of the total with a minimum of 1. For example, 200 xp gives expDt
		// 20; at 60 fps and speed 5, each frame adds max(1, 20*0.0167*5) = 1.
		int expDt = Mathf.Max(1,(int)(0.1f*experienceToAdd));
		
		int dt = 0;
		while(experienceToAdd > 0)
		{
			// If canceled
			if(_canceled)
			{
				// A cancel adds all remaining experience in one step and consumes the flag.
				dt = experienceToAdd;
				_canceled = false;
			}
			else
			{
				dt = Mathf.Max(1, (int)(expDt*Time.deltaTime*changingSpeed));
			}
			
			if(dt>experienceToAdd) dt = experienceToAdd;
			experienceToAdd-=dt;
			UserData.Experience+=dt;
			
			// Update progress bar
			ExpProgressBackgorund.fillAmount = Mathf.Clamp01((float)(UserData.Experience + experienceToAdd)/UserData.NextLevelExperience);
			ExpProgressForeground.fillAmount = (float)(UserData.Experience)/UserData.NextLevelExperience;
			
			// Rewrite level
			LevelLabel.text = "Level "+UserData.Level;
			
			yield return 0;
		}
		
		UserData.Save();
		
		// If OnEnd was called, the cancel is re-armed so ScoreUpdate finishes on its first frame.
		if(_end)
		{
			_end = false;
			_canceled = true;
		}
		
		StartCoroutine("ScoreUpdate");
	}
	
	float coinsShown = 0f;
	IEnumerator ScoreUpdate()
	{
		yield return new WaitForSeconds(0.2f);
		
		
		// The loop compares the truncated display value with raceCoins, so zero race coins skip
		// the count.
		while((int)coinsShown < UserData.raceCoins)
		{
			// If canceled
			if(_canceled)
			{
				coinsShown = UserData.raceCoins;
				_canceled = false;
			}
			else
			{
				// The value moves a fraction deltaTime*changingSpeed toward 10% of raceCoins above
				// the current count. For example, with 50 coins at 60 fps and speed 5 it advances
				// about 0.42 coins per frame.
				coinsShown = Mathf.Lerp(coinsShown, coinsShown + 0.1f*UserData.raceCoins, Time.deltaTime*changingSpeed);
			}
			
			coinsShown = Mathf.Min(coinsShown, UserData.raceCoins);
			CoinsLabel.text = ((int)coinsShown).ToString();
			// The preview of the points is racePoints plus coins times PointsforCoin; for example,
			// 12000 + 30*1000 shows 42000.
			PointsLabel.text = (UserData.racePoints+(int)coinsShown*PointsforCoin).ToString();
			
			yield return 0;
		}
		dataToSave=false;
		// Check if score record
		UserData.racePoints+=(int)coinsShown*PointsforCoin;
		if(UserData.racePoints > UserData.globalPoints)
		{
			UserData.globalPoints = UserData.racePoints;
            RoboSocial.Instance.PostScore(UserData.globalPoints);
			UserData.Save();
			RecordLabel.color = new Color(94.0f / 255.0f, 202.0f / 255.0f, 126.0f / 255.0f);
			RecordLabel.text = "New Record!!";
			_recordTween.enabled = true;
		}
		else 
		{
			RecordLabel.color = new Color(104.0f / 255.0f, 161.0f / 255.0f, 208.0f / 255.0f);
			RecordLabel.text = "Well done!";
		}
		
		StartCoroutine("CoinsUpdate");
	}
	
	IEnumerator CoinsUpdate()
	{
		yield return new WaitForSeconds(0.2f);
		
		float killsShown = 0f;
		while(killsShown < Kills)
		{
				// If canceled
				if(_canceled)
				{
					killsShown = Kills;
					_canceled = false;
				}
				else
				{
					// The target is 110% of Kills, with the result clamped to Kills below, so the
					// count reaches Kills in a finite number of frames.
					killsShown = Mathf.Lerp(killsShown, Kills + 0.1f*Kills, Time.deltaTime*changingSpeed);
				}
			
			killsShown = Mathf.Min(killsShown, Kills);

			KillsLabel.text = ((int)killsShown).ToString();
			// The coins label shows race coins plus kills, since each kill is added to
			// UserData.coins below.
			CoinsLabel.text = ((int)coinsShown + (int)killsShown).ToString();
			
			yield return 0;
		}
		
		// Kills convert one-to-one into coins.
		UserData.coins += (int)killsShown;
		UserData.Save();

        if (MenuCharacters.Instance.IsNextWeaponAvailable())
        {
            ShowNewWeaponButton();
        }
	}
	
    public void OnFacebookRecordShare()
    {
        // Shares the global points and kill count through RoboSocial and logs the tap as an
        // analytics event.
        RoboSocial.FacebookShare("New Record! Try to beat me!", "Total Score: " + UserData.globalPoints + "  Zombie killed: " + Kills);

        AdsController.FlurryLogEvent("Facebook Summary Tap", false);
    }

	public static bool dataToSave = false;
    private void ShowNewWeaponButton() 
    {
        if (CanShowWeapon)
        {
            NewWeaponButton.SetActive(true);
        }
    }
}
