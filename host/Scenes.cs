// The scenes of the game as the Unity player would load them: each builder creates the objects,
// components and inspector references that the scripts look up.
using UnityEngine;

namespace Host
{
	public static class Scenes
	{
		// Registers every scene; hour, when given, is LoadingGame's debug clock (isDebugNight/_hour).
		public static void Register(int? hour)
		{
			Engine.RegisterScene(0, "Loader", () => Loader(hour));
			Engine.RegisterScene(1, "Day", () => Game(false));
			Engine.RegisterScene(2, "Night", () => Game(true));
			TavernScene.Register();
		}

		static void Loader(int? hour)
		{
			LoadingGame loading = new GameObject("LoadingGame").AddComponent<LoadingGame>();
			loading.isDebugNight = hour.HasValue;
			loading._hour = hour ?? 0;
		}

		// The game scene: the run (world, player, cameras) with its enemies, the shop panels, the menu,
		// then the HUD, which may look up the objects of the parts built before it by name, and the tavern's side.
		// As Unity's script execution order would, the menu and the daily challenge (filled in by the menu part)
		// come first, so their Awake loads UserData and the saved parts before the run's pieces read them.
		static void Game(bool night)
		{
			new GameObject("MenuManager").AddComponent<MenuManager>();
			new GameObject("DailyChallenge").AddComponent<DailyChallenge>();
			RunScene.Build(night);
			CombatScene.Build();
			ShopScene.Build();
			MenuScene.Build();
			HudScene.Build();
			TavernScene.BuildInGame();
		}
	}
}
