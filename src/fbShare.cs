/*
 * Menu button that opens Facebook's feed dialog in the browser, passing AppId as it is and the
 * link, caption and redirect address URL-escaped as query parameters.
 */
using UnityEngine;

public class fbShare : MenuButton
{
	public string AppId="YOUR_FACEBOOK_APP_ID";
	public override void OnTouch()
	{
		string caption = "testing";
		string redirectUri = "http://www.facebook.com";
		
		string link = "https://fanpage.example/pages/game/";
		Application.OpenURL("https://www.facebook.com/dialog/feed?app_id=" + AppId
		                    + "&link=" + WWW.EscapeURL(link)
		                    + "&name=" + WWW.EscapeURL(caption)
		                    +  "&redirect_uri=" + WWW.EscapeURL(redirectUri)
		                    );
	}
}
