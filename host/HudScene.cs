// Builds the in-run HUD: NGuiHud with its labels, bars, hearts, medals, pause and tutorial panels,
// the revive offer (DeathCounter), and the menu's end-of-run summary panel.
using System.Linq;
using UnityEngine;

namespace Host
{
	public static class HudScene
	{
		public static void Build()
		{
			NGuiHud hud = new GameObject("NGuiHud").AddComponent<NGuiHud>();
			Transform t = hud.transform;
			hud.CoinCounter = Add<UILabel>(t, "CoinCounter");
			hud.PointsCounter = Add<UILabel>(t, "PointsCounter");
			hud.AddPointsLabel = Add<UILabel>(t, "AddPointsLabel");
			hud.ComboPointsLabel = Add<UILabel>(t, "ComboPointsLabel");
			hud.MultiplierLabel = Add<UILabel>(t, "MultiplierLabel");
			hud.AxeCountLabel = Add<UILabel>(t, "AxeCountLabel");
			hud.Timer = Add<UILabel>(t, "Timer");
			hud.Powerup_MagnetProgress = Add<UISprite>(t, "Powerup_MagnetProgress");
			hud.Powerup_MultiplierProgress = Add<UISprite>(t, "Powerup_MultiplierProgress");
			hud.Ammo_Progress = Add<UISprite>(t, "Ammo_Progress");
			hud._bloodAnimator = Add<Animator>(t, "Blood");
			hud.CoinGlow = Add<UISpriteAnimation>(t, "CoinGlow");
			hud.SkillGlow = Add<UISpriteAnimation>(t, "SkillGlow");
			hud.TextObject = Child(t, "TextObject");
			hud.InfoLabel = Add<UILabel>(hud.TextObject.transform, "InfoLabel");
			hud.RocketsDisplay = Child(t, "RocketsDisplay");
			hud.RocketsCountLabel = Add<UILabel>(hud.RocketsDisplay.transform, "RocketsCountLabel");
			hud.GrenadesCountLabel = Add<UILabel>(t, "GrenadesCountLabel");
			hud.AirStrikeInfo = Child(t, "AirStrikeInfo");
			hud.ReloadingInfo = Child(t, "ReloadingInfo");
			hud.TutorialInfo = Child(t, "TutorialInfo", false);
			hud.SkillOn = Child(t, "SkillOn");
			hud.PauseGroup = Child(t, "PauseGroup");
			hud.PauseMenuGroup = Child(t, "PauseMenuPanel");
			hud.PauseTutorial = Child(t, "PauseTutorialPanel");
			Transform tutorials = hud.PauseTutorial.transform;
			hud.TutorialUfo = Child(tutorials, "TutorialUfo");
			hud.TutorialBalance = Child(tutorials, "TutorialBalance");
			hud.TutorialShooting = Child(tutorials, "TutorialShooting");
			hud.Hearts = Enumerable.Range(0, 7).Select(i => Child(t, "Heart" + i)).ToArray();
			hud.MedalRoot = Medals(t, "MedalRoot");
			hud._deathCounter = Add<DeathCounter>(t, "DeathCounter");
			Summary();
		}

		// The summary panel that MenuManager opens when a run is left, with its medals and buttons.
		static void Summary()
		{
			MenuManager menu = Object.FindObjectOfType<MenuManager>();
			if (menu == null) return; // until the menu part lands
			SummaryScreenMgr summary = Add<SummaryScreenMgr>(menu.transform, "SummaryPanel");
			Transform t = summary.transform;
			summary.PointsLabel = Add<UILabel>(t, "PointsLabel");
			summary.CoinsLabel = Add<UILabel>(t, "CoinsLabel");
			summary.DistanceLabel = Add<UILabel>(t, "DistanceLabel");
			summary.TimeLabel = Add<UILabel>(t, "TimeLabel");
			summary.KillsLabel = Add<UILabel>(t, "KillsLabel");
			summary.PassedLabel = Add<UILabel>(t, "PassedLabel");
			summary.ExpLabel = Add<UILabel>(t, "ExpLabel");
			summary.LevelLabel = Add<UILabel>(t, "LevelLabel");
			summary.ExpProgressForeground = Add<UISprite>(t, "ExpProgressForeground");
			summary.ExpProgressBackgorund = Add<UISprite>(t, "ExpProgressBackground");
			summary.FbShareButton = Child(t, "FbShareButton");
			summary.NewWeaponButton = Child(t, "NewWeaponButton", false);
			summary.RecordLabel = Add<UILabel>(t, "RecordLabel");
			summary.RecordLabel.gameObject.AddComponent<TweenAlpha>().enabled = false;
			menu.SummaryPanel = summary.gameObject;
			menu.SummaryMedalRoot = Medals(t, "SummaryMedalRoot");
			menu.SummaryScrMoreGamesButton = Child(t, "SummaryScrMoreGamesButton", false);
			menu.SummaryScrFreeCoinsButton = Child(t, "SummaryScrFreeCoinsButton");
		}

		// A medal root as NGuiHud and MenuManager read it: groups of medals, one per coin level (0 none).
		static Transform Medals(Transform parent, string name)
		{
			Transform group = Child(Child(parent, name).transform, "Medals").transform;
			for (int i = 0; i < 5; i++) Child(group, "Medal" + i);
			return group.parent;
		}

		static GameObject Child(Transform parent, string name, bool active = true)
		{
			var go = new GameObject(name);
			go.transform.parent = parent;
			go.SetActive(active);
			return go;
		}

		static T Add<T>(Transform parent, string name) where T : Component
		{
			return Child(parent, name).AddComponent<T>();
		}
	}
}
