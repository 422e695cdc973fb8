/*
 * Each frame checks Escape to pause or resume the HUD, then, unless paused, advances the touch
 * tracker and turns the first tracked finger into character actions. A finger on a
 * Touchable-tagged object passes the first frame of its touch to that object's
 * UfoTargetController. Any other finger feeds the character its live swipe direction, a tap on
 * release, or the direction a swipe first took.
 */
using UnityEngine;

public class InputManager : SingletonBehaviour<InputManager>
{
	#region Field

	CharacterController Controller = null;
	#endregion

	

	#region Properties

	TouchManager TouchInfo { get; set; }
	#endregion

	#region MonoBehaviour


	void Awake()
	{
        TouchInfo = new TouchManager();
		Controller = CharacterController.Instance;
	}
	
	// Update is called once per frame
	void Update()
	{
        if( Input.GetKeyDown( KeyCode.Escape ) )
        {
            if ( GameManager.Instance.State == GameManager.EGameState.Run &&
                 !NGuiHud.Instance.IsPaused )
            {
                 NGuiHud.Instance.OnPause();
            }
           else if ( NGuiHud.Instance.IsPaused )
            {
                NGuiHud.Instance.OnResume();
            }            
        }

        // Returning before TouchInfo.Update freezes every finger's timers and state while the game
        // is paused.
        if ( NGuiHud.Instance.IsPaused )
		{
			return;
		}
		TouchInfo.Update();
        

		if ( TouchInfo.Fingers.Count > 0 )
		{
			if ( TouchInfo.Fingers[ 0 ].touchedObject != null )
			{
				if ( TouchInfo.Fingers[ 0 ].touchedObject.tag == "Touchable" && TouchInfo.Fingers[ 0 ].Phase == TouchPhase.Began )
				{
					TouchInfo.Fingers[ 0 ].touchedObject.GetComponent< UfoTargetController >().Touched();
				}
			}
			else
			{
                if ( TouchInfo.Fingers[ 0 ].Phase != TouchPhase.Canceled )
				{
					Controller.TouchLength( TouchInfo.Fingers[ 0 ].SwipeDirection );
				}
                // A release with no swipe counts as a tap unless a HUD button took the press.
                // Every other frame, including mid-swipe ones, calls OnSwipe, which receives None
                // except on the single frame a swipe first registers.
                if ( TouchInfo.Fingers[ 0 ].SwipeDirection == TouchManager.SwipeDirection.None && TouchInfo.Fingers[ 0 ].Phase == TouchPhase.Ended && !NGuiHud.Instance.ButtonPressed )
				{
					Controller.OnDoubleTap();
				}
				else
				{
					Controller.OnSwipe( TouchInfo.Fingers[ 0 ].SwipeDirectionBegin );
				}
                if ( TouchInfo.Fingers[ 0 ].Phase == TouchPhase.Ended )
				{
					NGuiHud.Instance.ButtonPressed = false;
				}
			}
			if ( TouchManager.InputCounter.IsDoubleTap )
			{
				
			}
		}
	}
	#endregion
}
