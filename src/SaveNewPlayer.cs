/*
 * Menu button that saves and marks itself only after a player name has been entered.
 */
using UnityEngine;

public class SaveNewPlayer : MenuButton {
    public MenuElement NextMenuElement;
    public override void OnTouch()
    {
        if(UserData.playerName.Length==0)
            return;
        UserData.Save();
        Mark();
    }
}
