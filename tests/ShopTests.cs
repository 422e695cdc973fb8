/*
 * Drives the shop through a host Player that runs text commands against a started game ("press
 * Object Method", "touch Name", "wait seconds", "quit"), then checks UserData fields, UI labels
 * and PlayerPrefs. Every test builds its starting state through Menu, which starts fresh, loads
 * UserData, overrides coins and the unlock, runs an optional setup and saves, so anything the
 * setup sets is saved with the coins. Tests about persistence hand Menu the same temporary prefs
 * file twice around a "quit" and delete that file in a finally block.
 */
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

// The shop through the host: item shop, upgrade tiers, hero screen, chests, in-app purchases.
public class ShopTests
{
	// A game in the menu with these coins (and the first start's reset done), the panel opened.
	static Player Menu(int coins, string panel = null, System.Action setup = null, string prefs = null)
	{
		// The optional prefs path is passed through to the fresh start, which lets two starts in
		// one test share saved data.
		Player p = Fresh.Start(12, prefs);
		// Loading first means the overrides below replace loaded values rather than being
		// overwritten by a later load.
		UserData.Load();
		UserData.Level1unLocked = 1;
		UserData.coins = coins;
		setup?.Invoke();
		UserData.Save();
		p.Execute("wait 0.1");
		// The panel name is spliced into the handler name, so "ShopUpgrades" becomes "press
		// MenuManager OnShopUpgradesPanel".
		if (panel != null) p.Execute("press MenuManager On" + panel + "Panel");
		return p;
	}

	/// <summary>
	/// A new GUID per call gives each persistence test its own file, so leftover data from another
	/// test cannot leak in.
	/// </summary>
	static string TempPrefs() { return Path.Combine(Path.GetTempPath(), System.Guid.NewGuid() + ".json"); }

	static GameObject Find(string name) { return GameObject.Find(name); }

	static ItemController Item(string name) { return Find(name).GetComponent<ItemController>(); }

	/// <summary>
	/// Null when the message object is hidden, which lets tests that expect no message compare
	/// against null.
	/// </summary>
	static string Toast { get { return MenuManager.Instance.TextObject.activeSelf ? MenuManager.Instance.InfoLabel.text : null; } }

	[Fact]
	public void ItemShopTakesCoinsForUpgradesAndItems()
	{
		// One grenade to start makes the refill's effect visible as a jump to 5.
		Player p = Menu(20000, "ShopUpgrades", () => UserData.GrenadesCount = 1);
		p.Execute("press EnergyUpgrade OnBuy");
		Assert.Equal(1, UserData.upgradeLevel_energy);
		// After the first energy level is bought, the label shows the next level's price with a
		// thousands separator.
		Assert.Equal("5,000", Item("EnergyUpgrade").PriceText.text);
		p.Execute("press MenuManager OnShopItemsPanel");
		p.Execute("press GrenadesRefill OnBuy");
		Assert.Equal(5, UserData.GrenadesCount);
		p.Execute("press ShopMysteryBox OnBuy");
		Assert.Equal(1, UserData.MysteryBoxes);
		p.Execute("press ChestStandard OnBuy");
		// The four purchases together take 6000, leaving 14000, and the same figure must already
		// be in PlayerPrefs.
		Assert.Equal(20000 - 1000 - 500 - 2500 - 2000, UserData.coins);
		Assert.Equal(UserData.coins, PlayerPrefs.GetInt("coins"));
		// The shop is on the menu's camera and the HUD on the run's: each is shown only with its camera.
		Assert.Null(Find("CoinCounter"));
		p.Execute("press MenuManager StartRun");
		Assert.Null(Find("ShopItemsPanel"));
		Assert.NotNull(Find("CoinCounter"));
	}

