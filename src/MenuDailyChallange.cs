/*
 * Runs a countdown for the daily challenge and draws each day's and each part's preview from one
 * texture atlas. The time left and the moment it was saved go to PlayerPrefs in OnDestroy and are
 * read back in Awake and Init. Because of this, the countdown keeps running while the menu is
 * closed. When time runs out, ResetChallanges either restarts the current challenge or moves to
 * the next one, then redraws. The UV rows are picked by ChallengeId and PartNumber from
 * DailyChallenge.
 */
using UnityEngine;
using System;
using System.Globalization;

public class MenuDailyChallange : SingletonBehaviour<MenuDailyChallange>
{
	public UILabel TimerText;
	public UITexture[] DaysTextures;
	public UITexture[] PreviewTexture;
	public Transform DayMark;
	public UILabel[] PrizeText;
	public int[] Prizes;
	public float MaxTime = 240;

	private float _timeLeft = 0.0f;

	private int multiplier = 1;

	private static string TimeTicks = string.Empty;
	public static DateTime currentDateTime;

	public static bool AddChallangeCoins;

	public static Rect _uvStartRect;

	public bool UpdatePart = false;

	void Awake()
	{
		TimeTicks = PlayerPrefs.GetString("TimeTicks");
		
		if(TimeTicks != string.Empty)
		{
			// The stored text uses the round-trip "O" format written in OnDestroy, so it parses
			// back to the same moment.
			currentDateTime = DateTime.ParseExact(TimeTicks, "O", System.Globalization.CultureInfo.InvariantCulture);
		}
		else
		{
			currentDateTime = DateTime.Now;
		}

		_uvStartRect = DaysTextures[0].uvRect;
	}

	void Start ()
	{
		// Prizes and PrizeText must each have at least seven entries.
		for(int i =0; i < 7 ; i++)
		{
			PrizeText[i].text = Prizes[i].ToString();
		}

		Init();
	}

	public void GivePrize()
	{
		UserData.Coins += Prizes[DailyChallenge.Instance.ChallengeId];
		UserData.Save();
	}

	void Update () 
	{
		if(UpdatePart)
		{
			SetMaterials();
			ResetMaterial();
			UpdatePart = false;
		}

		// Remaining time is the saved amount minus the time since currentDateTime: with 240 s
		// saved and 100 s passed it shows 00:02:20.
		float leftTime = _timeLeft - (float)(DateTime.Now - currentDateTime).TotalSeconds;
		if(leftTime <= 0)
		{
			ResetChallanges();
		}

		TimeSpan dt = TimeSpan.FromSeconds(leftTime);

		TimerText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", dt.Hours, dt.Minutes, dt.Seconds);
	}
	
	public void Init()
	{	

		Load();
		SetMaterials();
		ResetMaterial();
		SetMark();

	}

	void ResetChallanges()
	{
		currentDateTime = DateTime.Now;
		// The new time is saved right away because NextChallange calls Init, and Init reloads
		// _timeLeft from PlayerPrefs.
		_timeLeft = MaxTime;
		PlayerPrefs.SetFloat("ChallangeTime", _timeLeft);

		// Before all parts are done, the same challenge is reset; once all are done, the next one
		// starts.
		if(DailyChallenge.Instance.PartNumber < DailyChallenge.TotalParts)
		{
			DailyChallenge.Instance.Reset();
		}
		else
		{
			DailyChallenge.Instance.GoToNextChallange();
		}

		NextChallange();
		multiplier ++;

	}

	void Load()
	{
		_timeLeft = PlayerPrefs.GetFloat("ChallangeTime");
	}
	
	void SetMaterials()
	{
		for(int	i = 0; i < DailyChallenge.TotalParts; i++)
		{

			// Each unlocked part shows a quarter of the day's cell. With i = 3, x moves by half
			// the width, the width halves, y moves up half a cell inside row ChallengeId, and the
			// height halves.
			if (i < DailyChallenge.Instance.PartNumber)
			{
				Rect uvRect = _uvStartRect;

				uvRect.x += (i%2)*uvRect.width*0.5f;

				uvRect.width /= 2;
				uvRect.y = DailyChallenge.Instance.ChallengeId*uvRect.height + (i/2) * (uvRect.height/2);
				uvRect.height/=2;

				PreviewTexture[i].uvRect = uvRect;
			}
			else
			{
				Rect uvRect = _uvStartRect;

				// Locked parts use row MaxChallengeId + 1, past the last challenge row.
				uvRect.y = (DailyChallenge.MaxChallengeId+1) * uvRect.height;

				PreviewTexture[i].uvRect = uvRect;
			}
		}
	}

	void ResetMaterial()
	{
		// Days up to the current one get their own row; the current day is skipped here while it
		// still has unfinished parts.
		for (int i = 0; i <= DailyChallenge.Instance.ChallengeId; i++)
		{
			if( i == DailyChallenge.Instance.ChallengeId && DailyChallenge.Instance.PartNumber < DailyChallenge.TotalParts)
			{
				continue;
			}

			Rect uvRect = _uvStartRect;
			
			uvRect.y = i*uvRect.height;
			
			DaysTextures[i].uvRect = uvRect;
		}

		// Days from the current one onward get row MaxChallengeId + 1; the current day is skipped
		// here once all its parts are finished.
		for (int i = DailyChallenge.Instance.ChallengeId; i <= DailyChallenge.MaxChallengeId; i++)
		{
			if( i == DailyChallenge.Instance.ChallengeId && DailyChallenge.Instance.PartNumber == DailyChallenge.TotalParts)
			{
				continue;
			}

			Rect uvRect = _uvStartRect;
			
			uvRect.y = (DailyChallenge.MaxChallengeId + 1 ) * uvRect.height  ;
			
			DaysTextures[i].uvRect = uvRect;
		}
	}

	void SetMark()
	{
		DayMark.transform.parent = DaysTextures[DailyChallenge.Instance.ChallengeId].transform;
		DayMark.transform.localPosition = Vector3.zero;

	}
	
	void NextChallange()
	{
		Init();
	}
	
	/// <summary>
	/// Saves the remaining time together with the moment it was measured, so Update can keep
	/// subtracting real time after a restart.
	/// </summary>
	void OnDestroy()
	{
		PlayerPrefs.SetFloat("ChallangeTime", (_timeLeft - (float)(DateTime.Now - currentDateTime).TotalSeconds));
		PlayerPrefs.SetString("TimeTicks", System.DateTime.Now.ToString("O"));

	}
}
