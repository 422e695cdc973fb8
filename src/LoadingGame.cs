/*
 * Picks a scene from the hour: hours 7 to 18 load scene 1 and set isNight false, and any other
 * hour loads scene 2. With isDebugNight set, _hour keeps its Inspector value.
 */
using UnityEngine;

public class LoadingGame : SingletonBehaviour<LoadingGame>
{
	private AsyncOperation asyncMenu;
	private AsyncOperation asyncLevel;
	
	public GameObject menuRoot;
	public GameObject levelRoot;
	
	public GUIText percentage;
	
	private bool isNight = false;
	
	public bool isDebugNight = false;
	
	public int _hour;
	
	void Awake()
	{
	}
	
	void Start () 
	{
		Load();	
	}
	
	void Load()
	{
		if(!isDebugNight)
		{
			_hour = System.DateTime.Now.Hour;
		}
		
		if(_hour > 6 && _hour < 19)
		{
			isNight = false;
			Application.LoadLevel(1);
		}
		else
		{
			isNight = true;
			Application.LoadLevel(2);
		}
	}
}
