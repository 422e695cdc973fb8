// Builds the menu's shop and hero parts: the item and upgrade shops (ItemController per item), the
// upgrade tier buttons, the hero screen (MenuCharacters and its 3D buttons, labels, stat bars), the
// chest manager, and the in-app store (ShopManager, ShopButtons). The menu part finds the panels by
// name. The 3D buttons stand in the world beside the hero on the menu node (the world's origin), under
// the menu camera, which a run hides.
using System;
using UnityEngine;
using static Host.RunScene;

namespace Host
{
	public static class ShopScene
	{
		static GameObject ShopItemsPanel, ShopUpgradesPanel, ShopCoinsPanel, ShopDiamondsPanel, HeroPanel;

		static Material Unactive, Active;

		public static void Build()
		{
			ShopItemsPanel = Obj("ShopItemsPanel");
			ShopUpgradesPanel = Obj("ShopUpgradesPanel");
			ShopCoinsPanel = Obj("ShopCoinsPanel");
			ShopDiamondsPanel = Obj("ShopDiamondsPanel");
			HeroPanel = Obj("HeroPanel");
			Unactive = new Material(null) { name = "Unactive" };
			Active = new Material(null) { name = "Active" };
			Transform front = Obj("MenuButtons3D", GameObject.FindWithTag("MenuCamera").transform).transform;
			front.position = new Vector3(0f, 1.2f, -5f);

			Item(ShopUpgradesPanel, "EnergyUpgrade", EItemType.EIT_ENERGY, 0, 6);
			Item(ShopUpgradesPanel, "MultiplierUpgrade", EItemType.EIT_MULTIPLIER, 0, 6);
			Item(ShopUpgradesPanel, "GrenadesUpgrade", EItemType.EIT_GRENADES_UPGRADE, 0, 6);
			Item(ShopUpgradesPanel, "RocketsUpgrade", EItemType.EIT_ROCKETS_UPGRADE, 0, 6);
			for (int i = 0; i < 3; i++)
				Item(ShopItemsPanel, "SkipMission" + (i + 1), EItemType.EIT_SKIPMISSION_1 + i, 1000);
			Item(ShopItemsPanel, "GrenadesRefill", EItemType.EIT_GRENADES, 500);
			Item(ShopItemsPanel, "RocketsRefill", EItemType.EIT_ROCKETS, 500);
			Item(ShopItemsPanel, "ShopMysteryBox", EItemType.EIT_MYSTERYBOX, 2500);
			for (int i = 0; i < 5; i++)
				Item(ShopItemsPanel, "Chest" + (ChestManager.EChestType)(i + 1), EItemType.EIT_CHEST_DAILY + i, 1000 << i);

			// The bonus level's upgrade in three tiers: a buy button, and once bought, a use button in its place.
			var uses = new UpgradeUse[3];
			for (int i = 0; i < 3; i++)
			{
				uses[i] = Button<UpgradeUse>("UpgradeUse" + (i + 1), front, new Vector3(-2.4f + i, -1.8f, 0f));
				uses[i].itemType = EItemType.EIT_BONUSLEVEL;
				uses[i].itemLevel = (EItemUpgrade)(i + 1);
				uses[i].UnactiveMaterial = Unactive;
				uses[i].gameObject.SetActive(false);
				UpgradeBuy buy = Button<UpgradeBuy>("UpgradeBuy" + (i + 1), front, new Vector3(-2.4f + i, -1.8f, 0f));
				buy.itemType = EItemType.EIT_BONUSLEVEL;
				buy.itemLevel = (EItemUpgrade)(i + 1);
				buy.cost = 2000 << i;
				buy.useButton = uses[i].gameObject;
			}
			foreach (UpgradeUse use in uses)
				use.otherTierButton = Array.FindAll(uses, u => u != use);

			BuildHero(front);
			BuildChests();
			BuildStore();
		}

		// An item of the shop: its price label (the child InfoPrice), counter label and level markers.
		public static ItemController Item(GameObject panel, string name, EItemType type, int cost, int maxLevel = 0)
		{
			GameObject go = Obj(name, panel.transform);
			ItemController item = Add<ItemController>(go);
			item.itemType = type;
			item.Cost = cost;
			item.ItemMaxLevel = maxLevel;
			item.PriceText = Label("InfoPrice", go);
			item.CounterText = new[] { Label("Counter", go) };
			item.Markers = new GameObject[maxLevel];
			for (int i = 0; i < maxLevel; i++)
				item.Markers[i] = Obj("Marker" + (i + 1), go.transform);
			return item;
		}

		static UILabel Label(string name, GameObject parent) { return Add<UILabel>(Obj(name, parent.transform)); }

		// A 3D button: a box the touch raycast finds, and a renderer for its material.
		static T Button<T>(string name, Transform parent, Vector3 position) where T : MenuButton
		{
			GameObject go = Obj(name, parent, position);
			Add<BoxCollider>(go).size = new Vector3(0.5f, 0.5f, 0.1f);
			Add<MeshRenderer>(go).material = Unactive;
			T button = Add<T>(go);
			button.activeMaterial = Active;
			button.normalMaterial = Unactive;
			return button;
		}

