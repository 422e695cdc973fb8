/*
 * Keeps a 24-slot chest inventory that is saved to PlayerPrefs as a semicolon list; each slot
 * holds 0 when empty or a chest type from 1 to 5. Each slot object has six children, and the first
 * five show chest types 1 to 5; UpdateSlots and AddChest switch them on and off and track the
 * first free slot. ChestSlot.OnClick calls RemoveChest, which frees the slot and opens the lottery
 * panel for that chest type. OnStartChestLottery then picks a random prize, grants it through
 * AddItem and hides the panel after 1.5 seconds.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChestManager : SingletonBehaviour<ChestManager>
{
    public enum EChestType
    {
        /// <summary>
        /// Starts at 1 so that 0 in Inventory can mean an empty slot. A type value minus one is
        /// both the child index inside a slot and the index into Chests.
        /// </summary>
        Daily = 1,
        Standard,
        Rare,
        Epic,
        Legendary
    }


    public enum ELockType
    {
        FacebookLock,
        DiamondPackLock,
        CoinPackLock,
        ChestBuyLock,
    }

    private class ChestLock
    {

    }


    public GameObject ChestOpenPanel, ChestLockPanel;
    public GameObject[] Chests;
    public Animation PrizeAnimation;
    public GameObject[] Prizes;

    public Transform ChestsRoot;
    /// <summary>
    /// One entry per slot. Save and Load index _rows * _columns entries (24 with the defaults), and
    /// Awake reads one ChestsRoot child per entry.
    /// </summary>
    public int[] Inventory;
    public bool IsFull;

    /// <summary>
    /// Index of the slot AddChest fills next, or -1 when no slot is free.
    /// </summary>
    private int _emptySlot;
    private int _rows = 6;
    private int _columns = 4;
    private int _maxSlots;
    private GameObject _chosenChest, _chosenPrize;

    private List<GameObject> _childs = new List<GameObject>();
    private string[] _locksDescription = new[] { string.Empty };
    public bool _debugAdd;
    public EChestType _debugChestToAdd = EChestType.Daily;

    public Transform[,] _chestsTransforms;


    void Awake()
    {
        // Fixed at 24 slots by 6 children. Index 5 is a sixth child that UpdateSlots always hides.
        _chestsTransforms = new Transform[24, 6];
        for (int i = 0; i < Inventory.Length; i++)
        {
            var parent = ChestsRoot.GetChild(i);
            for (int j = 0; j < 6; j++)
                _chestsTransforms[i, j] = parent.GetChild(j);

            _childs.Add(parent.gameObject);
        }
        _maxSlots = Inventory.Length;

       // Loading runs after the transform grid is built, because UpdateSlots switches those
       // children on and off.
       OnLoad();
       ChestOpenPanel.SetActive(false);

       foreach (GameObject chest in Chests)
           chest.SetActive(false);
       foreach (GameObject prize in Prizes)
           prize.SetActive(false);

    }


    void Update()
    {
        // Inspector toggle: each time it is ticked, one chest of _debugChestToAdd is added and the
        // flag is cleared.
        if (_debugAdd)
        {
            AddChest(_debugChestToAdd);
            _debugAdd = false;
        }
    }

    private void UpdateSlots()
    {
        // A slot counts as empty when its value matches none of the types 1 to 5, and the first
        // such slot becomes _emptySlot. Example: Inventory starting {3, 0, ...} shows child 2 in
        // slot 0 and sets _emptySlot to 1.
        _emptySlot = -1;
        for (int i = 0; i < Inventory.Length; i++)
        {
            bool found = false;
            for (int j = 0; j < 5; j++)
            {
                if (Inventory[i] - 1 == j)
                {
                    found = true;
                    _chestsTransforms[i, j].gameObject.SetActive(true);
                }
                else
                {
                    _chestsTransforms[i, j].gameObject.SetActive(false);
                }
            }
            _chestsTransforms[i, 5].gameObject.SetActive(false);

            if(!found && _emptySlot == -1)
                _emptySlot = i;
        }
    }

    private int FindNextEmptySlot()
    {
        // Unlike UpdateSlots, only an exact 0 counts as empty here.
        int index = -1;
        for (int i = 0; i < Inventory.Length; i++)
        {
            if (Inventory[i] == 0)
            {
                index = i;
                break;
            }
        }
        return index;
    }

    private void ShowChestLotteryPanel(int chestValue)
    {
        // chestValue is the chest type minus one, so Legendary (5) shows Chests[4]. The animation
        // is rewound so that OnStartChestLottery plays it from the start.
        _chosenChest = Chests[chestValue];
        _chosenChest.SetActive(true);
        _chosenChest.animation.Rewind();
        ChestOpenPanel.SetActive(true);
    }
    private void HideChestLotteryPanel()
    {
        // Runs through Invoke by name and uses the _chosenChest and _chosenPrize set by the last
        // RemoveChest and OnStartChestLottery.
        ChestOpenPanel.SetActive(false);
        _chosenChest.SetActive(false);
        _chosenPrize.SetActive(false);
    }

    private void Save()
    {
        string saveString = string.Empty;
        for (int i = 0; i < _rows; i++)
        {
            for (int j = 0; j < _columns; j++)
            {
                 // Each value gets a trailing semicolon, e.g. "3;0;0;...;", so Split in Load
                 // yields one extra empty element at the end, which is never read.
                 saveString += Inventory[i * _columns + j] + ";";
            }
        }
        PlayerPrefs.SetString("ChestInventory", saveString);
    }

    private void Load()
    {
        string saveString = PlayerPrefs.GetString("ChestInventory");
        // With no saved string, Inventory keeps its current values before the slots are refreshed.
        if (!string.IsNullOrEmpty(saveString))
        {
            var values = saveString.Split(';');
            for (int i = 0; i < _rows; i++)
            {
                for (int j = 0; j < _columns; j++)
                {
                    int index = i * _columns + j;
                    Inventory[index] = int.Parse(values[index]);
                }
            }
        }
        UpdateSlots();
    }

    public void AddChest(EChestType chestType)
    {
        // Does nothing when the inventory is full. Example: adding Rare (3) to empty slot 4 shows
        // child 2 of that slot, stores 3 and moves _emptySlot to the next zero, setting IsFull
        // when there is none.
        if (!IsFull && _emptySlot != -1)
        {
            int chestTypeIndex = (int) chestType;
            _chestsTransforms[_emptySlot, chestTypeIndex - 1].gameObject.SetActive(true);
            Inventory[_emptySlot] = (int) chestType;
            _emptySlot = FindNextEmptySlot();

            if (_emptySlot == -1)
            {
                IsFull = true;
            }
        }
    }

    public void RemoveChest(int slot)
    {
        // Empty slots are ignored. Otherwise the chest is shown in the lottery panel and the slot
        // is freed, so the inventory is no longer full afterwards.
        if (Inventory[slot] > 0)
        {
            _chestsTransforms[slot, Inventory[slot] - 1].gameObject.SetActive(false);
            ShowChestLotteryPanel(Inventory[slot] - 1);
            Inventory[slot] = 0;
            _emptySlot = FindNextEmptySlot();
            IsFull = false;
        }
    }

    public void UnlockChest(ELockType lockType)
    {
        
    }

    /// <summary>
    /// These static entry points go through Instance; OnDestroy saves through OnSave.
    /// </summary>
    public static void OnSave()
    {
        ChestManager.Instance.Save();
    }
    public static void OnLoad()
    {
        ChestManager.Instance.Load();
    }

    public static void OnReset()
    {
        // Clears every slot to 0 and writes the empty inventory to PlayerPrefs.
        for (int i = 0; i < ChestManager.Instance.Inventory.Length; i++)
            ChestManager.Instance.Inventory[i] = 0;

        OnSave();
    }


    public void OnStartChestLottery()
    {
        // RemoveChest must run first, because it sets _chosenChest.
        _chosenChest.animation.Play();
        // Next() is taken modulo the prize count, e.g. 37 with 16 prizes picks index 5. The name
        // of the prize object decides the reward in AddItem.
        int index = WorldManager.Random.Next() % Prizes.Length;
        _chosenPrize = Prizes[index];
        _chosenPrize.SetActive(true);
        AddItem(_chosenPrize.name);
        PrizeAnimation.Play();
        Invoke("HideChestLotteryPanel", 1.5f);
    }

    void OnDestroy()
    {
        OnSave();
    }

    public static void AddItem(string name)
    {
        // Matches on the prize GameObject's name. The Exp, Card and Item cases and any unknown
        // name grant nothing, but UserData.Save runs in every case. Chest prizes go through
        // AddChest, so they are dropped when the inventory is full.
        switch (name)
        {
            case "Exp1":
                
                break;
            case "Exp2":
                
                break;
            case "Exp3":
                
                break;
            case "Exp4":
                
                break;
            case "Coin1":
                UserData.Coins += 25;
                break;
            case "Coin2":
                UserData.Coins += 100;
                break;
            case "Coin3":
                UserData.Coins += 500;
                break;
            case "Coin4":
                UserData.Coins += 1000;
                break;
            case "Diamond1":
                UserData.upgradeLevel_diamonds++;
                break;
            case "Diamond2":
                UserData.upgradeLevel_diamonds += 2;
                break;
            case "Diamond3":
                UserData.upgradeLevel_diamonds += 3;
                break;
            case "Diamond4":
                UserData.upgradeLevel_diamonds += 5;
                break;
            case "Chest1":
                Instance.AddChest(EChestType.Daily);
                break;
            case "Chest2":
                Instance.AddChest(EChestType.Standard);
                break;
            case "Chest3":
                Instance.AddChest(EChestType.Rare);
                break;
            case "Chest4":
                Instance.AddChest(EChestType.Epic);
                break;
            case "Chest5":
                Instance.AddChest(EChestType.Legendary);
                break;
            case "Card":
                
                break;
            case "Item":
                
                break;
        }
        UserData.Save();
            
    }
}
