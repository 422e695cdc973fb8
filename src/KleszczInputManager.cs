/*
 * Reads touches every frame and turns them into touch, hold and release calls on Touchable objects
 * under the finger, plus swipe events for finger 0. A static lock, which may run on a timer, stops
 * all input handling while it is set; the countdown runs in Update before the lock is checked.
 * Swipes are sent through the static Swipe delegate, so every subscriber shares one event source.
 * Start uses Util.CheckIfUniqueObject to check that only one manager exists.
 */
using UnityEngine;

[AddComponentMenu("Input/Manager")]
public class KleszczInputManager : MonoBehaviour 
{
	public delegate void OnSwipe( ESwipeDirection swipeDirection );
	public enum ESwipeDirection
	{
		NONE,
		UP,
		DOWN,
		RIGHT,
		LEFT,
		
		COUNT
	}
	
	private static bool itemsLocked = false;
	private Vector3 begSwipePosition;
	
	public float swipeTreshholdX = 1.0f;
	public float swipeTreshholdY = 1.0f;

	/// <summary>
	/// Static and shared by all subscribers; UpdateSwipeEnd checks for null before each call, so
	/// having no subscribers is allowed.
	/// </summary>
	public static OnSwipe Swipe = null;
	
#region LOCKING IMPLEMENTATION
	public static void LockAllItems()
	{
		itemsLocked = true;
	}

	/// <summary>
	/// A timed lock that is still running is not cancelled here, so its countdown will unlock again
	/// when it ends.
	/// </summary>
	public static void UnlockAllItems()
	{
		itemsLocked = false;
	}
	
	public static bool ItemsLocked
	{
		get { return itemsLocked; }
	}
	
	private static float itemLockTime;
	private static bool imteLockTimeEnabled = false;
	
	/// <summary>
	/// A second call restarts the countdown with the new length instead of adding to it.
	/// </summary>
	public static void LockAllItemForTime( float sec = 0.75f)
	{
		LockAllItems();
		imteLockTimeEnabled = true;
		itemLockTime = sec;
	}
	
	/// <summary>
	/// Runs once per frame from Update; with 0.75 s it unlocks after the frames' deltaTime values
	/// add up to 0.75 or more.
	/// </summary>
	private static void UpdataTimeLock()
	{
		if ( !imteLockTimeEnabled )
		{
			return;
		}
		
		itemLockTime -= Time.deltaTime;
		if ( itemLockTime > 0 )
		{
			return;
		}
		
		itemLockTime = 0;
		imteLockTimeEnabled = false;
		UnlockAllItems();
	}
#endregion

#region KLESZCZ IMPLEMENTATION
	void Start()
	{
		Util.CheckIfUniqueObject( typeof( KleszczInputManager ) );
	}
		
	/// <summary>
	/// The timer is updated before the lock check, so a timed lock can end this frame and input is
	/// read in the same frame.
	/// </summary>
	void Update () 
	{
		// Locking feature
		UpdataTimeLock();
		
		if( ItemsLocked )
		{
			Debug.Log("LOCKED");
			return;
		}
		
		// no lock
		UpdateInput();

	}
	
	/// <summary>
	/// Only finger 0 records and ends swipes, but every finger can touch, hold and release items.
	/// Touches in any other phase are not handled.
	/// </summary>
	private void UpdateInput()
	{
		foreach( Touch touch in Input.touches )
		{
			Debug.Log("phase" + touch.phase + " " + touch.fingerId);
#region TOUCH
			if ( touch.phase == TouchPhase.Began )
			{
				UpdateTouch( touch.position );


				if(touch.fingerId == 0)
				UpdateSwipeBegin(touch.position);
			}
			else if( touch.phase == TouchPhase.Stationary )
			{
				UpdateHold( touch.position );
			}
			else if( touch.phase == TouchPhase.Moved)
			{
				UpdateHold( touch.position );
			}
			else if ( touch.phase == TouchPhase.Ended )
			{
				UpdateTouchEnd( touch.position );

				if(touch.fingerId == 0)
				UpdateSwipeEnd(touch.position);
			}
#endregion
		}
	}

