// Builds the menu: MenuManager and its panels, InfoBoard, the menu hero and skill, missions, daily challenge,
// weekly hunt, mystery box, settings, ads and social controllers, the more-games panel and the 3D touch menu.
using System;
using System.Reflection;
using UnityEngine;

namespace Host
{
	public static class MenuScene
	{
		public static void Build()
		{
			// The menu's NGUI root sits under the menu camera, which GameManager hides during a run.
			GameObject menuCamera = GameObject.FindWithTag("MenuCamera");
			Transform ui = Go("MenuRoot", menuCamera != null ? menuCamera.transform : null).transform;

			var menu = MenuManager.Instance;
			FillPanels(menu, ui);
			menu.AudioPrefab = RunScene.AudioPrefab;
			menu.TextObject = Go("TextObject", ui);
			menu.InfoLabel = Label("InfoLabel", menu.TextObject.transform);
			menu.DynamiTexts = Go("DynamiTexts", ui);
			menu.MedalRoot = Medals("Medals", menu.StaticMenuPanel.transform);
			menu.SummaryMedalRoot = Medals("SummaryMedals", menu.SummaryPanel.transform);
			menu.ChargeAmount = Label("ChargeAmount", menu.StaticMenuPanel.transform);
			menu.SummaryScrMoreGamesButton = Go("SummaryScrMoreGamesButton", menu.SummaryPanel.transform);
			menu.SummaryScrMoreGamesButton.SetActive(false);
			Transform free = menu.FreeCoinsPanel.transform;
			menu.DailyVideoButton = Add<UISprite>("DailyVideoButton", free);
			menu.SponsoredVideoButton = Add<UISprite>("SponsoredVideoButton", free);
			menu.MoreGamesVideoButton = Add<UISprite>("MoreGamesVideoButton", free);
			menu.FacebookShareButton = Add<UISprite>("FacebookShareButton", free);

			InfoBoard(menuCamera.transform, menu.StaticMenuPanel.transform, menu.HeroPanel.transform);
			Hero(menu.HeroPanel.transform);
			Missions(menu.MissionsPanel.transform);
			Daily(menu.DailyPanel.transform);
			Weekly(menu.DailyPanel.transform);
			MysteryBox(menu.MysteryBoxPanel.transform, menu.StaticMenuPanel.transform);
			Settings(menu.SettingsPanel.transform);
			foreach (Type t in new[] { typeof(AdsController), typeof(RoboSocial), typeof(NextPeerController), typeof(TapJoyController), typeof(KleszczInputManager) })
				Go(t.Name, null).AddComponent(t);
			Leaderboards(menu.LeaderBoardsPanel.transform);
			MoreGames(menu.MoreGamesPanel.transform);
			TouchMenu();
		}

		static GameObject Go(string name, Transform parent)
		{
			var go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent, false);
			return go;
		}

		static T Add<T>(string name, Transform parent) where T : Component { return Go(name, parent).AddComponent<T>(); }

		static UILabel Label(string name, Transform parent) { return Add<UILabel>(name, parent); }

		static GameObject[] Children(string prefix, int count, Transform parent)
		{
			var list = new GameObject[count];
			for (int i = 0; i < count; i++) list[i] = Go(prefix + i, parent);
			return list;
		}

		static T[] Many<T>(string prefix, int count, Transform parent) where T : Component
		{
			return Array.ConvertAll(Children(prefix, count, parent), go => go.AddComponent<T>());
		}

		// Every GameObject field of MenuManager named *Panel, under the menu's root: the shop's panels when the
		// shop part built them, else an empty panel. The panels that MenuManager.OnNoPanel leaves alone start hidden.
		static void FillPanels(MenuManager menu, Transform ui)
		{
			foreach (FieldInfo f in typeof(MenuManager).GetFields())
			{
				if (f.FieldType != typeof(GameObject) || !f.Name.EndsWith("Panel")) continue;
				GameObject panel = GameObject.Find(f.Name) ?? Go(f.Name, ui);
				panel.transform.SetParent(ui, false);
				f.SetValue(menu, panel);
				if (Array.IndexOf(new[] { "DailyPanel", "MysteryBoxPanel", "MorePanel", "MapPanel", "FBDebugPanel", "MoreGamesPanel" }, f.Name) >= 0) panel.SetActive(false);
			}
		}

