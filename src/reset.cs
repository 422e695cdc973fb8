/*
 * Calls UserData.Reset on touch and then marks the button.
 */
using UnityEngine;

public class reset : MenuButton
{
    public MenuElement returnElement;

    public override void OnTouch()
    {
        UserData.Reset();

        Mark();
    }
}
