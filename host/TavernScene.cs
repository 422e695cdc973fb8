// Registers the tavern scene, loaded additively from the menu, and the card table in it; builds the
// game scene's side of it (the loader that keeps the tavern and the menu's tavern button).
using CardJackPot;
using UnityEngine;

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
			Child("TavernLoader", null).AddComponent<LevelLoader>()._levelToLoad = Level;
			// The run's main camera and the menu camera that the tavern swaps, until the run and menu parts create them.
			if (GameObject.FindWithTag("MainCamera") == null) NewCamera("Main Camera", null, "MainCamera");
			if (GameObject.FindWithTag("MenuCamera") == null) NewCamera("MenuCamera", null, "MenuCamera");
			Child("TavernMenu", null).AddComponent<TavernMenu>();
		}

		// The tavern: everything under SceneRoot, which LevelLoader looks up and keeps under itself.
		static void Build()
		{
			Transform root = Child("SceneRoot", null).transform;
			NewCamera("TavernCamera", root, "MainCamera");
			Child("DynamicSceneController", root).AddComponent<DynamicSceneController>();

			GameRoomView view = Child("GameRoomView", root).AddComponent<GameRoomView>();
			view.InfoText = Child("InfoText", view.transform).AddComponent<UILabel>();
			view.PileCountText = Child("PileCountText", view.transform).AddComponent<UILabel>();
			view.HigherLowerPanel = Child("HigherLowerPanel", view.transform);
			view.HigherLowerPanel.SetActive(false);

			Table table = Child("Table", root).AddComponent<Table>();
			table.FaceUpCardPlace = new Transform[3];
			table.CardShowParticle = new ParticleSystem[3];
			for (int i = 0; i < 3; i++)
			{
				table.FaceUpCardPlace[i] = Child("FaceUpCardPlace" + i, table.transform).transform;
				table.FaceUpCardPlace[i].localPosition = new Vector3(i - 1, 0f, 0f);
				table.CardShowParticle[i] = table.FaceUpCardPlace[i].gameObject.AddComponent<ParticleSystem>();
			}
			// The card prefab: an asset, outside the scene.
			GameObject card = new GameObject("Card", typeof(Card));
			card.SetActive(false);
			Child("Deck", table.transform).AddComponent<Deck>().CardPrefab = card;
		}

		static GameObject Child(string name, Transform parent)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent;
			return go;
		}

		static void NewCamera(string name, Transform parent, string tag)
		{
			Child(name, parent).AddComponent<Camera>().tag = tag;
		}
	}
}