		// A root with one group of medals (coin levels 0..4).
		public static Transform Medals(string name, Transform parent)
		{
			Transform root = Go(name, parent).transform;
			Many<UISprite>("Medal", 5, Go("Group", root).transform);
			return root;
		}

		static void InfoBoard(Transform menuCamera, Transform staticPanel, Transform heroPanel)
		{
			// Under the menu camera, which a run hides, a step in front of the main camera's place on the menu node.
			var board = Go("InfoBoard", menuCamera).AddComponent<InfoBoard>();
			board.transform.position = new Vector3(0f, 1.33f, -1.98f);
			board.transform.rotation = Quaternion.Euler(10f, 180f, 0f);
			board.transform.localScale = Vector3.one * 0.2f;
			foreach (FieldInfo f in typeof(InfoBoard).GetFields())
				if (f.FieldType == typeof(UILabel)) f.SetValue(board, Label(f.Name, f.Name.StartsWith("CharPanel") || f.Name.StartsWith("Robo") ? heroPanel : staticPanel));
			board.LevelProgress = Add<UISprite>("LevelProgress", staticPanel);
		}

		// The menu's hero panel: the skill switch (MenuCharacters is the shop part's).
		static void Hero(Transform panel)
		{
			var skill = Go("SwitchSkill", panel).AddComponent<SwitchSkill>();
			skill.SkillText = Label("SkillText", skill.transform);
		}

		// The missions list (MenuAchivments stays active for the shop's skip-mission items and the hero's
		// purchases): its list item (cloned to 30 rows) and labels on the missions panel.
		static void Missions(Transform panel)
		{
			var missions = Go("MenuAchivments", null).AddComponent<MenuAchivments>();
			missions.MissionsEnabled = true;
			missions.GridController = Add<UIGrid>("Grid", panel);
			missions.ItemObject = Go("Mission", missions.GridController.transform);
			Label("Label-Description", missions.ItemObject.transform);
			Label("Label-Percent", missions.ItemObject.transform);
			Add<UISprite>("Mission - ProgressBar", missions.ItemObject.transform);
			Go("Mission - Complete", missions.ItemObject.transform);
			missions.Titles = Many<UILabel>("Title", 3, panel);
			missions.CountInfo = Label("CountInfo", panel);
			missions.MultiplierInfo = Label("MultiplierInfo", panel);
			missions.MissionSetInfo = Label("MissionSetInfo", panel);
		}

		// The daily challenge (kept active for the run's pickups), its HUD preview, and the menu's calendar.
		static void Daily(Transform panel)
		{
			var daily = DailyChallenge.Instance;
			daily.DailyInfo = Go("DailyInfo", daily.transform);
			daily.PreviewTexture = Many<UITexture>("Part", 4, daily.DailyInfo.transform);
			daily.CollectableMaterial = new Material(Shader.Find("Diffuse"));
			var calendar = Go("MenuDailyChallange", null).AddComponent<MenuDailyChallange>();
			calendar.TimerText = Label("DailyTimer", panel);
			calendar.DaysTextures = Many<UITexture>("Day", 7, panel);
			calendar.PreviewTexture = Many<UITexture>("DailyPart", 4, panel);
			calendar.DayMark = Go("DayMark", panel).transform;
			calendar.PrizeText = Many<UILabel>("Prize", 7, panel);
			calendar.Prizes = new[] { 500, 1000, 1500, 2000, 2500, 3000, 5000 };
			calendar.MaxTime = 24 * 3600;
			// The run's challenge pickup shows its part through its display object.
			GameObject pickup = UnityEngine.Object.FindObjectOfType<WorldManager>().PowerUpManager.PrefabChallange;
			pickup.GetComponent<Collectable>().displayObject = Add<MeshRenderer>("Display", pickup.transform).gameObject;
		}

