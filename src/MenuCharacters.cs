/*
 * Runs the character selection menu: cycling through and buying characters, and previewing, buying
 * and choosing weapons and skins. Awake copies the saved choices from UserData into local fields
 * and CharacterManager, and Start builds the character and fills the skin and weapon labels.
 * Browsing only changes a preview; a locked male skin or locked weapon is not written back to
 * UserData until it is bought, and ResetSkin and ResetWeapon return the preview to the saved
 * choice. Every skin or weapon change ends in UpdatePriceInfo, which refreshes the price and
 * Owned/Buy labels.
 */
using UnityEngine;

public class MenuCharacters : SingletonBehaviour<MenuCharacters>
{
	public GameObject[] Characters;
	public string[] CharacterNames = new string[] {"Robo Pop", "Girl Robo", "Fatty Robo", "Military Robo", "Ninja Robo", "Football Robo"};
	public int[] CharactersPrice;
	public UILabel RoboNameText;
	public GameObject jetPack;
	public GameObject motor;
    public MeshRenderer[] Dots;

	public int characterIndex = 0;
	public float characterSize = 1f;
	public string idleAnimationName = "run";
	public float animationSpeed = 1.5f;
	private string currentAnimation = string.Empty;
	public Transform MenuCharacterParent;
	public ParticleSystem PuffEffect;

	/// <summary>
	/// The instance spawned through CharacterManager. Next and Previous destroy it before a new one
	/// is made, and the skin methods branch on its name.
	/// </summary>
	public GameObject chosenCharater = null;

    public Material MaleMaterial, FemaleMaterial;
    public Texture[] MaleSkins, FemaleSkins;
    public UILabel SkinNameLabel, SkinPriceLabel, SkinLockLabel;
    public UILabel WeaponNameLabel, WeaponPriceLabel, WeaponLockLabel;
    public UISprite WeaponDamageProgress, WeaponAttackSpeedProgress, WeaponReloadSpeedProgress, WeaponMagazineProgress;
    public UIScrollBar WeaponScroll;
    public UIScrollBar SkinScroll;
    public string[] WeaponsName;
    public int[] WeaponsPrice;
    public string[] SkinName;
    public int[] SkinPrice;
    private int _maleSkin;
    private int _femaleSkin;
    private int boostCounter;
    private int weaponToFocus;

    /// <summary>
    /// Checks the male skin index only.
    /// </summary>
    public bool IsSkinUnlocked { get { return UserData.IsSkinUnlocked(_maleSkin); } }
    public bool IsWeaponUnlocked { get { return UserData.IsWeaponUnlocked(CharacterManager.Instance.ChosenWeapon); } }
	void Awake()
	{
		characterIndex = UserData.chosenCharacterIndex;
        _maleSkin = UserData.MaleChosenSkin;
        _femaleSkin = UserData.FemaleChosenSkin;
        // Set in Awake so that SetWeapon and SetSkin in Start read the saved choices.
        CharacterManager.Instance.ChosenWeapon = UserData.ChosenWeapon;
        CharacterManager.Instance.SetSkill((CharacterSkills.ECharacterSkills)UserData.chosenSkill);
	}

	void Start ()
	{
		ChooseCharacter();

        SetSkin();
        SetWeapon();
		chosenCharater = CharacterManager.Instance.chosenCharacter;
        // Unsubscribed in OnDestroy. InfoChanged is also called once right away.
        UserData.OnDataChange += InfoChanged;
        InfoChanged();
		currentAnimation = idleAnimationName;
	}

    void OnDisable()
    {
        CancelInvoke("JumpAnimation");
    }

	public void Next()
	{
		Destroy(chosenCharater);
		// Wraps around: with six characters, index 5 goes to 0, and in Previous, 0 goes to 5.
		characterIndex = (characterIndex < Characters.Length - 1) ? characterIndex + 1 : 0;
		ChooseCharacter();
	}

	public void Previous()
	{
		Destroy(chosenCharater);
		characterIndex = (characterIndex > 0) ? characterIndex - 1 : Characters.Length - 1;
		ChooseCharacter();
	}

	/// <summary>
	/// Set before CharacterManager.SetCharacter is called.
	/// </summary>
	public static GameObject chosenPrefab = null;

