/*
 * Opens the stored url when the button receives a click.
 */
using UnityEngine;

public class MoreGamesButton : MonoBehaviour {

	[HideInInspector]
	public string url = "";
	
	public UITexture texture;
	public UILabel description;

	void OnClick () {		
		Application.OpenURL(url);
		
	}
}
