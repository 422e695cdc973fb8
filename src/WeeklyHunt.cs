/*
 * Runs a timed series of hunt challenges. Each challenge has a treasure goal in Value, and
 * UserData.HunTreasure counts progress toward the current one. The current index and the remaining
 * seconds live in PlayerPrefs, together with a timestamp, so that time passed while away is
 * subtracted. When the timer runs out, a met goal advances to the next challenge and an unmet one
 * restarts the series from the first; Init reloads the state and fills the progress labels.
 */
using UnityEngine;
using System;
using System.Globalization;

public class WeeklyHunt : MonoBehaviour
{

    private static string TimeTicks = string.Empty;
    void Awake()
    {
        TimeTicks = PlayerPrefs.GetString("HuntTimeTicks");
        if (TimeTicks != string.Empty)
        {
            // The timestamp is written in the round-trip "O" format by Reset and OnDestroy and is
            // parsed back the same way.
            currentDateTime = DateTime.ParseExact(TimeTicks, "O", CultureInfo.InvariantCulture);
        }
        else
            currentDateTime = DateTime.Now; 
        Init();
        // Grants the prize for the current challenge index once per set flag. Indexes outside 0 to
        // 3 grant nothing.
        if (AddWeeklyPrize)
        {
            switch (ChallengeId)
            {
                case 0:
                    UserData.Coins += 500;
                    break;
                case 1:
                    UserData.Coins += 2000;
                    break;
                case 2:
                    UserData.upgradeLevel_immortal += 5;
                    break;
                case 3:
                    UserData.upgradeLevel_diamonds += 10;
                    break;
            }
            AddWeeklyPrize = false;
        }
    }
    void Start()
    {
    }

    void Update()
    {
        if (!HuntComplete)
        {
            // Seconds left is the stored time minus the time since currentDateTime; e.g. 240
            // stored and 100 s passed leaves 140.
            float timeleft = _timeLeft - (float)(DateTime.Now - currentDateTime).TotalSeconds;
            if (timeleft <= 0)
            {
                ResetChallanges();
            }
            TimeSpan interval = TimeSpan.FromSeconds(timeleft);
            // Whole days come from total hours: 50 hours gives 2 and shows "3 Days left", while
            // less than 24 hours shows hh:mm:ss.
            int days = (int)interval.TotalHours / 24;
            if (days == 0)
                TimerText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", interval.Hours, interval.Minutes, interval.Seconds);
            else
                TimerText.text = (days+1).ToString() + " Days left";
        }
        else
        {
            TimerDescription.renderer.enabled = false;
            TimerText.text = "Hunting Complete";
        }
        if (Debug_Reset)
        {
            Reset();
            Debug_Reset = false;
        }
    }

    public void Init()
    {
        Load();
        SetMaterials();
        ResetMaterial();
        SetMark();

        // An index equal to the challenge count means every challenge is finished.
        if (ChallengeId == HuntBackground.Length)
        {
            IsDone = true;
            Left = 0;
        }
        else if (UserData.HunTreasure >= Value[ChallengeId])
        {
            IsDone = true;
            // Progress beyond the goal is cut back to the goal.
            UserData.HunTreasure = Value[ChallengeId];
            Left = 0;
        }
        else
        {
            // Example: a goal of 30 with 12 found gives Left 18.
            Left = Value[ChallengeId] - UserData.HunTreasure;
            Debug.Log("Hunt Left: " + Left);
        }
        Debug.Log("Load: " + UserData.HunTreasure);
    }

    private void ResetChallanges()
    {
        currentDateTime = DateTime.Now;
        _timeLeft = MaxTime;
        PlayerPrefs.SetFloat("HuntTime", _timeLeft);
        // An unmet goal sets the index to -1, so NextChallange stores index 0 and the series
        // restarts; a met goal moves on by one.
        if (UserData.HunTreasure < Value[ChallengeId])
            ChallengeId = -1;
        NextChallange();
        if (!IsDone)
            Left = Value[ChallengeId];
    }

    private void Load()
    { 
        _timeLeft = PlayerPrefs.GetFloat("HuntTime");
        ChallengeId = PlayerPrefs.GetInt("HuntId");
        // PlayerPrefs returns 0 for missing keys, so a first run starts at challenge 0 with no
        // time left.
        if (ChallengeId == HuntBackground.Length)
            HuntComplete = true;
        // The hunt is also complete when the last challenge's goal is already met.
        if (ChallengeId + 1 == HuntBackground.Length && UserData.HunTreasure >= Value[ChallengeId])
            HuntComplete = true;
    }

    private void SetMaterials()
    {
    }

    private void ResetMaterial()
    {
    }

    private void SetMark()
    {
        for (int i = 0; i < CountText.Length; i++)
        {
            if (ChallengeId == i)
            {
                // Example: goals {10, 20, 30}, index 1 and 5 found show "10/10", "5/20", "0/30".
                CountText[i].text = UserData.HunTreasure.ToString() + "/" + Value[i].ToString();
            }
            else if (i < ChallengeId)
            {
                CountText[i].text = Value[i] + "/" + Value[i];
            }
            else
                CountText[i].text = "0/" + Value[i].ToString();
        }
    }

    private void NextChallange()
    {
        // Clears progress and stores the next index before Init, because Init's Load reads the
        // index back from PlayerPrefs.
        UserData.HunTreasure = 0;
        PlayerPrefs.SetInt("HuntId", ChallengeId + 1);
        PlayerPrefs.Save();
        Init();
    }

    public void Reset()
    {
        ChallengeId = 0;
        _timeLeft = 0;
        PlayerPrefs.SetInt("HuntId", ChallengeId);
        // Stores a non-positive time, so the next Update finds no time left and calls
        // ResetChallanges.
        PlayerPrefs.SetFloat("HuntTime", _timeLeft - (float)(DateTime.Now - currentDateTime).TotalSeconds);
   PlayerPrefs.SetString("HuntTimeTicks", DateTime.Now.ToString("O"));
        PlayerPrefs.Save();
        Init();
    }

    private void OnDestroy()
    {
        // Saves the remaining seconds together with the current time, which Awake reads back to
        // measure the time spent away.
        PlayerPrefs.SetFloat("HuntTime", _timeLeft - (float)(DateTime.Now - currentDateTime).TotalSeconds);
   PlayerPrefs.SetString("HuntTimeTicks", DateTime.Now.ToString("O"));
        PlayerPrefs.Save();
        Debug.Log("Save: " + UserData.HunTreasure);
    }

    public UILabel TimerText, TimerDescription;
    private int ChallengeId;
    public Material Normal, Done;
    public UILabel[] CountText;
    public UISprite[] HuntBackground;
    public int[] Value;
    private float _timeLeft;
    public static DateTime currentDateTime;
    public static bool IsDone;
    public static int Left;
    public float MaxTime = 240;
    public static bool AddWeeklyPrize;
    private bool HuntComplete;

    public bool Debug_Reset;
}
