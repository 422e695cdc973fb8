/*
 * Persistent Nextpeer tournament bridge. Awake keeps the first instance across scene loads and
 * destroys any later duplicate. Start initializes the plugin and subscribes the handlers. A
 * tournament start launches a run and reports the HUD score every 3 seconds. A tournament end, or
 * PlayerExitsTournament, stops that reporting, and the nextpeerGame flag makes sure the final
 * score is sent at most once.
 */
using UnityEngine;
using System.Collections;

public class NextPeerController : SingletonBehaviour<NextPeerController> 
{
	/// <summary>
	/// Static flag, so the check holds across scenes: only the first instance ever survives.
	/// </summary>
	static bool _initialized = false;
	
	void Awake()
	{
		if( _initialized == true )
		{
			Destroy(gameObject);
			return;
		}
		_initialized = true;
		DontDestroyOnLoad(gameObject);
	}
	
	// Use this for initialization
	void Start () 
    {
		InitNextPeer();
	}

	/// <summary>
	/// True only between StartGame and EndGame/PlayerExitsTournament. It gates score reporting.
	/// </summary>
	public bool nextpeerGame = false;

	void InitNextPeer()
	{
        NPGameSettings GameSettings = new NPGameSettings();
        GameSettings.NotificationPosition = NPNotificationPosition.NP_NOTIFICATION_POSITION_BOTTOM;
        GameSettings.RankingDisplayStyle = NPRankingDisplayStyle.NP_RANKING_DISPLAY_STYLE_SHORT;

        // Initialized with bottom notifications and short ranking display before the event
        // handlers are attached.
        Nextpeer.Init(PluginsConfiguration.nextpeerAndroidKey,GameSettings);

		Nextpeer.DashboardWillAppear += DashboardWillAppear;
        Nextpeer.DashboardDidAppear += DashboardDidAppear;
        Nextpeer.DashboardWillDisappear += DashboardWillDisappear;
        Nextpeer.DashboardDidDisappear += DashboardDidDisappear;
        Nextpeer.DashboardDidReturnToGame += DashboardDidReturnToGame;
       
        Debug.Log("Assign Methods");
        Nextpeer.WillTournamentStartWithDetails += WillTournamentStartWithDetails;
        // Tournament start and end go to StartGame and EndGame, which drive the run and the score
        // coroutine.
        Nextpeer.DidTournamentStartWithDetails += StartGame;
        Nextpeer.DidReceiveTournamentCustomMessage += DidReceiveTournamentCustomMessage;
        Nextpeer.DidTournamentEnd += EndGame;
        Nextpeer.DidReceiveTournamentResults += DidReceiveTournamentResults;        
        Nextpeer.DidReceiveTournamentStatus += HandleNextpeerDidReceiveTournamentStatus;
    }

    void OnDisable()
    {

    }
   
    void DashboardDidReturnToGame()
    {
        Debug.Log("Dashboard did return to game..");
    }

    void DashboardWillAppear()
    {
        Debug.Log("Dashboard will appear..");
    }

    void DashboardDidAppear()
    {
        Debug.Log("Dashboard did appear...");
    }
    
    void WillTournamentStartWithDetails(NPTournamentStartDataContainer startInfo)
    {        
        Debug.Log("Will tournament start with details...");
    }

    void DashboardWillDisappear()
    {
        Debug.Log("Dashboard will disapear...");
    }

    void DashboardDidDisappear()
    {
        Debug.Log("Nextpeer: DashboardDidDisappear: is currently in tournament = " + Nextpeer.IsCurrentlyInTournament());
    }

    void DidReceiveTournamentCustomMessage(NPTournamentCustomMessageContainer Mess)
    {
        Debug.Log("DidReceiveTournamentCustomMessage");
    }

    void HandleNextpeerDidReceiveTournamentStatus(NPTournamentStatusInfo status)
    {
        Debug.Log("HandleNextpeerDidReceiveTournamentStatus");
    }
    
    void DidReceiveTournamentResults(NPTournamentEndDataContainer endInfo)
    {
        Debug.Log("DidReceiveTournamentResults");
    }

	public void LaunchNextpeerGame()
	{
        Nextpeer.LaunchDashboard();
	}


    void StartGame(NPTournamentStartDataContainer container)
    {
        Debug.Log("StartRun");
        nextpeerGame = true;
        MenuManager.Instance.StartRun();
        // Started by name, so StopReportingScore can stop it with StopCoroutine(string).
        StartCoroutine("ReportScoreCoroutine");
    }

    public void EndGame()
    {
        StopReportingScore();
        nextpeerGame = false;
    }

    public void PlayerExitsTournament(uint finalScore)
    {
        // Returns early outside a tournament run. Clearing the flag before reporting means a
        // second call does nothing.
        if(nextpeerGame == false)
            return;

        nextpeerGame = false;
        StopReportingScore();

        if (Nextpeer.IsCurrentlyInTournament())
        {
            // The final score is reported only while the plugin still reports an active
            // tournament.
            Nextpeer.ReportControlledTournamentOverWithScore(finalScore);
        }       
    }

    void BroadcastScore(uint score)
    {
        if(nextpeerGame == false)
            return;
        if (Nextpeer.IsCurrentlyInTournament())
        {
            Nextpeer.ReportScoreForCurrentTournament(score);
        }
    }

    IEnumerator ReportScoreCoroutine()
    {
        while (true)
        {
            // The first report comes 3 seconds after the start, then every 3 seconds until
            // StopReportingScore.
            yield return new WaitForSeconds(3.0f);
            BroadcastScore((uint)NGuiHud.Score);
            Debug.Log("BroadCast Score");
        }
    }

    void StopReportingScore()
    {
        StopCoroutine("ReportScoreCoroutine");
    }
}
