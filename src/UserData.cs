/*
 * Holds the player profile as static fields and persists it to PlayerPrefs. Save writes the
 * fields, achievements and cosmetic flags, flushes, then raises OnDataChange. Load reads them back
 * with per-key defaults. Experience rolls over into Level using a cached per-level threshold.
 * Weapons and skins are bitmasks, and per-item ownership lives directly in PlayerPrefs keys.
 */
using UnityEngine;

public class UserData : MonoBehaviour
{
    private static int _experience = 0;
    /// <summary>
    /// Raised at the end of every Save.
    /// </summary>
    private static event DataChangeHandler onDataChange;

    public static int coins = 0;
	public static bool raceVictory = false;
	public static int racePoints = 0;
	public static float raceTime = 0.0f;
	public static int raceExperience = 0;
    private static int _nextLevelExperience = 0;
    private static int _updateLevel = 0;
	public static int raceCoins =0;
    public static int Level = 1;
	public static int globalPoints = 0;
	public static int chosenCharacterIndex =0;
	public static float SFXVolume = 1.0F;
	public static float BGSVolume = 1.0F;
	public static string playerName = null;
	public static bool IsBlood = true;
	public static int upgradeLevel_energy = 0;
	public static int upgradeLevel_bonusLevel = 0;
	public static int upgradeLevel_multiplier = 0;
	public static int upgradeLevel_immortal = 0;
	public static int upgradeLevel_diamonds = 0;
	public static int GrenadesCount = 0;
	public static int RocketsCount = 0;
	public static int upgradeLevel_rockets = 0;
	public static int upgradeLevel_grenades = 0;
	public static int MysteryBoxes = 0;
	public static int HunTreasure = 0;
	public static int coinLevel =0;
	public static int ChosenWeapon =0;
	public static int MaleChosenSkin = 0;
	public static int FemaleChosenSkin = 0;
	public static int difficultyLevel=1;
	public static bool fbShared = false;
	public static bool blogOpened = false;
	public static bool removeAds = false;
	public static int doubleCoins =0;
	public static int chosenSkill=1;
	public static bool girlRobo = false;
	public static bool fattyRobo = false;
	public static bool militaryRobo = false;
	public static bool ninjaRobo = false;
	public static bool nflRobo = false;
	public static bool firstTime = true;
	public static int showHTP=0;
	public static int Level1unLocked=1;
	public static int Level2unLocked=0;
	public static int Level3unLocked=0;
	public static int UfoTutorialDone=0;
	public static int BalanceTutorialDone=0;
	public static int ShootingTutorialDone=0;
	public static EDeviceMode deviceMode = EDeviceMode.EDM_HUD;
	/// <summary>
	/// Save and Load loop over exactly three indices, producing keys such as "owned_hat0" through
	/// "owned_hat2".
	/// </summary>
	public static bool[] owned_hat = new bool[3];
	public static bool[] owned_assCovers = new bool[3];
	public static bool[] owned_cover = new bool[3];
	public static bool[] owned_roller = new bool[3];

    /// <summary>
    /// A bitmask in which bit i set means weapon i is unlocked. The starting value 1 unlocks only
    /// weapon 0. OwnedSkins works the same way.
    /// </summary>
    private static int OwnedWeapons=1;

    private static int OwnedSkins = 1;

    public static event DataChangeHandler OnDataChange
    { 
        add
        {
            // Removing before adding means a handler subscribed twice is still registered only
            // once. Removing a handler that is not present does nothing.
            onDataChange -= value;
            onDataChange += value;
        }
        remove
        {
            onDataChange -= value;
        }
    }

    private static event DataChangeHandler loadEvent;
    public static event DataChangeHandler LoadEvent
    {
        add
        {
            loadEvent -= value;
            loadEvent += value;
        }
        remove
        {
            loadEvent -= value;
        }
    }


    public static int Coins
	{
        get 
        { 
            return coins; 
        }

       set
       {
            // The cap applies only through this property. Code that writes the public coins field,
            // including Load, bypasses it.
            coins = Mathf.Min(value, 9999999);
       }
    }

