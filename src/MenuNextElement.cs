/*
 * Marks the button when touched; nothing else happens on touch.
 */
using UnityEngine;

[AddComponentMenu("Menu/Basics/Next Element")]
public class MenuNextElement : MenuButton
{
    public MenuElement nextElement;

    public override void OnTouch()
    {
        Mark();
    }
}
