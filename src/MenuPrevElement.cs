/*
 * Marks the button on touch and does nothing else.
 */
using UnityEngine;

[AddComponentMenu("Menu/Basics/Previous Element")]
public class MenuPrevElement : MenuButton
{
    public override void OnTouch()
    {
        Mark();
    }
}