		static void Weekly(Transform panel)
		{
			var hunt = Go("WeeklyHunt", panel).AddComponent<WeeklyHunt>();
			hunt.TimerText = Label("HuntTimer", panel);
			hunt.TimerDescription = Label("HuntTimerDescription", panel);
			hunt.TimerDescription.gameObject.AddComponent<MeshRenderer>();
			hunt.CountText = Many<UILabel>("HuntCount", 4, panel);
			hunt.HuntBackground = Many<UISprite>("HuntBackground", 4, panel);
			hunt.Value = new[] { 10, 25, 50, 100 };
			hunt.MaxTime = 7 * 24 * 3600;
		}

		// The mystery box manager stays active (pickups in the run add boxes); its window is the panel.
		static void MysteryBox(Transform panel, Transform staticPanel)
		{
			var box = Go("MysteryBoxManager", null).AddComponent<MysteryBoxManager>();
			box.ImmortalController = ShopScene.Item(panel.gameObject, "ImmortalPrizeItem", EItemType.EIT_IMMORTAL, 0);
			box.ReviveController = ShopScene.Item(panel.gameObject, "RevivePrizeItem", EItemType.EIT_DIAMONDS, 0);
			box.MysteryBoxController = ShopScene.Item(panel.gameObject, "MysteryBoxItem", EItemType.EIT_MYSTERYBOX, 0);
			box.ImmortalPrize = Go("ImmortalPrize", panel);
			box.RevivePrize = Go("RevivePrize", panel);
			box.CoinPrize = Go("CoinPrize", panel);
			box.BoxAnimation = ShopScene.Clips(Go("Box", panel), 0.3f, "idle", "MysteryBox_open");
			box.WindowCountingText = Label("BoxesLeft", panel);
			box.MenuCountingText = Label("BoxesCount", Go("BoxesBadge", staticPanel).transform);
			box.BoxEffect = Add<ParticleSystem>("BoxEffect", panel);
		}

		static void Settings(Transform panel)
		{
			foreach (MuteSound.EMuteType type in Enum.GetValues(typeof(MuteSound.EMuteType)))
			{
				var mute = Go(type + "Button", panel).AddComponent<MuteSound>();
				mute.MuteType = type;
				mute.SoundOnInfo = Go("On", mute.transform);
				mute.SoundOffInfo = Go("Off", mute.transform);
			}
			var difficulty = Go("DifficultyButton", panel).AddComponent<DifficultySwitch>();
			difficulty.HardInfoObject = Go("Hard", difficulty.transform);
			difficulty.EasyInfoObject = Go("Easy", difficulty.transform);
		}

		static void Leaderboards(Transform panel)
		{
			var fb = panel.gameObject.AddComponent<FacebookController>();
			Transform table = Add<UITable>("Table", panel).transform;
			fb.ListEntries = new[] { Go("Entry0", table), Go("Entry1", table), Go("Entry2", table) };
		}

		// The more-games list: a button prefab (icon, description) cloned into a table per entry read.
		static void MoreGames(Transform panel)
		{
			var button = Go("MoreGamesButton", RunScene.Prefabs).AddComponent<MoreGamesButton>();
			button.texture = Add<UITexture>("Icon", button.transform);
			button.description = Label("Description", button.transform);
			var more = panel.gameObject.AddComponent<MoreGamesPanel>();
			more.moreGamesButtonPrefab = button.gameObject;
			more.moreGamesContainer = Add<UITable>("Container", panel).transform;
		}

