/*
 * Flips the button between marked and unmarked on each touch; Start only runs the base class
 * Start.
 */
using UnityEngine;

[AddComponentMenu("Menu/Basics/Switch Button")]
public class MenuButtonSwitch : MenuButton
{
    void Start()
    {
        base.Start();
    }

    public override void OnTouch()
    {
        if (!Marked)
        {
            Mark();
        }
        else
        {
            Unmark();
        }
    }

}
