// TEMPORARY: the smallest menu and HUD objects a run needs (MenuManager, NGuiHud), the 3D buttons'
// input (KleszczInputManager) and an empty ObjectManager, until the menu, HUD and combat parts land on main; remove this file then.
using UnityEngine;

namespace Host
{
	public static class TempParts
	{
		public static void Build()
		{
			GameObject menu = RunScene.Obj("MenuManager");
			MenuManager manager = menu.AddComponent<MenuManager>();
			manager.AudioPrefab = RunScene.AudioPrefab;
			manager.MedalRoot = Medals(menu, "MedalRoot");
			manager.SummaryMedalRoot = Medals(menu, "SummaryMedalRoot");
			RunScene.Fill(manager);

			GameObject hudObject = RunScene.Obj("NGuiHud");
			NGuiHud hud = hudObject.AddComponent<NGuiHud>();
			hud._deathCounter = RunScene.Obj("DeathCounter", hudObject.transform).AddComponent<DeathCounter>();
			hud.Hearts = new GameObject[5];
			for (int i = 0; i < 5; i++)
				hud.Hearts[i] = RunScene.Obj("Heart" + i, hudObject.transform);
			RunScene.Fill(hud);

			if (Object.FindObjectOfType<KleszczInputManager>() == null)
				RunScene.Obj("KleszczInputManager").AddComponent<KleszczInputManager>();
			if (Object.FindObjectOfType<ObjectManager>() == null)
				RunScene.Fill(RunScene.Obj("ObjectManager").AddComponent<ObjectManager>());
		}

		static Transform Medals(GameObject menu, string name)
		{
			Transform root = RunScene.Obj(name, menu.transform).transform;
			Transform row = RunScene.Obj("Medals", root).transform;
			for (int i = 0; i < 5; i++)
				RunScene.Obj("Medal" + i, row);
			return root;
		}
	}
}