		// The hero screen: MenuCharacters with its change buttons (its children), the robo buy button,
		// and the hero panel's labels, stat bars and scroll bars.
		static void BuildHero(Transform front)
		{
			GameObject root = Obj("MenuCharacters", front);
			MenuCharacters hero = Add<MenuCharacters>(root);
			hero.Characters = Characters;
			hero.CharactersPrice = new[] { 0, 5000 };
			hero.MaleMaterial = new Material(null);
			hero.FemaleMaterial = new Material(null);
			hero.MaleSkins = Textures("MaleSkin", 4);
			hero.FemaleSkins = Textures("FemaleSkin", 4);
			hero.SkinName = new[] { "Classic", "Desert", "Arctic", "Gold" };
			hero.SkinPrice = new[] { 0, 2000, 5000, 10000 };
			hero.WeaponsName = new string[12];
			hero.WeaponsPrice = new int[12];
			for (int i = 0; i < 12; i++)
			{
				hero.WeaponsName[i] = "Weapon " + (i + 1);
				hero.WeaponsPrice[i] = 1000 * i * i;
			}
			foreach (string label in new[] { "SkinNameLabel", "SkinPriceLabel", "SkinLockLabel", "WeaponNameLabel", "WeaponPriceLabel", "WeaponLockLabel" })
				typeof(MenuCharacters).GetField(label).SetValue(hero, Label(label, HeroPanel));
			foreach (string bar in new[] { "WeaponDamageProgress", "WeaponAttackSpeedProgress", "WeaponReloadSpeedProgress", "WeaponMagazineProgress" })
				typeof(MenuCharacters).GetField(bar).SetValue(hero, Add<UISprite>(Obj(bar, HeroPanel.transform)));
			hero.SkinScroll = Add<UIScrollBar>(Obj("SkinScroll", HeroPanel.transform));

			foreach (ChangeDirection d in new[] { ChangeDirection.Previous, ChangeDirection.Next })
			{
				CharacterChangeButton change = Button<CharacterChangeButton>(d + "Character", root.transform, new Vector3(d == ChangeDirection.Next ? -3f : 3f, 0f, 0f));
				change.type = d;
				change.Glow = Obj("Glow", change.transform);
			}
			Button<BuyRoboButton>("BuyRoboButton", front, new Vector3(2.4f, -1.5f, 0f));
		}

		static Texture[] Textures(string name, int count)
		{
			var textures = new Texture[count];
			for (int i = 0; i < count; i++)
				textures[i] = new Texture { name = name + i };
			return textures;
		}

		// An animation holding blank clips of the given length; the first is its default clip.
		public static Animation Clips(GameObject go, float length, params string[] names)
		{
			Animation a = Add<Animation>(go);
			foreach (string n in names)
				a.AddClip(new AnimationClip { name = n, length = length }, n);
			a.clip = a.GetClip(names[0]);
			return a;
		}

		// The chest inventory: 6 rows of 4 slots (Slot_row_column, a ChestSlot each) showing one of the 5
		// chest kinds (or the empty mark), and the open panel with the chests and the prizes AddItem knows.
		static void BuildChests()
		{
			GameObject go = Obj("ChestManager");
			ChestManager chests = Add<ChestManager>(go);
			chests.Inventory = new int[24];
			chests.ChestsRoot = Obj("Chests", go.transform).transform;
			for (int row = 1; row <= 6; row++)
				for (int column = 1; column <= 4; column++)
				{
					GameObject slot = Obj("Slot_" + row + "_" + column, chests.ChestsRoot);
					foreach (string kind in new[] { "Daily", "Standard", "Rare", "Epic", "Legendary", "Empty" })
						Obj(kind, slot.transform);
					Add<ChestSlot>(slot);
				}
			chests.ChestOpenPanel = Obj("ChestOpenPanel", go.transform);
			chests.Chests = new GameObject[5];
			for (int i = 0; i < 5; i++)
				chests.Chests[i] = Clips(Obj((ChestManager.EChestType)(i + 1) + "Chest", chests.ChestOpenPanel.transform), 1f, "Open").gameObject;
			string[] prizes = { "Coin1", "Coin2", "Coin3", "Coin4", "Diamond1", "Diamond2", "Diamond3", "Diamond4", "Chest1", "Chest2", "Chest3", "Chest4", "Chest5" };
			chests.Prizes = Array.ConvertAll(prizes, p => Obj(p, chests.ChestOpenPanel.transform));
			chests.PrizeAnimation = Clips(Obj("PrizeAnimation", chests.ChestOpenPanel.transform), 1f, "Show");
		}

		// The in-app store: ShopManager, and a button with its price label for each product.
		static void BuildStore()
		{
			Add<ShopManager>(Obj("ShopManager"));
			foreach (PluginsConfiguration.ShopItems product in Enum.GetValues(typeof(PluginsConfiguration.ShopItems)))
			{
				if (!PluginsConfiguration.shopProductsAndroid.ContainsKey(product)) continue;
				GameObject panel = product.ToString().StartsWith("Diamonds") ? ShopDiamondsPanel : ShopCoinsPanel;
				GameObject go = Obj("Shop_" + product, panel.transform);
				ShopButtons button = Add<ShopButtons>(go);
				button.product = product;
				button.PriceLabel = Label("Price", go);
			}
		}
	}
}