    public static int NextLevelExperience
    {
        get
        {
            // _updateLevel starts at 0, so the first read computes a value. The threshold is then
            // recomputed only after Level changes.
            if (_updateLevel != Level)
            {
                // Level 1 gives 1000. Level 2 gives 2^1.3*1000 ≈ 2462.3, which truncates to 2462.
                // Level 3 gives about 4171.
                _nextLevelExperience = (int)(Mathf.Pow(Level, 1.3f) * 1000);
                _updateLevel = Level;
            }
            return _nextLevelExperience;
        }
    }

    public static int Experience
    {
        get 
        { 
            return _experience; 
        }

        set 
        {
            _experience = value;

            // Carries any excess into new levels. Example: at Level 1, setting 3500 gives 2500 at
            // Level 2, then 38 at Level 3, and 38 < 4171 stops the loop. Negative values skip the
            // loop.
            while (_experience >= NextLevelExperience)
            {
                _experience -= NextLevelExperience;
                Level++;
            }
        }
    }

    /// <summary>
    /// The race result fields other than raceCoins are not written here. Booleans are stored as 1
    /// or 0.
    /// </summary>
    public static void Save()
    {
        PlayerPrefs.SetInt("htp", showHTP);
        PlayerPrefs.SetInt("coins", coins);
        PlayerPrefs.SetInt("raceCoins", raceCoins);
        PlayerPrefs.SetInt("chosenCharacterIndex", chosenCharacterIndex);
        PlayerPrefs.SetInt("globalPoints", globalPoints);
        PlayerPrefs.SetFloat("SFXVolume", SFXVolume);
        PlayerPrefs.SetFloat("BGSVolume", BGSVolume);
        PlayerPrefs.SetInt("IsBlood", IsBlood ? 1:0);
        PlayerPrefs.SetString("playerName", playerName);
        PlayerPrefs.SetInt("upgradeLevel_energy", upgradeLevel_energy);
        PlayerPrefs.SetInt("upgradeLevel_bonusLevel", upgradeLevel_bonusLevel);
        PlayerPrefs.SetInt("upgradeLevel_multiplier", upgradeLevel_multiplier);
        PlayerPrefs.SetInt("upgradeLevel_immortal", upgradeLevel_immortal);
        PlayerPrefs.SetInt("upgradeLevel_diamonds", upgradeLevel_diamonds);
        PlayerPrefs.SetInt("GrenadesCount", GrenadesCount);
        PlayerPrefs.SetInt("RocketsCount", RocketsCount);
        PlayerPrefs.SetInt("upgradeLevel_rockets", upgradeLevel_rockets);
        PlayerPrefs.SetInt("upgradeLevel_grenades", upgradeLevel_grenades);
        PlayerPrefs.SetInt("MysteryBoxes", MysteryBoxes);
        PlayerPrefs.SetInt("HunTreasure", HunTreasure);
        PlayerPrefs.SetInt("OwnedWeapons", OwnedWeapons);
        PlayerPrefs.SetInt("OwnedSkins", OwnedSkins);
        PlayerPrefs.SetInt("removeAds", removeAds ? 1:0);
		PlayerPrefs.SetInt("fbShared", fbShared ? 1:0);
		PlayerPrefs.SetInt("blogOpened", blogOpened ? 1:0);
		PlayerPrefs.SetInt("ChosenWeapon", ChosenWeapon);
		PlayerPrefs.SetInt ("MaleChosenSkin", MaleChosenSkin);
		PlayerPrefs.SetInt ("FemaleChosenSkin", FemaleChosenSkin);
		PlayerPrefs.SetInt("doubleCoins", doubleCoins);
		PlayerPrefs.SetInt("chosenSkill", chosenSkill);
		PlayerPrefs.SetInt("coinLevel", coinLevel);
		PlayerPrefs.SetInt("_experience", _experience);
		PlayerPrefs.SetInt("Level", Level);
		PlayerPrefs.SetInt("girlRobo", girlRobo ? 1 : 0);
		PlayerPrefs.SetInt("fattyRobo", fattyRobo ? 1 : 0);
		PlayerPrefs.SetInt("militaryRobo", militaryRobo ? 1 : 0);
		PlayerPrefs.SetInt("ninjaRobo", ninjaRobo ? 1 : 0);
		PlayerPrefs.SetInt("nflRobo", nflRobo ? 1 : 0);
		PlayerPrefs.SetInt("firstTime", firstTime ? 1 : 0);
		PlayerPrefs.SetInt("difficultyLevel", difficultyLevel);
		PlayerPrefs.SetInt("Level1unLocked", Level1unLocked);
		PlayerPrefs.SetInt("Level2unLocked", Level2unLocked);
		PlayerPrefs.SetInt("Level3unLocked", Level3unLocked);
		PlayerPrefs.SetInt("UfoTutorialDone", UfoTutorialDone);
		PlayerPrefs.SetInt("BalanceTutorialDone", BalanceTutorialDone);
		PlayerPrefs.SetInt("ShootingTutorialDone", ShootingTutorialDone);
		PlayerPrefs.SetInt("deviceMode", (int)deviceMode);
		for (int i=0; i<3;++i)
		{
			PlayerPrefs.SetInt("owned_hat" +i, owned_hat[i]?1:0);
			PlayerPrefs.SetInt("owned_assCovers" +i, owned_assCovers[i]?1:0);	
			PlayerPrefs.SetInt("owned_cover" +i, owned_cover[i]?1:0);	
			PlayerPrefs.SetInt("owned_roller" +i, owned_roller[i]?1:0);	
		}
		// Achievements are saved before the flush so one PlayerPrefs.Save commits both.
		AchievementLibrary.Save ();
        PlayerPrefs.Save();
		Debug.Log ("PlayerPrefs SAVE: "+firstTime);
        // Listeners run after the data is written, so they see the stored state.
        if (onDataChange != null)
        {
            onDataChange();
        }
    }

