// TEMPORARY: the smallest HUD objects a run needs (NGuiHud) and an
// empty ObjectManager, until the HUD and combat parts land on main; remove this file then.
using UnityEngine;

namespace Host
{
	public static class TempParts
	{
		public static void Build()
		{
			GameObject hudObject = RunScene.Obj("NGuiHud");
			NGuiHud hud = hudObject.AddComponent<NGuiHud>();
			hud._deathCounter = RunScene.Obj("DeathCounter", hudObject.transform).AddComponent<DeathCounter>();
			hud.Hearts = new GameObject[5];
			for (int i = 0; i < 5; i++)
				hud.Hearts[i] = RunScene.Obj("Heart" + i, hudObject.transform);
			RunScene.Fill(hud);

			ObjectManager objects = RunScene.Obj("ObjectManager").AddComponent<ObjectManager>();
			objects.Caches = System.Array.ConvertAll(RunScene.PooledPickups, p => new ObjectCache { NameId = p.name, Prefab = p, InitialSize = 2 });
		}
	}
}
