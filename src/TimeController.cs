/*
 * Wraps Unity's Time.timeScale for pausing and resuming, measures an unscaled per-frame delta from
 * realtimeSinceStartup, and keeps a separate static GameTimeScale that can be zeroed, halved for a
 * set time or restored.
 */
using UnityEngine;

public class TimeController : SingletonBehaviour<TimeController>
{
	/// <summary>
	/// Independent of Time.timeScale; changing it does not affect Unity's time.
	/// </summary>
	public static float GameTimeScale = 1;

	public float TimeScale
	{
        get { return Time.timeScale; }
        set { Time.timeScale = value; }
	}

	public static float RealTimeDelta;
	private static float PreviousRealTimeSinceStartup;

	public static float RaceTime;

	public float dt;
	public float realTime;

	void Awake()
	{
		TimeScale = 1;
		RealTimeDelta = 0;
	}

    void Start()
    {
        PreviousRealTimeSinceStartup = Time.realtimeSinceStartup;
    }

	void Update()
	{
		// Built from real time, so it keeps counting while Pause has set timeScale to 0.
		RealTimeDelta = Time.realtimeSinceStartup - PreviousRealTimeSinceStartup;
		PreviousRealTimeSinceStartup = Time.realtimeSinceStartup;
	}

	public static void Pause()
	{
		Instance.TimeScale = 0;
	}

	public static void Run()
	{
        Instance.TimeScale = 1;
	}

	public static void StopGame()
	{ GameTimeScale = 0; }

	/// <summary>
	/// Invoke runs on scaled time, so while paused the restore to 1 is delayed until time runs
	/// again.
	/// </summary>
	public void SleepGame(float sec)
	{
		Invoke("RunGame", sec);

		GameTimeScale = 0.5f;
	}

	public void RunGame() { GameTimeScale = 1; }

}