    public static void Load()
    {
		
		// GetInt and GetFloat return 0 for a missing key unless a second argument is given.
		// GetString returns an empty string.
		coins = PlayerPrefs.GetInt("coins");
		raceCoins = PlayerPrefs.GetInt("raceCoins");
		chosenCharacterIndex = PlayerPrefs.GetInt("chosenCharacterIndex");
		globalPoints = PlayerPrefs.GetInt("globalPoints");
		SFXVolume = PlayerPrefs.GetFloat("SFXVolume", 1.0F);
		BGSVolume = PlayerPrefs.GetFloat("BGSVolume", 1.0F);
		IsBlood = PlayerPrefs.GetInt("IsBlood",1) ==1? true:false;
		playerName = PlayerPrefs.GetString("playerName");
		upgradeLevel_energy = PlayerPrefs.GetInt("upgradeLevel_energy");
		upgradeLevel_bonusLevel = PlayerPrefs.GetInt("upgradeLevel_bonusLevel");
		upgradeLevel_multiplier = PlayerPrefs.GetInt("upgradeLevel_multiplier");
		upgradeLevel_immortal = PlayerPrefs.GetInt("upgradeLevel_immortal");
		upgradeLevel_diamonds = PlayerPrefs.GetInt("upgradeLevel_diamonds");
		// Calls with an explicit default seed a fresh profile: five grenades and rockets, blood
		// on, firstTime true, Level 1, difficulty 1, full volume, and weapon and skin mask 1.
		GrenadesCount = PlayerPrefs.GetInt("GrenadesCount",5);
		RocketsCount = PlayerPrefs.GetInt("RocketsCount",5);
		upgradeLevel_rockets = PlayerPrefs.GetInt("upgradeLevel_rockets");
		upgradeLevel_grenades = PlayerPrefs.GetInt("upgradeLevel_grenades");
		MysteryBoxes = PlayerPrefs.GetInt("MysteryBoxes");
		HunTreasure = PlayerPrefs.GetInt("HunTreasure");
		OwnedWeapons = PlayerPrefs.GetInt("OwnedWeapons", 1);
		OwnedSkins = PlayerPrefs.GetInt("OwnedSkins", 1);
		coinLevel=PlayerPrefs.GetInt("coinLevel");
		Level = PlayerPrefs.GetInt("Level", 1);
		// These are written to the fields directly, so the level-up loop does not run. The
		// experience cache refreshes on its next read because Level changed.
		_experience = PlayerPrefs.GetInt("_experience", 0);
		removeAds = PlayerPrefs.GetInt("removeAds",0) == 1;
		fbShared = PlayerPrefs.GetInt ("fbShared",0) == 1;
		blogOpened = PlayerPrefs.GetInt ("blogOpened",0) == 1;
		ChosenWeapon = PlayerPrefs.GetInt("ChosenWeapon",0);
		MaleChosenSkin = PlayerPrefs.GetInt ("MaleChosenSkin", 0);
		FemaleChosenSkin = PlayerPrefs.GetInt ("FemaleChosenSkin", 0);
		doubleCoins = PlayerPrefs.GetInt("doubleCoins");
		chosenSkill =PlayerPrefs.GetInt("chosenSkill");
		showHTP = PlayerPrefs.GetInt("htp");
		girlRobo = PlayerPrefs.GetInt("girlRobo") == 1 ? true : false;
		fattyRobo = PlayerPrefs.GetInt("fattyRobo") == 1 ? true : false;
		militaryRobo = PlayerPrefs.GetInt("militaryRobo") == 1 ? true : false;
		ninjaRobo = PlayerPrefs.GetInt("ninjaRobo") == 1 ? true : false;
		nflRobo = PlayerPrefs.GetInt("nflRobo") == 1 ? true : false;
		firstTime = PlayerPrefs.GetInt("firstTime",1) == 1 ? true : false;
		difficultyLevel = PlayerPrefs.GetInt("difficultyLevel",1);
		Level1unLocked = PlayerPrefs.GetInt("Level1unLocked");
		Level2unLocked = PlayerPrefs.GetInt("Level2unLocked");
		Level3unLocked = PlayerPrefs.GetInt("Level3unLocked");
		UfoTutorialDone = PlayerPrefs.GetInt("UfoTutorialDone");
		BalanceTutorialDone = PlayerPrefs.GetInt("BalanceTutorialDone");
		ShootingTutorialDone = PlayerPrefs.GetInt("ShootingTutorialDone");
		// A missing key yields the EDeviceMode member whose value is 0.
		deviceMode = (EDeviceMode)PlayerPrefs.GetInt("deviceMode");

		
		for (int i=0; i<3; ++i)
		{
			// Any non-zero stored value counts as owned.
			owned_hat[i] =  PlayerPrefs.GetInt("owned_hat" + i ) == 0? false : true;
			owned_assCovers[i] =  PlayerPrefs.GetInt("owned_assCovers" + i) == 0? false : true;
			owned_cover[i] =  PlayerPrefs.GetInt("owned_cover" + i)== 0? false : true;
			owned_roller[i] =  PlayerPrefs.GetInt("owned_roller" + i)== 0? false : true;
		}
		AchievementLibrary.Load ();
	}
	