	public void ChooseCharacter()
	{
		chosenPrefab = Characters[characterIndex];
		// Stored as the chosen character right away, even when it is unowned; Buy reads the price
		// through this index.
		UserData.chosenCharacterIndex = characterIndex;
		CharacterManager.Instance.SetCharacter();

		chosenCharater = CharacterManager.Instance.chosenCharacter;
        SetSkin();
	}

    void OnDestroy()
    {
        UserData.OnDataChange -= InfoChanged;
    }

    public void InfoChanged()
    {
    }

    public void Buy()
    {
        bool owned = UserData.IsCharacterOwned();
        int price = MenuCharacters.Instance.CharactersPrice[UserData.chosenCharacterIndex];

        // Same rules as BuyRoboButton.OnTouch: a negative price means the character cannot be
        // bought, and an owned character returns without a message.
        if (price > UserData.coins || price < 0 || owned)
        {
			if(price < 0)
				MenuManager.SetText("Complete Missions");
			else if(price > UserData.coins && !owned)
				MenuManager.SetText("Not Enough Coins");
			return;
        }
        UserData.coins -= price;
        ScoreScript.Instance.OnAchivment(Achievement.EAchivmentType.CharacterBuy, true, 1);
        UserData.OwnCharacter();
        UserData.Save();
        MenuAchivments.Instance.setAchivments();
    }

    public void OnBuySkin()
    {
        // Buys the current male skin index. Example: a price of 300 with 250 coins shows the
        // message and changes nothing.
        bool owned = UserData.IsSkinUnlocked(_maleSkin);
        int price = SkinPrice[_maleSkin];

        if (!owned)
        {
            if (price > UserData.coins)
                MenuManager.SetText("Not Enough Coins");
            else
            {
                UserData.coins -= price;
                UserData.UnlockSkin(_maleSkin);
                UserData.Save();
                UpdatePriceInfo();
            }
        }else
            MenuManager.SetText("Already Owned");
    }

    public void OnBuyWeapon()
    {
        bool owned = UserData.IsWeaponUnlocked(CharacterManager.Instance.ChosenWeapon);
        int price = WeaponsPrice[CharacterManager.Instance.ChosenWeapon];

        if (!owned)
        {
            if (price > UserData.coins)
                MenuManager.SetText("Not Enough Coins");
            else
            {
                UserData.coins -= price;
                // The purchase also counts toward the CharacterBuy achievement, and the bought
                // weapon becomes the saved choice.
                ScoreScript.Instance.OnAchivment(Achievement.EAchivmentType.CharacterBuy, true, 1);
                UserData.UnlockWeapon(CharacterManager.Instance.ChosenWeapon);
                UserData.ChosenWeapon = CharacterManager.Instance.ChosenWeapon;
                UserData.Save();
                MenuAchivments.Instance.SetAllAchievements();
                UpdatePriceInfo();
            }
        }
        else
            MenuManager.SetText("Already Owned");
    }

    public void OnNextWeapon()
    {
        CharacterManager.Instance.OnNextWeapon();
        // A locked weapon is only previewed; the saved choice stays the same until that weapon is
        // bought.
        if (UserData.IsWeaponUnlocked(CharacterManager.Instance.ChosenWeapon))
            UserData.ChosenWeapon = CharacterManager.Instance.ChosenWeapon;
        AdsController.FlurryLogEvent("Menu Change Weapon Tap", false);
        SetWeapon();
    }

    public void ResetWeapon()
    {
        CharacterManager.Instance.SwitchWeapon(UserData.ChosenWeapon);
        CharacterManager.Instance.ChosenWeapon = UserData.ChosenWeapon;
        SetWeapon();
    }

    private void SetWeapon()
    {
        // Each stat bar fills a quarter per point, so a stat of 4 fills the bar and 2 fills half.
        WeaponDamageProgress.fillAmount = 0.25f * CharacterManager.Instance.WeaponStats.Damage;
        WeaponAttackSpeedProgress.fillAmount = 0.25f * CharacterManager.Instance.WeaponStats.Speed;
        WeaponReloadSpeedProgress.fillAmount = 0.25f * CharacterManager.Instance.WeaponStats.ReloadTime;
        WeaponMagazineProgress.fillAmount = 0.25f * CharacterManager.Instance.WeaponStats.MaxAmmo;

        WeaponNameLabel.text = WeaponsName[CharacterManager.Instance.ChosenWeapon];
        UpdatePriceInfo();
    }

