// Stand-in for Prime31's Play Game Services plugin (PlayGameServices, GPGManager events,
// GPGAchievementMetadata, GPGAchievementState, GPGLeaderboardTimeScope): never signed in; authenticate
// raises authenticationFailedEvent and submitScore raises submitScoreFailedEvent.
using System;
using System.Collections.Generic;

public enum GPGAchievementState
{
	HIDDEN,
	REVEALED,
	UNLOCKED
}

public enum GPGLeaderboardTimeScope
{
	AllTime = 1
}

public class GPGAchievementMetadata
{
	public string achievementId;
	public GPGAchievementState state;
}

public static class GPGManager
{
	public static event Action<string> authenticationSucceededEvent;
	public static event Action<string> authenticationFailedEvent;
	public static event Action<string, Dictionary<string, object>> submitScoreSucceededEvent;
	public static event Action<string, string> submitScoreFailedEvent;

	internal static void AuthenticationFailed(string error)
	{
		if (authenticationFailedEvent != null) authenticationFailedEvent(error);
	}

	internal static void SubmitScoreFailed(string leaderboardId, string error)
	{
		if (submitScoreFailedEvent != null) submitScoreFailedEvent(leaderboardId, error);
	}
}

public static class PlayGameServices
{
	public static void authenticate()
	{
		SdkCallbacks.Later(() => GPGManager.AuthenticationFailed("sign-in unavailable"));
	}

	/// <summary>
	/// This stub always returns false, whereas the real plugin reports whether the player is
	/// actually signed in.
	/// </summary>
	public static bool isSignedIn()
	{
		return false;
	}

	// Not signed in: the service shows nothing.
	public static void showAchievements()
	{
	}

	/// <summary>
	/// This stub shows nothing, whereas the real plugin opens the leaderboard screen for the given
	/// id and time scope.
	/// </summary>
	public static void showLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope)
	{
	}

	public static void submitScore(string leaderboardId, long score)
	{
		SdkCallbacks.Later(() => GPGManager.SubmitScoreFailed(leaderboardId, "not signed in"));
	}

	public static List<GPGAchievementMetadata> getAllAchievementMetadata()
	{
		return new List<GPGAchievementMetadata>();
	}
}