	/// <summary>
	/// Every unlocked Touchable hit by the ray gets OnTouch, and OnItemClicked runs once for each
	/// of them, not once per touch.
	/// </summary>
	private void UpdateTouch( Vector3 position )
	{
		Touchable[] touchables = FindTouchable( position );
		foreach( Touchable itm in touchables )
		{
			if( itm.Locked == false )
			{
				itm.OnTouch( position );
				OnItemClicked();
			}
			else
			{
				OnLockedItemClicked();
			}
		}
	}
	
	private void UpdateTouchEnd( Vector3 position )
	{
		Touchable[] touchables = FindTouchable( position );
		foreach( Touchable itm in touchables )
		{
			if( itm.Locked == false )
			{
				itm.OnTouchEnd();
				OnItemClicked();
			}
			else
			{
				OnLockedItemClicked();
			}
		} 
	}
	
	private void UpdateHold( Vector3 position )
	{
		Touchable[] touchables = FindTouchable( position );
		foreach( Touchable itm in touchables )
		{
			if( itm.Locked == false )
			{
				itm.OnHold( position );
			}
		} 
	}

	private void UpdateSwipeBegin(Vector3 position)
	{

		begSwipePosition = position;
		
	}

	/// <summary>
	/// Deltas are in screen pixels, and the axes are checked separately, so one diagonal swipe can
	/// raise two events: a move of (50, -40) with both thresholds at 1 sends RIGHT and then DOWN.
	/// </summary>
	private void UpdateSwipeEnd(Vector3 endSwipePosition)
	{
		float xPosition = endSwipePosition.x;
		float yPosition = endSwipePosition.y;


		float xFirstPosition = begSwipePosition.x;
		float yFirstPosition = begSwipePosition.y;

		float deltaX = xPosition - xFirstPosition;
		float deltaY = yPosition - yFirstPosition;

		if (Mathf.Abs(deltaX) >= swipeTreshholdX) {

			//Right
			if (deltaX > 0) {
				if (Swipe != null){
					Swipe(ESwipeDirection.RIGHT);
				}

			}
			else
			{//Left
				if (Swipe != null){
					Swipe(ESwipeDirection.LEFT);
				}

			}

		}
		
		
		if (Mathf.Abs(deltaY) >= swipeTreshholdY ) {
			//Up
			if (deltaY > 0) {
				if (Swipe != null){
					Swipe(ESwipeDirection.UP);
				}
			}
			else
				//Down
			{
				if (Swipe != null){
					Swipe(ESwipeDirection.DOWN);
				}

			}


		}


		
	}

	/// <summary>
	/// Uses two passes over the RaycastAll hits: the first counts hits that have a Touchable so the
	/// array has the right size, and the second fills it in hit order. Returns an empty array when
	/// nothing is hit. Needs Camera.main to exist.
	/// </summary>
	private Touchable[] FindTouchable( Vector3 position )
	{
		Touchable[] touchables = null;

		// shoot a ray
		Ray sRay = Camera.main.ScreenPointToRay(position);
		
		// check for hit
		RaycastHit[] hits = Physics.RaycastAll( sRay ); 

		
		// get number of touchables
		int ctr = 0;
		foreach( RaycastHit hit in hits )
		{

			if (hit.transform.GetComponent<Touchable>() != null){
				ctr++;
			}
		}
		
		touchables = new Touchable[ctr];
		
		// fill up the list of touchables and return it
		int id = 0;
		int found = 0;
		for( ; id < hits.Length; id++)
		{


			if (hits[id].transform.GetComponent<Touchable>() != null){
				GameObject o = hits[id].transform.gameObject;
				touchables[ found ] = o.GetComponent<Touchable>();
				found++;
			}
		}
		
		return touchables;
	}
#endregion

#region CLICK EVENTS
	/// <summary>
	/// Empty hooks that subclasses can override; they are called from the touch handlers.
	/// </summary>
	public virtual void OnLockedItemClicked()
	{
		// empty
	}
	
	public virtual void OnItemClicked()
	{
		// empty
		
	}	
#endregion
}
