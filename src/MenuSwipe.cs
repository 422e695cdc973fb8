using UnityEngine;

public abstract class MenuSwipe : MonoBehaviour
{
	public MenuElement parentElement ; 
  

	private void Start()
	{
		if (parentElement == null)
		{
			parentElement = gameObject.GetComponent<MenuElement>();
		}
		
		parentElement.menuShowHide.onShowAtions.Add( "SubscribeSwipeEvent", SubscribeSwipeEvent );
		parentElement.menuShowHide.onHideAtions.Add( "UnsubscribeSwipeEvent", UnsubscribeSwipeEvent );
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
