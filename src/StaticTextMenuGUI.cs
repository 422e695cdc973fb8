/*
 * Draws textStr with IMGUI at the screen position of Label, projected through worldCamera with
 * offset added. Start loads user data, keeps the screen awake, and picks smallFont for screens up
 * to 480 pixels wide and largeFont for wider ones.
 */
using UnityEngine;

public class StaticTextMenuGUI : MonoBehaviour
{
	private float screenWidth;
	private float screenHeight;
	private float fieldHeight;
	private float fieldWidth;
	public string textStr = "text";
	public GUIStyle style = new GUIStyle();
	public GameObject Label;
	public Camera worldCamera;
	public Vector3 offset;
	
	public Font smallFont; 
	public Font largeFont; 
	// Use this for initialization
	void Start ()
	{
		screenWidth = Screen.width;
		screenHeight = Screen.height;	
		fieldWidth = 200;
		fieldHeight = 48;
		
		
		UserData.Load ();
		
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		// Set for high res
		if ( Screen.width <= 480 )
		{
			style.font = smallFont;
		}
		else
		{
			style.font = largeFont;
		}
	}

	void OnGUI()
	{
		screenWidth = Screen.width;
		screenHeight = Screen.height;
		
		// The field size is recomputed on every call so screen changes are followed, which means
		// the sizes set in Start are always overwritten before use.
		fieldWidth = screenWidth*0.4f;
		fieldHeight = screenHeight*0.2f;
		
		
		Vector3 pos = worldCamera.WorldToScreenPoint(Label.transform.position + offset);
		
		// GUI y runs downward, hence screenHeight - pos.y. The rect is shifted left and up by a
		// quarter of its size; on an 800x480 screen it is 320x96, starting 80 px left of and 24 px
		// above the projected point.
		GUI.Label(new Rect(pos.x-fieldWidth*0.25f, screenHeight-pos.y-fieldHeight*0.25f, fieldWidth, fieldHeight), textStr, style);
	}
}
