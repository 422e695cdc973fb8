/*
 * Tracks up to MAX_FINGERS touches each frame, keeping per-finger state in a fixed pool of
 * FingerInfo objects handed out in rotation. Update clears every finger's dirty mark, refreshes or
 * adds a finger for each current touch by fingerId, drops fingers that are neither touched nor
 * waiting out a double-tap window, and then rebuilds the static InputCounter tallies from those
 * left. Each FingerInfo derives, from its press point and current point, a screen half for
 * near-still touches, a swipe direction past a small viewport threshold, and a double tap for a
 * second nearby press within half a second. Every timer subtracts Time.deltaTime, so Update must
 * run exactly once per frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class TouchManager
{
	/// <summary>
	/// Caps how many touches are read per frame and sets the size of the finger pool.
	/// </summary>
	public static int MAX_FINGERS = 3;

	public static bool TouchEnabled = true;

    static MouseToTouch mouse;

	/// <summary>
	/// Seconds after a press during which a second press can still form a double tap.
	/// </summary>
	private const float DoubleTapTime = 0.5f;
	/// <summary>
	/// Distance threshold in viewport units, where 0.03 is 3% of the screen. It separates taps from
	/// swipes and sets the double-tap radius.
	/// </summary>
	private const float _comfortZone = 0.03f;

    public enum ScreenPart {None = 0, Left, Right, Top, Bottom };
    public enum SwipeDirection {None = 0, Left, Right, Up, Down,UpperLeft,UpperRight,BottomLeft,BottomRight};
    
    /// <summary>
    /// Index of the next pool slot to hand out. It wraps modulo MAX_FINGERS, so slots are taken in
    /// order, passing over those a tracked finger still holds.
    /// </summary>
    private int fingerCounter = 0;

    private FingerInfo[]  fingerPool = new FingerInfo[MAX_FINGERS];
    /// <summary>
    /// Holds fingers seen this frame plus lifted fingers still inside their double-tap window;
    /// every entry is a pool object.
    /// </summary>
    public List<FingerInfo> Fingers;

	private int _touchCount = 0;


	public class FingerInfo
	{
		public int Id;
        /// <summary>
        /// Set when a touch with this Id is seen this frame. TouchManager.Update clears it at the
        /// start of every frame, and an unset mark gets the finger removed unless it is waiting for
        /// a double tap.
        /// </summary>
        public bool IsDirty;

        public ScreenPart ScreenPartTouched = ScreenPart.None;
		public Vector3 BeginTouchPosition = Vector3.zero;
		public Vector3 TouchPosition = Vector3.zero;

        public SwipeDirection SwipeDirection = SwipeDirection.None;
        public SwipeDirection SwipeDirectionBegin = SwipeDirection.None;

        public bool IsJoystickUsage = false;

        public bool IsDoubleTap = false;
		public Vector3 DoubleTapPosition = Vector3.zero;
		/// <summary>
		/// Counts down from DoubleTapTime after a first press; while it is positive, a second press
		/// may still form a double tap.
		/// </summary>
		public float DoubleTapTimer;

		public GameObject touchedObject;
        public TouchPhase Phase;

        /// <summary>
        /// Length in seconds of the window after Began during which IsBeginZone reports true.
        /// </summary>
        private float _beginTime = 0.1f;
        private float _beginTimer = 0;

		private float xDistance = 0;
		private float yDistance = 0;
		private float flickDistance = 0;

	    private Vector3 flickVector = Vector3.zero;
		
		/// <summary>
		/// Keeps a lifted finger in Fingers until this timer runs out, so a second press can still
		/// pair with it.
		/// </summary>
		public bool IsWaitingForDoubleTap
		{
			get
			{
				if( DoubleTapTimer > 0.0f )
				{
					return true;
				}
				return false;
			}
		}

	    /// <summary>
	    /// Feeds InputCounter.FingersAtBegin for about 0.1 s after each press.
	    /// </summary>
	    public bool IsBeginZone
	    {
	        get
	        {
                if ( _beginTimer > 0.0f )
                {
                    return true;
                }
	            return false;
	        }
	    }

        /// <summary>
        /// Frame tick for a finger with no touch this frame: only the double-tap timer runs, and
        /// Phase becomes Canceled, which InputManager treats as "no live input".
        /// </summary>
        public void UpdateFingerInfo()
        {
            if ( DoubleTapTimer > 0.0f )
            {
                DoubleTapTimer -= Time.deltaTime;
            }
            Phase = TouchPhase.Canceled;
        }

        public void UpdateFingerInfo( TouchPhase touchPhase, Vector3 touchPosition )
        {
            // The shared tick runs first. Its Canceled phase is overwritten with the real phase at
            // the end of this method.
            UpdateFingerInfo();

            if ( _beginTimer > 0.0f )
            {
                _beginTimer -= Time.deltaTime;
            }
            // Evaluated before the switch, so a new press is compared with the previous press's
            // timer and position before Began replaces them.
            IsDoubleTap = UpdateDoubleTap( touchPhase, touchPosition );
            touchedObject = UpdateTouchableObject( touchPhase, touchPosition );
            switch ( touchPhase )
            {
                case TouchPhase.Began:
                    _beginTimer = _beginTime;
                    BeginTouchPosition = touchPosition;
                    TouchPosition = touchPosition;
                    // Here touchPosition equals BeginTouchPosition, so the distance is zero and a
                    // press always classifies as Left or Right by which side of the screen centre
                    // it lands on.
                    ScreenPartTouched = GetTouchedScreenPart( touchPosition );
                    break;
                // Stationary updates only the position; both swipe fields keep their values.
                case TouchPhase.Stationary:
                    TouchPosition = touchPosition;
                    break;
                case TouchPhase.Moved:
                    TouchPosition = touchPosition;
                    // The previous direction is kept to detect the one frame on which the swipe
                    // leaves None.
                    SwipeDirection swipeDirection = SwipeDirection;
                    // Joystick mode uses the eight-way viewport version; otherwise the four-way,
                    // aspect-corrected version is used.
                    if ( IsJoystickUsage )
                    {
                        SwipeDirection = GetSwipeDirection( TouchPosition );
                    }
                    else
                    {
                        SwipeDirection = GetSwipeDirection( TouchPosition, true );
                    }
                    // Once the finger drifts past the threshold, this returns None, so a screen
                    // half is reported only while the finger stays near its start.
                    ScreenPartTouched = GetTouchedScreenPart( TouchPosition );
                    // SwipeDirectionBegin is set only on the Moved frame where the direction
                    // changes from None. For example, directions None, None, Right, Right give
                    // Begin = Right on the third frame only.
                    if ( swipeDirection != SwipeDirection && swipeDirection == SwipeDirection.None )
                    {
                        SwipeDirectionBegin = SwipeDirection;
                    }
                    else
                    {
                        SwipeDirectionBegin = SwipeDirection.None;
                    }
                    break;
                // SwipeDirection is not reset here, so the release frame still reports the swipe;
                // only CleanInfo clears it.
                case TouchPhase.Ended:
			        _beginTimer = 0;
                    ScreenPartTouched = ScreenPart.None;
                    // A release after a swipe closes the double-tap window, so a swipe followed by
                    // a tap never counts as a double tap.
                    if ( SwipeDirection != SwipeDirection.None )
					{
						DoubleTapTimer = 0;
					}   
                    SwipeDirectionBegin = SwipeDirection.None;
                    break;
            }
            
            Phase = touchPhase;
        }

		public void UpdateCollisionWithObject()
		{

		}

		/// <summary>
		/// Only Began matters here. Example: a press at t=0 sets the timer to 0.5 and stores the
		/// position. A second press at t=0.3 within 0.03 viewport units returns true and zeroes the
		/// timer, so a third press starts a new pair. If the second press landed farther away, the
		/// timer is zeroed and then restarted with that press as the new first tap.
		/// </summary>
		bool UpdateDoubleTap( TouchPhase phase, Vector3 tapPosition )
		{
			bool doubleTap = false;
			if ( phase == TouchPhase.Began )
			{
				if ( DoubleTapTimer > 0 )
				{
					float distance = GetScreenToViewPortDistance( DoubleTapPosition, tapPosition );
					if ( distance < _comfortZone)
					{
						doubleTap = true;
					}
					DoubleTapTimer = 0;
				}
				if ( DoubleTapTimer <= 0 && !doubleTap )
				{
					DoubleTapTimer = DoubleTapTime;
					DoubleTapPosition = tapPosition;
				}
			}
			return doubleTap;
		}

		/// <summary>
		/// Casts a ray from the main camera through the screen point, up to 10 units long and
		/// against layer 14 only, and returns the hit collider's object, or null if nothing is hit.
		/// </summary>
		GameObject UpdateTouchableObject( TouchPhase phase, Vector3 tapPosition )
		{
			GameObject touchableObject = null;
			const int layerMask = 1 << 14;
			Ray ray = Camera.main.ScreenPointToRay( tapPosition );
			RaycastHit hit;
			bool didHit = Physics.Raycast( ray, out hit, 10.0f, layerMask );
			if ( didHit )
			{
				touchableObject = hit.collider.gameObject;

			}
			return touchableObject;
		}


        /// <summary>
        /// Compares the viewport positions of the press point and the given point, storing their
        /// distance in flickDistance. Within the threshold it returns Right when x &gt; 0.5 and
        /// Left otherwise, so x = 0.5 counts as Left. Beyond the threshold it returns None, and Top
        /// or Bottom are never returned.
        /// </summary>
        public ScreenPart GetTouchedScreenPart(Vector2 touchPosition)
        {
            Vector3 beginPosition = Camera.main.ScreenToViewportPoint(BeginTouchPosition);
            Vector3 currentPosition = Camera.main.ScreenToViewportPoint(touchPosition);

            flickDistance = (currentPosition - beginPosition).magnitude;
			if ( flickDistance < _comfortZone )
            {
                if ( currentPosition.x > 0.5f )
                {
                    return ScreenPart.Right;
                }
                else
                {
                    return ScreenPart.Left;
                }
            }
            return ScreenPart.None;
        }

		/// <summary>
		/// Divides each point by screen width and height separately, then scales horizontal travel
		/// by width/height so both axes are compared in the same physical units, with ties going
		/// vertical. Example at 1920x1080: moving 0.05 across and 0.08 up gives 0.05 × 1.78 ≈
		/// 0.089, which beats 0.08, so the result is Right.
		/// </summary>
		public SwipeDirection GetSwipeDirection( Vector2 touchPosition, bool TwoAxis )
		{			
			Vector3 beginPosition = Vector3.zero;
			beginPosition.x = BeginTouchPosition.x / Screen.width;
			beginPosition.y = BeginTouchPosition.y / Screen.height;

			Vector3 currentPosition = Vector3.zero;
			currentPosition.x = touchPosition.x / Screen.width;
			currentPosition.y = touchPosition.y / Screen.height;

            float aspectRatio = (float)( Screen.width ) / Screen.height;
		
			flickVector = currentPosition - beginPosition;
            flickDistance = flickVector.magnitude;
			if ( flickDistance > _comfortZone )
			{
                xDistance = Mathf.Abs( currentPosition.x - beginPosition.x );
                yDistance = Mathf.Abs( currentPosition.y - beginPosition.y );

                if (xDistance * aspectRatio > yDistance)
                    
				{		
					if ( currentPosition.x > beginPosition.x )
					{
						return SwipeDirection.Right;
					}
					else
					{
						return SwipeDirection.Left;
					}
				}
				else
				{		
					if ( currentPosition.y > beginPosition.y )
					{
						return SwipeDirection.Up;
					}
					else 
					{
						return SwipeDirection.Down;
					}
				}
			}	
			return SwipeDirection.None;
		}

        /// <summary>
        /// The result is diagonal when the absolute components of the unit flick vector differ by
        /// less than 0.6, which holds roughly between 20° and 70° from the horizontal. For example,
        /// (0.71, 0.71) differs by 0 and is diagonal, while (0.96, 0.28) differs by 0.68 and is
        /// straight.
        /// </summary>
        public SwipeDirection GetSwipeDirection(Vector2 touchPosition)
        {
            Vector3 beginPosition = Camera.main.ScreenToViewportPoint(BeginTouchPosition);
            Vector3 currentPosition = Camera.main.ScreenToViewportPoint(touchPosition);
            Vector3 flickVector = currentPosition - beginPosition;
            flickDistance = flickVector.magnitude;
            flickVector.Normalize();
			// In joystick mode the outer threshold is skipped but the inner one is repeated. A
			// joystick touch below the threshold therefore returns plain Left or Right by the sign
			// of its horizontal travel, and zero travel gives Left.
			if ( flickDistance > _comfortZone || IsJoystickUsage )
            {
                xDistance = Mathf.Abs(currentPosition.x - beginPosition.x);
                yDistance = Mathf.Abs(currentPosition.y - beginPosition.y);
				
                if (currentPosition.x > beginPosition.x)
                {
					if ( ( IsJoystickUsage && flickDistance > _comfortZone ) || !IsJoystickUsage )
                    {
                        if ( Mathf.Abs( Mathf.Abs( flickVector.x ) - Mathf.Abs( flickVector.y ) ) < 0.6f)
                        {
                            if (currentPosition.y > beginPosition.y)
                            {
                                return SwipeDirection.UpperRight;

                            }
                            else 
                            {
                                return SwipeDirection.BottomRight;
                            }
                        }
                        else
						if (xDistance > yDistance)
						{

							return SwipeDirection.Right;
						}
						else
						{
							if (currentPosition.y > beginPosition.y)
							{
								return SwipeDirection.Up;

							}
							else 
							{
								return SwipeDirection.Down;
							}
						}
					}
					else
					{
						return SwipeDirection.Right;
					}
                }
                else
                {
					if ( ( IsJoystickUsage && flickDistance > _comfortZone ) || !IsJoystickUsage )
                    {
                        if ( Mathf.Abs( Mathf.Abs(flickVector.x) - Mathf.Abs(flickVector.y)) < 0.6f)
                        {
                            if (currentPosition.y > beginPosition.y)
                            {
                                return SwipeDirection.UpperLeft;

                            }
                            else 
                            {
                                return SwipeDirection.BottomLeft;
                            }
                        }
                        else
						if (xDistance > yDistance)
						{
							return SwipeDirection.Left;
						}
						else
						{
							if (currentPosition.y > beginPosition.y)
							{
								return SwipeDirection.Up;

							}
							else 
							{
								return SwipeDirection.Down;
							}
						}
					}
					else
					{
						return SwipeDirection.Left;
					}
				}
			}
			else
			{
				return SwipeDirection.None;
			}
		}

		/// <summary>
		/// Resets tracking state when a finger leaves the list. Id, TouchPosition, Phase,
		/// touchedObject and IsJoystickUsage are left as they are, so a reused pool slot starts its
		/// next touch with those values.
		/// </summary>
		public void CleanInfo()
		{
            IsDirty = false;
			BeginTouchPosition = Vector3.zero;
			DoubleTapPosition = Vector3.zero;
			ScreenPartTouched = ScreenPart.None;
			SwipeDirection = SwipeDirection.None;
            SwipeDirectionBegin = SwipeDirection.None;

			IsDoubleTap = false;
			DoubleTapTimer = 0;
		    _beginTimer = 0;
		}

		public void ResetFinger( int fingerId )
		{
			Id = fingerId;
			CleanInfo();
		}

	}

    /// <summary>
    /// Static summary across all tracked fingers, shared by every TouchManager instance. It is
    /// wiped and rebuilt at the end of each TouchManager.Update.
    /// </summary>
    public static class InputCounter
    {
         
		public static int ScreenLeftPartTouched = 0;
        public static int ScreenRightPartTouched;
        public static int FingersAtBegin;
        public static int SwipeUp;
        public static int SwipeDown;
        public static int SwipeLeft;
        public static int SwipeRIght;

        public static ScreenPart LastFingerTouched;
        public static SwipeDirection LastFingerSwipe;
        public static ScreenPart FirstFingerTouched;
        public static SwipeDirection FirstFingerSwipe;
        public static bool IsDoubleTap;

        public static void CleanCounter()
        {
            ScreenLeftPartTouched = 0;
            ScreenRightPartTouched = 0;

            FingersAtBegin = 0;

            SwipeUp = 0;
            SwipeDown = 0;
            SwipeLeft = 0;
            SwipeRIght = 0;

            LastFingerTouched = ScreenPart.None;
            LastFingerSwipe = SwipeDirection.None;
            FirstFingerTouched = ScreenPart.None;
            FirstFingerSwipe = SwipeDirection.None;
            IsDoubleTap = false;
        }

        /// <summary>
        /// IsDoubleTap follows only fingers that have a screen part, so it reflects the last such
        /// finger in list order. FirstFingerTouched keeps being overwritten while it is None, so it
        /// ends up as the first non-None part seen.
        /// </summary>
        public static void UpdateCounter( ScreenPart partTouched, bool doubleTap, bool beginning )
        {
            switch ( partTouched )
            {
                case ScreenPart.Left:
                    ScreenLeftPartTouched++; 
                    break;
                case ScreenPart.Right:
                    ScreenRightPartTouched++;
                    break;
                default:
                    break;
            }
            if( partTouched != ScreenPart.None )
            {       
                LastFingerTouched = partTouched;
                IsDoubleTap = doubleTap;
            }
            if( FirstFingerTouched == ScreenPart.None )
            {
                FirstFingerTouched = partTouched;
            }
            if ( beginning )
            {
                FingersAtBegin++;
            }
        }

        /// <summary>
        /// Diagonal directions update LastFingerSwipe and FirstFingerSwipe but add to no tally.
        /// </summary>
        public static void UpdateCounter( SwipeDirection direction )
        {
            switch ( direction )
            {
                case SwipeDirection.Left:
                    SwipeLeft++;
                    break;
                case SwipeDirection.Right:
                    SwipeRIght++;
                    break;
                case SwipeDirection.Up:
                    SwipeUp++;
                    break;
                case SwipeDirection.Down:
                    SwipeDown++;
                    break;
                default:
                    break;
            }
            if( direction != SwipeDirection.None )
            {
                LastFingerSwipe = direction;
            }
            if ( FirstFingerSwipe == SwipeDirection.None )
            {
                FirstFingerSwipe = direction;
            }
        }
    }

    /// <summary>
    /// All pool objects are created here once; Fingers starts empty and only ever holds references
    /// into the pool.
    /// </summary>
    public TouchManager()
    {
         mouse = new MouseToTouch();
        Fingers = new List<FingerInfo>();
        for ( int i = 0; i < MAX_FINGERS; i++ )
        {
            fingerPool[i] = new FingerInfo();
        }
    }

	public void Update()
	{
		 _touchCount = Input.touchCount;
        // Marks are cleared first; only fingers matched to a current touch below are marked again.
        foreach ( FingerInfo info in Fingers )
        {
            info.IsDirty = false;
        }
		if ( _touchCount > 0 )
		{
			// Touches beyond MAX_FINGERS in Unity's touches array are ignored this frame.
			_touchCount = _touchCount > MAX_FINGERS ? MAX_FINGERS : _touchCount;
			for ( int i = 0; i < _touchCount; ++i )
			{
				Touch touch = Input.touches[ i ];
				Vector2 currentPosition = touch.position;
				TouchPhase phase = touch.phase;
				int currentFingerId = touch.fingerId;
                bool fingerFound = false;
                // Matching by fingerId lets a finger keep its timers and anchor position across
                // frames.
                foreach ( FingerInfo info in Fingers )
                {
					if ( currentFingerId == info.Id )
					{
						info.IsDirty = true;
						info.UpdateFingerInfo( phase, currentPosition );
                        fingerFound = true;
					}
				}
				if ( !fingerFound )
				{
				    // A new Id takes the next pool slot in rotation that no tracked finger holds;
				    // its first update normally carries Began, which sets the anchor position.
				    for ( int n = 1; n < MAX_FINGERS && Fingers.Contains( fingerPool[fingerCounter] ); n++ )
				    {
				        fingerCounter = ( fingerCounter + 1 ) % MAX_FINGERS;
				    }
				    FingerInfo finger = fingerPool[fingerCounter];
                    finger.Id = currentFingerId;
                    finger.IsDirty = true;
                    Fingers.Add(finger);
					
					finger.UpdateFingerInfo( phase, currentPosition );
				    fingerCounter = ++fingerCounter%MAX_FINGERS;
                }
			}
		}	
        // Drops fingers not seen this frame unless their double-tap window is still open;
        // NotDirtyFinger cleans each dropped finger so its slot starts fresh.
        Fingers.RemoveAll( NotDirtyFinger );
        TouchManager.InputCounter.CleanCounter();
        foreach ( FingerInfo info in Fingers )
        {
            // A lifted finger kept for its double-tap window still needs its timer ticked, and
            // this tick also sets its Phase to Canceled.
            if ( !info.IsDirty && info.IsWaitingForDoubleTap )
            {
                info.UpdateFingerInfo();
			}

            TouchManager.InputCounter.UpdateCounter( info.SwipeDirection );
            TouchManager.InputCounter.UpdateCounter( info.ScreenPartTouched, info.IsDoubleTap, info.IsBeginZone );

        }
			
	}

    private static bool NotDirtyFinger(FingerInfo finger)
	{
        if ( !finger.IsDirty && !finger.IsWaitingForDoubleTap )
        {
			finger.CleanInfo();
			return true;
		}
		return false;
	}

    /// <summary>
    /// Distance between two screen points in viewport units, so the threshold means the same share
    /// of the screen on any resolution.
    /// </summary>
    private static float GetScreenToViewPortDistance(Vector3 position1, Vector3 position2)
    {
        return ( Camera.main.ScreenToViewportPoint( position1 ) - Camera.main.ScreenToViewportPoint( position2 ) ).magnitude;
    }


}