	/// <summary>
	/// These are raw PlayerPrefs reads with the library's defaults for absent keys.
	/// </summary>
	public static float getFloatByName(string paramName)
	{
		return PlayerPrefs.GetFloat(paramName);
	}
	

	public static int getIntByName(string paramName)
	{
		return PlayerPrefs.GetInt(paramName);
	}
	
	public static string getStrByName(string paramName)
	{
		return PlayerPrefs.GetString(paramName);
	}
	
    /// <summary>
    /// Puts every field back to its start value, then calls Save and Load so the stored data
    /// matches. Save also fires OnDataChange.
    /// </summary>
    public static void Reset()
    {
        SFXVolume = 0.5f;
        BGSVolume = 0.5f;
        playerName = string.Empty;
        SFXVolume = 1.0F;
        BGSVolume = 1.0F;
        IsBlood = false;
        upgradeLevel_energy = 0;
        upgradeLevel_bonusLevel = 0;
        upgradeLevel_multiplier = 0;
        upgradeLevel_immortal = 0;
        upgradeLevel_diamonds = 0;
        GrenadesCount = 0;
        RocketsCount = 0;
        upgradeLevel_rockets = 0;
        upgradeLevel_grenades = 0;
        HunTreasure = 0;
        OwnedWeapons = 1;
        OwnedSkins = 1;
        MysteryBoxes = 0;
        removeAds = false;
        fbShared = false;
        blogOpened = false;
        doubleCoins = 0;
        chosenSkill = 0;
        coinLevel = 0;
        difficultyLevel = 1;
        girlRobo = false;
        fattyRobo = false;
        militaryRobo = false;
        ninjaRobo = false;
        nflRobo = false;
        Level1unLocked = 1;
        Level2unLocked = 0;
        Level3unLocked = 0;
        coins = 0;
        raceCoins = 0;
        _experience = 0;
        Level = 1;
        globalPoints = 0;

        UfoTutorialDone=0;
        BalanceTutorialDone=0;
        ShootingTutorialDone=0;
        chosenCharacterIndex = 0;
        ChosenWeapon = 0;

		MaleChosenSkin = 0;
		FemaleChosenSkin = 0;
		foreach (EItemType itemType in System.Enum.GetValues(typeof(EItemType)))
		{
			for (int i = 0; i < 4; ++i)
			{
				// Deletes the per-item ownership keys that OwnItem writes, for levels 0 to 3 of
				// every EItemType, for example "owned_EIT_ENERGY0".
				PlayerPrefs.DeleteKey("owned_" + itemType + i);
			}
		}
		for (int i = 0; i < 3; ++i)
		{
			owned_hat[i] = owned_assCovers[i] = owned_cover[i] = owned_roller[i] = false;
		}
        Save();
        Load();
        Debug.Log("PlayerPrefs Reset: "+ SFXVolume);
		// Achievements are reset after the profile's Save, which had already written the previous
		// achievement state.
		AchievementLibrary.Reset ();
		// Set after Save and Load, so the stored firstTime keeps its earlier value until the next
		// Save.
		firstTime = true;
    }

