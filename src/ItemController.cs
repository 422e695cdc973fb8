/*
 * Drives one shop entry: it shows the item's saved level through counter labels, level markers and
 * a price label, and charges coins when the player buys it. Prepare reloads UserData and copies
 * the stored level into itemLevel, and SetItemlevel redraws markers and price from a level. Buy
 * checks funds, applies the purchase by item type, writes the level back with UseItem, saves, and
 * reloads. Tiered upgrades are priced from PriceTable by current level and lock at ItemMaxLevel,
 * while other items charge the flat Cost.
 */
using System.Collections;
using UnityEngine;

public class ItemController : MonoBehaviour
{
    public int ItemMaxLevel;

    public int Count;

    public GameObject[] Markers;

    public UILabel[] CounterText;

    public GameObject marker;

    public EItemType itemType;

    public bool IsLocked;

    /// <summary>
    /// Flat price for every type outside the four tiered upgrades, also shown as the price text
    /// when ItemMaxLevel is 0 or less.
    /// </summary>
    public int Cost;

    public UILabel PriceText;

    private EItemType eit;

    private int itemLevel = 1;

    /// <summary>
    /// Price of the next tier, indexed by the current level: at level 2 an upgrade costs 10000.
    /// Only levels below ItemMaxLevel index it, so an ItemMaxLevel above 6 would read past the end.
    /// </summary>
    private static int[] PriceTable = new int[]
    {
        1000,
        5000,
        10000,
        25000,
        50000,
        100000
    };

    /// <summary>
    /// While set, every ItemController re-binds its price label and reloads its level each frame in
    /// Update.
    /// </summary>
    public static bool diamondlvl;

    private void Start()
    {
        // Loading first makes SetItemlevel draw the stored level instead of the default of 1.
        Prepare();
        SetItemlevel(itemLevel);
        if (itemType == EItemType.EIT_DIAMONDS)
        {
            // Only diamond entries follow data changes live; the unsubscribe in OnDestroy runs for
            // every type, which does nothing when the handler was never added.
            UserData.OnDataChange += InfoChanged;
        }
    }

    public void InfoChanged()
    {
        // Changes only itemLevel and the counter labels; markers and price text change only
        // through SetItemlevel.
        itemLevel = UserData.GetItemLevel(itemType);
        foreach (UILabel label in CounterText)
        {
            label.text = itemLevel.ToString();
        }
    }

    private void OnDestroy()
    {
        UserData.OnDataChange -= InfoChanged;
    }

    public void SetItemlevel(int level)
    {
        if (ItemMaxLevel > 0)
        {
            // Tiered items: the level is clamped to 0..ItemMaxLevel. At the cap purchases lock and
            // the label shows FULL; below it the label shows the next tier's price with group
            // separators, e.g. level 3 shows 25,000 under an English culture. IsLocked is only
            // ever set, never cleared, in this class.
            itemLevel = Mathf.Clamp(level, 0, ItemMaxLevel);
            if (itemLevel == ItemMaxLevel)
            {
                IsLocked = true;
                if (PriceText != null)
                {
                    PriceText.text = "FULL";
                }
            }
            else if (PriceText != null)
            {
                PriceText.text = PriceTable[itemLevel].ToString("N0");
            }
        }
        else
        {
            if (PriceText != null)
            {
                PriceText.text = string.Empty + Cost;
            }
            itemLevel = level;
        }
        // Markers follow the unclamped argument, not itemLevel: level 3 with five markers turns on
        // indices 0 to 2 and turns off 3 and 4.
        for (int i = 0; i < Markers.Length; i++)
        {
            if (i < level)
            {
                Markers[i].SetActive(true);
            }
            else
            {
                Markers[i].SetActive(false);
            }
        }
    }

    public void OnBuy()
    {
        Buy();
    }

    private IEnumerator WaitToCancel()
    {
        yield return new WaitForSeconds(0.5f);
    }

