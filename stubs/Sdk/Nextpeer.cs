// Stand-in for the Nextpeer SDK (Nextpeer, NPGameSettings, NPNotificationPosition, NPRankingDisplayStyle,
// NPTournament* containers): the player is never signed in nor in a tournament; the dashboard opens and
// closes at once (its dashboard events are raised), and no tournament event ever fires.
using System;

public enum NPNotificationPosition
{
	NP_NOTIFICATION_POSITION_BOTTOM
}

public enum NPRankingDisplayStyle
{
	NP_RANKING_DISPLAY_STYLE_SHORT
}

public class NPGameSettings
{
	public NPNotificationPosition NotificationPosition;
	public NPRankingDisplayStyle RankingDisplayStyle;
}

public class NPTournamentStartDataContainer
{
}

public class NPTournamentCustomMessageContainer
{
}

public class NPTournamentStatusInfo
{
}

public class NPTournamentEndDataContainer
{
}

public static class Nextpeer
{
	public static event Action DashboardWillAppear;
	public static event Action DashboardDidAppear;
	public static event Action DashboardWillDisappear;
	public static event Action DashboardDidDisappear;
	public static event Action DashboardDidReturnToGame;
	public static event Action<NPTournamentStartDataContainer> WillTournamentStartWithDetails;
	public static event Action<NPTournamentStartDataContainer> DidTournamentStartWithDetails;
	public static event Action<NPTournamentCustomMessageContainer> DidReceiveTournamentCustomMessage;
	public static event Action DidTournamentEnd;
	public static event Action<NPTournamentEndDataContainer> DidReceiveTournamentResults;
	public static event Action<NPTournamentStatusInfo> DidReceiveTournamentStatus;

	public static void Init(string gameKey, NPGameSettings settings)
	{
	}

	public static void LaunchDashboard()
	{
		SdkCallbacks.Later(() =>
		{
			foreach (Action raise in new[] { DashboardWillAppear, DashboardDidAppear, DashboardWillDisappear, DashboardDidDisappear, DashboardDidReturnToGame })
				if (raise != null) raise();
		});
	}

	public static bool IsCurrentlyInTournament()
	{
		return false;
	}

	// Never in a tournament: there is nothing to report to.
	public static void ReportScoreForCurrentTournament(uint score)
	{
	}

	public static void ReportControlledTournamentOverWithScore(uint score)
	{
	}
}