	public static bool IsCharacterOwned()
	{
		bool result = false;
		
		// Index 0 is always owned, indices 1 to 5 map to the purchase flags, and any other index
		// reads as not owned.
		switch(chosenCharacterIndex)
		{
		case 0:
			result = true;
			break;
		case 1:
			result = girlRobo;
			break;
		case 2:
			result = fattyRobo;
			break;
		case 3:
			result = militaryRobo;
			break;
		case 4:
			result = ninjaRobo;
			break;
		case 5:
			result = nflRobo;
			break;
		}
	
		return result;
	}
	
	public static void OwnCharacter()
	{
        // Index 0 and unknown indices change nothing. This only sets a flag, and nothing is stored
        // until Save.
        switch (chosenCharacterIndex)
        {
            case 1:
                girlRobo = true;
                break;
            case 2:
                fattyRobo = true;
                break;
            case 3:
                militaryRobo=true;
                break;
            case 4:
                ninjaRobo=true;
                break;
            case 5:
                nflRobo=true;
                break;
        }
	}
	
	public static bool IsItemUsed(EItemType itemType, int itemLevel)
	{
		// Types outside GetItemLevel's switch report level 0, so asking about level 0 for them
		// returns true.
		return GetItemLevel(itemType) == itemLevel;
	}

    public static void ResetEvent()
    {
        // Drops every OnDataChange subscriber. The load event's subscribers are left in place.
        onDataChange = null;
    }
	
