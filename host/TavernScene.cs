// Registers the tavern scene, loaded additively from the menu, and the card table in it; builds the
// game scene's side of it (the loader that keeps the tavern and the menu's tavern button).
using CardJackPot;
using UnityEngine;
using static Host.RunScene;

namespace Host
{
	public static class TavernScene
	{
		// The level name TavernLoader's LevelLoader loads additively.
		public const string Level = "Tavern";

		public static void Register()
		{
			Engine.RegisterScene(3, Level, Build);
		}

		// Called at the end of the game scene's builder.
		public static void BuildInGame()
		{
			Obj("TavernLoader").AddComponent<LevelLoader>()._levelToLoad = Level;
			Obj("TavernMenu").AddComponent<TavernMenu>();
		}

		// The tavern: everything under SceneRoot, which LevelLoader looks up and keeps under itself.
		static void Build()
		{
			Transform root = Obj("SceneRoot").transform;
			Obj("TavernCamera", root).AddComponent<Camera>().tag = "MainCamera";
			Obj("DynamicSceneController", root).AddComponent<DynamicSceneController>();

			GameRoomView view = Obj("GameRoomView", root).AddComponent<GameRoomView>();
			view.InfoText = Obj("InfoText", view.transform).AddComponent<UILabel>();
			view.PileCountText = Obj("PileCountText", view.transform).AddComponent<UILabel>();
			view.HigherLowerPanel = Obj("HigherLowerPanel", view.transform);
			view.HigherLowerPanel.SetActive(false);

			Table table = Obj("Table", root).AddComponent<Table>();
			table.FaceUpCardPlace = new Transform[3];
			table.CardShowParticle = new ParticleSystem[3];
			for (int i = 0; i < 3; i++)
			{
				table.FaceUpCardPlace[i] = Obj("FaceUpCardPlace" + i, table.transform, new Vector3(i - 1, 0f, 0f)).transform;
				table.CardShowParticle[i] = table.FaceUpCardPlace[i].gameObject.AddComponent<ParticleSystem>();
			}
			// The card prefab: an asset, outside the scene.
			GameObject card = new GameObject("Card", typeof(Card));
			card.SetActive(false);
			Obj("Deck", table.transform).AddComponent<Deck>().CardPrefab = card;
		}
	}
}
