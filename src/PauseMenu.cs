/*
 * Slides a pause panel in local y between a hidden offset and a shown offset, driven by static
 * flags. OnShow stops game time at once. Update advances its timer with
 * TimeController.RealTimeDelta, so the slide moves even while timeScale is 0. PauseInput maps
 * touches on Resume, Restart and Quit to actions.
 */
using UnityEngine;
using MiniJSON;

public class PauseMenu : SingletonBehaviour<PauseMenu>
{
	Rect ResumeRect;
	Rect RestartRect;
	Rect QuitRect;

	public float VerticalPossitionOffset = 4.3f;
	public float EndVerticalPossitionOffset = 2f;
	public float Acceleration = 1f;


	public GameObject Resume;
	public GameObject Restart;
	public GameObject Quit;
	
	float onPauseDeltaTime = 0f;
	/// <summary>
	/// These flags are static so the static OnShow and OnHide can drive the instance; Awake clears
	/// them.
	/// </summary>
	static bool bShow = false;
	static bool bHide = false;
	float fTimer =0f;
	public static bool IsPause = false;


	void Awake()
	{

		transform.localPosition = new Vector3 (0f, VerticalPossitionOffset, transform.localPosition.z); 
		InitButtons ();
		bHide = false;
		bShow = false;
		IsPause = false;
	}

	public static void OnShow()
	{
		IsPause = true;
		bShow = true;
		bHide = false;
		Time.timeScale = 0f;
	}

	public static void OnHide()
	{
		
		bHide = true;
		bShow = false;
		IsPause = false;
	}
	void Update()
	{
		onPauseDeltaTime = TimeController.RealTimeDelta;		
		if (!bHide && bShow)
		{
			fTimer+=onPauseDeltaTime;
			// With Acceleration 1 the slide lasts one real second, and an fTimer of 0.5 puts y at
			// 3.15.
			float y = Mathf.Lerp(VerticalPossitionOffset, EndVerticalPossitionOffset, fTimer*Acceleration);
			Vector3 temp = transform.localPosition;
			temp.y = y;
			transform.localPosition = temp;
			if (y == EndVerticalPossitionOffset)
			{		
				bShow = false;
				fTimer =0f;
				InitButtons();
			}
		}
		if (!bShow && bHide)
		{
			fTimer+=onPauseDeltaTime;
			float y = Mathf.Lerp(EndVerticalPossitionOffset, VerticalPossitionOffset, fTimer*Acceleration);
			Vector3 temp = transform.localPosition;
			temp.y = y;
			transform.localPosition = temp;
			if (y == VerticalPossitionOffset)
			{				
				bHide =false;
				fTimer = 0f;
				InitButtons();
				// Game time resumes only once the hide slide reaches the hidden position.
				Time.timeScale = 1f;
			}
		}
	}

	public static bool PauseInput(GameObject touchedObject, TouchPhase phase)
	{
		bool res = true;
		switch (touchedObject.name)
		{
		case "Resume":
			// Actions fire only on TouchPhase.Began, but other phases still return true so the
			// touch counts as handled.
			if (phase == TouchPhase.Began) OnHide();
			break;
		case "Restart":
			if (phase == TouchPhase.Began)
			{
				Time.timeScale = 1f;
				// Restart reloads the current level, while Quit sets the summary flag and loads
				// level 0.
				Application.LoadLevel (Application.loadedLevel);
			}
			break;
		case "Quit":
			if (phase == TouchPhase.Began)
			{
				Time.timeScale = 1f;
				MenuManager.ShowSummary = true;
				Application.LoadLevel (0);
			}
			break;
		default:
			res = false;
			break;
		}
		return res;
	}

	void InitButtons()
	{
	}

}
