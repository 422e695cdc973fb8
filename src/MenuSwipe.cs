/*
 * Listens for swipes only while the parent menu element is shown. Start adds show and hide
 * actions, whose keys include GetInstanceID so each component gets its own entry, and these
 * subscribe to and unsubscribe from the static Swipe event. OnDestroy also unsubscribes.
 * Subclasses handle the direction in OnSwipe.
 */
using UnityEngine;

public abstract class MenuSwipe : MonoBehaviour
{
	public MenuElement parentElement ; 
  

	private void Start()
	{
		// Falls back to a MenuElement on the same object; if there is none, the next line throws.
		if (parentElement == null)
		{
			parentElement = gameObject.GetComponent<MenuElement>();
		}
		
		parentElement.menuShowHide.onShowAtions.Add( "SubscribeSwipeEvent" + GetInstanceID(), SubscribeSwipeEvent );
		parentElement.menuShowHide.onHideAtions.Add( "UnsubscribeSwipeEvent" + GetInstanceID(), UnsubscribeSwipeEvent );
	}

	private void OnDestroy()
	{
		KleszczInputManager.Swipe -= OnSwipe;
	}
	
	private void SubscribeSwipeEvent()
	{
		Debug.Log("Sub");
		KleszczInputManager.Swipe += OnSwipe;
	}
	
	private void UnsubscribeSwipeEvent()
	{
		Debug.Log("Unsub");
		KleszczInputManager.Swipe -= OnSwipe;
	}

	protected abstract void OnSwipe( KleszczInputManager.ESwipeDirection swipeDirection );
}