	[Theory]
	[InlineData(5, 100000, "FULL", "You reach max level")]
	[InlineData(2, 9999, "10,000", "Not Enough Coins")]
	public void UpgradePriceRisesByLevelUpToFull(int level, int coins, string price, string refusal)
	{
		// Row one starts at level 5 with exactly enough for the last level, and row two starts at
		// level 2 with one coin short of the 10,000 price.
		Player p = Menu(coins, "ShopUpgrades", () => UserData.upgradeLevel_multiplier = level);
		p.Execute("press MultiplierUpgrade OnBuy");
		// Only the level 5 row can afford its first press, so at most one level is ever bought: 5
		// becomes 6, and the markers and price then read 6 and "FULL".
		int bought = level == 5 ? 1 : 0;
		Assert.Equal(level + bought, UserData.upgradeLevel_multiplier);
		Assert.Equal(price, Item("MultiplierUpgrade").PriceText.text);
		Assert.Equal(level + bought, Item("MultiplierUpgrade").Markers.Count(m => m.activeSelf));
		p.Execute("press MultiplierUpgrade OnBuy");
		Assert.Equal(refusal, Toast);
		// Row one ends at 100000 - 100000 = 0, and row two keeps its 9999 because both presses are
		// refused.
		Assert.Equal(coins - bought * 100000, UserData.coins);
	}

	// Too few coins; rockets already full (the refill takes nothing).
	[Theory]
	[InlineData("ChestDaily", 999, "Not Enough Coins")]
	[InlineData("RocketsRefill", 500, null)]
	public void ItemRefusedWithoutCoinsOrNeed(string item, int coins, string toast)
	{
		// Five rockets in both rows, so the rockets row tests the full case and the chest row can
		// check that rockets stay untouched.
		Player p = Menu(coins, "ShopItems", () => UserData.RocketsCount = 5);
		p.Execute("press " + item + " OnBuy");
		Assert.Equal(coins, UserData.coins);
		Assert.Equal(5, UserData.RocketsCount);
		// Slot 0 staying empty shows that no chest was added to the inventory.
		Assert.Equal(0, ChestManager.Instance.Inventory[0]);
		Assert.Equal(toast, Toast);
	}

	[Fact]
	public void UpgradeTierIsBoughtOnceThenUsedOrUnused()
	{
		string prefs = TempPrefs();
		try
		{
			// No panel is opened, because the tier objects are reached by touch rather than
			// through a panel.
			Player p = Menu(10000, null, null, prefs);
			p.Execute("touch UpgradeBuy2");
			// Buying tier 2 takes 4000 of the 10000 coins and selects it at once.
			Assert.Equal(6000, UserData.coins);
			Assert.Equal(2, UserData.upgradeLevel_bonusLevel);
			Assert.Null(Find("UpgradeBuy2"));
			UpgradeUse use = Find("UpgradeUse2").GetComponent<UpgradeUse>();
			Assert.Same(use.activeMaterial, use.renderer.material);
			p.Execute("touch UpgradeUse2");
			Assert.Equal(0, UserData.upgradeLevel_bonusLevel);
			Assert.Same(use.UnactiveMaterial, use.renderer.material);
			// The second touch selects tier 2 again, so the saved state is the bought-and-used one
			// that the restart checks.
			p.Execute("touch UpgradeUse2");
			p.Execute("touch UpgradeBuy3");
			// The tier 3 touch leaves the coins at 6000.
			Assert.Equal(6000, UserData.coins);
			p.Execute("quit");

			// Menu sets only coins and the unlock, so the bonus level and the hidden buy button
			// here can only come from the saved file.
			Menu(6000, null, null, prefs);
			Assert.Null(Find("UpgradeBuy2"));
			use = Find("UpgradeUse2").GetComponent<UpgradeUse>();
			Assert.Same(use.activeMaterial, use.renderer.material);
			Assert.Equal(2, UserData.upgradeLevel_bonusLevel);
		}
		finally { File.Delete(prefs); }
	}

