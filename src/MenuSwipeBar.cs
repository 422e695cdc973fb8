/*
 * Shows the bar on a right swipe while it is hidden and hides it on a left swipe while it is
 * shown. Other swipes are ignored.
 */
using UnityEngine;

public class MenuSwipeBar : MenuSwipe {

    public MenuShowHide bar;

    protected override void OnSwipe(KleszczInputManager.ESwipeDirection swipeDirection)
    {
        if (swipeDirection == KleszczInputManager.ESwipeDirection.RIGHT && !bar.Shown)
            bar.Show();
        if (swipeDirection == KleszczInputManager.ESwipeDirection.LEFT && bar.Shown)
            bar.Hide();
    }

}