    private void UpdatePriceInfo()
    {
        WeaponPriceLabel.text = WeaponsPrice[CharacterManager.Instance.ChosenWeapon].ToString();
        WeaponLockLabel.text = UserData.IsWeaponUnlocked(CharacterManager.Instance.ChosenWeapon) ? "Owned" : "Buy";

        SkinPriceLabel.text = SkinPrice[_maleSkin].ToString();
        SkinLockLabel.text = UserData.IsSkinUnlocked(_maleSkin) ? "Owned" : "Buy";
    }

    public bool IsNextWeaponAvailable()
    {
        int bestWeapon = UserData.GetBestWeaponIndex();
        // Looks one step past the best owned weapon. Example: best index 2, five prices, price[3]
        // of 300 and 500 coins returns true and remembers 3 for OnNextWeaponFocus, which is meant
        // to follow a true result.
        if (bestWeapon < WeaponsPrice.Length - 1 && WeaponsPrice[bestWeapon + 1] <= UserData.coins)
        {
            weaponToFocus = bestWeapon + 1;
            return true;
        }
        return false;
    }

    public void OnNextWeaponFocus()
    {
        // Uses weaponToFocus from the last IsNextWeaponAvailable call; it stays 0 if that call
        // never returned true.
        CharacterManager.Instance.SwitchWeapon(weaponToFocus);
        CharacterManager.Instance.ChosenWeapon = weaponToFocus;
        SetWeapon();
    }

    public void OnPrevWeapon()
    {
        CharacterManager.Instance.OnPrevWeapon();
        if (UserData.IsWeaponUnlocked(CharacterManager.Instance.ChosenWeapon))
            UserData.ChosenWeapon = CharacterManager.Instance.ChosenWeapon;
        AdsController.FlurryLogEvent("Menu Change Weapon Tap", false);
        SetWeapon();
    }

    public void OnPrevSkin()
    {
        if(chosenCharater.name == "Male")
        {
            // Clamped, not wrapped: at skin 0 this stays 0. The male choice is saved only when the
            // skin is unlocked, while the female choice is always saved.
            _maleSkin = Mathf.Clamp(_maleSkin - 1, 0, MaleSkins.Length-1);
            if (UserData.IsSkinUnlocked(_maleSkin))
                UserData.MaleChosenSkin = _maleSkin;
        }else
        {
            _femaleSkin = Mathf.Clamp(_femaleSkin - 1, 0, FemaleSkins.Length-1);
            UserData.FemaleChosenSkin = _femaleSkin;
        }
        AdsController.FlurryLogEvent("Menu Change Skin Tap", false);
        SetSkin();
    }

    public void OnNextSkin()
    {
        if (chosenCharater.name == "Male")
        {
            _maleSkin = Mathf.Clamp(_maleSkin + 1, 0, MaleSkins.Length-1);
            if (UserData.IsSkinUnlocked(_maleSkin))
                UserData.MaleChosenSkin = _maleSkin;
        }
        else
        {
            _femaleSkin = Mathf.Clamp(_femaleSkin + 1, 0, FemaleSkins.Length-1);
            UserData.FemaleChosenSkin = _femaleSkin;
        }
        AdsController.FlurryLogEvent("Menu Change Skin Tap", false);
        SetSkin();
    }

    public void ResetSkin()
    {
        // Only the male preview is reset, because the female index is already saved on every
        // change.
        if (chosenCharater.name == "Male")
        {
            _maleSkin = UserData.MaleChosenSkin;
        }
        SetSkin();
    }

    private void SetSkin()
    {
        // Any instance not named "Male" uses the female skins.
        if (chosenCharater.name == "Male")
        {
            MaleMaterial.mainTexture = MaleSkins[_maleSkin];
            SkinNameLabel.text = SkinName[_maleSkin];
        }
        else
        {
            FemaleMaterial.mainTexture = FemaleSkins[_femaleSkin];
            // Moves the scroll to the skin's fraction, e.g. skin 2 of 5 gives 2/4 = 0.5. Only the
            // female path sets it.
            SkinScroll.value = (float)_femaleSkin / (FemaleSkins.Length - 1);
            SkinNameLabel.text = SkinName[_femaleSkin];
        }

        UpdatePriceInfo();
    }
}