	public static void UseItem(EItemType itemType, int itemLevel)
	{
		switch(itemType)
		{
		case EItemType.EIT_ENERGY:
			upgradeLevel_energy = itemLevel;
			break;
		case EItemType.EIT_BONUSLEVEL:
			upgradeLevel_bonusLevel = itemLevel;
			break;
		case EItemType.EIT_MULTIPLIER:
			upgradeLevel_multiplier = itemLevel;
			break;
		case EItemType.EIT_GRENADES_UPGRADE:
			upgradeLevel_grenades = itemLevel;
			break;
		case EItemType.EIT_ROCKETS_UPGRADE:
			upgradeLevel_rockets = itemLevel;
			break;
		case EItemType.EIT_IMMORTAL:
			upgradeLevel_immortal = itemLevel;
			break;
		case EItemType.EIT_DIAMONDS:
			upgradeLevel_diamonds = itemLevel;
			break;
		case EItemType.EIT_AQUAGEAR:
			// The gear items only set an unlock flag to 1, whatever itemLevel is.
			Level2unLocked = 1;
			break;
		case EItemType.EIT_JETPACK:
			Level3unLocked = 1;
			break;
		}
		// Persists immediately, which also notifies OnDataChange listeners.
		Save();
	}
	
	public static int GetItemLevel(EItemType itemType)
	{
		// Stays 0 for types the switch does not list.
		int result=0;
		switch(itemType)
		{
		case EItemType.EIT_ENERGY:
			result = upgradeLevel_energy;
			break;
		case EItemType.EIT_BONUSLEVEL:
			result = upgradeLevel_bonusLevel;
			break;
		case EItemType.EIT_MULTIPLIER:
			result = upgradeLevel_multiplier;
			break;
		case EItemType.EIT_GRENADES_UPGRADE:
			result = upgradeLevel_grenades;
			break;
		case EItemType.EIT_ROCKETS_UPGRADE:
			result = upgradeLevel_rockets;
			break;
		case EItemType.EIT_IMMORTAL:
			result = upgradeLevel_immortal;
			break;
		case EItemType.EIT_DIAMONDS:
			result = upgradeLevel_diamonds;
			break;
		case EItemType.EIT_AQUAGEAR:
			result = Level2unLocked;
			break;
		case EItemType.EIT_JETPACK:
			result = Level3unLocked;
			break;

		}

		return result;
	}

    public static bool IsItemOwned(EItemType itemType, int itemLevel)
    {
        // The key combines the enum name and the level, for example "owned_EIT_ENERGY2". Ownership
        // is kept only in PlayerPrefs, not in a field.
        return PlayerPrefs.GetInt("owned_" + itemType + itemLevel) == 1;
    }

    public static void OwnItem(EItemType itemType, int itemLevel)
    {
        // This writes without flushing. The key reaches disk on the next PlayerPrefs.Save, for
        // example through Save.
        PlayerPrefs.SetInt("owned_" + itemType + itemLevel, 1);
    }

    public static bool IsWeaponUnlocked(int index)
    {
        int mask = 1 << index;

        int unlocked = mask & OwnedWeapons;

        // Example: index 2 with OwnedWeapons 5 (binary 101) gives mask 4, 4 & 5 = 4, and 4 >> 2 =
        // 1, so the weapon is unlocked.
        return unlocked >> index == 1;
    }

    public static void UnlockWeapon(int index)
    {
        int mask = 1 << index;

        // ORing in the bit makes repeat unlocks harmless. The change persists on the next Save.
        OwnedWeapons |= mask;
    }

    public static bool IsSkinUnlocked(int index)
    {
        int mask = 1 << index;

        int unlocked = mask & OwnedSkins;

        return unlocked >> index == 1;
    }

    public static void UnlockSkin(int index)
    {
        int mask = 1 << index;

        OwnedSkins |= mask;
    }

    public delegate void DataChangeHandler();

	public static int GetBestWeaponIndex()
	{
		int weapons = OwnedWeapons;
		int bestIndex = 0;
		int i = 0;
		while (weapons > 0)
		{
			// Each set bit overwrites bestIndex, so the highest unlocked index wins. Example: 13
			// (binary 1101) gives 3. A mask of 0 returns 0.
			if ((weapons & 0x01) == 1)
				bestIndex = i;
			i++;
			weapons >>= 1;
		}
		Debug.Log ("Best Weapon: " + bestIndex);
		return bestIndex;
	}

}