		// The 3D touch menu: InfoBoard's "Buttons" in the main camera's menu view, each at its own spot of the
		// screen (the centre left to the swipeable content), read by KleszczInputManager's raycasts.
		static void TouchMenu()
		{
			Transform board = Go("Buttons", UnityEngine.Object.FindObjectOfType<InfoBoard>().transform).transform;
			int slot = 0;
			Func<string, Type, MenuButton> button = (name, type) =>
			{
				GameObject go = Go(name, board);
				go.transform.localPosition = new Vector3(-4f + 1.6f * (slot % 6), slot / 6 == 0 ? 2f : slot / 6 == 1 ? -2f : -1f, 0f);
				slot++;
				Touchable(go, 0.6f);
				return (MenuButton)go.AddComponent(type);
			};

			((Play)button("Play", typeof(Play))).LevelIndex = 2;
			((Play)button("Play", typeof(Play))).LevelIndex = 1;
			var run = (runLevel)button("runLevel", typeof(runLevel));
			run.levelName = "Day";
			run.levelNumber = 1;
			run.unlockingParamName = "Level1unLocked";
			run.lockElem = Go("Lock", run.transform);
			GameObject loadingElem = Bar("Loading", board, false).gameObject;
			run.loadingElem = loadingElem.AddComponent<MenuElement>();
			loadingElem.AddComponent<loading>();
			loadingElem.AddComponent<MeshFilter>().sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, Vector3.one) };
			loadingElem.AddComponent<MeshRenderer>();
			loadingElem.SetActive(false);
			button("reset", typeof(reset));
			button("SaveNewPlayer", typeof(SaveNewPlayer));
			GameObject marker = Go("DeviceMarker", board);
			foreach (EDeviceMode mode in Enum.GetValues(typeof(EDeviceMode)))
			{
				var selector = (deviceSelector)button("deviceSelector" + mode, typeof(deviceSelector));
				selector.deviceType = mode;
				selector.marker = marker;
			}
			button("TweeterShare", typeof(TweeterShare));
			button("twitterShare", typeof(twitterShare));
			button("fbShare", typeof(fbShare));
			foreach (Type t in new[] { typeof(MenuButtonSwitch), typeof(MenuNextElement), typeof(MenuPrevElement), typeof(MenuPrevNextElement) })
				button(t.Name, t);

			var scroll = (ItemShopScrollButton)button("ItemShopScrollButton", typeof(ItemShopScrollButton));
			scroll.animNames = new[] { "Shop0", "Shop1", "Shop2" };
			scroll.target = ShopScene.Clips(Go("ShopShelf", board), 0.5f, scroll.animNames);
			scroll.animDataHolder = scroll.target.gameObject.AddComponent<ScrollAnimTarget>();
			scroll.animDataHolder.currentAnimationName = "Shop0";

			// A side bar shown by its button; while shown, a swipe right opens its drawer and a swipe left closes it.
			MenuShowHide side = Bar("SideBar", board, true), drawer = Bar("Drawer", board, false);
			((MenuButtonHideBar)button("MenuButtonHideBar", typeof(MenuButtonHideBar))).bar = side;
			side.gameObject.AddComponent<MenuElement>();
			side.gameObject.AddComponent<MenuSwipeBar>().bar = drawer;

			GameObject content = Go("MenuSwipeContent", board);
			Touchable(content, 4f);
			var swipe = content.AddComponent<MenuSwipeContent>();
			swipe.SwipeTransform = Go("ContentItems", content.transform).transform;
			swipe.BarTransform = Go("ContentBar", content.transform).transform;
			swipe.barMaxOffset = 1f;

			// The player-name field drawn by OnGUI over the board, with its camera, labels and fonts.
			var input = Go("NameInput", board).AddComponent<playMenuTextInput>();
			input.gameObject.AddComponent<Camera>().enabled = false;
			input.newGameTextField = Go("NameField", board);
			input.PlayerNameLabel = Add<TextMesh>("PlayerName", board);
			input.PlayerPointsLabel = Add<TextMesh>("PlayerPoints", board);
			input.CoinsInfoLabel = new[] { Add<TextMesh>("PlayerCoins", board) };
			input.inputStyle.font = input.smallFontInput = input.largeFontInput = new Font { material = new Material(Shader.Find("Font")) };
		}

		static void Touchable(GameObject go, float height)
		{
			go.AddComponent<BoxCollider>().size = new Vector3(0.6f, height, 0.1f);
		}

		static MenuShowHide Bar(string name, Transform parent, bool mainPanel)
		{
			GameObject go = Go(name, parent);
			ShopScene.Clips(go, 0.3f, name + "Show");
			var bar = go.AddComponent<MenuShowHide>();
			bar.animationName = name + "Show";
			bar.mainPanel = mainPanel;
			return bar;
		}
	}
}
