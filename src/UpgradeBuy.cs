/*
 * Buy button for one tier of an item that swaps itself for useButton once the tier is owned. A
 * touch with enough coins on an unowned tier deducts cost, marks the tier owned and in use, saves,
 * and reruns Awake to make the swap.
 */
using UnityEngine;

public class UpgradeBuy : MenuButton
{
    public GameObject useButton;

    public EItemUpgrade itemLevel;

    public EItemType itemType;

    public int cost;

    public void Awake()
    {
        UserData.Load();
        if (!UserData.IsItemOwned(itemType, (int)itemLevel))
        {
            return;
        }
        // Without a use button the buy button stays visible even for an owned tier.
        if (!useButton)
        {
            return;
        }
        useButton.active = true;
        gameObject.active = false;
    }

    public override void OnTouch()
    {
        if (cost > UserData.coins)
        {
            return;
        }
        if (UserData.IsItemOwned(itemType, (int)itemLevel))
        {
            return;
        }
        UserData.coins -= cost;
        UserData.OwnItem(itemType, (int)itemLevel);
        UserData.UseItem(itemType, (int)itemLevel);
        UserData.Save();
        Awake();
    }
}
