/*
 * Menu button that opens the Twitter tweet intent with a preset, URL-escaped message.
 */
using UnityEngine;

public class twitterShare : MenuButton 
{
	public override void OnTouch ()
	{
        string tweetText = WWW.EscapeURL("Hey I`ve just play Steampunk Roller Derby and it was awesome. You should try it!!!");
        Application.OpenURL("https://twitter.com/intent/tweet?text=" + tweetText);
	}
	
}
