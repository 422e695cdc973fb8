// Stand-in for the Tapjoy plugin (TapjoyPlugin): the connect request fails (connectCallFailed is raised);
// with logging on, the failure is written to the log. No points are ever reported.
using System;
using UnityEngine;

public static class TapjoyPlugin
{
	public static event Action<int> getTapPointsSucceeded;
	public static event Action getTapPointsFailed;
	public static event Action<int> spendTapPointsSucceeded;
	public static event Action spendTapPointsFailed;
	public static event Action awardTapPointsSucceeded;
	public static event Action awardTapPointsFailed;
	public static event Action<int> tapPointsEarned;
	public static event Action connectCallSucceeded;
	public static event Action connectCallFailed;

	static bool logging;

	public static void EnableLogging(bool enable)
	{
		logging = enable;
	}

	public static void RequestTapjoyConnect(string appID, string secretKey)
	{
		SdkCallbacks.Later(() =>
		{
			if (logging) Debug.Log("Tapjoy: connect failed, no connection");
			if (connectCallFailed != null) connectCallFailed();
		});
	}
}
