/*
 * Keeps leaderboard rows and sharing text for a social screen. Awake pairs one RankEntry with each
 * list row. FBInit either records whether login was requested or, once isInit is set, reports
 * being logged in and calls GetLeaderBoards. OnInitComplete sets isInit and continues with
 * CallFBPublishInstall. Most other methods have empty bodies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Score data for one leaderboard row.
/// </summary>
[Serializable]
public class RankEntry {
    public string Id = string.Empty;
    public string Name = string.Empty;
    public int Score = 0;
    public Texture2D picture;
}

public class FacebookController : SingletonBehaviour<FacebookController> {
    public string ApiQuery = string.Empty;
    public GameObject[] ListEntries;
    public GameObject PlayerMark;

    private static string lastResponse = string.Empty;
    private List<RankEntry> RankList = new List<RankEntry>();
    private int score = 10000;

    public Dictionary<string, string> ScoreData = new Dictionary<string, string>();

    public static int PlayerPosition;
    public static int FriendsCount;
    /// <summary>
    /// Read from UserData.globalPoints on every access, not stored.
    /// </summary>
    public int TopScore => UserData.globalPoints;
    /// <summary>
    /// Static, so one flag is shared by all instances and outlives scene changes.
    /// </summary>
    public static bool isInit;
    public static bool isChartBoostInit;

    //debug
    public UILabel FBLogText;
    public UILabel InfoTexts;
    private bool callLogin;

    public UILabel InitInfo;
    public UILabel LoginInfo;
    public UILabel ScoreInfo;
    public UILabel FriendsInfo;
    public UILabel PictureInfo;
    public UILabel ErrorInfo;

    public UITexture ProfilePicture;
    private int entryPoint;
    private Texture2D lastResponseTexture;

    private void Awake() {
        // One entry per row, so index i of RankList matches index i of ListEntries.
        for (var i = 0; i < ListEntries.Length; i++) RankList.Add(new RankEntry());
    }

    /// <summary>
    /// Every debug hook except DebugLogin routes to FBInit without requesting login.
    /// </summary>
    public void DebugInit() {
        FBInit(false);
    }

    public void DebugLogin() {
        CallFBLogin();
    }

    public void DebugScore() {
        FBInit(false);
    }

    public void DebugFriends() {
        FBInit(false);
    }

    public void DebugPhoto() {
        FBInit(false);
    }

    public void FBInit(bool logIn) {
        if (!isInit) {
            // Only remembered here; nothing shown reads callLogin.
            callLogin = logIn;
        }
        else {
            FBLogText.text = "You are logged to Facebook";
            GetLeaderBoards();
        }
    }

    private void OnInitComplete() {
        isInit = true;
        CallFBPublishInstall();
    }

    private void CallFBPublishInstall() {
    }

    private void OnHideUnity(bool isGameShown) {
        Debug.Log("Is game showing? " + isGameShown);
    }

    public void CallFBLogin() {
    }

    private void CallFBLogout() {
    }

    /// <summary>
    /// Needs at least one list entry whose parent carries a UITable, which re-lays out the rows.
    /// </summary>
    public static void RepositionPanel() {
        FacebookController.Instance.ListEntries[0].transform.parent.GetComponent<UITable>()
            .Reposition();
    }

    private void UpdatePictures() {
        if (entryPoint < FriendsCount) {
        }
    }

    public static void PostScore(int score) {
    }

    public void GetScore() {
    }

    public void GetLeaderBoards() {
    }

    public void Share() {
        var toId = string.Empty;
        var link = "Hey, I`ve just finished playing RoboPop Trek. This game is awesome. \nJoin RoboPop Fan Club in our quest!";
        string linkName = string.Empty;
        string linkCaption = string.Empty;
        var linkDescription = "https://social.example/fanpage";
    }

    public void ShowMoreApps() {
    }

    /// <summary>
    /// Always returns a new empty dictionary, whatever the response.
    /// </summary>
    public static Dictionary<string, string> DeserializeJSONProfile(string response) {
        return new Dictionary<string, string>();
    }
}