	[Fact]
	public void UsingATierUnmarksTheOthers()
	{
		Player p = Menu(10000);
		p.Execute("touch UpgradeBuy1");
		p.Execute("touch UpgradeBuy2");
		UpgradeUse first = Find("UpgradeUse1").GetComponent<UpgradeUse>();
		// Using tier 1 after tier 2 was bought moves the single selection, and tier 2's renderer
		// falls back to the unused material.
		p.Execute("touch UpgradeUse1");
		Assert.Equal(1, UserData.upgradeLevel_bonusLevel);
		Assert.Same(first.activeMaterial, first.renderer.material);
		UpgradeUse second = Find("UpgradeUse2").GetComponent<UpgradeUse>();
		Assert.Same(second.UnactiveMaterial, second.renderer.material);
	}

	[Fact]
	public void HeroScreenBrowsesBuysAndChooses()
	{
		Player p = Menu(10000, "Hero");
		p.Execute("touch NextCharacter");
		Assert.Equal(1, UserData.chosenCharacterIndex);
		Assert.Equal("Female", CharacterManager.Instance.chosenCharacter.name);
		// Exactly one weapon under the female hero's weapon holder may be active.
		Assert.Single(CharacterManager.Instance.chosenCharacter.transform.Find("Bip LeftWeaponHandler/weapons").Cast<Transform>(), w => w.gameObject.activeSelf);
		p.Execute("touch BuyRoboButton");
		Assert.True(UserData.girlRobo);
		// The robo variant costs 5000 of the 10000 coins.
		Assert.Equal(5000, UserData.coins);
		p.Execute("touch PreviousCharacter");
		Assert.Equal("Male", MenuCharacters.Instance.chosenCharater.name);

		MenuCharacters hero = MenuCharacters.Instance;
		p.Execute("press MenuCharacters OnNextWeapon");
		Assert.Equal("Weapon 2", hero.WeaponNameLabel.text);
		Assert.Equal("Buy", hero.WeaponLockLabel.text);
		// The four stat bars of weapon 2 are compared in order: damage, attack speed, reload
		// speed, magazine.
		Assert.Equal(new[] { 0.25f, 0.5f, 0.25f, 0.5f }, new[] { hero.WeaponDamageProgress, hero.WeaponAttackSpeedProgress, hero.WeaponReloadSpeedProgress, hero.WeaponMagazineProgress }.Select(b => b.fillAmount));
		p.Execute("press MenuCharacters OnBuyWeapon");
		Assert.Equal(1, UserData.ChosenWeapon);
		Assert.Equal("Owned", hero.WeaponLockLabel.text);
		p.Execute("press MenuCharacters OnNextSkin");
		Assert.Equal("Desert", hero.SkinNameLabel.text);
		p.Execute("press MenuCharacters OnBuySkin");
		Assert.True(UserData.IsSkinUnlocked(1));
		// Weapon and skin together cost 3000 of the 5000 left after the robo, leaving 2000.
		Assert.Equal(5000 - 1000 - 2000, UserData.coins);
	}

	[Theory]
	[InlineData("touch BuyRoboButton", 0, "Not Enough Coins")]
	[InlineData("press MenuCharacters OnBuyWeapon", 0, "Already Owned")]
	[InlineData("press MenuCharacters OnNextWeapon|press MenuCharacters OnBuyWeapon", 999, "Not Enough Coins")]
	public void HeroPurchaseRefused(string commands, int coins, string toast)
	{
		Player p = Menu(coins, "Hero");
		// The robo button belongs to the second character, so that row switches to it before
		// buying.
		if (commands.StartsWith("touch BuyRobo")) p.Execute("touch NextCharacter");
		// Commands are split on '|', so the last row moves to weapon 2 and then tries to buy it
		// with 999 coins.
		foreach (string c in commands.Split('|')) p.Execute(c);
		Assert.Equal(toast, Toast);
		Assert.Equal(coins, UserData.coins);
		// No row may unlock the robo or weapon 1, whether it was refused for coins or because the
		// item was already owned.
		Assert.False(UserData.girlRobo || UserData.IsWeaponUnlocked(1));
	}