    private void Buy()
    {
        // Tiered upgrades are refused at the cap or when coins are below the current tier price;
        // every other type only needs Cost coins, even when its branch below ends up charging
        // nothing.
        if (itemType == EItemType.EIT_ENERGY || itemType == EItemType.EIT_MULTIPLIER || itemType == EItemType.EIT_ROCKETS_UPGRADE || itemType == EItemType.EIT_GRENADES_UPGRADE)
        {
            if (IsLocked)
            {
                MenuManager.SetText("You reach max level");
                return;
            }
            if (PriceTable[itemLevel] > UserData.coins)
            {
                MenuManager.SetText("Not Enough Coins");
                return;
            }
        }
        else if (Cost > UserData.coins)
        {
            MenuManager.SetText("Not Enough Coins");
            return;
        }
        if (itemType == EItemType.EIT_ENERGY || itemType == EItemType.EIT_MULTIPLIER || itemType == EItemType.EIT_ROCKETS_UPGRADE || itemType == EItemType.EIT_GRENADES_UPGRADE)
        {
            Debug.Log("Buying1: " + itemType.ToString());
            ScoreScript.Instance.OnAchivment(Achievement.EAchivmentType.Upgrade, false, 1);
            // The full-upgrade achievement fires when this purchase moves the level onto
            // ItemMaxLevel.
            if (itemLevel + 1 == ItemMaxLevel)
            {
                ScoreScript.Instance.OnAchivment(Achievement.EAchivmentType.FullUpgrade, false, 1);
            }
            // Charging before raising the level matters, since the price is read at the current
            // level: buying from level 1 costs 5000 and then sets level 2.
            UserData.coins -= PriceTable[itemLevel];
            SetItemlevel(itemLevel + 1);
        }
        else if (itemType == EItemType.EIT_SKIPMISSION_1 || itemType == EItemType.EIT_SKIPMISSION_2 || itemType == EItemType.EIT_SKIPMISSION_3)
        {
            switch (itemType)
            {
                case EItemType.EIT_SKIPMISSION_1:
                    // A mission already done is not charged and only shows a message.
                    if (!AchievementLibrary.GetMissionStatus(0))
                    {
                        UserData.coins -= Cost;
                        ScoreScript.Instance.SkipMission(0);
                    }
                    else
                    {
                        MenuManager.SetText("Mission 1 Is Done");
                    }
                    break;
                case EItemType.EIT_SKIPMISSION_2:
                    if (!AchievementLibrary.GetMissionStatus(1))
                    {
                        UserData.coins -= Cost;
                        ScoreScript.Instance.SkipMission(1);
                    }
                    else
                    {
                        MenuManager.SetText("Mission 2 Is Done");
                    }
                    break;
                case EItemType.EIT_SKIPMISSION_3:
                    if (!AchievementLibrary.GetMissionStatus(2))
                    {
                        UserData.coins -= Cost;
                        ScoreScript.Instance.SkipMission(2);
                    }
                    else
                    {
                        MenuManager.SetText("Mission 3 Is Done");
                    }
                    break;
            }
        }
        else if (itemType == EItemType.EIT_MYSTERYBOX)
        {
            MysteryBoxManager.Instance.AddMysteryBox();
            SetItemlevel(itemLevel + 1);
            UserData.coins -= Cost;
        }
        else if (itemType == EItemType.EIT_CHEST_DAILY || itemType == EItemType.EIT_CHEST_STANDARD || itemType == EItemType.EIT_CHEST_RARE || itemType == EItemType.EIT_CHEST_EPIC || itemType == EItemType.EIT_CHEST_LEGENDARY)
        {
            switch (itemType)
            {
                case EItemType.EIT_CHEST_DAILY:
                    ChestManager.Instance.AddChest(ChestManager.EChestType.Daily);
                    break;
                case EItemType.EIT_CHEST_STANDARD:
                    ChestManager.Instance.AddChest(ChestManager.EChestType.Standard);
                    break;
                case EItemType.EIT_CHEST_RARE:
                    ChestManager.Instance.AddChest(ChestManager.EChestType.Rare);
                    break;
                case EItemType.EIT_CHEST_EPIC:
                    ChestManager.Instance.AddChest(ChestManager.EChestType.Epic);
                    break;
                case EItemType.EIT_CHEST_LEGENDARY:
                    ChestManager.Instance.AddChest(ChestManager.EChestType.Legendary);
                    break;
            }
            UserData.coins -= Cost;
        }
        else if (itemType == EItemType.EIT_GRENADES || itemType == EItemType.EIT_ROCKETS)
        {
            if (itemType == EItemType.EIT_GRENADES)
            {
                // Coins are taken only when the refill reports success.
                if (CharacterManager.Instance.RefillGrenades())
                {
                    UserData.coins -= Cost;
                }
            }
            else if (CharacterManager.Instance.RefillRockets())
            {
                UserData.coins -= Cost;
            }
        }
        else
        {
            SetItemlevel(itemLevel + 1);
            UserData.coins -= Cost;
        }
        // Every branch, even those that left the level unchanged, writes the current itemLevel
        // back, then saves and reloads so itemLevel and the counters match stored data.
        UserData.UseItem(itemType, itemLevel);
        UserData.Save();
        Prepare();
    }

    public void Prepare()
    {
        UserData.Load();
        InfoChanged();
    }

    private void Update()
    {
        if (diamondlvl)
        {
            Transform infoPrice = transform.FindChild("InfoPrice");
            if (infoPrice != null)
            {
                PriceText = infoPrice.GetComponent<UILabel>();
            }
            Prepare();
            SetItemlevel(itemLevel);
        }
    }

    /// <summary>
    /// Raises the level by one without charging coins, then stores, saves and reloads like a
    /// purchase.
    /// </summary>
    public void AddItem()
    {
        SetItemlevel(itemLevel + 1);
        UserData.UseItem(itemType, itemLevel);
        UserData.Save();
        Prepare();
    }
}
