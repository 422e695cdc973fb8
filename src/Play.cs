/*
 * A menu button that starts a run. On touch it checks the level and character locks and shows a
 * message on failure; otherwise it sets the game state to Run, moves the camera, hides the menu
 * and plays the run animation. Start loads the data and resets it when the level 1 flag is 0.
 * PlayerStart flies the character forward and then loads the scene at LevelIndex.
 */
using UnityEngine;
using System.Collections;

public class Play : MenuButton {
	
	public MenuElement NewPlayerMenuElement;
	public MenuElement CharacterMenuElement;
	public GameObject Loading;
	public int LevelIndex;
	GameObject character;

	public float FlyTime = 1.0f;
	
	private void Awake()
	{
		character = GameObject.Find ("Character");
	}
	
	// Use this for initialization
	public void Start () {
		UserData.Load();
		if (UserData.Level1unLocked == 0)
		{
			UserData.Reset();
		}
	}
	
	public override void OnTouch () 
	{
		// && binds tighter than ||, so level 2 fails when its flag is 0, level 3 when its flag is
		// 0, and any other index passes.
		if (UserData.Level2unLocked == 0 && LevelIndex == 2 || UserData.Level3unLocked == 0 && LevelIndex == 3)
		{
			LoadFailed();
			return;
		}
			
		if (!UserData.IsCharacterOwned()) 
		{
			PlayerLoadFailed();
			return;
		}

		GameManager.Instance.State = GameManager.EGameState.Run;
		Camera.main.GetComponent<SmoothFollow>().SetStartCamera();
		GameManager.Instance.EnableMenu(false);

		PlayerMove.Instance.PlayRunAnimation();
	
		// loading menu
		if (Loading != null)
		{
			Loading.animation.Play();
		}
	}
	
	private void LoadFailed()
	{
		if(LevelIndex == 2)
			MenuManager.SetText("Buy AquaGear");
		else if(LevelIndex == 3)
			MenuManager.SetText("Buy JetPack");
	}
	
	private void PlayerLoadFailed()
	{
		MenuManager.SetText("Character locked");
	}

	private IEnumerator PlayerStart()
	{
		while (FlyTime > 0)
		{
			// Moves at 10 units per second, so a FlyTime of 1 covers about 10 units; FlyTime is
			// used up and never restored.
			character.transform.position += character.transform.forward * 10 * Time.deltaTime;
			FlyTime -= Time.deltaTime;
			yield return 0;
		}
		Application.LoadLevel(LevelIndex);
	}
}
