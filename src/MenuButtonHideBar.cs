/*
 * Toggles a MenuShowHide bar on touch. The button is marked once showing finishes and unmarked
 * once hiding finishes.
 */
using UnityEngine;

[AddComponentMenu("Menu/Basics/Hide Bar")]
public class MenuButtonHideBar : MenuButton
{
    public MenuShowHide bar;

    protected override void Init()
    {
        // Registers named actions on the bar that only write to the debug log on show and on hide.
        bar.onShowAtions.Add("Hello World", () => { Debug.Log("Hello world!"); });
        bar.onHideAtions.Add("Bye bye world", () => { Debug.Log("Bye, bye world"); });
    }

    public override void OnTouch()
    {
        if (!bar.Shown)
        {
            bar.Show(() =>
            {
                Mark();
            }
            );
        }
        else
        {
            bar.Hide(() =>
            {
                Unmark();
            }
            );

        }
    }

}
