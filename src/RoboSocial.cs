/*
 * Handles game-service sign-in, the single leaderboard, achievement sync and browser-based social
 * sharing. Sign-in is requested in Start. When it succeeds, UserData.globalPoints is submitted,
 * and the score callback may pull a higher server score back into UserData and save it. The show
 * methods and PostScore check isSignedIn first: a show call starts sign-in instead, and PostScore
 * simply skips. SyncAchievements waits for service metadata, maps service ids to local indices,
 * merges the result through AchievementLibrary and calls UnlockAchievement for every index that
 * changed.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoboSocial : SingletonBehaviour<RoboSocial>
{
    #region GoogleAchivementsCloudID

    /// <summary>
    /// Service achievement ids by local index. Entry i is the id that googleAchievementsId maps to
    /// i, so the two tables must always be edited together.
    /// </summary>
    private static string[] googleAchievementsCloudId = {
		           "CgkI_tHk_7UGEAIQAA",
                   "CgkI_tHk_7UGEAIQAQ",
                   "CgkI_tHk_7UGEAIQAg",
                   "CgkI_tHk_7UGEAIQAw",
                   "CgkI_tHk_7UGEAIQBA",
                   "CgkI_tHk_7UGEAIQBQ",
                   "CgkI_tHk_7UGEAIQBg",
                   "CgkI_tHk_7UGEAIQBw",
                   "CgkI_tHk_7UGEAIQCA",
                   "CgkI_tHk_7UGEAIQCQ",
                   "CgkI_tHk_7UGEAIQCg",
                   "CgkI_tHk_7UGEAIQCw",
                   "CgkI_tHk_7UGEAIQDA",
                   "CgkI_tHk_7UGEAIQDQ",
                   "CgkI_tHk_7UGEAIQDg",
                   "CgkI_tHk_7UGEAIQDw",
                   "CgkI_tHk_7UGEAIQEA",
                   "CgkI_tHk_7UGEAIQEQ",
                   "CgkI_tHk_7UGEAIQEg",
                   "CgkI_tHk_7UGEAIQEw",
                   "CgkI_tHk_7UGEAIQFA",
                   "CgkI_tHk_7UGEAIQFQ",
                   "CgkI_tHk_7UGEAIQFg",
                   "CgkI_tHk_7UGEAIQFw",
                   "CgkI_tHk_7UGEAIQGA",
                   "CgkI_tHk_7UGEAIQGQ",
                   "CgkI_tHk_7UGEAIQGg",
                   "CgkI_tHk_7UGEAIQGw",
                   "CgkI_tHk_7UGEAIQHA",
                   "CgkI_tHk_7UGEAIQHQ"
    };

    /// <summary>
    /// Reverse lookup from service id to local index, used by SyncAchievements. An id that is
    /// missing here throws KeyNotFoundException during sync.
    /// </summary>
    private static Dictionary<string, int> googleAchievementsId = new Dictionary<string, int>(){
                   {"CgkI_tHk_7UGEAIQAA", 0},
                   {"CgkI_tHk_7UGEAIQAQ", 1},
                   {"CgkI_tHk_7UGEAIQAg", 2},
                   {"CgkI_tHk_7UGEAIQAw", 3},
                   {"CgkI_tHk_7UGEAIQBA", 4},
                   {"CgkI_tHk_7UGEAIQBQ", 5},
                   {"CgkI_tHk_7UGEAIQBg", 6},
                   {"CgkI_tHk_7UGEAIQBw", 7},
                   {"CgkI_tHk_7UGEAIQCA", 8},
                   {"CgkI_tHk_7UGEAIQCQ", 9},
                   {"CgkI_tHk_7UGEAIQCg", 10},
                   {"CgkI_tHk_7UGEAIQCw", 11},
                   {"CgkI_tHk_7UGEAIQDA", 12},
                   {"CgkI_tHk_7UGEAIQDQ", 13},
                   {"CgkI_tHk_7UGEAIQDg", 14},
                   {"CgkI_tHk_7UGEAIQDw", 15},
                   {"CgkI_tHk_7UGEAIQEA", 16},
                   {"CgkI_tHk_7UGEAIQEQ", 17},
                   {"CgkI_tHk_7UGEAIQEg", 18},
                   {"CgkI_tHk_7UGEAIQEw", 19},
                   {"CgkI_tHk_7UGEAIQFA", 20},
                   {"CgkI_tHk_7UGEAIQFQ", 21},
                   {"CgkI_tHk_7UGEAIQFg", 22},
                   {"CgkI_tHk_7UGEAIQFw", 23},
                   {"CgkI_tHk_7UGEAIQGA", 24},
                   {"CgkI_tHk_7UGEAIQGQ", 25},
                   {"CgkI_tHk_7UGEAIQGg", 26},
                   {"CgkI_tHk_7UGEAIQGw", 27},
                   {"CgkI_tHk_7UGEAIQHA", 28},
                   {"CgkI_tHk_7UGEAIQHQ", 29}
    };
    #endregion

    private void Start()
    {
        TryAuthenticate();
    }

    private void Update()
    {
    }

    public void TryAuthenticate()
    {
        PlayGameServices.authenticate();
    }

    #region ShowAchievements/Leaderboards
    /// <summary>
    /// When the player is not signed in, this only starts sign-in and returns. The player has to
    /// open the view again once sign-in succeeds.
    /// </summary>
    public void ShowAchievements()
    {
        if (!PlayGameServices.isSignedIn())
        {
            TryAuthenticate();
            return;
        }
		PlayGameServices.showAchievements();
    }

    public void ShowLeaderBoards()
    {
        if (!PlayGameServices.isSignedIn())
        {
            TryAuthenticate();
            return;
        }
        // This is the same leaderboard id used in PostScore and AuthenticationSuccessEvent, so all
        // three must change together.
        PlayGameServices.showLeaderboard("CgkI_tHk_7UGEAIQHg", GPGLeaderboardTimeScope.AllTime);
    }

    #endregion

    public void PostScore(int score)
    {
        if (PlayGameServices.isSignedIn())
        {
            PlayGameServices.submitScore("CgkI_tHk_7UGEAIQHg", score);
        }
    }

    #region GoogleAuthentication
    /// <summary>
    /// Each subscription to a static GPGManager event is paired with a removal in OnDisable, so a
    /// disabled or destroyed instance is not called back.
    /// </summary>
    void OnEnable()
    {
        GPGManager.authenticationSucceededEvent += AuthenticationSuccessEvent;
        GPGManager.authenticationFailedEvent += AuthenticationFailedEvent;
        GPGManager.submitScoreFailedEvent += submitScoreFailedEvent;
        GPGManager.submitScoreSucceededEvent += submitScoreSucceededEvent;
    }

    void OnDisable()
    {
        GPGManager.authenticationSucceededEvent -= AuthenticationSuccessEvent;
        GPGManager.authenticationFailedEvent -= AuthenticationFailedEvent;
        GPGManager.submitScoreFailedEvent -= submitScoreFailedEvent;
        GPGManager.submitScoreSucceededEvent -= submitScoreSucceededEvent;
    }

    public void AuthenticationSuccessEvent(string param)
    {
        // Sign-in has just succeeded, so the score goes straight to the leaderboard without the
        // isSignedIn check that PostScore makes.
        PlayGameServices.submitScore("CgkI_tHk_7UGEAIQHg", UserData.globalPoints);
    }

    public void GameCenterAuthenticationSuccessEvent()
    {
        PostScore(UserData.globalPoints);
    }

    public void AuthenticationFailedEvent(string error)
    {
    }

    #endregion  

    public void submitScoreSucceededEvent(string leaderboardId, Dictionary<string, object> scoreReport)
    {
        // When the submitted score is not the all-time best, the server's best replaces the local
        // total. For example, a local total of 1200 with a server best of 1500 sets globalPoints
        // to 1500 and saves it at once.
        if (!(bool)scoreReport["isHighScoreForLocalPlayerAllTime"])
        {
            Dictionary<string, object> scoreDetails = (scoreReport["highScoreForLocalPlayerAllTime"] as Dictionary<string, object>);
            // The boxed value must be unboxed as long before it is narrowed to int. A direct (int)
            // cast of a boxed long throws InvalidCastException.
            UserData.globalPoints = (int)((long)scoreDetails["value"]);
            UserData.Save();
        }
    }

    public void submitScoreFailedEvent(string leaderboardId, string error)
    {
    }

    public void UnlockAchievement(int id)
    {
    }

    public void SyncAchievements()
    {
        List<GPGAchievementMetadata> achievements = PlayGameServices.getAllAchievementMetadata();

        // The metadata list is empty until the service has loaded it, so the method reschedules
        // itself every 0.25 s until entries appear.
        if (achievements.Count == 0)
        {
            Invoke("SyncAchievements", 0.25f);
            return;
        }

        // The array is indexed by local achievement index. Every index taken from
        // googleAchievementsId must be smaller than the number of entries returned, or the
        // assignment throws IndexOutOfRangeException.
        bool[] currentAchievements = new bool[achievements.Count];
        foreach (var currentAchievement in achievements)
        {
            currentAchievements[googleAchievementsId[currentAchievement.achievementId]] = currentAchievement.state == GPGAchievementState.UNLOCKED ? true : false;
        }

        bool[] newAchievements = AchievementLibrary.SyncAchievements(currentAchievements);

        int i = 0;
        // The loop compares the two arrays position by position. Only indices whose merged value
        // differs from the service state are passed to UnlockAchievement.
        foreach (var b in newAchievements)
        {
            if (b != currentAchievements[i])
                UnlockAchievement(i);

            i++;
        }
    }

    #region Share
    public static void FacebookShare(string message = "", string description = "")
    {
        string picURL = "http://images.example/stuff/mvs/mvz120x60.png";

        // Only an empty string selects the default text. Any other value, including whitespace, is
        // sent as given.
        message = message == string.Empty ? "Hey I'm killing zombies right now! Wanna try?" : message;

        description = description == string.Empty
            ? "Enter Zombie Apocalypse and smash them all!!"
            : description;

        var storeLink = "https://play.google.com/store/apps/details?id=com.ai.MvZ";
        var backLink = "http://www.facebook.com";

        // Every query value is URL-escaped, and the store link is used both as the shared link and
        // as its caption.
        Application.OpenURL("http://www.facebook.com/dialog/feed?app_id=YOUR_FACEBOOK_APP_ID&link=" + WWW.EscapeURL(storeLink) + "&picture=" + WWW.EscapeURL(picURL) + "&name=" + WWW.EscapeURL(message) + "&caption=" + WWW.EscapeURL(storeLink) + "&description=" + WWW.EscapeURL(description) + "&redirect_uri=" + WWW.EscapeURL(backLink));
    }

    public static void TwitterShare(string message = "")
    {
        // The tweet text and the store link are fixed values, and both are escaped before being
        // joined into the intent query.
        var description = WWW.EscapeURL("Hey I'm killing zombies right now! Wanna try?");
        var url = WWW.EscapeURL("https://play.google.com/store/apps/details?id=com.ai.MvZ");

        Application.OpenURL("https://twitter.com/intent/tweet?text=" + description + "&url=" + url);
    }
    #endregion
}