	[Fact]
	public void ChestIsOpenedAndItsPrizeCredited()
	{
		Player p = Menu(9000, "ShopItems");
		p.Execute("press ChestEpic OnBuy");
		ChestManager chests = ChestManager.Instance;
		// Slot 0 holds 4 for an epic chest; the rare and daily chests elsewhere store 3 and 1.
		Assert.Equal(4, chests.Inventory[0]);
		Assert.True(Find("Slot_1_1").transform.Find("Epic").gameObject.activeSelf);
		p.Execute("press Slot_1_1 OnClick");
		Assert.True(Find("ChestOpenPanel") != null && Find("EpicChest") != null);
		// Opening the chest empties its slot before the lottery runs.
		Assert.Equal(0, chests.Inventory[0]);
		p.Execute("press ChestManager OnStartChestLottery");
		GameObject prize = chests.Prizes.Single(g => g.activeSelf);
		// The prize's last character gives its tier n from 1 to 4; "Coin3", for example, gives n =
		// 3 and expects 1000 + 500 = 1500 coins, the 1000 being what is left after the 8000 chest.
		int n = prize.name[prize.name.Length - 1] - '0';
		if (prize.name.StartsWith("Coin")) Assert.Equal(1000 + new[] { 25, 100, 500, 1000 }[n - 1], UserData.coins);
		else if (prize.name.StartsWith("Diamond")) Assert.Equal(new[] { 1, 2, 3, 5 }[n - 1], UserData.upgradeLevel_diamonds);
		else Assert.Equal(n, chests.Inventory[0]);
		// After 1.6 seconds the open panel must be gone without any further press.
		p.Execute("wait 1.6");
		Assert.Null(Find("ChestOpenPanel"));
	}

	[Fact]
	public void ChestInventoryKeptAcrossRestart()
	{
		string prefs = TempPrefs();
		try
		{
			Player p = Menu(5000, "ShopItems", null, prefs);
			p.Execute("press ChestRare OnBuy");
			p.Execute("press ChestDaily OnBuy");
			p.Execute("quit");
			Menu(5000, "ShopItems", null, prefs);
			// Rare then daily fill the first two slots in buying order, and after the restart they
			// still read 3, 1 and an empty third slot.
			Assert.Equal(new[] { 3, 1, 0 }, ChestManager.Instance.Inventory.Take(3));
			Assert.True(Find("Slot_1_2").transform.Find("Daily").gameObject.activeSelf);
		}
		finally { File.Delete(prefs); }
	}

	[Fact]
	public void StoreShowsConnectionErrorAndBillingRefuses()
	{
		Player p = Menu(0, "ShopCoins");
		// Without a working store the price label shows the error text, and none of the three
		// presses below may grant coins or ad removal.
		Assert.Equal("Connection\nError", Find("Shop_CoinPack_1").GetComponent<ShopButtons>().PriceLabel.text);
		p.Execute("press Shop_CoinPack_1 OnPress");
		p.Execute("press Shop_NoAdvertisment OnPress");
		p.Execute("press MenuManager OnRestorePurchases");
		p.Execute("wait 0.5");
		Assert.Equal(0, UserData.coins);
		Assert.False(UserData.removeAds);
	}

	[Theory]
	[InlineData("CoinPack_2", 25000, 0, 0)]
	[InlineData("DiamondsPack_1", 0, 10, 0)]
	[InlineData("DoubleCoins", 0, 0, 1)]
	public void PaidPurchaseGrantsItsPack(string product, int coins, int diamonds, int doubleCoins)
	{
		Player p = Menu(0, product.StartsWith("Diamonds") ? "ShopDiamonds" : "ShopCoins");
		// Paid mode is switched on only after Menu, so the panel has already opened by the time
		// the purchase is made paid.
		IAP.TestPaid = true;
		p.Execute("press Shop_" + product + " OnPress");
		p.Execute("wait 0.1");
		Assert.Equal(coins, UserData.coins);
		Assert.Equal(diamonds, UserData.upgradeLevel_diamonds);
		Assert.Equal(doubleCoins, UserData.doubleCoins);
	}
}
