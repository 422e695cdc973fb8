/*
 * Menu button that opens the Twitter tweet intent in the browser with preset text and a page link,
 * both URL-escaped before being appended as query parameters.
 */
using UnityEngine;

public class TweeterShare : MenuButton {
    public override void OnTouch() {
        Debug.Log("Tweeter post");
        string tweetText = WWW.EscapeURL("Hey, I`ve just finished playing RoboPop Trek. This game is awesome. \nJoin RoboPop Fan Club in our quest!");
        string appLink = WWW.EscapeURL("https://fanpage.example/page");
        Application.OpenURL("https://twitter.com/intent/tweet?text=" + tweetText + "&url=" + appLink);
    }

}
