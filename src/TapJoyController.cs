/*
 * Connects to Tapjoy with the Android app id and secret, and logs every currency and connection
 * callback it receives. The handlers are attached to the plugin's static events in Awake, which
 * runs before Start sends the connect request, so the connect result cannot arrive before a
 * handler is listening. The handlers only write to the Unity log; no points are stored or applied
 * here.
 */
using UnityEngine;

public class TapJoyController : MonoBehaviour
{
    protected void Awake()
    {
        TapjoyPlugin.getTapPointsSucceeded += HandleGetTapPointsSucceeded;
        TapjoyPlugin.getTapPointsFailed += HandleGetTapPointsFailed;
        TapjoyPlugin.spendTapPointsSucceeded += HandleSpendTapPointsSucceeded;
        TapjoyPlugin.spendTapPointsFailed += HandleSpendTapPointsFailed;
        TapjoyPlugin.awardTapPointsSucceeded += HandleAwardTapPointsSucceeded;
        TapjoyPlugin.awardTapPointsFailed += HandleAwardTapPointsFailed;
        TapjoyPlugin.tapPointsEarned += HandleTapPointsEarned;
        TapjoyPlugin.connectCallSucceeded += HandleTapjoyConnectSuccess;
        TapjoyPlugin.connectCallFailed += HandleTapjoyConnectFailed;
    }

    protected void Start()
    {
        // Plugin logging is switched on before the connect request is made.
        TapjoyPlugin.EnableLogging(true);
        TapjoyPlugin.RequestTapjoyConnect(PluginsConfiguration.tapJoyAndroidId, PluginsConfiguration.tapJoyAndroidSecret);
    }

	public void HandleTapjoyConnectSuccess()
	{
		Debug.Log("TapJoy: HandleTapjoyConnectSuccess");
    }

    public void HandleTapjoyConnectFailed()
    {
        Debug.Log("TapJoy: HandleTapjoyConnectFailed");
    }

    /// <summary>
    /// This handler is private while the others are public. Subscribing still works because it is
    /// added from inside the class.
    /// </summary>
    private void HandleGetTapPointsSucceeded(int points)
    {
        Debug.Log("TapJoy: HandleGetTapPointsSucceeded: " + points);
    }

    public void HandleGetTapPointsFailed()
    {
        Debug.Log("TapJoy: HandleGetTapPointsFailed");
    }

    public void HandleSpendTapPointsSucceeded(int points)
    {
        Debug.Log("TapJoy: HandleSpendTapPointsSucceeded: " + points);
    }

    public void HandleSpendTapPointsFailed()
    {
        Debug.Log("TapJoy: HandleSpendTapPointsFailed");
    }

    public void HandleAwardTapPointsSucceeded()
    {
        Debug.Log("TapJoy: HandleAwardTapPointsSucceeded");
    }

    public void HandleAwardTapPointsFailed()
    {
        Debug.Log("TapJoy: HandleAwardTapPointsFailed");
    }

    public void HandleTapPointsEarned(int points)
    {
        Debug.Log("TapJoy: CurrencyEarned: " + points);
    }
}
