// TEMPORARY: an ObjectManager with the caches the run reads (the pooled pickups and the tutorial's
// "Swordsman" mob, a blank placeholder) until the combat part lands on main; remove this file then.
using UnityEngine;

namespace Host
{
	public static class TempParts
	{
		public static void Build()
		{
			ObjectManager objects = RunScene.Obj("ObjectManager").AddComponent<ObjectManager>();
			objects.Caches = System.Array.ConvertAll(RunScene.PooledPickups, p => new ObjectCache { NameId = p.name, Prefab = p, InitialSize = 2 });
			System.Array.Resize(ref objects.Caches, objects.Caches.Length + 1);
			objects.Caches[objects.Caches.Length - 1] = new ObjectCache { NameId = "Swordsman", Prefab = RunScene.Obj("Swordsman", RunScene.Prefabs), InitialSize = 2 };
		}
	}
}
