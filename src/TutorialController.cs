/*
 * Runs an eight-part tutorial in which each part places a swordsman ahead of the player, pauses
 * time when the player comes within the part's action distance, and waits for a set swipe or a
 * tap. StartTutorial begins the sequence, and OnSwipe and OnTouch advance it. Delayed explanations
 * pause time until a touch dismisses them; dismissing the one after part 7 sets IsDone.
 */
using UnityEngine;

public class TutorialController : SingletonBehaviour<TutorialController> {
	public float PartDistance = 40;
	public float ActionDistance = 4;
	public int ActivePart = 0;
	public static bool IsDone = false;
	private Transform _playerTransform;
	private ObjectCache _mobCache;
	private GameObject _spawnedMob;
	private bool _started = false;
	private bool _waitingForInput = false;
	private bool _explanationStarted = false;
	private float _splineOffset = 0.66f;
	private float _actionDistance = 0;
	/// <summary>
	/// Sideways shift from the player to the spawned mob's track, added to the player position so
	/// that Update measures only the distance along the track.
	/// </summary>
	private Vector3 _playerMobOffset = Vector3.zero;
	private bool _partsEnd = false;
	private TouchManager.SwipeDirection _targetSwipe;

	// Use this for initialization
	void Awake(){
		_mobCache = ObjectManager.Instance.FindCashe("Swordsman");
	}
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		if(!IsDone && _started && _spawnedMob!=null)
		{
			float distance = (_playerTransform.position+_playerMobOffset- _spawnedMob.transform.position).magnitude;
			if(distance < _actionDistance)
			{
				StopGame();
			}
		}
	}

	public void StartTutorial(){

		// Distance between splines 0 and 1 at 19.9 units along the current node.
		_splineOffset = (SplineMove.Instance.CheckPosition(19.9f,0)  -SplineMove.Instance.CheckPosition(19.9f,1)).magnitude;
		_playerTransform = PlayerMove.Instance.transform;
		// Set to -1 so that the OnPartComplete call below advances to part 0.
		ActivePart = -1;
		OnPartComplete();
		_started = true;
	}

	public void OnPartComplete(){
		// The call that completes part 7 ends the sequence instead of advancing.
		if(ActivePart == 7 && !_partsEnd)
		{
			Invoke("ShowExplanation",1);
			_partsEnd = true;
			_spawnedMob = null;
			ResumeGame();

		}
		else if (!_partsEnd)
		{
			ActivePart++;
			switch(ActivePart)
			{
			case 0:
				Spawn(PartDistance,0);
				_targetSwipe = TouchManager.SwipeDirection.Left;
				_actionDistance = 4;
				break;
			case 1:
				Spawn(PartDistance,1);
				_targetSwipe = TouchManager.SwipeDirection.Right;
				_actionDistance = 4;
				Invoke("ShowExplanation",1);
				break;
			case 2:
				Spawn(PartDistance,1 );
				_targetSwipe = TouchManager.SwipeDirection.Down;
				_actionDistance = 4;
				Invoke("ShowExplanation",1);
				break;
			case 3:
				Spawn(PartDistance,1);
				_targetSwipe = TouchManager.SwipeDirection.Up;
				_actionDistance = 8;
				Invoke("ShowExplanation",1);
				break;
			case 4:
				// Parts 4 and 6 spawn nothing and reuse the previous mob, so part 4 pauses again
				// once the player is within 4 units of the same swordsman.
				_targetSwipe = TouchManager.SwipeDirection.Down;
				_actionDistance = 4;
				break;
			case 5:
				Spawn(PartDistance,1);
				_targetSwipe = TouchManager.SwipeDirection.None;
				_actionDistance = 16;
				Invoke("ShowExplanation",1);
				break;
			case 6:
				_targetSwipe = TouchManager.SwipeDirection.None;
				_actionDistance = 10;
				break;
			case 7:
				_targetSwipe = TouchManager.SwipeDirection.Down;
				Spawn(PartDistance,1);
				// Spawn overwrites the tracked mob, so Update waits on this second one, 6 units
				// further on.
				Spawn(PartDistance+6,1);
				_actionDistance = 8;
				Invoke("ShowExplanation",2);
				break;
			}
			ResumeGame();
		}
	}

	public bool OnSwipe(TouchManager.SwipeDirection direction)
	{
		if(_targetSwipe == direction && _waitingForInput && direction != TouchManager.SwipeDirection.None)
		{
			OnPartComplete();
			return true;
		}
		return false;
	}

	public bool OnTouch(){
		if(_explanationStarted)
		{
			_explanationStarted = false;
			TimeController.Run();
			if(_partsEnd)
			{
			IsDone = true;
			}
			// Dismissing an explanation returns false; true means the input completed a part.
			return false;
		}
		if(_waitingForInput && _targetSwipe == TouchManager.SwipeDirection.None)
		{
			OnPartComplete();
			return true;
		}
		return false;
	}

	void ShowExplanation()
	{
		_explanationStarted = true;
		TimeController.Pause();
	}

	void StopGame()
	{
		TimeController.Pause();
		_waitingForInput = true;
	}

	void ResumeGame()
	{
		TimeController.Run();
		_waitingForInput = false;
	}

	void Spawn(float distance,int track){
		int playerSpline = SplineMove.Instance.currentSpline;
		int side = 0;
		if(track < playerSpline){
			side = -1;
		}else if(track > playerSpline){
			side = 1;
		}
		// Example: with the player on spline 0 and track 1, side is 1, so the mob sits one spline
		// gap to the player's right.
		_playerMobOffset = _playerTransform.right*_splineOffset*side;
		_spawnedMob = _mobCache.GetElement();
		_spawnedMob.transform.position = PlayerMove.Instance.worldPositionOnSpline +  WorldManager.Instance.currentNode.RelatedNode.transform.forward  * distance + _playerMobOffset;
		_spawnedMob.transform.rotation = Quaternion.Euler(0,180,0);
		_spawnedMob.SetActive(true);
	}
}
